/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF.View;

public partial class RowsToAppendUC : UserControl
{
    #region Construct
    public RowsToAppendUC()
    {
        InitializeComponent();
    }

    #endregion

}
