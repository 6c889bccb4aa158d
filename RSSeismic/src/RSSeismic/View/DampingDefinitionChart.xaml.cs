/*
 * Wraps the damping definition chart. Whenever the chart's DataContext implements
 * ISupportChartFeatures, that view model gets delegates to export the chart as an image stream and
 * to zoom the chart out to show everything.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Charts;
using LORRAVIA.Charting;

namespace RSSeismic.View
{
    public partial class DampingDefinitionChart : UserControl
    {
        public DampingDefinitionChart()
        {
            InitializeComponent();
            GetChartControl().DataContextChanged += ChartDataContextChanged;
        }

        protected ChartControl GetChartControl()
        {
            return DampingDefinition;
        }

        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (GetChartControl().DataContext is ISupportChartFeatures viewModel)
            {
                // Both delegates call GetChartControl when invoked, so they act on the chart as it
                // is at call time.
                viewModel.ChartToImageMemoryStream = () => ChartHelper.ChartToImageStream(GetChartControl());
                viewModel.ZoomAll = () => DeepSoilChartUCHelper.ZoomChartAll(GetChartControl());
            }
        }
    }
}
