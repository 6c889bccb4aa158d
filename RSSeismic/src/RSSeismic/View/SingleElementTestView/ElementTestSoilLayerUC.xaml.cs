/*
 * Code-behind for a user control that adds no logic beyond loading its XAML layout in the
 * constructor.
 */
using System.Windows.Controls;

namespace RSSeismic.View.SingleElementTestView
{
    /// <summary>
    /// Interaction logic for ElementTestSoilLayerUC.xaml
    /// </summary>
    public partial class ElementTestSoilLayerUC : UserControl
    {
        public ElementTestSoilLayerUC()
        {
            InitializeComponent();
        }
    }
}
