/*
 * Edits a double property. The value shows as null when it is forced null or is not a double, and
 * it is exported and imported as text checked against RangeString.
 */
using System;
using System.Reflection;
using System.Windows.Controls;

namespace QuasaLia
{
    public class DataGridDoubleDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(DoubleValue));
        }

        public DataGridDoubleDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, string propertyRangeString, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            RangeString = propertyRangeString;
        }
        public double? DoubleValue
        {
            get
            {
                if (forceNull)
                {
                    return null;
                }

                var value = _property.GetValue(PropertyClass);
                if (value is double d)
                {
                    return d;
                }

                return null;

            }
            set
            {
                // Null input is ignored, so the editor cannot clear the value or the forced-null
                // flag.
                if (value != null)
                {
                    forceNull = false;
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();
                }
            }
        }

        public string RangeString { get; }

        public override string GetString()
        {
            // Six significant digits, so 3.14159265 becomes "3.14159"; a null value formats as an
            // empty string.
            return string.Format("{0:g6}", DoubleValue);
        }

        public override void SetString(string newValue)
        {
            // The text must parse under the current culture and pass DoubleRangedValidationRule
            // for RangeString; otherwise the stored value stays as it was.
            if (double.TryParse(newValue, out var _) 
                && new DoubleRangedValidationRule(RangeString,PropertyClass).Validate(newValue, System.Globalization.CultureInfo.CurrentCulture) == ValidationResult.ValidResult)
            {
                DoubleValue = double.Parse(newValue);
            }
        }
    }
}
