namespace ReportFlow;

/// <summary>
/// Marks the styles of data text, coloured with the data colour option.
/// </summary>
public interface IDataText
{
}
