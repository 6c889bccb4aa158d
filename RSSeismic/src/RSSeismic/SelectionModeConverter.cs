/*
 * Converts a bound boolean into a chart selection mode. True enables single-element selection;
 * false, null and any non-boolean value turn selection off. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Charts;

namespace RSSeismic
{
    public class SelectionModeConverter : IValueConverter
    {
        #region IValueConverter Members
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is Boolean && (Boolean)value)
                return ElementSelectionMode.Single;

            return ElementSelectionMode.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
