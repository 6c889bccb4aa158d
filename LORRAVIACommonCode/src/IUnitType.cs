namespace LORRAVIA.CommonCode;

/// <summary>
/// A named unit type that may be unitless.
/// </summary>
public interface IUnitType
{
    public string Name { get; }
    public bool isUnitless { get; } // some 'types' are existing but have no reasonable definition of units
}
