using System.Windows.Controls;

namespace RSSeismic.View.MotionScalingView
{
    /// <summary>
    /// Interaction logic for MotionScalingResultsUC.xaml
    /// </summary>
    public partial class MotionScalingResultsUC : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the wizard page view model is the inherited DataContext.
        /// </summary>
        public MotionScalingResultsUC()
        {
            InitializeComponent();
        }
    }
}
