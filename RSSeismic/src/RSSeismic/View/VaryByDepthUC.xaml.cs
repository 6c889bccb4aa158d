using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for VaryByDepthUC.xaml
    /// </summary>
    public partial class VaryByDepthUC : UserControl
    {
        public VaryByDepthUC()
        {
            // Layout and bindings are in the XAML only.
            InitializeComponent();
        }
    }
}
