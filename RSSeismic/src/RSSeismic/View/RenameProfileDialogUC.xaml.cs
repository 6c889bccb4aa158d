using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for RenameProfileDialogUC.xaml
    /// </summary>
    public partial class RenameProfileDialogUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public RenameProfileDialogUC()
        {
            InitializeComponent();
        }
    }
}
