using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    /// <summary>
    /// The title at the start of the report body: the project title, and the main title under it when one is given.
    /// </summary>
    public class TitleSection : ReportFlowReport
    {
        public TitleSection(string projectTitle, string mainTitle) : base("Title")
        {
            subbands = new List<SubBand>(XtraReportUtility.CreateSubBands(
                string.IsNullOrEmpty(projectTitle) ? null : new ExtraLargeLabelTitle(projectTitle, 25, 50, 700, 50) { TextAlignment = TextAlignment.MiddleCenter },
                string.IsNullOrEmpty(mainTitle) ? null : new LargeLabelTitle(mainTitle, 25, 10, 700, 25) { TextAlignment = TextAlignment.MiddleCenter }));
        }
    }
}
