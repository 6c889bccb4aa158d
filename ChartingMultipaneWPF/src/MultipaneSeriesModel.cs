/*
 * Holds the settings of one chart series as observable state: the pane and axes it belongs to, its
 * data arrays, and its color, legend, label, marker, crosshair and stroke options. Each field gets
 * a generated public property that raises change notification when set.
 */
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ChartingMultipane.WPF
{
    public partial class MultipaneSeriesModel : ObservableObject
    {
        /// <summary>
        /// Pane and both axes have no default, so they stay null until assigned.
        /// </summary>
        [ObservableProperty]
        private MultipanePaneModel _pane;

        [ObservableProperty]
        private MultipaneAxisModel _yAxis;

        [ObservableProperty]
        private MultipaneAxisModel _xAxis;

        [ObservableProperty]
        private string _seriesName = "";
        [ObservableProperty]
        private string _seriesTypeName = "Line";
        /// <summary>
        /// Only replacing a whole array raises a notification; writing into an element does not go
        /// through the setter.
        /// </summary>
        [ObservableProperty]
        private double[] _xValues;
        [ObservableProperty]
        private double[] _yValues;

        [ObservableProperty]
        private Color _color = Colors.DodgerBlue;

        [ObservableProperty]
        private bool _showInLegend = true;
        [ObservableProperty]
        private bool _showLabels;
        [ObservableProperty]
        private bool _showMarkers;

        [ObservableProperty]
        private bool _crosshairEnabled = true;

        [ObservableProperty]
        private string _markerTypeName = "Simple";

        [ObservableProperty]
        private double _markerSize = 10;

        [ObservableProperty]
        private double _strokeThickness = 2;
        [ObservableProperty]
        private double[] _strokeDashArray;

        [ObservableProperty]
        private bool _acceptsUnsortedData;

        /// <summary>
        /// Nullable, so null means no bar width is set.
        /// </summary>
        [ObservableProperty]
        private double? _barWidth;

        [ObservableProperty]
        private string _crosshairLabelPattern = "";
    }
}
