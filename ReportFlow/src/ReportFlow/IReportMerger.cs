/*
 * Declares one method that merges an IReportSupplier's report into the implementer.
 */
namespace ReportFlow;

public interface IReportMerger
{
	public void Merge(IReportSupplier report);
}
