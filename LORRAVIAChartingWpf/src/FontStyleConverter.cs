/*
 * Binds a bool flag to italic or normal font style, and maps a style back to a bool.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Converts a bool to a WPF font style (italic).
    /// </summary>
    public class FontStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and false both give Normal. A boxed value that is not a bool makes the cast
            // throw.
            return ((bool?)value).GetValueOrDefault() ? FontStyles.Italic : FontStyles.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Italic gives true, so Oblique maps back to false. Unboxing a null value throws.
            return (FontStyle)value == FontStyles.Italic ? true : false;
        }
    }
}
