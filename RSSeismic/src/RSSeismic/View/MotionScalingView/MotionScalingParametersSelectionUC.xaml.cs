using System.Windows.Controls;

namespace RSSeismic.View.MotionScalingView
{
    /// <summary>
    /// Interaction logic for MotionScalingParametersSelectionUC.xaml
    /// </summary>
    public partial class MotionScalingParametersSelectionUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; the parameters of the current approach are shown
        /// through the per-type templates in its resources.
        /// </summary>
        public MotionScalingParametersSelectionUC()
        {
            InitializeComponent();
        }
    }
}
