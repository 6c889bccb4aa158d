/*
 * Kinds of filter value: range, date-time range, options list, string or enum.
 */
namespace DeepSoilProject.ViewModels
{
    public enum eFilterType
    {
        Range,
        DateTimeRange,
        OptionsList,
        String,
        Enum
    }
}
