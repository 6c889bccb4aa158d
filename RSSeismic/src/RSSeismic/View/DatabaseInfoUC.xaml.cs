using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for DatabaseInfoUC.xaml
    /// </summary>
    public partial class DatabaseInfoUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public DatabaseInfoUC()
        {
            InitializeComponent();
        }
    }
}
