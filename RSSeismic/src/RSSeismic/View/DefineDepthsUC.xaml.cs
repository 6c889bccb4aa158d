/*
 * Code-behind for the define depths control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RSSeismic.View;

public partial class DefineDepthsUC : UserControl
{
    public DefineDepthsUC()
    {
        InitializeComponent();
    }
}
