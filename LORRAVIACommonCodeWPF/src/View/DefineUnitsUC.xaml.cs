/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace LORRAVIA.CommonCode_WPF.View
{
    using LORRAVIA.CommonCode_WPF;
    using System.Windows.Controls;
    using System.Windows;

    public partial class DefineUnitsUC : UserControl
    {
    public DefineUnitsUC()
        {
            InitializeComponent();
        }
    }
}
