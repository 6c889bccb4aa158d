/*
 * Hosts a multi-pane line chart. Whenever the chart's DataContext becomes an ISupportChartFeatures
 * view model, the control gives it two delegates: one that renders the chart to an image stream
 * and one that resets every axis zoom.
 */
using DevExpress.Xpf.Charts;
using LORRAVIA.Charting;
using System.Windows.Controls;
using Charting = LORRAVIA.Charting;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for MultiPaneLineSeriesChartUC.xaml
    /// </summary>
    public partial class MultiPaneLineSeriesChartUC : UserControl
    {


        public MultiPaneLineSeriesChartUC()
        {
            this.InitializeComponent();

            this.GetChartControl().DataContextChanged += ChartDataContextChanged;
        }
        protected ChartControl GetChartControl()
        {
            return this.MultiPaneLineChart;
        }
        private void ChartDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.GetChartControl().DataContext is ISupportChartFeatures vm)
            {
                // Both lambdas call GetChartControl each time they run, so they act on whatever
                // control it returns at that moment.
                vm.ChartToImageMemoryStream = () => { return ChartHelper.ChartToImageStream(GetChartControl()); };
                vm.ZoomAll = () => { DeepSoilChartUCHelper.ZoomChartAll(GetChartControl()); };
            }
        }
    }
}
