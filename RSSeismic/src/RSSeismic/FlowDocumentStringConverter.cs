using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace RSSeismic
{
    /// <summary>
    /// Shows a description held as FlowDocument XAML text (the database clients' and the target
    /// spectra models' descriptions) as a document. An empty string yields null.
    /// </summary>
    public class FlowDocumentStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is string xaml && !string.IsNullOrWhiteSpace(xaml) ? XamlReader.Parse(xaml) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only, as EnumDescriptionAtributeConverter.
            return string.Empty;
        }
    }
}
