using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for ProjectSettingsUC.xaml
    /// </summary>
    public partial class ProjectSettingsUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public ProjectSettingsUC()
        {
            InitializeComponent();
        }
    }
}
