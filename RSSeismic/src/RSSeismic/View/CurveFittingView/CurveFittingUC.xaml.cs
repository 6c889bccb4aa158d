/*
 * Code-behind for a user control that does nothing beyond loading its XAML-defined component.
 */
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for CurveFittingUC.xaml
    /// </summary>
    public partial class CurveFittingUC : UserControl
    {
        public CurveFittingUC()
        {
            InitializeComponent();
        }
    }
}
