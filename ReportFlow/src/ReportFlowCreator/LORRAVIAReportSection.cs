/*
 * Describes one report section and converts the whole section tree to and from SeldaDor XML. A
 * section has a title, level, border style and layout flags, plus optional table rows, column
 * percentage widths and nested child sections. toXML and fromXML recurse through child sections:
 * each nested section is written as a lorravia_section element and rebuilt on a new instance.
 * Table rows are handled by LORRAVIAInfoTableRow. The three lists start null and are created only
 * when the first item is added or read.
 */
using System.Collections.Generic;
using SeldaDor;

namespace ReportFlowCreator
{
    public class LORRAVIAReportSection
    {
        /// <summary>
        /// Members after the first take the values 1 to 3 implicitly; the saved form is the
        /// DescriptionWithFileLabel file label, not the number.
        /// </summary>
        public enum eSectionLevel
        {
            [DescriptionWithFileLabel("MainSection", "MainSection")]
            MAIN_SECTION = 0,
            [DescriptionWithFileLabel("SubSection", "SubSection")]
            SUB_SECTION,
            [DescriptionWithFileLabel("UnderlinedSection", "UnderlinedSection")]
            UNDERLINED_SECTION,
            [DescriptionWithFileLabel("BoldTextSection", "BoldTextSection")]
            BOLD_TEXT_SECTION,
        };

        public enum eBorderStyle
        {
            [DescriptionWithFileLabel("None", "None")]
            BORDER_STYLE_NONE = 0,
            [DescriptionWithFileLabel("All", "All")]
            BORDER_STYLE_ALL,
            [DescriptionWithFileLabel("Outside", "Outside")]
            BORDER_STYLE_OUTSIDE
        };

        /// <summary>
        /// A fixed marker string returned on every access; this class does not read it itself.
        /// </summary>
        public static string IMGPlaceholder { get { return "$$$IMG$$$"; } }

        /// <summary>
        /// All parameters have defaults, so new LORRAVIAReportSection() gives an untitled main
        /// section with no border, no image, a zero font offset and every flag false. That is the
        /// state fromXML starts from.
        /// </summary>
        public LORRAVIAReportSection(string title = "", eSectionLevel sec = eSectionLevel.MAIN_SECTION, eBorderStyle bStyle = eBorderStyle.BORDER_STYLE_NONE, bool bHasImage = false, int font_sizeOffset = 0, bool bMaxSize = false, bool bAlternateRowBackgroundColor = false, bool bHasPageBreak = false, bool bIgnoreIndent = false)
        {
            Title = title;
            sectionLevel = sec;
            dataRows = null;
			childSections = null;
			borderStyle = bStyle;
			column_percent_widths = null;
            hasImage = bHasImage;
            fontSizeOffset = font_sizeOffset;
            maximizeSize = bMaxSize;
            alternateRowBackgroundColor = bAlternateRowBackgroundColor;
            postPageBreak = bHasPageBreak;
            ignoreIndent = bIgnoreIndent;
        }

        /// <summary>
        /// Creates the row list on first use, so a section with no rows keeps a null list and
        /// writes no dataRows element.
        /// </summary>
        public void addDataRow(LORRAVIAInfoTableRow row)
        {
            if (dataRows == null)
            {
                dataRows = new List<LORRAVIAInfoTableRow>();
            }

            dataRows.Add(row);
        }

