using System.Windows.Controls;
namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for ResultsViewUC.xaml
    /// </summary>
    public partial class ResultsViewUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; the tab control is filled elsewhere.
        /// </summary>
        public ResultsViewUC()
        {
            InitializeComponent();
        }
    }
}
