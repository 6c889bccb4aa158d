/*
 * Maps enum values to display text and back using the attributes on each enum field.
 * DescriptionAttribute, or DescriptionWithFileLabelAttribute since it derives from it, supplies
 * the shown text, and BrowsableAttribute(false) hides a value from the lists. The GetDisplayValues
 * overloads build combo-box lists that mix description strings with bare enum values that have no
 * description. GetEnumValue and GetEnumValueFromFileLabel turn text read from a dialog or a file
 * back into a value. GetEnumDescription and GetEnumFileLabel go the other way for a single value.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QuasaLia
{
    /// <summary>
    /// EnumViewConverter class gets the Description value from each enum value in an enumeration.
    /// </summary>
    public class EnumViewConverter
    {
        /// <summary>
        /// Returns an array of Descriptions from an enumberation value Type.
        /// </summary>
        /// <param name="enumeration">Provides the type of enumeration to return as an display value</param>
        public static Array GetDisplayValues(Type enumeration)
        {
            return GetDisplayValues(enumeration, 0);
        }


        public static Array GetDisplayValues(Type enumeration, int skipBottom)
        {
            return GetDisplayValues(enumeration, skipBottom, 0);
        }


        /// <summary>
        /// skipTop drops entries from the start of Enum.GetValues, which lists values in ascending
        /// order, and skipBottom drops them from the end. With five values, skipTop 2 and
        /// skipBottom 1 keep indices 2 and 3. A non-enum type makes Enum.GetValues throw
        /// ArgumentException.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, int skipBottom, int skipTop)
        {
            Array enumValues = Enum.GetValues(enumeration);
            ArrayList returnValue = new ArrayList();
            for (int i = skipTop; i < enumValues.Length - skipBottom; i++)
            {
                if (enumValues.GetValue(i) is Enum)
                {
                    var val = (Enum)enumValues.GetValue(i);
                    // The lookup is by name, so a value whose ToString is not a single declared
                    // name, such as a combined flag, finds no field and is left out.
                    var value = enumeration.GetField(val.ToString());
                    if (value != null)
                    {
                        BrowsableAttribute[]? attribs = value.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                        if (attribs != null)
                        {
                            // No BrowsableAttribute counts as visible, so only an explicit
                            // Browsable(false) hides a value.
                            if (attribs.Length == 0 || attribs[0].Browsable)
                            {
                                DescriptionAttribute[]? descriptionAttributes = value.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                                if (descriptionAttributes != null)
                                {
                                    // Each kept entry is either the first description string or
                                    // the enum value itself, so callers get a mixed array.
                                    if (descriptionAttributes.Length != 0)
                                    {
                                        returnValue.Add(descriptionAttributes[0].Description);
                                    }
                                    else
                                    {
                                        returnValue.Add(val);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return returnValue.ToArray();
        }

        /// <summary>
        /// Keeps the order of the given sequence and applies the same Browsable and description
        /// rules, with no skipping. An element that is not an Enum fails the foreach cast with
        /// InvalidCastException.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, IEnumerable enumValues)
        {
            ArrayList returnValue = new ArrayList();
            foreach (Enum curVal in enumValues)
            {
                var value = enumeration.GetField(curVal.ToString());
                if (value != null)
                {
                    BrowsableAttribute[]? attribs = value.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                    if (attribs != null)
                    {
                        if (attribs.Length == 0 || attribs[0].Browsable)
                        {
                            DescriptionAttribute[]? descriptionAttributes = value.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                            if (descriptionAttributes != null)
                            {
                                if (descriptionAttributes.Length != 0)
                                {
                                    returnValue.Add(descriptionAttributes[0].Description);
                                }
                                else
                                {
                                    returnValue.Add(curVal);
                                }
                            }
                        }
                    }
                }
            }
            return returnValue.ToArray();
        }

        /// <summary>
        /// Compares against the first description only, ignoring case under the current culture.
        /// Returns the first matching value, or null when nothing matches. A value without a
        /// description can never match here, and QuasaLiaGeneratorModel.SetValueStringForProperty
        /// falls back to comparing names in that case.
        /// </summary>
        public static Enum? GetEnumValue(Type enumeration, string descriptor)
        {
            Array enumValues = Enum.GetValues(enumeration);
            if (enumValues.Length <= 0)
                return null;
            Enum? returnVal = null;

            foreach (var val in enumValues)
            {
                var curVal = (Enum)val;
                var value = enumeration.GetField(curVal.ToString());
                if (value != null)
                {
                    DescriptionAttribute[]? descriptionAttributes = value.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if (descriptionAttributes != null && descriptionAttributes.Length != 0)
                    {
                        if (descriptionAttributes[0].Description.Equals(descriptor, StringComparison.CurrentCultureIgnoreCase))
                        {
                            returnVal = curVal;
                            break;
                        }
                    }
                }
            }
            return returnVal;
        }
        public static Enum? GetEnumValueFromFileLabel(Type enumeration, string file_label)
        {
            Array enumValues = Enum.GetValues(enumeration);
            if (enumValues.Length <= 0)
                return null;

            // if file_label can't translate to an integer representing the expected enum, we need to search for a matching label
            int enum_index = 0;
            // Numeric text is tried first against each value's integer form. For example, "2"
            // returns the value numbered 2 even if another value has the file label "2". A number
            // with no matching value still goes on to the label search.
            if (int.TryParse(file_label, out enum_index))
            {
                foreach (var val in enumValues)
                {
                    if(enum_index == Convert.ToInt32(val))
                        return (Enum)val;
                }
            }
            
            Enum? returnVal = null;
            foreach (var val in enumValues)
            {
                var curVal = (Enum)val;
                var value = enumeration.GetField(curVal.ToString());
                if (value != null)
                {
                    DescriptionWithFileLabelAttribute[]? file_label_attributes = value.GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), true) as DescriptionWithFileLabelAttribute[];
                    if (file_label_attributes != null && file_label_attributes.Length != 0)
                    {
                        // Label matching is exact and case-sensitive, unlike the description match
                        // in GetEnumValue.
                        if (file_label_attributes[0].FileLabel == file_label)
                        {
                            returnVal = curVal;
                            break;
                        }
                    }
                }
            }

            // "No match is not an error condition for enumerations, because the enumeration values can be freely assigned
            //     to an enumeration type."
            if (returnVal == null)
                returnVal = enumValues.GetValue(0) as Enum;

            // With no numeric or label match, this is the first value from Enum.GetValues, which
            // is the lowest one.
            return returnVal;
        }

        /// <summary>
        /// Does not inherit attributes. A file-label attribute still counts here because it is a
        /// DescriptionAttribute.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            System.Reflection.FieldInfo? fi = value.GetType().GetField(value.ToString());
            // A value with no declared field of its own, such as an out-of-range number whose
            // ToString is "99", yields this fixed text.
            if (fi == null) return "Unknown error.";

            DescriptionAttribute[]? attributes =
                (DescriptionAttribute[]?)fi.GetCustomAttributes(
                typeof(DescriptionAttribute),
                false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// The null-conditional leaves attributes null for an undeclared value, so its ToString
        /// text is returned. A value carrying only a plain DescriptionAttribute also falls back to
        /// its name.
        /// </summary>
        public static string GetEnumFileLabel(Enum value)
        {
            DescriptionWithFileLabelAttribute[]? attributes =
                (DescriptionWithFileLabelAttribute[]?)value.GetType().GetField(value.ToString())?.GetCustomAttributes(
                typeof(DescriptionWithFileLabelAttribute),
                false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].FileLabel;
            else
                return value.ToString();
        }

    }
}
