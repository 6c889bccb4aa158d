using System;

namespace DeepSoilProject.ViewModels
{
    public static class StringEnumExtensions
    {
        /// <summary>
        /// The member of TEnum whose name is the string, as stored by the REXEL parameter setters
        /// (value.ToString()).
        /// </summary>
        public static TEnum GetEnumValue<TEnum>(this string name) where TEnum : struct, Enum
        {
            return Enum.Parse<TEnum>(name);
        }
    }
}
