/*
 * Declares a cover page that exposes its CoverPageOptions through a read-only property.
 */
using DevExpress.XtraReports.UI;

namespace ReportFlow;

public interface ICoverPage
{
	public CoverPageOptions Options { get; }
}
