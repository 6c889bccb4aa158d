/*
 * Maps an AxisAlignment value onto the DevExpress chart AxisAlignment for one-way bindings. Values
 * missing from the table fall back to Near, and converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Charts;

namespace LORRAVIA.Charting.Wpf
{
    public class AxisAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Shared by every instance and built once. It holds the four alignments Near, Far, Center
        /// and Zero, each mapped to the DevExpress member of the same name.
        /// </summary>
        private static Dictionary<AxisAlignment, DevExpress.Xpf.Charts.AxisAlignment> markerTypeLookup = new Dictionary<AxisAlignment, DevExpress.Xpf.Charts.AxisAlignment>
        {
            { AxisAlignment.Near, DevExpress.Xpf.Charts.AxisAlignment.Near },
            { AxisAlignment.Far, DevExpress.Xpf.Charts.AxisAlignment.Far },
            { AxisAlignment.Center, DevExpress.Xpf.Charts.AxisAlignment.Center },
            { AxisAlignment.Zero, DevExpress.Xpf.Charts.AxisAlignment.Zero }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws on null or on a boxed value of another type, so a binding must
            // always supply this enum.
            var type = (AxisAlignment)value;
            if (markerTypeLookup.TryGetValue(type, out var result))
            {
                return result;
            }
            // A value not in the table, such as an undefined integer cast to the enum, is drawn as
            // Near.
            return DevExpress.Xpf.Charts.AxisAlignment.Near;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target conversion is supported, so a TwoWay binding through this
            // converter throws when it writes back.
            throw new NotSupportedException();
        }
    }
}
