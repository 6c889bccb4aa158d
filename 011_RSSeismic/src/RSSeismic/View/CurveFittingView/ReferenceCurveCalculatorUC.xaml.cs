using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for ReferenceCurveCalculatorUC.xaml
    /// </summary>
    public partial class ReferenceCurveCalculatorUC : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; no DataContext is set here, so it inherits one from its parent.
        /// </summary>
        public ReferenceCurveCalculatorUC()
        {
            InitializeComponent();
        }
    }
}
