/*
 * Exposes the ProfileChart inside the nested ProfilePlotsChart through IHaveChartControls, so
 * outside code can assign that inner chart's data context by position.
 */
namespace RSSeismic.View.ResultsView {
    using System.Collections.Generic;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for ProfilePlotsResultsUC.xaml
    /// </summary>
    public partial class ProfilePlotsResultsUC : UserControl, IHaveChartControls {
        public ProfilePlotsResultsUC() {
            InitializeComponent();
        }
        public IList<DevExpress.Xpf.Charts.ChartControl> GetChartControls() {
            return new List<DevExpress.Xpf.Charts.ChartControl>(1) {
                this.ProfilePlotsChart.ProfileChart
            };
        }
        /// <summary>
        /// Applied only when exactly one context is passed. Otherwise every chart keeps its current
        /// context.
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
