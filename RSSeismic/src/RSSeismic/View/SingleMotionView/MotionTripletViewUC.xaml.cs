using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for MotionTripletViewUC.xaml
    /// </summary>
    public partial class MotionTripletViewUC : UserControl
    {
        public MotionTripletViewUC()
        {
            // All layout and bindings live in the XAML.
            InitializeComponent();
        }
    }
}
