/*
 * Contract pairing a unit's name with its symbol string.
 */
namespace LORRAVIA.CommonCode;

public interface IUnitSymbol
{
    public string Name { get; }
    public string Symbol { get; }
}
