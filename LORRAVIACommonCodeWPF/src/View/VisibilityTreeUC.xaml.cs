/*
 * Code-behind for a user control whose constructor only calls InitializeComponent, so its layout
 * and bindings come from its XAML.
 */
using System.Windows;
using System.Windows.Controls;


using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF.View
{
    /// <summary>
    /// Interaction logic for VisibilityTreeUC.xaml
    /// </summary>
    public partial class VisibilityTreeUC : UserControl
    {
        #region Construct
        public VisibilityTreeUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
