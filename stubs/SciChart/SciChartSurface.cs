// Stands in for SciChart.Charting.Visuals.SciChartSurface: a plain control holding its series, axes and modifier;
// it draws nothing.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Visuals;

public class SciChartSurface : Control
{
    public static readonly DependencyProperty RenderableSeriesProperty =
        DependencyProperty.Register(nameof(RenderableSeries), typeof(IEnumerable), typeof(SciChartSurface));

    public static readonly DependencyProperty XAxesProperty =
        DependencyProperty.Register(nameof(XAxes), typeof(AxisCollection), typeof(SciChartSurface));

    public static readonly DependencyProperty YAxesProperty =
        DependencyProperty.Register(nameof(YAxes), typeof(AxisCollection), typeof(SciChartSurface));

    public static readonly DependencyProperty ChartModifierProperty =
        DependencyProperty.Register(nameof(ChartModifier), typeof(ChartModifierBase), typeof(SciChartSurface));

    public SciChartSurface()
    {
        XAxes = new AxisCollection();
        YAxes = new AxisCollection();
    }

    public IEnumerable RenderableSeries
    {
        get => (IEnumerable)GetValue(RenderableSeriesProperty);
        set => SetValue(RenderableSeriesProperty, value);
    }

    public AxisCollection XAxes
    {
        get => (AxisCollection)GetValue(XAxesProperty);
        set => SetValue(XAxesProperty, value);
    }

    public AxisCollection YAxes
    {
        get => (AxisCollection)GetValue(YAxesProperty);
        set => SetValue(YAxesProperty, value);
    }

    public ChartModifierBase ChartModifier
    {
        get => (ChartModifierBase)GetValue(ChartModifierProperty);
        set => SetValue(ChartModifierProperty, value);
    }

    public IAxis XAxis { get; set; }
    public IAxis YAxis { get; set; }

    /// <summary>The layer that takes mouse input over the plot area: the surface itself here.</summary>
    public FrameworkElement ModifierSurface => this;

    /// <summary>Redraws when the returned token is disposed.</summary>
    public IDisposable SuspendUpdates() => new UpdateSuspender(this);

    /// <summary>Nothing is drawn, so there is no extent to zoom to; the surface is only redrawn.</summary>
    public void ZoomExtents() => InvalidateVisual();

    private sealed class UpdateSuspender(SciChartSurface surface) : IDisposable
    {
        public void Dispose() => surface.InvalidateVisual();
    }
}
