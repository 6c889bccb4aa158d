/*
 * Shortens a file path for display by dropping its extension. Beyond the maximum length, it keeps
 * only the last characters behind a leading "...". A converter parameter that parses as an integer
 * overrides MaxLength.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace RSSeismic
{
    public class TruncateStartStringConverter : IValueConverter
    {
        public int MaxLength { get; set; } = 30;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value as string;
            if (path != null && !string.IsNullOrEmpty(path))
            {
                string trimmed = Path.Combine(Path.GetDirectoryName(path) ?? string.Empty, Path.GetFileNameWithoutExtension(path));

                int maxLength = MaxLength;
                if (parameter != null && int.TryParse(parameter.ToString(), out int parsedLength))
                    maxLength = parsedLength;

                // For C:\data\projects\site.txt and a limit of 10, the trimmed 21-character path
                // becomes "...jects\site"; the ellipsis is added on top of the limit.
                if (trimmed.Length > maxLength)
                    return "..." + trimmed.Substring(trimmed.Length - maxLength, maxLength);

                return trimmed;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
