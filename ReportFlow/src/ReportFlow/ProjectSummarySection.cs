using System.IO;
using ReportFlowCreator;

namespace ReportFlow
{
    /// <summary>
    /// Carries the project's file location, title and author, which the previewer reads for the header and footer
    /// fields.
    /// </summary>
    public class ProjectSummarySection : ReportFlowReport, IProjectSummary
    {
        public ProjectSummarySection(string projectLocation, string projectAuthor, string projectTitle) : base("Project Summary")
        {
            ProjectLocation = projectLocation;
            ProjectAuthor = projectAuthor;
            ProjectTitle = projectTitle;
        }

        public string ProjectLocation { get; }
        public string ProjectTitle { get; }
        public string ProjectAuthor { get; }

        /// <summary>
        /// One description row for each of the title, author and file name that is set.
        /// </summary>
        public LORRAVIAReportSection AddProjectSummary()
        {
            LORRAVIAReportSection section = new LORRAVIAReportSection("Project Summary", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            if (!string.IsNullOrEmpty(ProjectTitle))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow("Project Title", ProjectTitle));
            if (!string.IsNullOrEmpty(ProjectAuthor))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow("Author", ProjectAuthor));
            if (!string.IsNullOrEmpty(ProjectLocation))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow("File Name", Path.GetFileName(ProjectLocation)));
            return section;
        }
    }
}
