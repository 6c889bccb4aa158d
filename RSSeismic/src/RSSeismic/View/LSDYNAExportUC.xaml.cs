using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for LSDYNAExportUC.xaml
    /// </summary>
    public partial class LSDYNAExportUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public LSDYNAExportUC()
        {
            InitializeComponent();
        }
    }
}
