using System.Windows.Controls;

namespace RSSeismic.View.MotionScalingView
{
    /// <summary>
    /// Interaction logic for MotionScalingInputSelectionUC.xaml
    /// </summary>
    public partial class MotionScalingInputSelectionUC : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the wizard page view model is the inherited DataContext.
        /// </summary>
        public MotionScalingInputSelectionUC()
        {
            InitializeComponent();
        }
    }
}
