/*
 * Code-behind for a user control whose constructor only loads the XAML layout, leaving all
 * behavior to markup and bindings.
 */
using System.Windows.Controls;

namespace RSSeismic.View.SingleElementTestView
{
    /// <summary>
    /// Interaction logic for ElementTestResultDataUC.xaml
    /// </summary>
    public partial class ElementTestResultDataUC : UserControl
    {
        public ElementTestResultDataUC()
        {
            InitializeComponent();
        }
    }
}
