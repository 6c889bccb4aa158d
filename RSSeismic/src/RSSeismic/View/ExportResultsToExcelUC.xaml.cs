using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for ExportResultsToExcelUC.xaml
    /// </summary>
    public partial class ExportResultsToExcelUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public ExportResultsToExcelUC()
        {
            InitializeComponent();
        }
    }
}
