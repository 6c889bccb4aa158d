using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ChartingMultipane.WPF;

/// <summary>
/// Converts a <see cref="System.Windows.Media.Color"/> to a <see cref="SolidColorBrush"/>
/// for use in WPF data bindings (e.g. colour swatches in the legend).
/// </summary>
public sealed class ColorToBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Non-colour values, including null, show as a gray brush so the swatch stays visible.
        if (value is not System.Windows.Media.Color color) return Brushes.Gray;
        return new SolidColorBrush(color);
    }

    /// <summary>
    /// One-way only; binding back from a brush is unsupported.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
