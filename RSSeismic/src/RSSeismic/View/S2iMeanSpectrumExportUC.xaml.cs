using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for S2iMeanSpectrumExportUC.xaml
    /// </summary>
    public partial class S2iMeanSpectrumExportUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public S2iMeanSpectrumExportUC()
        {
            InitializeComponent();
        }
    }
}
