using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for TimeHistoryDataUC.xaml
    /// </summary>
    public partial class TimeHistoryDataUC : UserControl
    {
        public TimeHistoryDataUC()
        {
            // Columns and bindings are in the XAML only.
            InitializeComponent();
        }
    }
}
