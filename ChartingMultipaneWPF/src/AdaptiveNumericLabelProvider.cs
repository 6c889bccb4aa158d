using System.Globalization;

using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ChartingMultipane.WPF;

/// <summary>
/// Numeric labels for very small/large values; falls back to scientific notation
/// when fixed-point formatting would round the value to zero.
/// </summary>
internal sealed class AdaptiveNumericLabelProvider : NumericLabelProvider
{
    public static readonly AdaptiveNumericLabelProvider Instance = new();

    public override string FormatLabel(IComparable dataValue)
    {
        // Converts with the invariant culture, so string inputs must use a dot as the decimal
        // separator.
        double d = System.Convert.ToDouble(dataValue, CultureInfo.InvariantCulture);
        if (d == 0d) return "0";

        // Fixed-point keeps at most four decimals, so 0.00003 becomes "0" and falls through to
        // scientific notation as "3E-5".
        string fixedStr = d.ToString("0.####", CultureInfo.InvariantCulture);
        return fixedStr != "0" && fixedStr != "-0"
            ? fixedStr
            : d.ToString("0.##E+0", CultureInfo.InvariantCulture);
    }

    public override string FormatCursorLabel(IComparable dataValue)
        => FormatLabel(dataValue);
}
