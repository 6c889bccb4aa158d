/*
 * Whenever ProfileChart's data context becomes an ISupportChartFeatures view model, that view
 * model is given callbacks that render the chart to an image stream and zoom it out fully. This
 * lets the view model act on the chart it is shown in.
 */
namespace RSSeismic.View.ResultsView {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DisplacementChartUC.xaml
    /// </summary>
    public partial class DisplacementChartUC : UserControl {

        public DisplacementChartUC() {
            InitializeComponent();

            // ProfileChart exists only after InitializeComponent, so this subscription must come
            // after it.
            this.GetChartControl().DataContextChanged += this.ChartDataContextChanged;
        }

        protected DevExpress.Xpf.Charts.ChartControl GetChartControl() {
            return this.ProfileChart;
        }

        /// <summary>
        /// The event also fires when the context is inherited from a parent element. Non-matching
        /// contexts leave earlier callbacks untouched.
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
