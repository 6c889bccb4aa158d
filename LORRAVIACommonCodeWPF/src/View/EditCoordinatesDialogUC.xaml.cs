/*
 * Code-behind for a user control that does nothing beyond loading its XAML-defined layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF.View;

public partial class EditCoordinatesDialogUC : UserControl
{
    #region Construct
    public EditCoordinatesDialogUC()
    {
        InitializeComponent();
    }
    #endregion
}
