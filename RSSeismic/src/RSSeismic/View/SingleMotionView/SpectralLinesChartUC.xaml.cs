/*
 * Connects a spectral chart to its view model: each time the chart's data context changes to a
 * view model supporting chart features, that view model receives delegates that export the chart
 * image and zoom all.
 */
using DevExpress.Xpf.Charts;
using LORRAVIA.Charting;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for SpectralLinesChartUC.xaml
    /// </summary>
    public partial class SpectralLinesChartUC : UserControl
    {
        public SpectralLinesChartUC()
        {
            InitializeComponent();
            GetChartControl().DataContextChanged += ChartDataContextChanged;
        }
        protected ChartControl GetChartControl()
        {
            return SpectralChart;
        }
        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other data context types are ignored, which leaves any delegates set on a previous
            // view model in place.
            if (GetChartControl().DataContext is ISupportChartFeatures cvm)
            {
                cvm.ChartToImageMemoryStream = () => ChartHelper.ChartToImageStream(GetChartControl());
                cvm.ZoomAll = () => DeepSoilChartUCHelper.ZoomChartAll(GetChartControl());
            }
        }
    }
}
