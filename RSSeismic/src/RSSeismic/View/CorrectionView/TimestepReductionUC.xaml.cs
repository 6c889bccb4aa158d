/*
 * Code-behind for a user control; the constructor loads the component from its XAML and nothing
 * more.
 */
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.CorrectionView
{
    /// <summary>
    /// Interaction logic for TimestepReductionUC.xaml
    /// </summary>
    public partial class TimestepReductionUC : UserControl
    {
        public TimestepReductionUC()
        {
            InitializeComponent();
        }
    }
}
