/*
 * Code-behind for the damping definition control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RSSeismic.View;

public partial class DampingDefinitionUC : UserControl
{
    public DampingDefinitionUC()
    {
        InitializeComponent();
    }
}
