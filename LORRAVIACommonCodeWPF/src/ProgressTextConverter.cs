/*
 * Shortens progress strings for display: strings of up to 80 characters pass unchanged, and longer
 * ones are cut to their first 77 characters plus three dots, giving exactly 80. Non-string values
 * return DoNothing and leave the target untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRAVIA.CommonCode_WPF
{
    public class ProgressTextConverter : IValueConverter
    {
        public ProgressTextConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object targetValue = Binding.DoNothing;
            if (value is string progress)
            {
                if (progress.Length <= 80)
                {
                    targetValue = progress;
                }
                else
                {
                    targetValue = progress.Substring(0, 77) + "...";
                }
            }

            return targetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
