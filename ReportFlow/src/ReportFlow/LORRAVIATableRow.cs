/*
 * Defines the row types the table builds, each filling its cells in its constructor through
 * LORRAVIACell.GetCell and setting a named style. Every row exposes IsValid, which compares the
 * number of cells actually created with what that row expects: exactly one, exactly two, at least
 * one, or one per input string. That check lets the table drop rows where a cell could not be
 * made. Image rows split each entry on an image placeholder, turn tokens naming existing files
 * into picture boxes and the rest into labels or plain text, then lay those controls out inside
 * one cell.
 */
using System;
using System.Drawing;
using System.Text;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using ReportFlowCreator;
using System.IO;
using System.Linq;

namespace ReportFlow
{
    #region classes.base
    /// <summary>
    /// IsValid is the gate LORRAVIATable.verified uses to decide whether a row is added.
    /// </summary>
    public abstract class LORRAVIATableRowBase : XRTableRow
    {
        public abstract bool IsValid { get; }

        public LORRAVIATableRowBase():base()
        {

        }
    }

    public class LORRAVIATableRow : LORRAVIATableRowBase
	{
        public LORRAVIATableRow() : base()
		{
		}
        public override bool IsValid
        {
            get
            {
                // A generic row counts as valid as soon as it holds any cell.
                return Cells != null && Cells.Count > 0;
            }
        }
    }

    public class TitleRow : LORRAVIATableRowBase
    {

        public TitleRow(string txt) : base()
        {
            StyleName = "RowTitleStyle";
            var c = LORRAVIACell.GetCell<LORRAVIACell>(txt);
            if (c != null)
                Cells.Add(c);
        }

        public override bool IsValid
        {
            get
            {
                // Exactly one cell is required, so a title whose cell could not be created is
                // rejected.
                return Cells != null && Cells.Count == 1;
            }
        }
    }
    public class SubTitleRow : LORRAVIATableRowBase
    {
        public SubTitleRow(string txt) : base()
        {
            StyleName = "RowSubTitleStyle";
            var c = LORRAVIACell.GetCell<LORRAVIACell>(txt);
            if (c != null)
                Cells.Add(c);
        }

        public override bool IsValid
        {
            get
            {
                // Same one-cell rule as TitleRow.
                return Cells != null && Cells.Count == 1;
            }
        }
    }
    public class MultipleHeaderRow : LORRAVIATableRowBase
    {
        /// <summary>
        /// Starts at -1, so a row built from a null array, which returns before setting it, can
        /// never match a cell count and stays invalid.
        /// </summary>
        public int DataLength { get; private set; } = -1;

        public MultipleHeaderRow(params string[] data) : base()
        {
            if(data == null)
            {
                return;
            }
            StyleName = "RowSubTitleStyle";
            TextAlignment = TextAlignment.MiddleCenter;
            DataLength = data.Length;
            foreach (var txt in data)
            {
                var c = LORRAVIACell.GetCell<LORRAVIACell>(txt);
                if (c != null)
                {
                    c.TextAlignment = TextAlignment.MiddleCenter;
                    Cells.Add(c);
                }                    
            }
        }

        public override bool IsValid
        {
            get
            {
                // Compares the cells made with the number of strings given, so the row is rejected
                // if GetCell returned null for any entry; 3 strings but only 2 cells makes the row
                // invalid.
                return Cells != null && Cells.Count == DataLength;
            }
        }
    }

	public class ColourRow : LORRAVIATableRowBase
    {
        public ColourRow(string txt, Color colr,string optional = "") : base()
        {
            StyleName = "RowDefaultStyle";
            var textCell = LORRAVIACell.GetCell<LORRAVIACell>(txt);
            if (textCell != null)
                Cells.Add(textCell);
            // A null optional text becomes an empty string first, so the colour cell gets empty
            // text instead of null.
            var colourCell = LORRAVIACell.GetCell<LORRAVIACell>(optional == null ? "":optional);
            if (colourCell != null)
            {
                colourCell.BackColor = colr;
                Cells.Add(colourCell);
            }
                
        }

