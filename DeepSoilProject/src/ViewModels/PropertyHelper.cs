using QuasaLia;
using System.Reflection;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Reads the display names that properties declare through DisplayPropertyAttribute.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Returns the display string of the named property of the object's runtime type, or null
        /// when the property or its attribute is missing.
        /// </summary>
        public static string? GetDisplayPropertyString(object obj, string propertyName)
        {
            return obj.GetType().GetProperty(propertyName)?.GetCustomAttribute<DisplayPropertyAttribute>()?.displayString;
        }
    }
}
