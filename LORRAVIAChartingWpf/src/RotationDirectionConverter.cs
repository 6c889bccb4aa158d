/*
 * Translates a CircularChartOptions rotation direction into the DevExpress
 * CircularDiagramRotationDirection for one-way bindings. Unmapped values fall back to Clockwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Charts;

namespace LORRAVIA.Charting.Wpf
{
    public class RotationDirectionConverter : IValueConverter
    {
        /// <summary>
        /// Two entries. CounterClockwise maps to the DevExpress member spelled Counterclockwise.
        /// </summary>
        private static Dictionary<CircularChartOptions.eRotationDirection, CircularDiagramRotationDirection> typeLookup = new Dictionary<CircularChartOptions.eRotationDirection, CircularDiagramRotationDirection>
        {
            { CircularChartOptions.eRotationDirection.Clockwise, CircularDiagramRotationDirection.Clockwise },
            { CircularChartOptions.eRotationDirection.CounterClockwise, CircularDiagramRotationDirection.Counterclockwise }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws on null or on a value of another boxed type.
            var type = (CircularChartOptions.eRotationDirection)value;
            if (typeLookup.TryGetValue(type, out var result))
            {
                return result;
            }
            // Any value outside the table, such as an undefined cast integer, is rendered as
            // Clockwise.
            return CircularDiagramRotationDirection.Clockwise;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }
    }
}
