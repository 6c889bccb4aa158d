/*
 * Shows a System.Drawing.Color property in a WPF colour editor. It converts to a media colour on
 * read and back to a drawing colour on write, and text export and import use the WPF colour
 * format.
 */
using System.Windows.Media;
using System.Reflection;
using LORRAVIA.CommonCode_WPF;

namespace QuasaLia
{
    public class DataGridDrawingColorDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(ColorValue));
        }

        public DataGridDrawingColorDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, IRFCTreeNode treeNode)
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

                if (value is System.Drawing.Color col)
                {
                    return col.ToMediaColor();
                }

                // A value that is not a drawing colour, such as null, shows as black.
                return Colors.Black;
            }
            set
            {
                forceNull = false;
                if (value.HasValue)
                {
                    var col = value.Value;
                    // Copies the ARGB bytes, the same as ToDrawingColor; the result is an ARGB
                    // colour, not a named one.
                    var drawCol = System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
                    _property.SetValue(PropertyClass, drawCol);
                }
                else
                {
                    // A null colour is written to the property as null.
                    _property.SetValue(PropertyClass, value);
                }
                CommonPostProcessValueChanged();
            }
        }

        public override string GetString()
        {
            return ColorValue?.ToString();
        }

        public override void SetString(string newValue)
        {
            // Parses text such as "#FF00FF00", the same format GetString produces.
            ColorValue = (Color?)ColorConverter.ConvertFromString(newValue);
        }
    }
}