        public override bool IsValid
        {
            get
            {
                // The text cell and the colour cell must both exist.
                return Cells != null && Cells.Count == 2;
            }
        }
    }

	public class ImageRow : LORRAVIATableRowBase
	{
		public ImageRow( bool hasCenteredText, int sizeX, int sizeY, string image_path) : base()
		{
			StyleName = "RowDefaultStyle";
			//notice the LORRAVIACell can hold any number of contorl within it
			AddImageCell(image_path, hasCenteredText, sizeX, sizeY);
		}
		public ImageRow( bool hasCenteredText, params string[] data) : base()
		{
			StyleName = "RowDefaultStyle";
            foreach (var img in data)
            {
                AddImageCell(img, hasCenteredText);
            }
		}

		protected void AddImageCell(string txt, bool hasCenteredText = false, int sizeX = -1, int sizeY = -1)
		{
			// Starts from an empty cell that is kept when txt is null or empty, so even then an
			// empty cell is laid out and added to the row.
			LORRAVIACell c = LORRAVIACell.GetCell<LORRAVIACell>("");
			if (!string.IsNullOrEmpty(txt))
			{
                bool at_least_one_is_img = false;
                string[] splitter = { LORRAVIAReportSection.IMGPlaceholder };
                // Splits the entry on the image placeholder, dropping empty pieces; each piece is
                // then offered to InsertXRPictureBox, which adds a picture for an existing file or
                // a label for other non-blank text.
                string[] tokens = txt.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
                StringBuilder s = new StringBuilder();
                foreach(string token in tokens)
                {
                    // The |= keeps the flag true once any token has become a picture, so tokens
                    // after that are no longer collected into the plain-text fallback.
                    at_least_one_is_img |= this.InsertXRPictureBox(ref c, token,sizeX,sizeY);

                    if (!at_least_one_is_img)
                    {
                        // if none of the token is an image
                        bool the_whole_string_is_not_an_image = !ReportFlowReport.SupportedImageExtensions.Any(
                            q => tokens.Contains(q));
                        
                        if (the_whole_string_is_not_an_image)
                        {
                            // the string is not an image,
                            s.Append(token);
                            s.Append(" ");
                        }
                    }
                }

                // Rebuilds the cell from the collected text, each token followed by a space,
                // discarding any labels InsertXRPictureBox added, so a text-only entry becomes one
                // aligned text cell instead of several labels.
                if(!at_least_one_is_img)
                {
                    c = LORRAVIACell.GetCell<LORRAVIACell>(s.ToString());
                    c.TextAlignment = hasCenteredText ? TextAlignment.MiddleCenter : TextAlignment.MiddleLeft;
                }
            }
            bool translateOverNeeded = false;
            float maxHeightInclusive = 0;
            // Places each control after the right edge of the one before it. With more than two
            // controls a picture box starts back at left 0, and from then on each later control
            // moves down past the lowest bottom (top + height) of the controls before the latest
            // picture. For a label at 0 sized 100 × 20, then a picture 200 wide, then a label: the
            // picture goes to left 0 and top 20, the last label to left 200 and top 20.
            for (int i = 1; i < c.Controls.Count; i++)
            {
                // for untranslated controls, causes overlapping
                c.Controls[i].LeftF += c.Controls[i - 1].RightF;
                if(c.Controls[i] is XRPictureBox && c.Controls.Count > 2)
				{
                    c.Controls[i].LeftF = 0;
                    translateOverNeeded = true;
                    for (int j =0;j<i;j++)
					{
                        maxHeightInclusive = Math.Max(maxHeightInclusive, c.Controls[j].TopF + c.Controls[j].HeightF );
                    }           
                }
                if (translateOverNeeded)
                {
                    c.Controls[i].TopF += maxHeightInclusive;
                }
            }
            Cells.Add(c);
		}
        /// <summary>
        /// [LORRAVIA Scoring -145] inserts a picture box if the string is a path to a file,
        /// otherwise a label holding the text.
        /// </summary>
        /// <returns> did it imbed a PictureBox </returns>
        protected bool InsertXRPictureBox(ref LORRAVIACell cell,string token,int width = -1, int height = -1)
        {
            // File.Exists decides the kind of token: an existing path becomes a picture box,
            // anything else a label.
            if (File.Exists(token))  //if the input is a file-path to an images
            {
                XRPictureBox newPic = ReportFlowReport.GetXRPictureBox(token, ImageAlignment.TopLeft);
                if(newPic != null)
				{
                    // Size is applied only when both width and height are given; with the defaults
                    // of -1 the picture keeps the size GetXRPictureBox gave it.
                    if (width != -1 && height != -1)
                    {
                        newPic.WidthF = width;
                        newPic.HeightF = height;
                    }
                    newPic.Sizing = ImageSizeMode.Squeeze;
                    newPic.Borders = BorderSide.None;
                    cell.Controls.Add(newPic);
                    return true;
                }
            }
            else // not an image
            {
                if (!String.IsNullOrWhiteSpace(token))
                {
                    XRLabel plainTxt = new XRLabel();
                    plainTxt.Text = token;
                    plainTxt.Borders = BorderSide.None;
                    cell.Controls.Add(plainTxt);
                }
                //else fail silently otherwise the whole thing will be not run
                //due to an exception happends in the middle of the running, but that's not the fact we should crash the entire thing.

            }
            // False is also returned when the file exists but GetXRPictureBox yields null, and
            // then that token adds nothing to the cell.
            return false;
        }
        public override bool IsValid
		{
			get
			{
                // Any cell makes the row valid; an image row built from an empty array has no
                // cells and is rejected.
                return Cells != null && Cells.Count > 0;
			}
		}
		
	
	}

