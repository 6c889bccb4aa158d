/*
 * Keeps a soil layer chart's data context set to the first chart view model of the control's view
 * model. Whatever view model the chart holds is given delegates for image export and zoom-all.
 */
using DeepSoilProject;
using LORRAVIA.Charting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SoilLayersUC.xaml
    /// </summary>
    public partial class SoilLayersUC : UserControl
    {
        public SoilLayersUC()
        {
            InitializeComponent();
            GetChartControl().DataContextChanged += ChartDataContextChanged;
            // Both events share one handler. Setting the chart's context during the control-level
            // pass raises the chart-level event, and that rerun passes the inequality check and
            // wires the new delegates.
            DataContextChanged += ChartDataContextChanged;
        }
        protected DevExpress.Xpf.Charts.ChartControl GetChartControl()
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
                if (GetChartControl().DataContext != chartVm) GetChartControl().DataContext = chartVm;
            }
        }
    }
}
