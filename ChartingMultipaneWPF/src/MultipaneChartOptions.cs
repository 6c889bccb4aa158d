/*
 * Chart-wide display settings, each exposed through a toolkit-generated notifying property. For
 * example, `_xTitle` becomes `XTitle`. The title and the crosshair start visible, and every other
 * flag starts off.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ChartingMultipane.WPF
{
    public partial class MultipaneChartOptions : ObservableObject
    {
        [ObservableProperty]
        private bool _enableSeriesSelection;

        [ObservableProperty]
        private bool _showLegend;

        [ObservableProperty]
        private bool _chartTitleVisible = true;

        [ObservableProperty]
        private bool _chartFooterVisible;

        [ObservableProperty]
        private bool _showCrosshair = true;

        [ObservableProperty]
        private bool _showOnlyInFocusedPane;

        [ObservableProperty]
        private bool _highlightPoints;

        [ObservableProperty]
        private string _chartTitle = "";

        [ObservableProperty]
        private string _chartFooter = "";

        /// <summary>
        /// Each options instance creates its own font objects here, so editing one chart's title
        /// font leaves other charts unchanged.
        /// </summary>
        [ObservableProperty]
        private MultipaneFontOptions _titleFont = new();

        [ObservableProperty]
        private MultipaneFontOptions _footerFont = new();

        /// <summary>
        /// Nullable, so a range bound that has not been set can be told apart from a bound of zero.
        /// </summary>
        [ObservableProperty]
        private double? _minX;

        [ObservableProperty]
        private double? _maxX;

        [ObservableProperty]
        private double? _minY;

        [ObservableProperty]
        private double? _maxY;

        [ObservableProperty]
        private string _xTitle = "";

        [ObservableProperty]
        private bool _swapAxes;

        /// <summary>
        /// A fresh axis model is created per options object rather than shared between charts.
        /// </summary>
        [ObservableProperty]
        private MultipaneAxisModel _xAxis = new();

        [ObservableProperty]
        private MultipaneAxisModel _yAxis = new();
    }
}
