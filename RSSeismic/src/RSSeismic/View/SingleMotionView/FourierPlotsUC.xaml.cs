using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for FourierPlotsUC.xaml
    /// </summary>
    public partial class FourierPlotsUC : UserControl
    {
        public FourierPlotsUC()
        {
            // All layout and bindings live in the XAML.
            InitializeComponent();
        }
    }
}
