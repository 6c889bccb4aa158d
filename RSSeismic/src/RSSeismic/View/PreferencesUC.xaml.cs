using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for PreferencesUC.xaml
    /// </summary>
    public partial class PreferencesUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public PreferencesUC()
        {
            InitializeComponent();
        }
    }
}
