using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using ReportFlow;

namespace ReportFlowCreator
{
    public partial class LORRAVIAReportSection : BaseDataObject
    {
        /// <summary>
        /// Rows are turned into table rows in list order; rows with null or empty data are skipped
        /// when the table is built.
        /// </summary>
        public List<LORRAVIAInfoTableRow> dataRows;
        /// <summary>
        /// Children are added after this section's own header and table, with this section's header
        /// as their bookmark parent.
        /// </summary>
        public List<LORRAVIAReportSection> childSections;

        public bool isProjectSummarySection = false;
        public bool alternateRowBackgroundColor = false;
        public enum eBorderStyle
        {
            BORDER_STYLE_NONE,
            BORDER_STYLE_ALL,
            BORDER_STYLE_OUTSIDE
        }
        public eBorderStyle borderStyle = eBorderStyle.BORDER_STYLE_NONE;

        public enum eSectionLevel
        {
            MAIN_SECTION,
            SUB_SECTION,
            UNDERLINED_SECTION,
            BOLD_TEXT_SECTION
        }
        public eSectionLevel sectionLevel = eSectionLevel.MAIN_SECTION; //section level is main by default

        public bool maximizeSize = false; //pushes to left edge of document
        /// <summary>
        /// When set, every file path between placeholders in Title becomes the heading picture and
        /// the rest is kept as the title text.
        /// </summary>
        public bool hasImage = false;   //set this on if title header has an image placeholder (see IMGPlaceholder below)
        public float vSeparatorHeight = 25;

        /// <summary>
        /// Used as the split separator for Title, so it must not occur in ordinary heading text.
        /// </summary>
        public static string IMGPlaceholder = "[IMG]"; //the character(s) for the place holder in title
    }
}
