/*
 * Code-behind for a user control whose constructor only loads its XAML content, with no further
 * behavior here.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace RSSeismic.View.CurveFittingView
{
    /// <summary>
    /// Interaction logic for ReferenceCurveUC.xaml
    /// </summary>
    public partial class ReferenceCurveUC : UserControl
    {
        public ReferenceCurveUC()
        {
            InitializeComponent();
        }
    }
}
