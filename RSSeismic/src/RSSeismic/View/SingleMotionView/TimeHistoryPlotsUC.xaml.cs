/*
 * Connects a multi-pane time-history chart to its view model: whenever the chart's data context
 * becomes a view model supporting chart features, it is given delegates for exporting the chart
 * image and zooming all.
 */
using DevExpress.Xpf.Charts;
using LORRAVIA.Charting;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for TimeHistoryPlotsUC.xaml
    /// </summary>
    public partial class TimeHistoryPlotsUC : UserControl
    {
        public TimeHistoryPlotsUC()
        {
            InitializeComponent();
            // The delegates call GetChartControl when they are invoked rather than when they are
            // assigned, so they act on this control's chart.
            GetChartControl().DataContextChanged += ChartDataContextChanged;
        }
        protected ChartControl GetChartControl()
        {
            return MultiPaneLineChart;
        }
        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (GetChartControl().DataContext is ISupportChartFeatures cvm)
            {
                cvm.ChartToImageMemoryStream = () => ChartHelper.ChartToImageStream(GetChartControl());
                cvm.ZoomAll = () => DeepSoilChartUCHelper.ZoomChartAll(GetChartControl());
            }
        }
    }
}
