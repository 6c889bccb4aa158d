namespace ReportFlow;

/// <summary>
/// Marks the styles of table title rows, filled with the table header colour option.
/// </summary>
public interface ITitleRow
{
}