        /// <summary>
        /// The child list is likewise made on the first add.
        /// </summary>
        public void addSection(LORRAVIAReportSection new_section)
        {
            if (childSections == null)
            {
                childSections = new List<LORRAVIAReportSection>();
            }
            childSections.Add(new_section);
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy; the values are not checked, for example
        /// against a total of 100.
        /// </summary>
        public void SetColumnPercentageWidths(List<int> percent_widths)
        {
            column_percent_widths = percent_widths;
        }

        /// <summary>
        /// Unlike LORRAVIAInfoTableRow, every scalar is written even when it holds its default. A null
        /// list writes no element.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("Title", Title);
            xParent.Item("sectionLevel", SeldaDor.EnumViewConverter.GetEnumFileLabel(sectionLevel));
            xParent.Item("hasImage", hasImage);
            xParent.Item("maximizeSize", maximizeSize);
            xParent.Item("alternateRowBackgroundColor", alternateRowBackgroundColor);
            xParent.Item("postPageBreak", postPageBreak);
            xParent.Item("ignoreIndent", ignoreIndent);
            xParent.Item("fontSizeOffset", fontSizeOffset);
            xParent.Item("borderStyle", SeldaDor.EnumViewConverter.GetEnumFileLabel(borderStyle));

            if (column_percent_widths != null)
            {
                // Widths keep their list order across a save and load.
                XObjectElement colPercentWidthsElement = new XObjectElement("column_percent_widths", typeof(List<>));
                foreach (int w in column_percent_widths) 
                {
                    colPercentWidthsElement.Item("width", w);
                }

                xParent.Add(colPercentWidthsElement);
            }

            if (dataRows != null)
            {
                XObjectElement dataRowsElement = new XObjectElement("dataRows", dataRows.GetType());
                foreach (LORRAVIAInfoTableRow r in dataRows)
                {
                    // Each row goes in its own row element, filled by LORRAVIAInfoTableRow.toXML,
                    // which omits settings left at their defaults.
                    XObjectElement dataRowElement = new XObjectElement("row", r.GetType());
                    dataRowsElement.Add(r.toXML(dataRowElement, xDoc));
                }

                xParent.Add(dataRowsElement);
            }

            if (childSections != null)
			{
                // Each child writes its own rows and children, so the whole subtree lands under
                // this section's element.
                XObjectElement childrenElement = new XObjectElement("childSections", childSections.GetType());
                foreach (LORRAVIAReportSection s in childSections)
                {
                    XObjectElement childElement = new XObjectElement("lorravia_section", s.GetType());
                    childrenElement.Add(s.toXML(childElement, xDoc));
                }

                xParent.Add(childrenElement);
            }

            return xParent;
        }

        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Each Item call is passed the current value; on the fresh instances that fromXML
            // creates for children, these are the constructor defaults.
            this.Title = xParent.Item("Title", this.Title);
            this.sectionLevel = xParent.Item<eSectionLevel>("sectionLevel", this.sectionLevel);
            this.hasImage = xParent.Item("hasImage", hasImage);
            this.maximizeSize = xParent.Item("maximizeSize", this.maximizeSize);
            this.alternateRowBackgroundColor = xParent.Item("alternateRowBackgroundColor", this.alternateRowBackgroundColor);
            this.ignoreIndent = xParent.Item("ignoreIndent", this.ignoreIndent);
            this.postPageBreak = xParent.Item("postPageBreak", this.postPageBreak);
            this.fontSizeOffset = xParent.Item("fontSizeOffset", this.fontSizeOffset);
            this.borderStyle = xParent.Item<eBorderStyle>("borderStyle", this.borderStyle);

            // Existing widths are cleared rather than replaced, so a missing element empties a
            // list that was set but leaves a null list null.
            column_percent_widths?.Clear();
            XObjectElement col_percent_widths_element = xParent.ObjectElement("column_percent_widths");
            if (col_percent_widths_element != null)
            {
                int val = -1;
                foreach (XObjectElement colw in col_percent_widths_element.ObjectElements())
                {
                    if (column_percent_widths == null)
                    {
                        column_percent_widths = new List<int>();
                    }
                    // Each width is written as a flat <width>25</width> element, so its own text is
                    // the value; a width element without a value reads as -1.
                    val = int.TryParse(colw.Value, out int w) ? w : -1;
                    column_percent_widths.Add(val);
                }
            }

            // An empty dataRows element creates no list, so a section saved with an empty row list
            // reloads with null rows.
            dataRows?.Clear();
            XObjectElement dataRowsElement = xParent.ObjectElement("dataRows");
            if (dataRowsElement != null)
			{
                foreach (XObjectElement rows in dataRowsElement.ObjectElements()) 
                {
                    if (dataRows == null)
                    {
                        dataRows = new List<LORRAVIAInfoTableRow>();
                    }
                    // Each row starts from its init defaults before fromXML reads over them.
                    LORRAVIAInfoTableRow r = new LORRAVIAInfoTableRow();
                    r.fromXML(rows, xDoc);
                    dataRows.Add(r);
                }
			}

            childSections?.Clear();
            XObjectElement childSectionsElement = xParent.ObjectElement("childSections");
            if (childSectionsElement != null)
			{
                foreach (XObjectElement childSecs in childSectionsElement.ObjectElements())
                {
                    if (childSections == null)
                    {
                        childSections = new List<LORRAVIAReportSection>();
                    }
                    // A new section for each child, read recursively, so the nesting depth in the
                    // file is matched in the rebuilt tree.
                    LORRAVIAReportSection s = new LORRAVIAReportSection();
                    s.fromXML(childSecs, xDoc);
                    childSections.Add(s);
                }
			}
        }

        public string Title { get; set; }
        public eSectionLevel sectionLevel { get; set; }
        public bool hasImage { get; set; }
        public bool maximizeSize { get; set; }
        public bool alternateRowBackgroundColor { get; set; }
        public bool ignoreIndent { get; set; }
        public bool postPageBreak { get; set; }
        public int fontSizeOffset { get; set; }
        public eBorderStyle borderStyle { get; set; }
        /// <summary>
        /// These lists are null until something is added or read, so callers must check for null
        /// before iterating.
        /// </summary>
        public List<LORRAVIAInfoTableRow> dataRows { get; set; }
        public List<LORRAVIAReportSection> childSections { get; set; }
        public List<int> column_percent_widths { get; set; }
    }
}
