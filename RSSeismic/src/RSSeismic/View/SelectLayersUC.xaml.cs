using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SelectLayersUC.xaml
    /// </summary>
    public partial class SelectLayersUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public SelectLayersUC()
        {
            InitializeComponent();
        }
    }
}
