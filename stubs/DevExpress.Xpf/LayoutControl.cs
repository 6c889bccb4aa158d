// Stands in for DevExpress.Xpf.LayoutControl of the DevExpress WPF controls: groups that stack their items
// (horizontally unless told otherwise) and items that hold one control.
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl;

public class LayoutGroup : StackPanel
{
    public LayoutGroup()
    {
        Orientation = Orientation.Horizontal;
    }
}

public class LayoutControl : LayoutGroup
{
}

public class LayoutItem : ContentControl
{
    public bool ShowLabel { get; set; } = true;
}

