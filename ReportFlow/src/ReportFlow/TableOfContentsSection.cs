using System.Drawing;
using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    /// <summary>
    /// The contents page: a table of contents under the given heading, followed by a page break.
    /// </summary>
    public class TableOfContentsSection : ReportFlowReport
    {
        public TableOfContentsText page_contents;

        public TableOfContentsSection(string title) : base(title)
        {
            page_contents = new TableOfContentsText(title) { LocationF = new PointF(25, 10), SizeF = new SizeF(700, 50) };
            subbands = new List<SubBand>(XtraReportUtility.CreateSubBands(page_contents, new XRPageBreak()));
        }
    }
}
