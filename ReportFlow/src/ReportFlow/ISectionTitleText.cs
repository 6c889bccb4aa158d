namespace ReportFlow;

/// <summary>
/// Marks the styles of section title text, coloured and aligned with the section title options.
/// </summary>
public interface ISectionTitleText
{
}
