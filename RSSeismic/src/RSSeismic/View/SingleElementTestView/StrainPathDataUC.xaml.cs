/*
 * Code-behind for a user control whose only work is loading its XAML layout when it is
 * constructed.
 */
using DevExpress.Data;
using System.Windows.Controls;

namespace RSSeismic.View.SingleElementTestView
{
    /// <summary>
    /// Interaction logic for StrainPathDataUC.xaml
    /// </summary>
    public partial class StrainPathDataUC : UserControl
    {
        public StrainPathDataUC()
        {
            InitializeComponent();
        }
    }
}
