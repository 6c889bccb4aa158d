using ReportFlowCreator;

namespace ReportFlow;
/// <summary>
/// This interface should be implemented by whatever random class is contains the data to create a "summary report space and summary report". 
/// I run it as a member in this project's main Program but it really doesn't matter. Whatever program implements the summary report space is what implementes this interface
/// </summary>
public interface IProjectSummary
{
	/// <summary>
	/// Builds the summary section from the project location, title and author below.
	/// </summary>
	public LORRAVIAReportSection AddProjectSummary();
	public string ProjectLocation { get; }
	public string ProjectTitle {  get; }
	public string ProjectAuthor { get; }
}
