// Stands in for SciChart.Charting.ChartModifiers: the mouse modifiers a surface carries and the shared mouse-event
// group; the stand-in surface passes them no input.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SciChart.Charting.ChartModifiers;

public abstract class ChartModifierBase : ContentControl
{
}

[ContentProperty(nameof(ChildModifiers))]
public class ModifierGroup : ChartModifierBase
{
    public ObservableCollection<ChartModifierBase> ChildModifiers { get; } = new();
}

public class CursorModifier : ChartModifierBase
{
    public bool ShowTooltip { get; set; }
    public bool ShowAxisLabels { get; set; }
}

public class SeriesSelectionModifier : ChartModifierBase
{
}

public class ZoomExtentsModifier : ChartModifierBase
{
}

public static class MouseManager
{
    public static readonly DependencyProperty MouseEventGroupProperty =
        DependencyProperty.RegisterAttached("MouseEventGroup", typeof(string), typeof(MouseManager));

    public static void SetMouseEventGroup(DependencyObject element, string value) => element.SetValue(MouseEventGroupProperty, value);
}
