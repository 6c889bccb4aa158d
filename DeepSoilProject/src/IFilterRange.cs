/*
 * Checks a filter range and formats it for a named property.
 */
namespace DeepSoilProject
{
    public interface IFilterRange
    {
        bool IsValid();
        string ToString(string propStr);
    }
}
