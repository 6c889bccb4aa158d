using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SelectMotionTripletsUC.xaml
    /// </summary>
    public partial class SelectMotionTripletsUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public SelectMotionTripletsUC()
        {
            InitializeComponent();
        }
    }
}
