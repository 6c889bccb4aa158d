using DevExpress.XtraReports.UI;

using ReportFlowCreator;


namespace ReportFlow;

/// <summary>
/// This interface is designed to ensure that all classes that can add reports to a ReportSpace definition contain enough information to add themselves
/// </summary>
public interface IReportSupplier
{
	/// <summary>
	/// Each supplier yields its own detail band and sub bands for a report space to add.
	/// </summary>
	public DetailReportBand PrintDetailReportBand();
	public SubBand[] PrintSubBands();
}
