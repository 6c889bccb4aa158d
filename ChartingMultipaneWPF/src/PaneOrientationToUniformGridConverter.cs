/*
 * Converts an Orientation into a UniformGrid row or column count, so panes sit side by side when
 * horizontal and are stacked otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ChartingMultipane.WPF;

public sealed class PaneOrientationToUniformGridConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not an Orientation is treated as vertical.
        bool horizontal = value is Orientation orientation && orientation == Orientation.Horizontal;

        // The parameter "Rows" gives 1 row when horizontal; any other parameter is treated as
        // Columns. A result of 0 leaves that dimension for UniformGrid to compute.
        if (string.Equals(parameter as string, "Rows", StringComparison.OrdinalIgnoreCase))
            return horizontal ? 1 : 0;

        return horizontal ? 0 : 1;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
