using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for MotionViewUC.xaml
    /// </summary>
    public partial class MotionViewUC : UserControl
    {
        /// <summary>
        /// Code-behind only loads the markup; the tabs bind to the data context.
        /// </summary>
        public MotionViewUC()
        {
            InitializeComponent();
        }
    }
}
