using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for MotionManagerUC.xaml
    /// </summary>
    public partial class MotionManagerUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public MotionManagerUC()
        {
            InitializeComponent();
        }
    }
}
