namespace ReportFlow;

/// <summary>
/// Marks the styles of table sub-header and data title rows, filled with the table sub-header colour option.
/// </summary>
public interface IDataTitleRow
{
}
