/*
 * Turns a font family name into a WPF FontFamily for binding, and turns a FontFamily back into its
 * string form.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Converts a font family name into a WPF FontFamily.
    /// </summary>
    public class FontFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for a non-string, so null, empty or non-string input all
            // produce null rather than a FontFamily.
            var fontFamilyName = value as string;
            if (string.IsNullOrEmpty(fontFamilyName) == false)
            {
                return new FontFamily(fontFamilyName);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null FontFamily gives null. A non-null value of another type makes the cast throw.
            return ((FontFamily)value)?.ToString();
        }
    }
}
