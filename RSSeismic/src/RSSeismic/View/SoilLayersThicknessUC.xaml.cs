/*
 * Keeps a soil layer chart bound to the first chart view model of the control's view model and
 * wires chart export and zoom delegates. It also forwards grid events into the host view model:
 * editing a row selects its layer, and clicking a row indicator passes that row's handle.
 */
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using LORRAVIA.Charting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SoilLayersThicknessUC.xaml
    /// </summary>
    public partial class SoilLayersThicknessUC : UserControl
    {
        public SoilLayersThicknessUC()
        {
            InitializeComponent();
            GetChartControl().DataContextChanged += ChartDataContextChanged;
            // One handler serves both events. A control-level change syncs the chart's context,
            // and that in turn raises the chart-level change that wires the delegates.
            DataContextChanged += ChartDataContextChanged;
        }
        protected ChartControl GetChartControl()
        {
            return SoilLayersChart;
        }
        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (GetChartControl().DataContext is ISupportChartFeatures cvm)
            {
                cvm.ChartToImageMemoryStream = () => ChartHelper.ChartToImageStream(GetChartControl());
                cvm.ZoomAll = () => DeepSoilChartUCHelper.ZoomChartAll(GetChartControl());
            }

            if (this.DataContext is IHaveChartViewModels vmWithCharts)
            {
                var chartVm = vmWithCharts.getChartViewModels().First();
                // The inequality guard ends the loop, because the second pass finds the chart
                // already bound and only rewires delegates. An empty list makes First throw.
                if (GetChartControl().DataContext != chartVm) GetChartControl().DataContext = chartVm;
            }
        }
        private void PopupColorEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is PopupColorEdit pce)
            {
                // Opens the color editor's dropdown as soon as the editor loads.
                pce.ShowPopup();
            }
        }
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (e.Row is SoilLayerVM deepSoilLayerVM)
            {
                if (this.DataContext is SoilLayersThicknessUCVM hostViewModel)
                {
                    hostViewModel.SelectedSoilLayer = deepSoilLayerVM;
                }
            }
        }
        private void TableView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var view = gridTableView;
            TableViewHitInfo info = view.CalcHitInfo(e.GetPosition(view));
            // This tunneling preview event fires before bubbling mouse-down handlers, and only
            // hits on a row indicator reach the view model.
            if (info.HitTest == TableViewHitTest.RowIndicator)
            {
                if (this.DataContext is SoilLayersThicknessUCVM hostVM)
                {
                    hostVM.SetSelectedRowHandle(info.RowHandle);
                }
            }
        }
    }
}
