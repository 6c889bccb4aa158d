/*
 * Builds report tables from typed rows (title, data, colour, image and others), keeping a row only
 * when it reports itself valid, and optionally holding rows back between BeginRowAddSuppression
 * and EndRowAddSuppression so they are added in one batch. Header-style insert methods append a
 * shared suffix to the leading text unless the table was built with the suffix turned off. Column
 * and width helpers work on rows already present, so they must run after the rows are inserted. At
 * print time the table stretches to its parent report's printable width and shrinks oversized
 * pictures to fit. The first AfterPrint records its size and location as the defaults used by
 * Resize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using ReportFlowCreator;

namespace ReportFlow
{ 
    public class LORRAVIATable : XRTable, IResizable
    {
        /// <summary>
        /// Width used when none is given; the BeforePrint handler replaces it whenever a parent
        /// report is set.
        /// </summary>
        public const float TABLE_WIDTH = 650f;

        /// <summary>
        /// Report whose page width and margins the table stretches to before printing; while it is
        /// null that stretching and the picture shrinking are skipped.
        /// </summary>
        public XtraReport _parentReport;
        private bool _disposed;
        /// <summary>
        /// True between BeginRowAddSuppression and EndRowAddSuppression; while set, verified queues
        /// rows in verifiedRowsToAdd instead of putting them straight into Rows.
        /// </summary>
        private bool _RowInsertionOperationActive;
        /// <summary>
        /// Static, so one suffix is shared by every table; each instance only chooses through
        /// _use_header_suffix whether to apply it.
        /// </summary>
        private static string _header_suffix = ":";
        private bool _use_header_suffix = true;

        private List<LORRAVIATableRowBase> verifiedRowsToAdd = new List<LORRAVIATableRowBase>();
        
        #region constructors

        /// <summary>
        /// Both constructors end with init, so every table gets the same keep-together and
        /// grow/shrink flags and the same print handlers.
        /// </summary>
        public LORRAVIATable(BorderSide b,XtraReport parentReport = null,float x = 50, float y = 5,
		float w = TABLE_WIDTH, float h = 0, bool use_header_suffix = true)
        {
            Borders = b;
            SizeF = new SizeF(w, h);
            LocationF = new PointF(x, y);
            _parentReport = parentReport;
            _use_header_suffix = use_header_suffix;
            init();
        }


        /// <summary>
        /// Like the other constructor but keeps the default borders and uses TABLE_WIDTH with zero
        /// height.
        /// </summary>
        public LORRAVIATable(XtraReport parentReport = null,float x = 50,
		float y = 5, bool use_header_suffix = true)
        {
            SizeF = new SizeF(TABLE_WIDTH, 0);
            LocationF = new PointF(x, y);
            _parentReport = parentReport;
            _use_header_suffix = use_header_suffix;
            init();
        }
        
        #endregion

        #region static header suffix
        public static string GetHeaderSuffix()
        {
            return _header_suffix;
        }

        /// <summary>
        /// Suffix actually appended by the header-style insert methods: the shared suffix, or an
        /// empty string when this table was built with use_header_suffix set to false.
        /// </summary>
        private string HEADER_SUFFIX
        {
            get
            {
                return _use_header_suffix ? _header_suffix : "";
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag makes the reference clearing happen once, while base.Dispose
            // still runs on every call.
            if (!_disposed)
            {
                if (disposing)
                {
                     // Disposing the table only drops its reference to the parent report passed to
                     // the constructor. The report itself is left to its owner.
                     _parentReport = null;
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OnFirstAfterPrint removes itself after the first print, so the defaults it captures are
        /// taken only once, while table_BeforePrint stays attached for every print.
        /// </summary>
        protected void init()
        {
            KeepTogether = true;
            CanGrow = true;
            CanShrink = true;
            BeforePrint += new BeforePrintEventHandler(table_BeforePrint);
            AfterPrint += OnFirstAfterPrint;
        }

        /// <summary>
        /// Single gate for every Insert method: a null or invalid row is dropped and null returned.
        /// Otherwise the row goes into Rows now, or into the queue while suppression is active, and
        /// the same row object is returned in both cases, so callers can style it even before it
        /// reaches Rows.
        /// </summary>
        protected XRTableRow verified(LORRAVIATableRowBase row)
        {
            if (row == null || !row.IsValid) return null;

            if (_RowInsertionOperationActive) verifiedRowsToAdd.Add(row);
            else Rows.Add(row);
            return row;
        }

        public void BeginRowAddSuppression()
        {
            _RowInsertionOperationActive = true;
        }

        /// <summary>
        /// Adds the queued rows in their insertion order with one AddRange, then clears the flag
        /// and starts a fresh queue, so no queued row is added twice; without a matching Begin the
        /// queue is empty and nothing is added.
        /// </summary>
        public void EndRowAddSuppression()
        {
            Rows.AddRange(verifiedRowsToAdd.ToArray());
            _RowInsertionOperationActive = false;
            verifiedRowsToAdd = new List<LORRAVIATableRowBase>();
        }


        #region API Score 2

        #region inserting data rows
        /// <summary>
        /// LORRAVIA Scoring [-100]
        /// This row has one cell.
        /// </summary>
        public XRTableRow InsertTitleRow(string txt) => verified(new TitleRow(txt));


        /// <summary>
        /// const row
        /// LORRAVIA Scoring [-101]
        /// </summary>
        public XRTableRow InsertSubTitleRow(string txt) => verified(new SubTitleRow(txt));

        /// <summary>
        /// This row has one centred header cell per entry.
        /// </summary>
        public XRTableRow InsertMultipleHeaderRow(params string[] data) => verified(new MultipleHeaderRow(data));


        /// <summary>
        /// This row has two cells, the second one with the given background colour.
        /// The header gets the header suffix.
        /// </summary>
        public XRTableRow InsertColourRow(string header , Color colr, string optional = "")
        {
            // The suffix goes only on a non-blank header, so an empty header cell stays empty
            // instead of showing a lone suffix; with ':' the header 'Status' becomes 'Status:'.
            if (!String.IsNullOrWhiteSpace(header))
            {
                header += HEADER_SUFFIX;
            }
            return verified(new ColourRow(header, colr, optional));
        }


        /// <summary>
        /// This row has two cells, the second one with the given background colour.
        /// </summary>
        public XRTableRow InsertColourRowNoHeader(string text, Color colr, string optional = "")
        {
            // The text goes in unchanged, so the first cell never gets the suffix.
            return verified(new ColourRow(text, colr,optional));
        }
        /// <summary>
        /// This row has one cell per entry, each holding either text or images.
        /// </summary>
        public XRTableRow InsertImageRow(bool hasCenteredText, bool hasDataHeader, params string[] data)
        {
            // The suffix is added only when there is more than one entry and the first is
            // non-blank, so a single entry is treated as content rather than a header.
            if (hasDataHeader && data.Length>1 && !String.IsNullOrWhiteSpace(data[0]))
            {
                data[0] += HEADER_SUFFIX;
            }
            return verified(new ImageRow(hasCenteredText, data));
        }

        /// <summary>
        /// Single-entry overload: the picture is sized sizeX by sizeY, and a non-blank entry gets
        /// the suffix when hasDataHeader is set.
        /// </summary>
        public XRTableRow InsertImageRow(bool hasCenteredText, bool hasDataHeader, int sizeX, int sizeY, string data)
        {
            if (hasDataHeader && !String.IsNullOrWhiteSpace(data))
            {
                data += HEADER_SUFFIX;
            }
            return verified(new ImageRow(hasCenteredText, sizeX, sizeY, data));
        }


        public XRTableRow InsertImageRowHeader(params string[] data)
        {
            // Text is always centred here, and the data-title style replaces the default row style
            // before the validity check.
            var imgRow = new ImageRow(true, data);
            if (imgRow != null)
            {
                imgRow.StyleName = "RowDataTitleStyle";
            }
            return verified(imgRow);
        }

        /// <summary>
        /// This row has two plain text cells.
        /// </summary>
        public XRTableRow InsertDescriptionRow(string header, string txt)
        {
            // Same suffix rule as InsertColourRow; the text cell is passed through untouched.
            if (!String.IsNullOrWhiteSpace(header))
            {
                header += HEADER_SUFFIX;
            }
            return verified(new DescriptionRow(header, txt));
        }
        /// <summary>
        /// This row has two plain text cells.
        /// </summary>
        public XRTableRow InsertDescriptionRowNoHeader(string text1, string text2)
        {
            return verified(new DescriptionRow(text1, text2));
        }

        /// <summary>
        /// LORRAVIA Scoring [-103]
        /// 
        /// This row has two or more plain text cells, with all the content left aligned.
        /// The first cell gets the header suffix.
        /// </summary>
        public XRTableRow InsertDataRow(params string[] data) 
        {
            // With a single entry there is no header and value pair, so the suffix is skipped;
            // with ('Name', 'Ann') and suffix ':' the first cell becomes 'Name:'.
            if(data.Length > 1)
            {
                data[0] = data[0] + HEADER_SUFFIX;
            }
            return verified(new DataRow(TextAlignment.MiddleLeft, data));
        }
        /// <summary>
        /// This row has two or more plain text cells, with all the content left aligned.
        /// </summary>
        public XRTableRow InsertDataRowNoHeader(params string[] data)
        {
            return verified(new DataRow(TextAlignment.MiddleLeft, data));
        }
        /// <summary>
        /// This row has two or more plain text cells, with all the content centred.
        /// </summary>
        public XRTableRow InsertCentredDataRow(params string[] data)
        {
            return verified(new DataRow(TextAlignment.MiddleCenter, data));
        }

        /// <summary>
        /// This row has two or more plain text cells, with all the content right aligned.
        /// </summary>
        public XRTableRow InsertRightAlignedDataRow(params string[] data)
        {
            return verified(new DataRow(TextAlignment.MiddleRight, data));
        }

        /// <summary>
        /// LORRAVIA Scoring [-104]
        /// 
        /// This row has two or more plain text cells in the highlight style.
        /// </summary>
        public XRTableRow InsertHighlightRow(params string[] data)
        {
            return verified(new DataHighlightRow(TextAlignment.MiddleLeft, data));
        }

        /// <summary>
        ///  LORRAVIA Scoring [-105]
        ///  
        ///  This row has one centred plain text cell per number.
        /// </summary>
        public XRTableRow InsertIndexDataRow(params double[] data)
        {
            // Each number is turned into text with ToString and passed on as a centred data row,
            // so the same validity rule applies. A null array stays null through the
            // null-conditional; DataRow then leaves DataLength at -1, no cell count matches it,
            // and verified returns null.
            return InsertCentredDataRow(data?.Select(datum => datum.ToString()).ToArray());
        }
        public XRTableRow InsertDataTitleRow(params string[] titles)
        {
            // Centred title cells in the data-title style; InsertLeftDataTitleRow differs only in
            // its left alignment.
            return verified(new DataTitleRow(TextAlignment.MiddleCenter, titles));
        }

        public XRTableRow InsertLeftDataTitleRow(params string[] titles)
        {
            return verified(new DataTitleRow(TextAlignment.MiddleLeft, titles));
        }

        public XRTableRow InsertCoverPageRow(params string[] data)
        {
            return verified(new CoverPageRow(data));
        }
        #endregion

        #region inserting column
        /// <summary>
        /// MUST RUN AFTER THE ROWS ARE INSERTED. table functionalities
        /// LORRAVIA Scoring [-106]
        /// </summary>
        public bool InsertColumn(params string[] txts)
        {
            // Appends one new cell to each existing row, pairing txts[i] with Rows[i]; whatever is
            // left over on either side is ignored. For example 3 rows and 5 texts give 3 new
            // cells, with the last two texts unused. False is returned only when txts or Rows is
            // null.
            if( txts == null || Rows == null)
            {
                return false;
            }
            var maxLength = Rows.Count < txts.Length ? Rows.Count : txts.Length;

            for (var i = 0; i < maxLength; i++)
            {
                XRTableRow r = Rows[i];
                if(r == null)
                {
                    continue;
                }
                var c = LORRAVIACell.GetCell<LORRAVIACell>(txts[i]);
                if (c != null)
                {
                    r.Cells.Add(c);
                }
                //else fail silently, that's no excuse to ruin the entire report 
                //writing process
            }
            return true;
        }

        /// <summary>
        /// LORRAVIA Scoring [-107]
        /// </summary>
        public void SetCellWidth(params float[] widths)
        {
            // Applies widths[i] to the i-th cell of every row that has one and whose cell
            // implements IResizable, so rows with fewer cells are simply skipped for that column.
            // DefaultSizeF is set together with SizeF so the stored default matches the new width,
            // and heights are kept.
            if(widths == null || Rows == null)
            {
                return;
            }

            for(var i = 0; i < widths.Length; i++)
            {
                var cellWidth = widths[i];
                foreach(XRTableRow xrtablerow in Rows)
                {
                    if(xrtablerow.Cells != null && xrtablerow.Cells.Count > i)
                    {
                        if(xrtablerow.Cells[i] is IResizable r)
                        {
                            r.DefaultSizeF = r.SizeF = new SizeF(cellWidth, r.SizeF.Height);
                        }
                    }
                }
            }
        }

        public void SetCellPercentWidth(List<int> percent_widths)
        {
            // Same column walk as SetCellWidth, but each entry is a percentage of the table's
            // current width; with a 650 wide table, 20 gives 20 / 100.0 × 650 = 130 for that
            // column. Dividing by 100.0 rather than 100 keeps values under 100 from truncating to
            // 0 in integer division.
            if (percent_widths == null || Rows == null)
            {
                return;
            }

            int totalPercent = 0;
            for (int i = 0; i < percent_widths.Count; i++)
            {
                var colWidthPercent = percent_widths[i];
                foreach (XRTableRow xrtablerow in Rows)
                {
                    if (xrtablerow.Cells != null && xrtablerow.Cells.Count > i)
                    {
                        if (xrtablerow.Cells[i] is IResizable r)
                        {
                            r.DefaultSizeF = r.SizeF = new SizeF((float)(colWidthPercent / 100.0 * SizeF.Width), r.SizeF.Height);
                        }
                    }
                }
                totalPercent += colWidthPercent;
            }
        }

        #endregion
        #endregion

        #region API ScoreRegion
        /// <summary>
        /// Size and location captured by OnFirstAfterPrint after the first print, for use by the
        /// resize helpers.
        /// </summary>
        public SizeF DefaultSizeF { get; set; }

        public PointF DefaultLocationF { get; set; }
        public void Resize(float w,float s)
        {
            // Negative arguments are ignored. When w is below the table's current total width as
            // ResizeUtil.TotalWidth reports it, every resizable cell is scaled by s and the table
            // offset by s; otherwise each resizable cell and the table's location are reset
            // through ResizeUtil. So w only picks the branch, and s is the value handed to the
            // scaling helpers.
            if(w < 0 || s < 0)
            {
                return;
            }
            var w_prev = ResizeUtil.TotalWidth(this);
            if(w< w_prev)
            {
                var cells = XtraReportUtility.GetCells(this);
                if(cells != null)
                {
                    foreach(var c in cells)
                    {
                        if(c is IResizable r)
                        {
                            ResizeUtil.ScaleWidth(r, s);
                        }
                    }
                }
                ResizeUtil.OffsetX(this, s);
            }
            else
            {
                var cells = XtraReportUtility.GetCells(this);
                if(cells!=null)
                {
                    foreach(var c in cells)
                    {
                        if(c is IResizable r)
                        {
                            ResizeUtil.ResetSize(r);
                        }
                    }
                }
                ResizeUtil.ResetLocation(this);
            }
        }

        public void OnFirstAfterPrint(object sender,EventArgs e)
        {
            // Copies the size and location the table had after its first print into the defaults,
            // then unsubscribes itself so later prints don't overwrite them.
            DefaultSizeF = SizeF;
            DefaultLocationF = LocationF;
            AfterPrint -= OnFirstAfterPrint;
        }
        #endregion

        #region overrides
        protected void table_BeforePrint(object sender, EventArgs e)
        {
            // Only with a parent report: the table width becomes page width minus both margins
            // minus its X offset twice, leaving the same gap on each side. For a page of 850 with
            // margins of 100 and 100 and X of 50 this gives 850 − 100 − 100 − 100 = 550.
            if (_parentReport != null)
            {
                XRTable table = (XRTable)sender;
                table.WidthF = _parentReport.PageWidth 
                    - _parentReport.Margins.Left 
                    - _parentReport.Margins.Right 
                    - table.LocationF.X * 2;
                foreach (XRTableRow xrtablerow in Rows)
                {
                    if (xrtablerow.Cells != null)
                    {
                        for (int i = 0;i<xrtablerow.Cells.Count;i++)
                        {
                            var cell = xrtablerow.Cells[i];
                            if(cell != null)
                            {
                                foreach(var c in cell.Controls)
                                {
                                    var xrPicBox = c as XRPictureBox;
                                    if(xrPicBox != null)
                                    {
                                        // A picture wider than the table is set to the table width
                                        // and its height scaled by the same ratio, keeping its
                                        // proportions; a table of 550 and a picture of 1100 × 400
                                        // give a ratio of 0.5 and 550 × 200. Narrower pictures are
                                        // left alone, and only pictures placed directly in a
                                        // cell's Controls are checked.
                                        if (xrPicBox.WidthF > table.WidthF)
                                        {
                                            float ratio = (table.WidthF / xrPicBox.WidthF);
                                            xrPicBox.WidthF = table.WidthF;
                                            xrPicBox.HeightF *= ratio;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
