/*
 * Turns a bool binding value into display text for one-way WPF bindings. It uses "Yes"/"No" unless
 * the converter parameter supplies its own pair, and converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace DeepSoilProject
{
    public class BoolStringConverter : IValueConverter
    {
        private const string _defaultTrueString = "Yes";
        private const string _defaultFalseString = "No";

        #region "IValueConverter Members"
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is Boolean)
            {
                String sTrue = _defaultTrueString;
                String sFalse = _defaultFalseString;

                // A parameter such as "On|Off" gives True→"On" and False→"Off"; any other number
                // of '|'-separated parts keeps the defaults.
                if(parameter != null && parameter is String)
                {
                    string[] split = ((String)parameter).Split('|');
                    if (split.Length == 2)
                    {
                        sTrue = split[0];
                        sFalse = split[1];
                    }
                }

                if ((Boolean)value == true) return sTrue;
                return sFalse;
            }


            // Null or non-bool values show as empty text.
            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
