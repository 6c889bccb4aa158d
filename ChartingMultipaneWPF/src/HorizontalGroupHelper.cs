using System.Windows;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;

namespace ChartingMultipane.WPF;

/// <summary>
/// Horizontal chart group for side-by-side panes (shared Y): surfaces with the same group name get
/// their horizontal axis bands sized alike, so their plot areas start and end at the same height.
/// </summary>
internal static class HorizontalGroupHelper
{
    private static readonly List<WeakReference<SciChartSurface>> _members = new();

    public static readonly DependencyProperty HorizontalChartGroupProperty =
        DependencyProperty.RegisterAttached(
            "HorizontalChartGroup",
            typeof(string),
            typeof(HorizontalGroupHelper),
            new PropertyMetadata(null, OnHorizontalChartGroupChanged));

    public static string GetHorizontalChartGroup(DependencyObject element) => (string)element.GetValue(HorizontalChartGroupProperty);

    public static void SetHorizontalChartGroup(DependencyObject element, string value) => element.SetValue(HorizontalChartGroupProperty, value);

    private static void OnHorizontalChartGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not SciChartSurface surface)
        {
            return;
        }

        // Leaving a group drops the surface (and any collected ones) from the member list.
        _members.RemoveAll(w => !w.TryGetTarget(out var s) || ReferenceEquals(s, surface));
        if (e.NewValue is not string group)
        {
            return;
        }

        _members.Add(new WeakReference<SciChartSurface>(surface));
        var axes = _members
            .Select(w => w.TryGetTarget(out var s) ? s : null)
            .Where(s => s != null && GetHorizontalChartGroup(s) == group)
            .SelectMany(s => s!.XAxes.Concat(s.YAxes))
            .OfType<AxisBase>()
            .Where(a => MultipaneChartHelpers.IsHorizontalAxisAlignment(a.AxisAlignment))
            .ToList();

        // Same pass as the value-axis sync: measure at natural size, then pin every band to the largest.
        axes.ForEach(MultipaneChartHelpers.ClearAxisBandFixedSize);
        var max = axes.Select(MultipaneChartHelpers.MeasureAxisBandSize).DefaultIfEmpty(0).Max();
        if (MultipaneChartHelpers.IsValidPositive(max))
        {
            axes.ForEach(a => a.Height = max);
        }
    }
}
