using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SelectMotionsUC.xaml
    /// </summary>
    public partial class SelectMotionsUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public SelectMotionsUC()
        {
            InitializeComponent();
        }
    }
}
