/*
 * Converts a LORRAVIAReportCreator document into a list of DevExpress reports and can open them in
 * a previewer. CreateXtraReport builds a fixed front matter (cover, table of contents, title) and
 * then one ReportFlowReport per top-level section. AddSection_recursive walks each section tree
 * depth first. For every section it adds a header, an optional image, a divider, a table of rows,
 * the child sections and an optional page break as sub-bands. The shared parent field carries the
 * enclosing header down one level for bookmarks, and customFontCount keeps generated style names
 * unique across every section converted by the same instance.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using ReportFlowCreator;

namespace ReportFlow
{
    public class LORRAVIAReportToXtraReport
    {
        /// <summary>
        /// Header of the section whose children are being added; set just before each child call
        /// and cleared after it, so it is non-null only while a child section is being converted.
        /// </summary>
        private LORRAVIALabel parent = null;
        private LORRAVIAReportCreator lorravia_report;
		/// <summary>
		/// Running suffix for generated style names such as "CustomFont3"; it is never reset, so
		/// names stay unique across all sections converted by this instance.
		/// </summary>
		private int customFontCount = 1;

		public LORRAVIAReportToXtraReport(LORRAVIAReportCreator input)
        {
            lorravia_report = input;
        }

        /// <summary>
        /// Builds the full report list and shows it, returning the previewer or null when none
        /// could be created.
        /// </summary>
        public ReportFlow_3 CreateReportAndLaunchPreviewer(string projLocation = null, bool isFromFile = false)
        {
            var xrs = CreateXtraReport();

            return LaunchPreviewer(xrs, projLocation, isFromFile);
        }

        /// <summary>
        /// Passes false to FileIO here and true in ReadReportFromFile, so that flag is what
        /// separates writing from reading.
        /// </summary>
        public void WriteReportToFile(string fileLocation)
        {
            lorravia_report.FileIO(false, fileLocation);
        }

        public void ReadReportFromFile(string fileLocation)
        {
            lorravia_report.FileIO(true, fileLocation);
        }

        /// <summary>
        /// The previewer is shown only when CreatePreviewer returns one; otherwise nothing is
        /// displayed and null is returned.
        /// </summary>
        public ReportFlow_3 LaunchPreviewer(List<DevExpress.XtraReports.UI.XtraReport> xrs, string projLocation = null, bool isFromFile = false)
        {
            var prev = ReportFlow_3.CreatePreviewer(xrs, projLocation, isFromFile);
            if (prev == null)
            {
                return null;
            }
            prev.Show();
            return prev;
        }

        /// <summary>
        /// Depth-first search of the section tree for any section implementing IProjectSummary;
        /// null lists and null entries count as absent, and the search stops at the first match.
        /// </summary>
        private bool IsProjectSummaryPresent(List<ReportFlowCreator.LORRAVIAReportSection> sections)
        {
            if(sections == null)
            {
                return false;
            }

            foreach(var item in sections)
            {
                if(item == null)
                {
                    continue;
                }
                if (item is IProjectSummary)
                {
                    return true;
                }
                if (item.childSections?.Count > 0)
                {
                    if(IsProjectSummaryPresent(item.childSections))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Emits one section into report: header, optional picture, divider, table, children, then
        /// optional page break, as sub-bands in that order. The Start* call on the header raises
        /// the report indent and the closing EndSection lowers it, so children are laid out one
        /// indent step deeper than their parent.
        /// </summary>
        private ReportFlowReport AddSection_recursive(ref ReportFlowReport report, LORRAVIAReportSection s)
        {
            LORRAVIALabel header = null;
            DevExpress.XtraReports.UI.XRPictureBox picture_box = null;
            bool isHeaderDivider = true;
            bool isInsideBorderBox = false;
            BorderSide borderStyle = BorderSide.None;
            // OUTSIDE gives the table no cell borders; a bordered panel is wrapped around the
            // whole table further down instead.
            switch (s.borderStyle)
            {
                case LORRAVIAReportSection.eBorderStyle.BORDER_STYLE_ALL:
                    {
                        borderStyle = BorderSide.All;
                    } break;
                case LORRAVIAReportSection.eBorderStyle.BORDER_STYLE_OUTSIDE:
                    {
                        borderStyle = BorderSide.None;
                        isInsideBorderBox = true;      //cheat and make a panel around a table and then add table into panel so it looks all connected
                    } break;
            }

            LORRAVIATable table = null;
            bool modifyFontSize = false;
            RowSizeableStyle style = null;
            RowSizeableStyle altStyle = null;

            //show image is section header has one in it
            if (s.hasImage)
            {
                // Splits the title on the image placeholder. Parts naming an existing file become
                // the picture; the rest are joined back as the title. For
                // "[IMG]logo.png[IMG]Summary", with logo.png present, the picture is logo.png and
                // the title becomes "Summary". If several parts are files, the last one wins.
                var split_header = s.Title.Split(new string[] { LORRAVIAReportSection.IMGPlaceholder }, StringSplitOptions.RemoveEmptyEntries);
                string text_only_headers = "";
                foreach (var part in split_header)
                {
                    //its a file
                    if (System.IO.File.Exists(part))
                    {
                        picture_box = ReportFlowReport.GetXRPictureBox(part, ImageAlignment.TopLeft);
                    }
                    else
                    {   //its words
                        text_only_headers += part;
                    }
                    //rebuild heading with no image link
                    s.Title = text_only_headers;
                }
            }

            // Each Start* call returns the header control and raises report.currentIndent one
            // step. Main headers get no width or indent override, and only sub-section headers
            // keep a divider when they have a title.
            switch (s.sectionLevel)
            {
                case LORRAVIAReportSection.eSectionLevel.MAIN_SECTION:
                    {
                        header = report.StartMainSection(s.Title);
                    }
                    break;
                case LORRAVIAReportSection.eSectionLevel.SUB_SECTION:
                    {
                        header = report.StartSection(s.Title, s.maximizeSize);
                        if (string.IsNullOrEmpty(s.Title))
                        {
                            isHeaderDivider = false;
                        }

                        // Sub-sections clear any border chosen above; the check after this switch
                        // puts All back when BORDER_STYLE_ALL was asked for.
                        borderStyle = BorderSide.None;
                    }
                    break;
                case LORRAVIAReportSection.eSectionLevel.UNDERLINED_SECTION:
                    {
                        header = report.StartUnderlinedSection(s.Title, s.maximizeSize);
                        isHeaderDivider = false;
                    }
                    break;
                case LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION:
                    {
                        header = report.StartBoldTextSection(s.Title, s.maximizeSize);
                        isHeaderDivider = false;
                    }
                    break;
            }

            // A main section with more than one data row or with any children gets a top-level
            // bookmark. Any other section is bookmarked only when it is a child, nested under its
            // parent's header. A top-level section with at most one row and no children gets no
            // bookmark.
            if (s.sectionLevel == LORRAVIAReportSection.eSectionLevel.MAIN_SECTION && (s.dataRows != null && s.dataRows.Count > 1 || s.childSections != null && s.childSections.Count > 0))
            {
                header.Bookmark = s.Title;
            }
            else
            {
                if (parent != null)
                {
                    header.BookmarkParent = parent;
                    header.Bookmark = s.Title;
                }
            }


            if (s.borderStyle == LORRAVIAReportSection.eBorderStyle.BORDER_STYLE_ALL)
            {
                borderStyle = BorderSide.All;
            }
            modifyFontSize = s.fontSizeOffset != 0;

            // Read after the Start* call, so this is already the deeper indent used for the
            // section's content.
            int currentIndent = report.currentIndent;

            // Measures the indent one step out, then restores it, so the table lines up with the
            // header's level without changing report state.
            if (s.ignoreIndent)
            {
                report.decreaseIndent();
                currentIndent = report.currentIndent;
                report.increaseIndent();
            }
            if (s.maximizeSize)
            {
                currentIndent = 0;
            }

            if (s.dataRows != null && s.dataRows.Count > 0)
            {
                // The table is 650 wide and starts at the chosen indent. Rows are inserted between
                // BeginRowAddSuppression and EndRowAddSuppression, inside BeginInit/EndInit.
                table = new LORRAVIATable(borderStyle, report, currentIndent, report.lineHeight, 650, 0, report.UseHeaderSuffix);
                table.BeginInit();
                int current_row_ind = 0;
                table.BeginRowAddSuppression();
                foreach (LORRAVIAInfoTableRow row in s.dataRows)
                {
                    // Rows with no values are dropped before any insert call, because several
                    // cases below read data[0] directly.
                    if (row.data == null || row.data.Length == 0) { continue; }

                    //this means the caller gave us no data for this row
                    if ((row.rowType == LORRAVIAInfoTableRow.eRowType.DESC_ROW || row.rowType == LORRAVIAInfoTableRow.eRowType.DESC_ROW_NO_HEADER) && row.data.Length < 1) { continue; }

                    var xr_row = default(DevExpress.XtraReports.UI.XRTableRow);

                    switch (row.rowType)
                    {
                        case LORRAVIAInfoTableRow.eRowType.COLOR_ROW:
                            xr_row = table.InsertColourRow(row.data[0], row.data_color);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.COLOR_ROW_NO_HEADER:
                            xr_row = table.InsertColourRowNoHeader(row.data[0], row.data_color);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.COVER_PAGE:
                            xr_row = table.InsertCoverPageRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW:
                            xr_row = table.InsertDataRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW_CENTERED:
                            xr_row = table.InsertCentredDataRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW_INDEX:
                            xr_row = table.InsertIndexDataRow(row.data_as_double());
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW_NO_HEADER:
                            xr_row = table.InsertDataRowNoHeader(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_TITLE:
                            xr_row = table.InsertDataTitleRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT:
                            xr_row = table.InsertLeftDataTitleRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DESC_ROW:
                            // A description row with a single value falls back to a plain data
                            // row; otherwise only the first two values are used, as label and
                            // text.
                            xr_row = ((row.data.Length == 1) ? table.InsertDataRow(row.data) : table.InsertDescriptionRow(row.data[0], row.data[1]));
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DESC_ROW_NO_HEADER:
                            xr_row = ((row.data.Length == 1) ? table.InsertDataRowNoHeader(row.data) : table.InsertDescriptionRowNoHeader(row.data[0], row.data[1]));
                            break;
                        case LORRAVIAInfoTableRow.eRowType.MULTIPLE_HEADER:
                            xr_row = table.InsertMultipleHeaderRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.SUB_HEADER:
                            xr_row = table.InsertSubTitleRow(row.data[0]);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.TITLE_HEADER:
                            xr_row = table.InsertTitleRow(row.data[0]);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.IMAGE_HEADER_ROW:
                            xr_row = table.InsertImageRowHeader(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.IMAGE_ROW:
                            xr_row = table.InsertImageRow(row.hasCenteredText, row.hasDataHeader, row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW_RIGHT_ALIGNED:
                            xr_row = table.InsertRightAlignedDataRow(row.data);
                            break;
                        case LORRAVIAInfoTableRow.eRowType.DATA_ROW_HIGHLIGHTED:
                            xr_row = table.InsertHighlightRow(row.data);
                            break;
                        default:
                            break;
                    }

                    if (xr_row != null)
                    {
                        current_row_ind++;
                        // current_row_ind counts rows since the last non-regular row, and every
                        // even count gets the alternate style. Example: title, data, data, data
                        // gives counts 1 (reset to 0), 1, 2, 3, so only the second data row is
                        // shaded.
                        var useAlternateStyle = s.alternateRowBackgroundColor && LORRAVIAInfoTableRow.isRegularDataRow(row.rowType) && (current_row_ind % 2 == 0);
                        if (useAlternateStyle)
                        {
                            xr_row.StyleName = "RowDefaultAlternateStyle";
                        }

                        if (s.alternateRowBackgroundColor && !LORRAVIAInfoTableRow.isRegularDataRow(row.rowType))
                        {
                            //decided not to alternate highlight rows - reset current_row_ind
                            current_row_ind = 0;
                        }

                        // The sized styles are created once per section, from the font of the
                        // first inserted row, and are then reused for every later row. With an
                        // offset of 2 and an 8pt first row, every row gets 10pt.
                        if (modifyFontSize)
                        {
                            var font = xr_row.Font;

                            style = new RowSizeableStyle();
                            style.Name = string.Format("CustomFont{0}", customFontCount);
                            customFontCount++;
                            style.Font = new DevExpress.Drawing.DXFont(font.Name, font.Size + s.fontSizeOffset, font.Style);
                            report.StyleSheet.Add(style);

                            modifyFontSize = false;

                            if (s.alternateRowBackgroundColor)
                            {
                                font = xr_row.Font;

                                altStyle = new RowAlternateSizeableStyle();
                                altStyle.BackColor = StylePreset.DataAlternateBackgroundColour;
                                altStyle.Name = string.Format("CustomFont{0}", customFontCount);
                                customFontCount++;
                                altStyle.Font = new DevExpress.Drawing.DXFont(font.Name, font.Size + s.fontSizeOffset, font.Style);
                                report.StyleSheet.Add(altStyle);

                                modifyFontSize = false;
                            }
                        }

                        //if modifying row cell font, check styles are the same
                        if (style != null)
                        {
                            // Title, sub-title and highlight rows keep their look by getting their
                            // own bold style at the offset size, with the title background; a new
                            // style is added for each such row.
                            if (xr_row.StyleName == "RowDataTitleStyle" || xr_row.StyleName == "RowSubTitleStyle" || xr_row.StyleName == "RowHighlightStyle")
                            {
                                var font = xr_row.Font;

                                var sTitle = new RowSizeableStyle();
                                sTitle.BackColor = StylePreset.DataTitleCellBackgroundColour;
                                sTitle.Name = string.Format("CustomHeaderFont{0}", customFontCount);
                                customFontCount++;
                                sTitle.Font = new DevExpress.Drawing.DXFont(font.Name, font.Size + s.fontSizeOffset, DevExpress.Drawing.DXFontStyle.Bold);
                                report.StyleSheet.Add(sTitle);
                                xr_row.StyleName = sTitle.Name;
                            }
                            else
                            {
                                // altStyle is non-null here whenever useAlternateStyle is true,
                                // because both depend on alternateRowBackgroundColor.
                                xr_row.StyleName = useAlternateStyle ? altStyle.Name : style.Name;
                            }
                        }
                    }
                }

                table.EndRowAddSuppression();

                //set percentages properly
                if (s.column_percent_widths != null)
                {
                    // Column widths are applied before EndInit, after all rows exist.
                    table.SetCellPercentWidth(s.column_percent_widths);
                }
                table.EndInit();
            }

            XRControl t = table;
            // For outside borders, the panel takes over the table's position and size and the
            // table moves to the panel's origin, so one border surrounds the whole table.
            if (table != null && isInsideBorderBox)
            {
                var panel = new DevExpress.XtraReports.UI.XRPanel();
                panel.Borders = BorderSide.All;
                panel.Controls.Add(table);
                panel.LocationF = table.LocationF;
                panel.WidthF = table.WidthF;
                panel.HeightF = table.HeightF;
                table.LocationF = new System.Drawing.PointF(0, 0);
                t = panel;
            }

            if (picture_box != null)
            {
                // Places the picture just left of the header, clamped at 0, and pushes the header
                // right if they still overlap. Example: header at 25 and picture width 20 gives
                // picture at 5 (right edge 25, no overlap), then 0 after the 5 shift.
                picture_box.LeftF = header.LeftF - picture_box.WidthF;
                if (picture_box.LeftF < 0)
                {
                    picture_box.LeftF = 0;
                }
                //bump header over
                if (picture_box.RightF > header.LeftF)
                {
                    header.LeftF += picture_box.RightF;
                }

                picture_box.LeftF = picture_box.LeftF - 5;
                picture_box.TopF = header.TopF;
            }

            // Header and picture share one sub-band so they print on the same line.
            report.subbands.Add(XtraReportUtility.CreateMultiItemSubBand(new DevExpress.XtraReports.UI.XRControl[] { header, picture_box }));

            // The 750-wide divider is omitted for section kinds that set isHeaderDivider false.
            report.subbands.AddRange(XtraReportUtility.CreateSubBands(new DevExpress.XtraReports.UI.XRControl[] { isHeaderDivider ? new Divider(750, 1, 0, 0) : null,
                                                                                t }));

            if (s.childSections != null && s.childSections.Count > 0)
            {
                foreach (LORRAVIAReportSection child_s in s.childSections)
                {
                    // Missing child sections are skipped, as missing top-level sections are in
                    // CreateXtraReport.
                    if (child_s == null) { continue; }
                    // Each child sees this header as its bookmark parent; clearing it afterwards
                    // keeps later siblings of this section from inheriting it.
                    parent = header;
                    AddSection_recursive(ref report, child_s);
                    parent = null;
                }
            }

            // Uses the same content test as the bookmark rule, so every bookmarked main section
            // ends with a page break, as does any section with postPageBreak set.
            if (s.postPageBreak || (s.sectionLevel == LORRAVIAReportSection.eSectionLevel.MAIN_SECTION && ((s.dataRows != null && s.dataRows.Count > 1) || (s.childSections != null && s.childSections.Count > 0))))
            {
                var pageBreak = new DevExpress.XtraReports.UI.XRPageBreak();
                report.subbands.Add(XtraReportUtility.CreateSubBand(pageBreak));
           }


            // Balances the indent raised by the Start* call at the top.
            report.EndSection();
            return report;
        }


        /// <summary>
        /// Returns null without a source document. Otherwise the list order is cover, table of
        /// contents, title, one report per non-null top-level section, then a hidden project
        /// summary, added only when no section in the tree provides one.
        /// </summary>
        public List<DevExpress.XtraReports.UI.XtraReport> CreateXtraReport()
        {
            if (lorravia_report == null) { return null; }
            var ls = new List<DevExpress.XtraReports.UI.XtraReport>();
            // The cover stays alive in the returned list; the previewer uses it later.
            var cover = new CoverPage(lorravia_report.ProjectTitle,lorravia_report.CompanyName, lorravia_report.DateCreated, lorravia_report.CoverPageTitle, lorravia_report.SoftwareNameAndVersion);
            {
                if (!string.IsNullOrWhiteSpace(lorravia_report.CoverImageFilePath))
                {
                    cover.Options.CoverImageFilePath = lorravia_report.CoverImageFilePath;
                }
                ls.Add(cover);

                var toc = new TableOfContentsSection("Table of Contents");
                toc.Bookmark = "Table of Contents";
                ls.Add(toc);

                var title = new TitleSection(lorravia_report.ProjectTitle, lorravia_report.MainTitle);
                title.Bookmark = "Title";
                ls.Add(title);

                var secs = lorravia_report.GetSections();
                foreach (var item in secs)
                {
                    if (item != null)
                    {
                        // Each top-level section gets a fresh report, so its indent starts at 0
                        // and its sub-band list starts empty.
                        var report = new ReportFlowReport(item.Title);
                        report.UseHeaderSuffix = lorravia_report.UseHeaderSuffix;
                        report.subbands = new List<DevExpress.XtraReports.UI.SubBand>();
                        ls.Add(AddSection_recursive(ref report, item));
                    }
                }
                if (!IsProjectSummaryPresent(secs))
                {
                    var summary = new ProjectSummarySection(lorravia_report.FileName, lorravia_report.Author, lorravia_report.ProjectTitle);
                    summary.Visible = false;
                    summary.Name = string.Empty;
                    ls.Add(summary);
                }
            }
            return ls;
        }
    }
}
