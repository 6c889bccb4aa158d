/*
 * Declares a named report that keeps clearable lists of comment text and image paths and exposes
 * each as an array of sub-bands.
 */
using DevExpress.XtraReports.UI;
using SeldaDor;
using static System.Net.Mime.MediaTypeNames;
using static System.Net.WebRequestMethods;

namespace ReportFlow;

public interface IAnnotatedReport
{
	public string Name { get; }
	public void ClearComments();
	public void AddComment(string comments); 

	public void ClearImagePaths();
	public void AddImagePath(string paths);
	public SubBand[] CommentBands { get; }
	public SubBand[] ImageBands { get;  }
}
