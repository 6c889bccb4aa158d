/*
 * Top-level state for a multipane chart. Panes, series, axes and constant lines are get-only
 * observable collections, so views stay bound to the same instances and changes must be made by
 * adding or removing items. The source generator turns each underscored field into a property that
 * raises change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace ChartingMultipane.WPF
{
    public partial class MultipaneChartModel : ObservableObject
    {
        public ObservableCollection<MultipanePaneModel> Panes { get; } = [];

        public ObservableCollection<MultipaneSeriesModel> Series { get; } = [];

        public ObservableCollection<MultipaneAxisModel> YAxes { get; } = [];

        public ObservableCollection<MultipaneAxisModel> XAxes { get; } = [];

        public ObservableCollection<MultipaneConstantLineModel> ConstantLines { get; } = [];

        [ObservableProperty]
        private MultipaneChartOptions _options = new();

        [ObservableProperty]
        private bool _linkPrimaryXAxes = true;

        [ObservableProperty]
        private MultipaneSeriesModel _selectedSeries;
    }
}
