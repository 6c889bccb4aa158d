/*
 * Presents a boolean property as a combo box of enum descriptions. BoolComboEnumStringConverter
 * turns the stored bool into text and the chosen text back into a bool, and ItemProvider supplies
 * the combo entries for that enum.
 */
using System;
using System.Reflection;

namespace QuasaLia
{



    public class DataGridBoolComboDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(StringValue));
        }

        public string StringValue
        {
            get
            {
                // A forced null from the tree node shows as no selection, whatever the stored
                // value.
                if (forceNull)
                {
                    return null;
                }

                var value = _property.GetValue(PropertyClass);
                if (value is bool b)
                {
                    return (string) BoolComboEnumStringConverter.Convert(value, enumType);
                }

                if (value == null)
                {
                    return null;
                }

                // A non-null value that is not a bool shows as empty text, while a null value
                // shows as null.
                return "";
            }

            set
            {
                // A null value throws inside ConvertBack. Text that matches no member gives null
                // and leaves the property and forceNull untouched.
                var boolVal = BoolComboEnumStringConverter.ConvertBack(value, enumType);
                if (boolVal != null)
                {
                    forceNull = false;
                    bool b = (bool)boolVal;
                    _property.SetValue(PropertyClass, b);
                    CommonPostProcessValueChanged();
                }
            }
        }

        private Type enumType;

        public DataGridBoolComboDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum,  IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            enumType = comboEnum;
            ItemProvider = EnumViewConverter.GetDisplayValues(comboEnum);
        }

        public override string GetString()
        {
            return StringValue;
        }

        public override void SetString(string newValue)
        {
            StringValue = newValue;
        }
        


        public Array ItemProvider { get; }
    }
}
