using System.Windows.Controls;
namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SoilLayersDialogUC.xaml
    /// </summary>
    public partial class SoilLayersDialogUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public SoilLayersDialogUC()
        {
            InitializeComponent();
        }
    }
}
