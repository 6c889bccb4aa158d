/*
 * Looks up the DisplayNameAttribute text of a property passed as either a PropertyDescriptor or a
 * reflection PropertyInfo, and returns null for any other object or when no name is declared.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace SeldaDor
{
    public class ComponentModelUtilities
    {
        /// <summary>
        /// Returns null if no display name is found
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static String GetPropertyDisplayName(Object descriptor)
        {
            PropertyDescriptor pd = descriptor as PropertyDescriptor;

            if (pd != null)
            {
                // Check for DisplayName attribute and set the column header accordingly
                DisplayNameAttribute displayName = pd.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;

                // The AttributeCollection indexer gives back the attribute type's Default instance
                // when none is declared, so that instance is screened out here by reference.
                if (displayName != null && displayName != DisplayNameAttribute.Default)
                {
                    return displayName.DisplayName;
                }
            }
            else
            {
                PropertyInfo pi = descriptor as PropertyInfo;

                if (pi != null)
                {
                    // Check for DisplayName attribute
                    Object[] attributes = pi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    // The first declared DisplayNameAttribute other than the Default instance
                    // wins.
                    for (int i = 0; i < attributes.Length; ++i)
                    {
                        DisplayNameAttribute displayName = attributes[i] as DisplayNameAttribute;

                        if (displayName != null && displayName != DisplayNameAttribute.Default)
                        {
                            return displayName.DisplayName;
                        }
                    }
                }
            }

            return null;
        }
    }
}
