using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SelectMotionPairsUC.xaml
    /// </summary>
    public partial class SelectMotionPairsUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public SelectMotionPairsUC()
        {
            InitializeComponent();
        }
    }
}
