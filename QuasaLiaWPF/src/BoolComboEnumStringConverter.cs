/*
 * Maps a boolean to and from the display text of an enum member for combo boxes. Convert picks the
 * member's Description text, or its name if it has none. ConvertBack finds the member whose
 * description or name matches and reports whether its integer value is 1. The binding methods
 * forward to static versions that take the enum type explicitly.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuasaLia
{
    public class BoolComboEnumStringConverter : IValueConverter
    {
        /// <summary>
        /// Enum type supplied at construction; the binding methods use it and ignore targetType and
        /// parameter.
        /// </summary>
        private Type convertType;

        public BoolComboEnumStringConverter(Type enumConvertType)
        {
            convertType = enumConvertType;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, convertType);
        }

        public static object Convert(object value, Type convertType)
        {
            if (value == null)
            {
                return "";
            }

            if (value is string)
            {
                return null;
            }

            // If the value has no named member, ToString yields a number, GetField returns null,
            // and that number is returned as the text.
            var newValue = (Enum)Enum.ToObject(convertType, value);
            var description = (System.ComponentModel.DescriptionAttribute[])convertType.GetField(newValue.ToString())?.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (description != null && description.Length > 0)
                return description[0].Description;
            return newValue.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertBack(value, convertType);
        }

        public static object ConvertBack(object value, Type convertType)
        {
            // Only text can be matched; any other input, null included, throws.
            if(!(value is string))
                throw new NotImplementedException();

            foreach (var field in convertType.GetFields())
            {
                // A field with a description is matched only on that text, never on its name.
                if (Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attribute)
                {
                    // Matching ignores case under the current culture, so "yes" matches a
                    // description of "Yes".
                    if (attribute.Description.Equals((string)value, StringComparison.CurrentCultureIgnoreCase))
                        return ((int)field.GetValue(null)) == 1;
                }
                else
                {
                    if (field.Name.Equals((string)value, StringComparison.CurrentCultureIgnoreCase))
                        return ((int)field.GetValue(null)) == 1;
                }
            }

            // Null means no member matched.
            return null;
        }
    }
}
