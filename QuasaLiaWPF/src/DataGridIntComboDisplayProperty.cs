/*
 * Edits an int property as if it were an enum. The stored number is shown as the description of
 * the ComboEnumType member with that value, and a chosen description is stored back as that
 * member's integer.
 */
using System;
using System.Reflection;

namespace QuasaLia
{
    public class DataGridIntComboDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(StringValue));
        }

        public string StringValue
        {
            get
            {
                if (forceNull)
                {
                    return null;
                }

                var value = _property.GetValue(PropertyClass);
                if (value is int)
                {
                    // For example, a stored 2 shows the description of the member whose value is
                    // 2; a number with no member is passed on unchanged.
                    return EnumViewConverter.GetEnumDescription((Enum)Enum.ToObject(ComboEnumType, value));
                }

                return "";
            }

            set
            {
                var e = EnumViewConverter.GetEnumValue(ComboEnumType, value);
                // Unknown text gives null, and nothing is written.
                if (e != null)
                {
                    forceNull = false;
                    // Convert.ToInt32 reads the member's underlying number.
                    var val = Convert.ToInt32(e);
                    _property.SetValue(PropertyClass, val);
                    CommonPostProcessValueChanged();
                }
            }
        }

        Type ComboEnumType { get; }

        public DataGridIntComboDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction,treeNode)
        {
            ComboEnumType = comboEnum;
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
