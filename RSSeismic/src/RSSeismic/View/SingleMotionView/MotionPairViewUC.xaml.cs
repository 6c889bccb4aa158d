using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for MotionPairViewUC.xaml
    /// </summary>
    public partial class MotionPairViewUC : UserControl
    {
        public MotionPairViewUC()
        {
            // All layout and bindings live in the XAML.
            InitializeComponent();
        }
    }
}
