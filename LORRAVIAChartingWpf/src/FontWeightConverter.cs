/*
 * Binds a bool flag to bold or normal font weight, and maps a weight back to a bool.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Converts a bool to a WPF font weight.
    /// </summary>
    public class FontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and false both give Normal. A boxed non-bool value makes the cast throw.
            return ((bool?)value).GetValueOrDefault() ? FontWeights.Bold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only exactly Bold gives true, so weights such as SemiBold or Black map back to
            // false. Unboxing null throws.
            return (FontWeight)value == FontWeights.Bold ? true : false;
        }
    }
}
