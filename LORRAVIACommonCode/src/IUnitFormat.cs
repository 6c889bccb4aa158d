/*
 * Contract for a named unit format that reports whether it is numeric.
 */
namespace LORRAVIA.CommonCode;
public interface IUnitFormat
{
    public string Name { get; }
    public bool isNumeric { get; }
}
