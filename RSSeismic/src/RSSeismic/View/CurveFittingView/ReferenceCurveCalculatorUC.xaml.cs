using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DeepSoilProject;
using DeepSoilProject.ViewModels;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for ReferenceCurveCalculatorUC.xaml
    /// </summary>
    public partial class ReferenceCurveCalculatorUC : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; no DataContext is set here, so it inherits one from its parent.
        /// </summary>
        public ReferenceCurveCalculatorUC()
        {
            InitializeComponent();
        }

        private void UserDefinedGrid_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised once an edited point has reached its row, so the view model reads the new
            // value; the index is taken in the source, which a sorted grid may show in another order.
            if (DataContext is ReferenceCurveCalculatorUCVM vm && vm.DynamicsDataGridVM is not null
                && e.TargetObject is FrameworkElement { DataContext: ISoilDynamics point })
            {
                vm.DynamicsGridChanged(vm.DynamicsDataGridVM.DynamicsSource.IndexOf(point));
            }
        }
    }
}
