using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DeepSoilProject.ViewModels;

namespace RSSeismic.View.MotionScalingView
{
    /// <summary>
    /// Interaction logic for MotionScalingTargetSpectraUC.xaml
    /// </summary>
    public partial class MotionScalingTargetSpectraUC : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the data context is the wizard page it is shown for.
        /// </summary>
        public MotionScalingTargetSpectraUC()
        {
            InitializeComponent();
        }

        private void SpectraGrid_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised once an edited point has reached its row, so the view model reads the new
            // value; the index is taken in the source, which a sorted grid may show in another order.
            if (DataContext is MotionScalingTargetSpectraVM { TargetSpectraCalculator: { SpectraDataVM: not null } calculator }
                && e.TargetObject is FrameworkElement { DataContext: SpectralDataVM.SpectralAccelerationRecord point })
            {
                calculator.SpectralGridChanged(calculator.SpectraDataVM.SpectraSource.IndexOf(point));
            }
        }
    }
}
