// Stands in for SciChart.Charting.Visuals.Axes.LabelProviders: formats axis tick and cursor labels.
using System.Globalization;

namespace SciChart.Charting.Visuals.Axes.LabelProviders;

public interface ILabelProvider
{
    string FormatLabel(IComparable dataValue);
    string FormatCursorLabel(IComparable dataValue);
}

public class NumericLabelProvider : ILabelProvider
{
    /// <summary>
    /// No axis text format is used here, unlike SciChart, which applies TextFormatting.
    /// </summary>
    public virtual string FormatLabel(IComparable dataValue) => Convert.ToString(dataValue, CultureInfo.CurrentCulture);

    public virtual string FormatCursorLabel(IComparable dataValue) => FormatLabel(dataValue);
}
