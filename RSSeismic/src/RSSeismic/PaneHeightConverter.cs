/*
 * Turns a string from a binding into a GridLength: exactly "Auto" gives Auto, a '*' anywhere makes
 * a star size, and the remaining text is parsed with the binding culture.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MessageBox = System.Windows.MessageBox;

namespace RSSeismic
{
    public class PaneHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string v = value as string;
            if (v != null)
            {
                if (v.CompareTo("Auto") == 0)
                    return GridLength.Auto;

                GridUnitType type = GridUnitType.Pixel;
                if (v.Contains("*"))
                {
                    type = GridUnitType.Star;
                    v = v.Replace("*", "");
                }

                if (double.TryParse(v, NumberStyles.Float | NumberStyles.AllowThousands, culture, out double result))
                {
                    return new GridLength(result, type);
                }

                // Unparseable numbers fall back to 1 of the chosen unit: "2*" gives 2 star, "*"
                // gives 1 star and "abc" gives 1 pixel. Non-string values give Auto.
                return new GridLength(1, type);
            }

            return GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
