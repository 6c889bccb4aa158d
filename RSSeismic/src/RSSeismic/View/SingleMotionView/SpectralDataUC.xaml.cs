using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for SpectralDataUC.xaml
    /// </summary>
    public partial class SpectralDataUC : UserControl
    {
        public SpectralDataUC()
        {
            // All layout and bindings live in the XAML.
            InitializeComponent();
        }
    }
}