	public class DescriptionRow : LORRAVIATableRowBase
    {
        public DescriptionRow(string header, string txt) : base()
        {
            StyleName = "RowDefaultStyle";
            var headerCell = LORRAVIACell.GetCell<LORRAVIACell>(header);
            if (headerCell != null)
                Cells.Add(headerCell);
            var textCell = LORRAVIACell.GetCell<LORRAVIACell>(txt);
            if (textCell != null)
                Cells.Add(textCell);
        }
        public override bool IsValid
        {
            get
            {
                // The header cell and the text cell must both exist; the header arrives with any
                // suffix already added by LORRAVIATable.
                return Cells != null && Cells.Count == 2;
            }
        }
    }

	public class DataRow : LORRAVIATableRowBase
	{
        /// <summary>
        /// Same -1 sentinel as MultipleHeaderRow: a null array leaves it unset, so the row stays
        /// invalid.
        /// </summary>
        public int DataLength { get; private set; } = -1;
        public DataRow(TextAlignment ta, params string[] data) : base()
        {
            if(data == null)
            {
                return;
            }
            StyleName = "RowDefaultStyle";
            // Alignment is set on the row and again on each cell as it is created.
            TextAlignment = ta;
            DataLength = data.Length;
            foreach (var s in data)
            {
                var c = LORRAVIACell.GetCell<LORRAVIACell>(s);
                if (c != null)
                {
                    c.TextAlignment = ta;
                    Cells.Add(c);
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                return Cells != null && Cells.Count == DataLength;
            }
        }
    }

    /// <summary>
    /// Reuses DataRow's cell building and validity; only the style changes, set after the base
    /// constructor has applied the default style.
    /// </summary>
    public class DataTitleRow : DataRow
    {
        public DataTitleRow(TextAlignment ta, params string[] data) : base(ta, data)
        {
            StyleName = "RowDataTitleStyle";
        }
    }

    public class DataHighlightRow : DataRow
    {
        public DataHighlightRow(TextAlignment ta, params string[] data) : base(ta, data)
        {
            StyleName = "RowHighlightStyle";
        }
    }


    /// <summary>
    /// Always centred, with the cover-page style replacing the default one.
    /// </summary>
    public class CoverPageRow : DataRow
    {
        public CoverPageRow(params string[] data) : base(TextAlignment.MiddleCenter, data)
        {
            StyleName = "RowCoverPageStyle";
        }
    }
	#endregion
}
