/*
 * Binds a System.Windows.Media.Color property to a colour editor, with string export and import in
 * the WPF colour text format.
 */
using System.Windows.Media;
using System.Reflection;

namespace QuasaLia
{
    public class DataGridColorDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(ColorValue));
        }

        public DataGridColorDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, null,treeNode)
        {
        }

        public Color? ColorValue
        {
            get
            {
                if (forceNull)
                {
                    return null;
                }

                var value = _property.GetValue(PropertyClass);

                if (value is Color col)
                {
                    return col;
                }

                // Any value that is not a Color, such as null, is shown as black.
                return Colors.Black;
            }
            set
            {
                // Writing any colour, even null, clears the forced-null state and stores the value
                // as given.
                forceNull = false;
                _property.SetValue(PropertyClass, value);
                CommonPostProcessValueChanged();
            }
        }

        public override string GetString()
        {
            return ColorValue?.ToString();
        }

        public override void SetString(string newValue)
        {
            // Accepts text such as "#FF0000FF" or a colour name; GetString produces the
            // "#AARRGGBB" form, so exported text loads back.
            ColorValue = (Color?)ColorConverter.ConvertFromString(newValue);
        }
    }
}
