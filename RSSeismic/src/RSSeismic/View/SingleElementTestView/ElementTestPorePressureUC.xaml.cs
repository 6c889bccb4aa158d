/*
 * Code-behind for a user control that only loads its XAML layout, so all of its behavior lives in
 * the markup.
 */
using System.Windows.Controls;

namespace RSSeismic.View.SingleElementTestView
{
    /// <summary>
    /// Interaction logic for ElementTestPorePressureUC.xaml
    /// </summary>
    public partial class ElementTestPorePressureUC : UserControl
    {
        public ElementTestPorePressureUC()
        {
            InitializeComponent();
        }
    }
}
