namespace ReportFlow;

/// <summary>
/// Marks a report shown without the header and footer margin bands, such as the cover page; when one is merged,
/// the margin band controls are hidden on the first page.
/// </summary>
public interface IReportWithoutMargins
{
}
