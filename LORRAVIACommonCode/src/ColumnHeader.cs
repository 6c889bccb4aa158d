/*
 * Describes one table column: its name, unit, whether it is numeric, the type of its values and an
 * optional default, with Header building the display label from name and unit.
 */
using System;

namespace LORRAVIA.CommonCode {
    public class ColumnHeader {
        public readonly Type DataType;
        public readonly object DefaultValue;

        public ColumnHeader(string name, string unitsName, bool isNumeric, Type dataType, object defaultValue = null) {
            Name = name;
            Units = unitsName;
            IsNumeric = isNumeric;
            DataType = dataType;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public string Units { get; }

        public bool IsNumeric { get; }

        public string Header => LabelHelper.CreateLabelWithUnit(Name, Units, false);
    }
}
