/*
 * Code-behind for a user control whose only work is initializing the component declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for FittingLimitsUC.xaml
    /// </summary>
    public partial class FittingLimitsUC : UserControl
    {
        public FittingLimitsUC()
        {
            InitializeComponent();
        }
    }
}
