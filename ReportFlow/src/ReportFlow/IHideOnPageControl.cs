using System.Collections.Generic;

namespace ReportFlow;

/// <summary>
/// This is a api call type interface that allows the code you are calling with it to tell the report spaces to hide or show themselves on specific pages.
/// </summary>
public interface IHideOnPageControl
{
	/// <summary>
	/// Page numbers on which the element is hidden.
	/// </summary>
	public HashSet<int> HideOnPages { get; set; }
	public void HideOnFirstPage(bool b);
	/// <summary>
	/// Handler for PrintOnPage that decides per page whether to show the element.
	/// </summary>
	public void OnPrintOnPage(object sender, DevExpress.XtraReports.UI.PrintOnPageEventArgs e);
}
