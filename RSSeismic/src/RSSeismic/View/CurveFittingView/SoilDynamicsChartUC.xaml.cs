/*
 * Code-behind for a chart user control that, whenever the chart's data context changes, gives a
 * view model implementing the chart-features interface two callbacks: one rendering this chart to
 * an image stream and one zooming it to show all data.
 */
using DevExpress.Xpf.Charts;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for SoilDynamicsChartUC.xaml
    /// </summary>
    public partial class SoilDynamicsChartUC : UserControl
    {
        public SoilDynamicsChartUC()
        {
            InitializeComponent();
            // Subscribing in the constructor means each later data-context change re-attaches the
            // callbacks to the new view model.
            this.GetChartControl().DataContextChanged += ChartDataContextChanged;

        }
        protected ChartControl GetChartControl()
        {
            return this.MultiPaneLineChart;
        }

        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A data context without the interface gets no callbacks.
            if (this.GetChartControl().DataContext is LORRAVIA.Charting.ISupportChartFeatures vm)
            {
                vm.ChartToImageMemoryStream = () => RSSeismic.ChartHelper.ChartToImageStream(this.GetChartControl());
                vm.ZoomAll = () => DeepSoilChartUCHelper.ZoomChartAll(this.GetChartControl());
            }
        }
    }
}
