/*
 * Edits an enum property through a combo box of enum descriptions. The getter turns the stored
 * member into its description with EnumViewConverter, and the setter maps the chosen text back to
 * a member of ComboEnumType. GetString and SetString reuse that same text. ItemProvider is built
 * once at construction, optionally narrowed with skipBottom and skipTop.
 */
using System;
using System.Reflection;

namespace QuasaLia
{
    public class DataGridEnumComboDisplayProperty : DataGridDisplayProperty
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
                if (value is Enum e)
                {
                    return EnumViewConverter.GetEnumDescription(e);
                }

                // Any value that is not an enum, null included, shows as empty text.
                return "";
            }

            set
            {
                // Text that maps to no member yields null, and the write is skipped with forceNull
                // left as it was.
                var e = EnumViewConverter.GetEnumValue(ComboEnumType, value);
                if (e != null)
                {
                    forceNull = false;
                    _property.SetValue(PropertyClass, e);
                    CommonPostProcessValueChanged();
                }
            }
        }

        /// <summary>
        /// Text is resolved against this type rather than the property's own type, so the member
        /// written is of this type.
        /// </summary>
        Type ComboEnumType { get; }

        public DataGridEnumComboDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction,treeNode)
        {
            ComboEnumType = comboEnum;
            ItemProvider = EnumViewConverter.GetDisplayValues(comboEnum);
        }

        public DataGridEnumComboDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, IRFCTreeNode treeNode, int skipBottom, int skipTop)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            ComboEnumType = comboEnum;
            ItemProvider = EnumViewConverter.GetDisplayValues(comboEnum, skipBottom, skipTop);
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
