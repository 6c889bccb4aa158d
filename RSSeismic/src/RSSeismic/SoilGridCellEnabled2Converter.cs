/*
 * Converts a bound value to true when it is non-null and to false when it is null. Converting back
 * is not supported.
 */
using System;

namespace RSSeismic
{
    public class SoilGridCellEnabled2Converter : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
    {

        /// <summary>
        /// Returning the instance itself lets XAML use the converter inline as a markup extension
        /// without declaring it as a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
