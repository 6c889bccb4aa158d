    /*
     * Exposes the spectral chart at index 0 and the amplitude chart at index 1 through
     * IHaveChartControls, so outside code can set both inner charts' data contexts together by
     * position.
     */
    using System.Collections.Generic;
    using System.Windows.Controls;

namespace RSSeismic.View.ResultsView {
    /// <summary>
    /// Interaction logic for SpectralPlotsResultsUC.xaml
    /// </summary>
    public partial class SpectralPlotsResultsUC : UserControl, IHaveChartControls {
        public SpectralPlotsResultsUC() {
            InitializeComponent();
        }
        public IList<DevExpress.Xpf.Charts.ChartControl> GetChartControls() {
            return new List<DevExpress.Xpf.Charts.ChartControl>(2) {
                this.SpectralChart.ResultsChart,
                this.AmplitudeChart.ResultsChart
            };
        }
        /// <summary>
        /// The list must hold exactly two contexts. For [a, b], SpectralChart gets a and
        /// AmplitudeChart gets b. Any other count changes nothing.
        /// </summary>
        public void UpdateChartContext(IList<object> context) {
            if (GetChartControls().Count == context.Count) {
                var chartControls = GetChartControls();
                for (int i = 0; i < context.Count; i++) {
                    chartControls[i].DataContext = context[i];
                }
            }
        }
    }
}
