/*
 * Builds display labels with an optional unit; a null or blank unit leaves the name alone. For
 * example, "Length" and "m" give "Length (m)", or "Length (m):" with the colon, and the wrapped
 * form puts "(m)" on a second line.
 */
namespace LORRAVIA.CommonCode
{
    public static class LabelHelper
    {
        public static string CreateLabelWithUnit(string name, string unit = null, bool includeColon = false)
        {
            string name_unit_string = string.IsNullOrWhiteSpace(unit) ? name : $"{name} ({unit})";

            if (includeColon)
            {
                return name_unit_string + ":";
            }

            return name_unit_string;
        }

        public static string CreateLabelWithWrappedUnit(string name, string unit = null)
        {
            if (!string.IsNullOrWhiteSpace(unit))
            {
                return $"{name}\n({unit})";
            }

            return name;
        }
    }
}
