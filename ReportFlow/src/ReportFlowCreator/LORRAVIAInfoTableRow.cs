/*
 * Holds one row of report table data and converts it to and from SeldaDor XML elements: a row
 * type, an array of cell strings, and optional colour, image file and image size settings. Rows
 * are built through the constructors or the add* factories, and each constructor runs init first,
 * so every field starts at its default before the type and cells are set. toXML always writes the
 * row type but writes other settings only when they differ from those defaults. fromXML, called on
 * a new row, then keeps the defaults for anything the file leaves out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SeldaDor;

namespace ReportFlowCreator
{
    public class LORRAVIAInfoTableRow
    {
        /// <summary>
        /// Each member carries a DescriptionWithFileLabel, and toXML stores that file label through
        /// EnumViewConverter rather than the numeric value.
        /// </summary>
        public enum eRowType
        {
            [DescriptionWithFileLabel("DataRow", "DataRow")]
            DATA_ROW = 0,
            [DescriptionWithFileLabel("DataNoHeaderRow", "DataNoHeaderRow")]
            DATA_ROW_NO_HEADER = 1,
            [DescriptionWithFileLabel("DataCenteredRow", "DataCenteredRow")]
            DATA_ROW_CENTERED = 2,
            [DescriptionWithFileLabel("DataIndexRow", "DataIndexRow")]
            DATA_ROW_INDEX = 3,
            [DescriptionWithFileLabel("DataTitleRow", "DataTitleRow")]
            DATA_TITLE = 4,
            [DescriptionWithFileLabel("DataTitleLeftRow", "DataTitleLeftRow")]
            DATA_TITLE_LEFT = 5,
            [DescriptionWithFileLabel("DataDescRow", "DataDescRow")]
            DESC_ROW = 6,
            [DescriptionWithFileLabel("DataDescNoHeaderRow", "DataDescNoHeaderRow")]
            DESC_ROW_NO_HEADER = 7,
            [DescriptionWithFileLabel("DataColorRow", "DataColorRow")]
            COLOR_ROW = 8,
            [DescriptionWithFileLabel("DataColorNoHeaderRow", "DataColorNoHeaderRow")]
            COLOR_ROW_NO_HEADER = 9,
            [DescriptionWithFileLabel("DataTitleHeaderRow", "DataTitleHeaderRow")]
            TITLE_HEADER = 10,
            [DescriptionWithFileLabel("DataSubHeaderRow", "DataSubHeaderRow")]
            SUB_HEADER = 11,
            [DescriptionWithFileLabel("DataMultipleHeaderRow", "DataMultipleHeaderRow")]
            MULTIPLE_HEADER = 12,
            [DescriptionWithFileLabel("DataCoverPageRow", "DataCoverPageRow")]
            COVER_PAGE = 13,
            [DescriptionWithFileLabel("DataImageRow", "DataImageRow")]
            IMAGE_ROW = 14,
            [DescriptionWithFileLabel("DataImageHeaderRow", "DataImageHeaderRow")]
            IMAGE_HEADER_ROW = 15,
            [DescriptionWithFileLabel("DataRightAlignedRow", "DataRightAlignedRow")]
            DATA_ROW_RIGHT_ALIGNED = 16,
            [DescriptionWithFileLabel("HighlightedRow", "HighlightedRow")]
            DATA_ROW_HIGHLIGHTED = 17,
        };

        public LORRAVIAInfoTableRow.eRowType rowType;
        public bool hasCenteredText;
        public bool hasDataHeader;
        public string[] data;

        /// <summary>
        /// Per-instance defaults that init assigns and toXML compares against; this one is false
        /// because nothing sets it.
        /// </summary>
        private bool DEFAULT_HAS_CENTERED_TEXT;
        private Color DEFAULT_COLOR = Color.White;
        /// <summary>
        /// -1 marks an image width or height that has not been given, and keeps it out of the saved
        /// XML.
        /// </summary>
        private int DEFAULT_WIDTH_HEIGHT = -1;
        private bool DEFAULT_HAS_DATA_HEADER = true;

        public LORRAVIAInfoTableRow()
        {
            init();
        }

        private void init()
        {
            rowType = LORRAVIAInfoTableRow.eRowType.DATA_ROW;
            data = null;
            data_color = this.DEFAULT_COLOR;
            image_width = image_height = DEFAULT_WIDTH_HEIGHT;
            hasCenteredText = this.DEFAULT_HAS_CENTERED_TEXT;
            hasDataHeader = this.DEFAULT_HAS_DATA_HEADER;
            image_filename = string.Empty;
        }
        /// <summary>
        /// Stores the given array itself, so a caller passing an existing array shares it with the
        /// row; calling with no strings leaves an empty array, not null.
        /// </summary>
        public LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType type, params string[] in_data)
        {
            init();
            rowType = type;
            data = in_data;
        }

        public LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType type, params double[] in_data)
        {
            init();
            rowType = type;
            // With no numbers, data stays null, unlike the string constructor, which stores an
            // empty array.
            if (in_data.Length == 0)
            {
                return;
            }
            data = new string[in_data.Length];
            for (int i = 0; i < in_data.Length; ++i)
            {
                // Formats with the current culture, so 2.5 becomes "2,5" under a comma-decimal
                // culture; data_as_double parses with that same culture.
                data[i] = string.Format("{0}", in_data[i]);
            }
        }

        public static LORRAVIAInfoTableRow addDescriptionRow(params string[] in_data)
        {
            return new LORRAVIAInfoTableRow(eRowType.DESC_ROW, in_data);
        }

        public static LORRAVIAInfoTableRow addDataRow(params string[] in_data)
        {
            return new LORRAVIAInfoTableRow(eRowType.DATA_ROW, in_data);
        }

        public static LORRAVIAInfoTableRow addColorRow(Color color, params string[] in_data)
        {
            // The initializer runs after the constructor's init, so the given colour replaces the
            // White default.
            return new LORRAVIAInfoTableRow(eRowType.COLOR_ROW, in_data) { data_color = color };
        }

        /// <summary>
        /// Title and header types return false; every other type, including cover page and image
        /// rows, counts as a regular data row.
        /// </summary>
        public static bool isRegularDataRow(LORRAVIAInfoTableRow.eRowType type)
        {
            switch (type)
            {
                case LORRAVIAInfoTableRow.eRowType.DATA_TITLE:
                case LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT:
                case LORRAVIAInfoTableRow.eRowType.TITLE_HEADER:
                case LORRAVIAInfoTableRow.eRowType.SUB_HEADER:
                case LORRAVIAInfoTableRow.eRowType.MULTIPLE_HEADER:
                case LORRAVIAInfoTableRow.eRowType.IMAGE_HEADER_ROW:
                    return false;
                default:
                    return true;
            }
        }

        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Each Item call is passed the field's current value; on a freshly constructed row
            // these are the defaults that toXML leaves out.
            rowType = xParent.Item<eRowType>("rowType", rowType);

            hasCenteredText = xParent.Item("hasCenteredText", hasCenteredText);
            hasDataHeader = xParent.Item("hasDataHeader", hasDataHeader);

            image_filename = xParent.Item("image_filename", image_filename);
            image_width = xParent.Item("image_width", image_width);
            image_height = xParent.Item("image_height", image_height);

            byte R = xParent.Item("R", this.data_color.R);
            byte G = xParent.Item("G", this.data_color.G);
            byte B = xParent.Item("B", this.data_color.B);
            // Only red, green and blue are stored, so the rebuilt colour is always fully opaque.
            data_color = Color.FromArgb(R, G, B);

            List<string> datalist = new List<String>();
            XObjectElement dataElement = xParent.ObjectElement("data");
            if (dataElement != null)
            {
                string val = string.Empty;
                foreach (XObjectElement d in dataElement.ObjectElements())
                {
                    val = d.Value;
                    datalist.Add(val);
                }
            }
            // Cells are read in element order, and with no data element the row ends up with an
            // empty array rather than null.
            data = datalist.ToArray();
        }

        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("rowType", SeldaDor.EnumViewConverter.GetEnumFileLabel(rowType));

            if (hasCenteredText != DEFAULT_HAS_CENTERED_TEXT)
            {
                xParent.Item("hasCenteredText", hasCenteredText);
            }

            if (hasDataHeader != DEFAULT_HAS_DATA_HEADER)
            {
                xParent.Item("hasDataHeader", hasDataHeader);
            }

            if (!string.IsNullOrWhiteSpace(image_filename))
            {
                xParent.Item("image_filename", image_filename);
            }

            if (image_width != DEFAULT_WIDTH_HEIGHT)
            {
                xParent.Item("image_width", image_width);
            }

            if (image_height != DEFAULT_WIDTH_HEIGHT)
            {
                xParent.Item("image_height", image_height);
            }

            if (data_color != DEFAULT_COLOR)
            {
                xParent.Item("R", data_color.R);
                xParent.Item("G", data_color.G);
                xParent.Item("B", data_color.B);
            }

            if (data != null)
            {
                XObjectElement dataElement = new XObjectElement("data", data.GetType());
                foreach (string d in data)
                {
                    // Each cell becomes its own data_string item inside the data element, in array
                    // order, which is the order fromXML reads them back.
                    dataElement.Item("data_string", d);
                }

                xParent.Add(dataElement);
            }
            return xParent;
        }

        public Color data_color { get; set; }
        public int image_width { get; set; }
        public int image_height { get; set; }
        public string image_filename { get; set; }

        public double[] data_as_double()
        {
            // A null cell list gives null, and a cell that fails to parse becomes 0, so {"1.5",
            // "n/a"} yields {1.5, 0} under a dot-decimal culture.
            if (data != null)
            {
                double[] newData = new double[data.Length];
                for (int i = 0; i < data.Length; ++i)
                {
                    try
                    {
                        newData[i] = double.Parse(data[i]);
                    }
                    catch (Exception e)
                    {
                        newData[i] = 0;
                    }
                }

                return newData;
            }

            return null;
        }
    }
}
