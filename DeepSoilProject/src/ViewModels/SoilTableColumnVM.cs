/*
 * Describes a soil table column whose header text is kept without units. When a unit type is
 * given, the header is rebuilt with the unit string obtained from the supplied unit provider.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public class SoilTableColumnVM : GridColumnVM
    {
        /// <summary>
        /// This constructor sets no unit type, so UpdateUnits leaves the header unchanged.
        /// </summary>
        public SoilTableColumnVM(string FieldName, string Header) : base(FieldName, Header) 
        {
            HeaderNoUnit = Header;
        }
        
        /// <summary>
        /// Header starts as the bare text and is replaced only if UpdateUnits finds a unit.
        /// </summary>
        public SoilTableColumnVM(string FieldName, string headerNoUnit, eUnitType? unitType, IProvideUnits units, bool isVisible, FieldTypes fieldType, int minWidth = 60, double? starVal = null, TextAlignment textAlignment = null) : base(FieldName, "", isVisible, fieldType, minWidth, starVal, textAlignment)
        {
            HeaderNoUnit = headerNoUnit;
            Header = HeaderNoUnit;
            this.unitType = unitType;
            UpdateUnits(units);
        }

        protected string HeaderNoUnit { get; } = "";
        protected eUnitType? unitType { get; }
        public bool IsPWPColumn { get; set; }
        public bool IsFEMColumn { get; set; }

        

        /// <summary>
        /// Each call rebuilds the header from HeaderNoUnit, so repeated calls after a unit change
        /// don't stack units. A null provider, no unit type or an unknown unit leaves Header as it
        /// was.
        /// </summary>
        public void UpdateUnits(IProvideUnits units)
        {
            if (units != null)
            {
                if (unitType != null && HeaderNoUnit != null)
                {
                    var unit = units.GetUnitByEnumType(unitType.Value);
                    if (unit != null)
                    {
                        Header = units.addUnitString(HeaderNoUnit, unit);
                    }
                }
            }
        }

    }
}
