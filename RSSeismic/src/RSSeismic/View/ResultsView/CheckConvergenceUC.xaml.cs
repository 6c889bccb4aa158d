/*
 * Wraps one convergence chart and exposes it through IHaveChartControls, so outside code can set
 * the chart's data context by position. When that context becomes an ISupportChartFeatures view
 * model, the view model receives image-export and zoom-all callbacks bound to the chart.
 */
namespace RSSeismic.View.ResultsView {
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CheckConvergenceUC.xaml
    /// </summary>
    public partial class CheckConvergenceUC : UserControl, IHaveChartControls {

        public CheckConvergenceUC() {
            InitializeComponent();

            // First() cannot throw here because GetChartControls always builds a list holding
            // exactly ConvergenceChart.
            this.GetChartControls().First().DataContextChanged += this.ChartDataContextChanged;
        }

        /// <summary>
        /// Each call builds a new list, so callers can't alter which chart sits at which index.
        /// </summary>
        public IList<DevExpress.Xpf.Charts.ChartControl> GetChartControls() {
            return new List<DevExpress.Xpf.Charts.ChartControl>(1) {
                this.ConvergenceChart
            };
        }
        /// <summary>
        /// Contexts map to charts by index. A list of any length other than one, such as two items
        /// for this single chart, is ignored and no chart changes.
        /// </summary>
        public void UpdateChartContext(IList<object> context) {
            if (GetChartControls().Count == context.Count) {
                var chartControls = GetChartControls();
                for (int i = 0; i < context.Count; i++) {
                    chartControls[i].DataContext = context[i];
                }
            }
        }

        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (this.GetChartControls().First().DataContext is LORRAVIA.Charting.ISupportChartFeatures viewModel) {
                // The chart is captured once here, so both callbacks keep targeting this same
                // instance.
                var chartControl = this.GetChartControls().First();
                viewModel.ChartToImageMemoryStream = () => {
                    return ChartHelper.ChartToImageStream(chartControl);
                };
                viewModel.ZoomAll = () => {
                    DeepSoilChartUCHelper.ZoomChartAll(chartControl);
                };

            }
        }
    }
}
