using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for InputMotionUC.xaml
    /// </summary>
    public partial class InputMotionUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public InputMotionUC()
        {
            InitializeComponent();
        }
    }
}
