/*
 * Exposes the ProfileChart inside the nested DisplacementChart through IHaveChartControls, so
 * outside code can set that inner chart's data context by position.
 */
namespace RSSeismic.View.ResultsView {
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DisplacementAnimationUC.xaml
    /// </summary>
    public partial class DisplacementAnimationUC : UserControl, IHaveChartControls {
        public DisplacementAnimationUC() {
            InitializeComponent();
        }
        public IList<DevExpress.Xpf.Charts.ChartControl> GetChartControls() {
            return new List<DevExpress.Xpf.Charts.ChartControl>(1) {
                this.DisplacementChart.ProfileChart
            };
        }
        /// <summary>
        /// Only a list with exactly one context is applied, and it goes to the inner ProfileChart.
        /// Any other length leaves the chart unchanged.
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
