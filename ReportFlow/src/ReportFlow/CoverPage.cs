using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    /// <summary>
    /// The cover page: company logo, cover title, cover image, a summary table of the project title, company, date
    /// and software, and the three free texts, each part shown as Options choose; it ends with a page break and is
    /// printed without the header and footer.
    /// </summary>
    public class CoverPage : ReportFlowReport, ICoverPage, IReportWithoutMargins
    {
        private readonly string cover_page_title;
        public LORRAVIATable summary_table;

        public CoverPage(string projectTitle, string companyName, string dateCreated, string coverPageTitle, string softwareNameAndVersion)
            : base("Cover Page")
        {
            cover_page_title = coverPageTitle;
            Options.CompanyName = companyName;
            summary_table = new LORRAVIATable(BorderSide.None, this);
            foreach (string line in new[] { projectTitle, companyName, dateCreated, softwareNameAndVersion })
            {
                if (!string.IsNullOrWhiteSpace(line))
                    summary_table.InsertCoverPageRow(line);
            }
        }

        public CoverPageOptions Options { get; } = new CoverPageOptions();

        /// <summary>
        /// Built from Options on every call, so edits in the cover page window show at the next regeneration.
        /// </summary>
        public override SubBand[] PrintSubBands()
        {
            List<XRControl> items = new List<XRControl>();
            if (Options.UseCompanyLogo && !string.IsNullOrEmpty(Options.CompanyLogoFilePath))
                items.Add(new LORRAVIAPictureBox(ImageSizeMode.ZoomImage, CoverPageEditControl.Convert(Options.CompanyLogoAlignment))
                    { ImageUrl = Options.CompanyLogoFilePath, SizeF = new SizeF(750, 100) });
            items.Add(new ExtraLargeLabelTitle(cover_page_title, 25, 50, 700, 50) { TextAlignment = TextAlignment.MiddleCenter });
            if (Options.UseCoverImage && !string.IsNullOrEmpty(Options.CoverImageFilePath))
                items.Add(new LORRAVIAPictureBox(ImageSizeMode.ZoomImage, CoverPageEditControl.Convert(Options.CoverImageAlignment))
                    { ImageUrl = Options.CoverImageFilePath, SizeF = new SizeF(750, 400) });
            items.Add(summary_table);
            foreach ((bool use, string text) in new[] { (Options.UseTextBox1, Options.TextBox1), (Options.UseTextBox2, Options.TextBox2), (Options.UseTextBox3, Options.TextBox3) })
            {
                if (use && !string.IsNullOrEmpty(text))
                    items.Add(new CommentText(text, 25, 10));
            }
            items.Add(new XRPageBreak());
            return XtraReportUtility.CreateSubBands(items.ToArray());
        }
    }
}
