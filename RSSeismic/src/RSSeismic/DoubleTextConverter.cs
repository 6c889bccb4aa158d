/*
 * Keeps the exact text the user typed for a bound double: ConvertBack stores the text and its
 * parsed value, and Convert returns that text whenever the same value comes back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RSSeismic
{
    public class DoubleTextConverter : IValueConverter
    {
        private string _strCache = "0.0";
        private double _dCache = 0.0;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dv = (double)value;
            // Typing "1.50" stores 1.5, so the box keeps "1.50" rather than "1.5". Unparseable
            // text is stored with 0.0 and stays on screen.
            if (_dCache == dv)
                return _strCache;
            else
                return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            _strCache = (string)value;
            double dvalue;

            if (double.TryParse(_strCache, out dvalue))
                _dCache = dvalue;
            else
                _dCache = 0.0;
            return _dCache;
        }
    }
}
