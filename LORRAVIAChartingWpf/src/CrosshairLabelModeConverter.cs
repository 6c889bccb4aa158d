/*
 * Translates a crosshair label mode from ChartOptions into the matching DevExpress
 * CrosshairLabelMode for bindings. A fixed static table is used for the lookup, and ConvertBack is
 * deliberately unsupported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Charts;

namespace LORRAVIA.Charting.Wpf
{
    public class CrosshairLabelModeConverter : IValueConverter
    {
        /// <summary>
        /// Each of the three modes maps to the DevExpress member with the same name. A new mode
        /// added to ChartOptions.eCrosshairLabelMode needs an entry here, or it silently falls
        /// back.
        /// </summary>
        private static Dictionary<ChartOptions.eCrosshairLabelMode, DevExpress.Xpf.Charts.CrosshairLabelMode> typeLookup = new Dictionary<ChartOptions.eCrosshairLabelMode, DevExpress.Xpf.Charts.CrosshairLabelMode>
        {
            { ChartOptions.eCrosshairLabelMode.ShowForEachSeries, DevExpress.Xpf.Charts.CrosshairLabelMode.ShowForEachSeries },
            { ChartOptions.eCrosshairLabelMode.ShowForNearestSeries, DevExpress.Xpf.Charts.CrosshairLabelMode.ShowForNearestSeries },
            { ChartOptions.eCrosshairLabelMode.ShowCommonForAllSeries, DevExpress.Xpf.Charts.CrosshairLabelMode.ShowCommonForAllSeries }
        };

        /// <summary>
        /// The cast throws on null or on a value of another type; an unmapped mode shows a label for
        /// each series.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = (ChartOptions.eCrosshairLabelMode)value;
            // For example, ShowCommonForAllSeries finds its entry and returns the DevExpress
            // ShowCommonForAllSeries.
            if (typeLookup.TryGetValue(type, out var result))
            {
                return result;
            }
            return DevExpress.Xpf.Charts.CrosshairLabelMode.ShowForEachSeries;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is unsupported, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
