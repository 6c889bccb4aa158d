using System.Windows;
using System.Windows.Controls;

namespace RSSeismic
{
    /// <summary>
    /// Interaction logic for ProfilePlotsUC.xaml
    /// </summary>
    public partial class ProfilePlotsUC : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined profile plots.
        /// </summary>
        public ProfilePlotsUC()
        {
            InitializeComponent();
        }
    }
}
