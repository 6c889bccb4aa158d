using System;
using System.Windows.Data;

namespace SeldaDor
{
    /// <summary>
    /// Converter for returning the value of a variable as a string
    /// -Either as an attribute description (if defined) or regular toString() output
    /// </summary>
    public class EnumStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert variable (enumeration) to a string object
        /// </summary>
        public virtual Object Convert(System.Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding a null value shows an empty label.
            if (value == null)
            {
                return "";
            }
            // Assumes the value is an enum member. A combined flags value or an undefined numeric
            // value has no matching field, so GetField returns null and this line throws.
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Convert string back to requested type
        /// </summary>
        public virtual Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Matches by Description where one exists and by field name otherwise. A field that
            // has a Description is never matched by its name. Comparison is case-sensitive.
            System.Reflection.FieldInfo[] fieldInfos = targetType.GetFields();
            System.ComponentModel.DescriptionAttribute attribute;
            foreach (System.Reflection.FieldInfo field in fieldInfos)
            {
                attribute = Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description.Equals(value))
                    {
                        return field.GetValue(null);
                    }
                }
                else if (field.Name.Equals(value))
                {
                    return field.GetValue(null);
                }
            }
            // Binding throws when the text matches no field.
            throw new System.ArgumentException("Not found.", "description");
        }
    }
}
