/*
 * Maps true to Visible and false to Collapsed, so a hidden element takes no layout space; the
 * value must be a boxed bool.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;

namespace QuasaLia
{
    public class BooleanToVisibilityCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value) return Visibility.Visible;
            return Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible converts back to true, so both Hidden and Collapsed give false.
            if ((Visibility)value == Visibility.Visible) return true;
            return false;
        }

    }
}
