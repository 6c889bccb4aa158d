using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for ProjectSummaryUC.xaml
    /// </summary>
    public partial class ProjectSummaryUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public ProjectSummaryUC()
        {
            InitializeComponent();
        }


    }
}
