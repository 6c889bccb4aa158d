using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace SeldaDor
{
    /// <summary>
    /// Converter class for returning an Enum instance's view (Description) or value
    /// </summary>
    public class EnumViewConverter
    {
        /// <summary>
        /// Get array of view values (all Enum instance descriptions)
        /// -If no "Description" attribute, then Enum value is used
        /// -Exclude "Browsable=false" Enum instances
        /// </summary>
        /// <param name="enumeration"></param>
        /// <returns></returns>
        public static System.Array GetDisplayValues(Type enumeration)
        {
            return GetDisplayValues(enumeration, 0, 0);
        }


        /// <summary>
        /// Get array of view values (all Enum instance descriptions)
        /// -If no "Description" attribute, then Enum value is used
        /// -Exclude "Browsable=false" Enum instances
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="skipBottom"></param>
        /// <returns></returns>
        public static System.Array GetDisplayValues(Type enumeration, Int32 skipBottom)
        {
            return GetDisplayValues(enumeration, skipBottom, 0);
        }


        /// <summary>
        /// Get array of view values (all Enum instance descriptions)
        /// -If no "Description" attribute, then Enum value is used
        /// -Exclude "Browsable=false" Enum instances
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="skipBottom"></param>
        /// <param name="skipTop"></param>
        /// <returns></returns>
        public static System.Array GetDisplayValues(Type enumeration, Int32 skipBottom, Int32 skipTop)
        {
            // skipTop drops that many entries from the start of the sorted value list and
            // skipBottom drops that many from the end. For example, 5 values with skipTop=1 and
            // skipBottom=1 give indices 1 to 3. Hidden members are not counted in the skips.
            System.Array enums = Enum.GetValues(enumeration);
            ArrayList values = new ArrayList();
            for (int i = skipTop; i < (enums.Length - skipBottom); ++i)
            {
                Enum inst = (Enum)enums.GetValue(i);
                FieldInfo fi = enumeration.GetField(inst.ToString());
                if (null != fi)
                {
                    //Do not include browsable attribute enums
                    BrowsableAttribute[] ba = fi.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                    // Only the first Browsable attribute is checked. Members marked
                    // Browsable(false) are left out of the list.
                    if ((ba.Length == 0) || (ba[0].Browsable))
                    {
                        DescriptionAttribute[] da = fi.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                        if (da.Length > 0)
                        {
                            values.Add(da[0].Description);
                        }
                        else
                        {
                            // A member with no Description is added as the enum value itself, so
                            // the array can mix strings and enum values.
                            values.Add(inst);
                        }
                    }
                }
            }
            return values.ToArray();
        }


        /// <summary>
        /// Same filtering as above, but over a caller-supplied set of values and in the caller's
        /// order.
        /// </summary>
        public static System.Array GetDisplayValues(Type enumeration, IEnumerable enumValues)
        {
            ArrayList values = new ArrayList();
            foreach (Enum inst in enumValues)
            {
                FieldInfo fi = enumeration.GetField(inst.ToString());
                if (null != fi)
                {
                    //Do not include browsable attribute enums
                    BrowsableAttribute[] ba = fi.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                    if ((ba.Length == 0) || (ba[0].Browsable))
                    {
                        DescriptionAttribute[] da = fi.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                        if (da.Length > 0)
                        {
                            values.Add(da[0].Description);
                        }
                        else
                        {
                            values.Add(inst);
                        }
                    }
                }
            }
            return values.ToArray();
        }


        /// <summary>
        /// Get the Enum value from its associated description
        /// -Default (null) is returned if no match is found
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Enum GetEnumValue(Type enumeration, String descriptor)
        {
            // Matches only members that have a Description, ignoring case under the current
            // culture. Returns null when nothing matches, unlike the file-label lookup.
            System.Array enums = Enum.GetValues(enumeration);
            if (enums.Length <= 0)
            {
                return null;
            }
            Enum _default = null;
            foreach (Enum inst in enums)
            {
                FieldInfo fi = enumeration.GetField(inst.ToString());
                if (null != fi)
                {
                    DescriptionAttribute[] da = fi.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if ((da.Length > 0) && (da[0].Description.Equals(descriptor, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        _default = inst;
                        break;
                    }
                }
            }
            return _default;
        }


        /// <summary>
        /// Get the Enum value from its integer value or associated file label
        /// -The first Enum value is returned if no match is found
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="file_label"></param>
        /// <returns></returns>
        public static Enum GetEnumValueFromFileLabel(Type enumeration, String file_label)
        {
            System.Array enums = Enum.GetValues(enumeration);
            if (enums.Length <= 0)
            {
                return null;
            }
            Int32 _i;
            // A numeric label is first matched against the members' integer values. A number with
            // no match falls through to the label search.
            Boolean is_int = Int32.TryParse(file_label, out _i);

            if (is_int)
            {
                foreach (Enum inst in enums)
                {
                    if (_i == Convert.ToInt32(inst))
                    {
                        return inst;
                    }
                }
            }

            Enum _default = null;
            foreach (Enum inst in enums)
            {
                FieldInfo fi = enumeration.GetField(inst.ToString());
                if (null != fi)
                {
                    DescriptionWithFileLabelAttribute[] da = fi.GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), true) as DescriptionWithFileLabelAttribute[];
                    // The label comparison is case-sensitive.
                    if ((da.Length > 0) && (da[0].FileLabel == file_label))
                    {
                        _default = inst;
                        break;
                    }
                }
            }

            if (_default == null)
            {
                // Falls back to the member with the lowest value, because GetValues returns
                // members sorted by value.
                _default = (Enum)(enums.GetValue(0));
            }

            return _default;
        }


        public static String GetEnumDescription(Enum value)
        {
            // Throws for values that have no matching field, such as combined flags.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }


        public static String GetEnumFileLabel(Enum value)
        {
            DescriptionWithFileLabelAttribute[] attributes = (DescriptionWithFileLabelAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), false);
            // Falls back to the member name when the member has no file-label attribute.
            return (attributes.Length > 0) ? attributes[0].FileLabel : value.ToString();
        }
    }

    /// <summary>
    /// Description with item file label/tag
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionWithFileLabelAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description"></param>
        /// <param name="label"></param>
        public DescriptionWithFileLabelAttribute(String description, String label) : base(description)
        {
            this.FileLabel = label;
        }

        /// <summary>
        /// File/tag/id/key label
        /// </summary>
        public String FileLabel
        {
            get; private set;
        }
    }
}
