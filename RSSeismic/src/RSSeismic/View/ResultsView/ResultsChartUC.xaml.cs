/*
 * Whenever ResultsChart's data context becomes an ISupportChartFeatures view model, that view
 * model is given callbacks to render the chart to an image stream and to zoom the chart out fully.
 */
namespace RSSeismic.View.ResultsView {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ResultsChartUC.xaml
    /// </summary>
    public partial class ResultsChartUC : UserControl {

        public ResultsChartUC() {
            InitializeComponent();

            // ResultsChart is created by InitializeComponent, so the subscription must follow it.
            this.GetChartControl().DataContextChanged += this.ChartDataContextChanged;
        }

        protected DevExpress.Xpf.Charts.ChartControl GetChartControl() {
            return this.ResultsChart;
        }

        /// <summary>
        /// Also fires for inherited context changes. When the new context is not
        /// ISupportChartFeatures, callbacks set on an earlier view model are not cleared.
        /// </summary>
        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (this.GetChartControl().DataContext is LORRAVIA.Charting.ISupportChartFeatures viewModel) {
                viewModel.ChartToImageMemoryStream = () => {
                    return ChartHelper.ChartToImageStream(this.GetChartControl());
                };
                viewModel.ZoomAll = () => {
                    DeepSoilChartUCHelper.ZoomChartAll(this.GetChartControl());
                };

            }
        }
    }
}
