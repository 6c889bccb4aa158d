/*
 * Looks up a unit string by unit type, bracketed by default, possibly null.
 */
namespace QuasaLia;

public interface IGetUnitString
{
    string? GetUnitString(string unitType, bool includeBrackets = true);
}
