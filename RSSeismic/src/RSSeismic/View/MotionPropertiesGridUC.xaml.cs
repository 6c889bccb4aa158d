using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for MotionPropertiesGridUC.xaml
    /// </summary>
    public partial class MotionPropertiesGridUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; bindings come from the data context.
        /// </summary>
        public MotionPropertiesGridUC()
        {
            InitializeComponent();
        }
    }
}
