/*
 * Keeps DepthsChart's data context in step with the control's own context and gives the chart's
 * view model export and zoom callbacks. One handler serves both the control's and the chart's
 * DataContextChanged events. When the control's context supplies chart view models, the first one
 * becomes the chart's context. That assignment raises the chart's event again, which wires the
 * callbacks onto the new view model.
 */
namespace RSSeismic.View.ResultsView {
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LayerDepthsChartUC.xaml
    /// </summary>
    public partial class LayerDepthsChartUC : UserControl {

        public LayerDepthsChartUC() {
            InitializeComponent();
            this.GetChartControl().DataContextChanged += this.ChartDataContextChanged;
            // The control's context change pushes a view model into the chart, and the chart
            // subscription above then wires callbacks for it.
            this.DataContextChanged += this.ChartDataContextChanged;
        }

        protected DevExpress.Xpf.Charts.ChartControl GetChartControl() {
            return this.DepthsChart;
        }

        /// <summary>
        /// This runs when the chart's own context changes and when the control's context
        /// does.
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

            // First() throws InvalidOperationException if getChartViewModels returns an empty
            // list.
            if (this.DataContext is DeepSoilProject.IHaveChartViewModels viewModels) {
                var chartVM = viewModels.getChartViewModels().First();
                // This reference check ends the re-entry: the chart's own event runs this handler
                // again, finds chartVM already set, and stops.
                if (this.GetChartControl().DataContext != chartVM) {
                    this.GetChartControl().DataContext = chartVM;
                }
            }
        }
    }
}
