/*
 * Contract for a parameter's unit selection: a settable format, unit type and symbol, each with
 * its own list of choices, plus symbols grouped by unit type.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode;

public interface IUnitDefinitionSelection : IHaveDefaults
{
    public string ParameterName { get; }
    public IUnitFormat Format { get; set; }
    public IList<IUnitFormat> availableFormats { get; }
    public IUnitType UnitType { get; set; }
    public IList<IUnitType> AvailableTypes { get; }
    public IUnitSymbol UnitSymbol { get; set; }
    public IDictionary<IUnitType, IList<IUnitSymbol>> allAvailableUnits { get; }
    public IList<IUnitSymbol> currentAvailableUnits { get; }
}
