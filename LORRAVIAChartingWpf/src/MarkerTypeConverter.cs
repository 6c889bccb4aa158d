/*
 * Turns a MarkerType value into a DevExpress 2D marker model for a one-way binding. Known types
 * come from a static table of model instances created once. Anything else yields a fresh simple
 * marker, and converting back is unsupported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Charts;

namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Converts a marker type into a chart marker model.
    /// </summary>
    public class MarkerTypeConverter : IValueConverter
    {

        /// <summary>
        /// Each model is constructed once when the class initialises. Every binding that converts
        /// the same marker type therefore receives the same object, across all converter instances
        /// and all charts that use them.
        /// </summary>
        private static Dictionary<MarkerType, DevExpress.Xpf.Charts.Marker2DModel> markerTypeLookup = new Dictionary<MarkerType, DevExpress.Xpf.Charts.Marker2DModel>
        {
                    { MarkerType.Simple, new DevExpress.Xpf.Charts.SimpleMarker2DModel() },
                    { MarkerType.Cross, new DevExpress.Xpf.Charts.CrossMarker2DModel() },
                    { MarkerType.Polygon, new DevExpress.Xpf.Charts.PolygonMarker2DModel() },
                    { MarkerType.Ring, new DevExpress.Xpf.Charts.RingMarker2DModel() },
                    { MarkerType.Square, new DevExpress.Xpf.Charts.SquareMarker2DModel() },
                    { MarkerType.Star, new DevExpress.Xpf.Charts.StarMarker2DModel() },
                    { MarkerType.Triangle, new DevExpress.Xpf.Charts.TriangleMarker2DModel() },
                    { MarkerType.InvertedTriangle, new DevExpress.Xpf.Charts.InvertedTriangleMarker2DModel() },
                    { MarkerType.Diamond, new DevExpress.Xpf.Charts.DiamondMarker2DModel() },
                    { MarkerType.Plus, new DevExpress.Xpf.Charts.PlusMarker2DModel() },
                    { MarkerType.Pentagon, new DevExpress.Xpf.Charts.PentagonMarker2DModel() },
                };


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A pattern match rather than a cast, so null or a value of another type falls through
            // to the default instead of throwing.
            if (value is MarkerType markerType)
            {
                if (markerTypeLookup.TryGetValue(markerType, out var result))
                {
                    return result;
                }
            }
            // Unlike the table entries, this fallback builds a new SimpleMarker2DModel on each
            // call. The result looks the same as MarkerType.Simple but is a different object.
            return new SimpleMarker2DModel();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
