using QuasaLia;

namespace DeepSoilProject
{
    public static class EnumDescriptionExtensions
    {
        /// <summary>
        /// The enum value's Description text, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return EnumViewConverter.GetEnumDescription(value);
        }
    }
}
