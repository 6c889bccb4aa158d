using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for SpectralPlotsUC.xaml
    /// </summary>
    public partial class SpectralPlotsUC : UserControl
    {
        public SpectralPlotsUC()
        {
            // All layout and bindings live in the XAML.
            InitializeComponent();
        }
    }
}
