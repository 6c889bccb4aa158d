/*
 * Exposes two inner charts, the shear strain chart at index 0 and the shear stress chart at index
 * 1, through IHaveChartControls. Outside code can then assign both data contexts in one call.
 */
namespace RSSeismic.View.ResultsView {
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ShearStrainPlotsResultsUC.xaml
    /// </summary>
    public partial class ShearStrainPlotsResultsUC : UserControl, IHaveChartControls {
        public ShearStrainPlotsResultsUC() {
            InitializeComponent();
        }
        public IList<DevExpress.Xpf.Charts.ChartControl> GetChartControls() {
            return new List<DevExpress.Xpf.Charts.ChartControl>(2) {
                this.ShearStrainChart.ResultsChart,
                this.ShearStressChart.ResultsChart
            };
        }
        /// <summary>
        /// For a context list [a, b], a goes to the strain chart and b to the stress chart. A
        /// one-item or three-item list is ignored.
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
