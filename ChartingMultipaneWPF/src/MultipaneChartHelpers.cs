/*
 * Static helpers for multipane SciChart WPF charts. They map pane axis alignments to SciChart
 * sides, accounting for swapped axes, and find chart surfaces in the visual tree, either all of
 * them or the one under a point. They also resolve a surface's X axis, complete and normalize axis
 * ranges, pick bar series and interpolate Y values for inspection, format crosshair labels, and
 * convert data units to pixels. SynchronizeValueAxisBandSizes groups value axes across panes by
 * alignment. It then calls the clear, layout, measure and apply helpers in that order so that
 * aligned axes share one thickness.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ChartingMultipane.WPF;

/// <summary>
/// Helper methods for multipane charts.
/// </summary>
internal static class MultipaneChartHelpers
{
    /// <summary>
    /// A missing options object, or a null TitleVisible, counts as visible.
    /// </summary>
    public static bool ResolveXTitleVisible(MultipaneAxisOptions? xOpts) =>
        xOpts?.TitleVisible ?? true;

    /// <summary>Maps multipane Y alignment to SciChart coordinates (horizontal vs vertical chart flip).</summary>
    public static bool TryMapYAxisAlignment(MultipaneAxisAlignment alignment, bool swapAxes, out AxisAlignment mapped)
    {
        // With swapped axes the value axis runs horizontally, so Near goes to Bottom and Far to
        // Top. Any other enum value sets mapped to default and returns false.
        if (swapAxes)
        {
            switch (alignment)
            {
                case MultipaneAxisAlignment.Near:
                    mapped = AxisAlignment.Bottom;
                    return true;
                case MultipaneAxisAlignment.Far:
                    mapped = AxisAlignment.Top;
                    return true;
                default:
                    mapped = default;
                    return false;
            }
        }

        switch (alignment)
        {
            case MultipaneAxisAlignment.Near:
                mapped = AxisAlignment.Left;
                return true;
            case MultipaneAxisAlignment.Far:
                mapped = AxisAlignment.Right;
                return true;
            default:
                mapped = default;
                return false;
        }
    }

    /// <summary>Maps multipane X alignment to SciChart coordinates (horizontal vs vertical chart flip).</summary>
    public static bool TryMapXAxisAlignment(MultipaneAxisAlignment alignment, bool swapAxes, out AxisAlignment mapped)
    {
        // With swapped axes the X axis runs vertically, so Near goes to Left and Far to Right. Any
        // other enum value returns false.
        if (swapAxes)
        {
            switch (alignment)
            {
                case MultipaneAxisAlignment.Near:
                    mapped = AxisAlignment.Left;
                    return true;
                case MultipaneAxisAlignment.Far:
                    mapped = AxisAlignment.Right;
                    return true;
                default:
                    mapped = default;
                    return false;
            }
        }

        switch (alignment)
        {
            case MultipaneAxisAlignment.Near:
                mapped = AxisAlignment.Bottom;
                return true;
            case MultipaneAxisAlignment.Far:
                mapped = AxisAlignment.Top;
                return true;
            default:
                mapped = default;
                return false;
        }
    }

    /// <summary>
    /// Lazy depth-first walk that yields the root first and then descendants in child order.
    /// Surfaces nested inside other surfaces are yielded too.
    /// </summary>
    public static IEnumerable<SciChartSurface> FindSurfaces(DependencyObject root)
    {
        if (root is SciChartSurface surface)
        {
            yield return surface;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
        {
            foreach (var s in FindSurfaces(VisualTreeHelper.GetChild(root, i)))
            {
                yield return s;
            }
        }
    }

    /// <summary>
    /// Hit-tests at a point given in root coordinates, then climbs visual parents to the nearest
    /// enclosing SciChartSurface. Returns null when nothing is hit or no surface encloses the hit.
    /// </summary>
    public static SciChartSurface? FindSurfaceAt(Point pointInRoot, Visual root)
    {
        var hit = VisualTreeHelper.HitTest(root, pointInRoot);
        DependencyObject? d = hit?.VisualHit;
        while (d is not null)
        {
            if (d is SciChartSurface s)
            {
                return s;
            }

            d = VisualTreeHelper.GetParent(d);
        }

        return null;
    }

    /// <summary>
    /// Prefers the first entry of XAxes and falls back to the XAxis property, which may itself be
    /// null.
    /// </summary>
    public static IAxis? ResolveSurfaceXAxis(SciChartSurface surface)
    {
        if (surface.XAxes.Count > 0)
        {
            return surface.XAxes[0];
        }

        return surface.XAxis;
    }

    /// <summary>
    /// Matches the surface axis whose Id equals the view model's Id. With no view model, or no
    /// match, it uses the first-axis rule above.
    /// </summary>
    public static IAxis? ResolveSurfaceXAxis(SciChartSurface surface, AxisBaseViewModel? xAxisVm)
    {
        if (xAxisVm is not null)
        {
            foreach (var axis in surface.XAxes)
            {
                if (axis.Id == xAxisVm.Id)
                {
                    return axis;
                }
            }
        }

        return ResolveSurfaceXAxis(surface);
    }

    /// <summary>
    /// Reorders reversed bounds and widens a zero-width range by one unit, so the result is never
    /// empty or inverted: (3, 1) becomes (1, 3), and (5, 5) becomes (5, 6).
    /// </summary>
    public static DoubleRange NormalizeRange(double min, double max)
    {
        if (max < min)
        {
            (min, max) = (max, min);
        }

        if (Math.Abs(max - min) < double.Epsilon)
        {
            max = min + 1.0;
        }

        return new DoubleRange(min, max);
    }

    /// <summary>
    /// Resolves optional Min/Max into a full range, using the live axis for missing bounds.
    /// </summary>
    public static bool TryCompleteRange(double? min, double? max, IRange? live, out DoubleRange range)
    {
        // Preset so the out value is defined on every failure path.
        range = new DoubleRange(0.0, 1.0);
        var hasMin = IsFinite(min, out var minValue);
        var hasMax = IsFinite(max, out var maxValue);
        // At least one explicit finite bound is required; otherwise false is returned and the
        // caller's existing range stands.
        if (!hasMin && !hasMax)
        {
            return false;
        }

        // A missing bound is borrowed from the live range. With min null, max 10 and live (2, 8)
        // the result is (2, 10). With max 1 instead, NormalizeRange reorders it to (1, 2).
        if (!hasMin && !TryGetRangeBound(live, isMax: false, out minValue))
        {
            return false;
        }

        if (!hasMax && !TryGetRangeBound(live, isMax: true, out maxValue))
        {
            return false;
        }

        range = NormalizeRange(minValue, maxValue);
        return true;
    }

    /// <summary>
    /// NaN and infinities are treated the same as an absent value.
    /// </summary>
    private static bool IsFinite(double? value, out double finite)
    {
        if (value.HasValue)
        {
            var v = value.Value;
            if (!double.IsNaN(v) && !double.IsInfinity(v))
            {
                finite = v;
                return true;
            }
        }

        finite = 0;
        return false;
    }

    /// <summary>
    /// Only bounds stored as double are accepted, so a null live range or a non-double bound such
    /// as a date makes the completion fail.
    /// </summary>
    private static bool TryGetRangeBound(IRange? live, bool isMax, out double value)
    {
        value = 0;
        if (live == null)
        {
            return false;
        }

        var raw = isMax ? live.Max : live.Min;
        if (raw is double dbl && !double.IsNaN(dbl) && !double.IsInfinity(dbl))
        {
            value = dbl;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Case-insensitive match against the two bar display names.
    /// </summary>
    public static bool IsColumnSeriesType(string typeName) =>
        string.Equals(typeName, "Side-by-Side Bar", StringComparison.OrdinalIgnoreCase)
        || string.Equals(typeName, "Stacked Bar", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Among bar-type candidates with X data, each series' middle X value acts as its category
    /// anchor. A series qualifies only if dataX lies within half its bar width of that anchor; the
    /// width defaults to 0.5 when BarWidth is null or not positive. The closest series wins, and on
    /// a tie the earlier one is kept. Example: anchor 4 with BarWidth 0.6 gives half 0.3, so dataX
    /// 4.2 qualifies at distance 0.2.
    /// </summary>
    public static bool TryPickSideBySideBarAt(
        IReadOnlyList<MultipaneSeriesModel> candidates,
        double dataX,
        out MultipaneSeriesModel? picked)
    {
        picked = null;
        if (candidates.Count == 0)
        {
            return false;
        }

        MultipaneSeriesModel? best = null;
        var bestDist = double.MaxValue;
        foreach (var m in candidates)
        {
            if (!IsColumnSeriesType(m.SeriesTypeName))
            {
                continue;
            }

            var xs = m.XValues;
            if (xs is null || xs.Length == 0)
            {
                continue;
            }

            // For even counts this picks the upper middle element; four points give index 2.
            var catAnchor = xs[xs.Length / 2];
            var half = m.BarWidth is > 0 ? m.BarWidth.Value * 0.5 : 0.5;
            if (Math.Abs(dataX - catAnchor) > half)
            {
                continue;
            }

            var d = Math.Abs(dataX - catAnchor);
            if (d < bestDist)
            {
                bestDist = d;
                best = m;
            }
        }

        picked = best;
        return picked is not null;
    }

    /// <summary>Piecewise-linear interpolation on the model's x/y arrays (inspector / picking).</summary>
    public static bool TryInterpolateSeriesY(MultipaneSeriesModel model, double x, out double y)
    {
        y = double.NaN;
        var xs = model.XValues;
        var ys = model.YValues;
        // X and Y arrays must both be non-empty and of equal length.
        if (xs == null || xs.Length == 0 || ys == null || ys.Length == 0 || xs.Length != ys.Length)
        {
            return false;
        }

        // A single point cannot be interpolated, so it matches only when x is within 1e-6 of it.
        if (xs.Length == 1)
        {
            if (Math.Abs(xs[0] - x) > 1e-6)
            {
                return false;
            }

            y = ys[0];
            return true;
        }

        // Copies the arrays into a temporary data series so the shared binary-search interpolation
        // can run on it. The model's unsorted-data setting is carried over.
        var temp = new XyDataSeries<double, double>
        {
            AcceptsUnsortedData = model.AcceptsUnsortedData,
        };
        temp.Append(xs, ys);
        return TryInterpolateY(temp, x, out y);
    }

    /// <summary>
    /// A blank pattern yields just the value. Otherwise {S}, {A} and {V} are replaced with
    /// case-sensitive ordinal matching, and numbers use invariant G6 formatting. Example: "{S}:
    /// {V}" with "Temp" and 21.123456789 gives "Temp: 21.1235".
    /// </summary>
    public static string FormatCrosshairLabel(string pattern, string seriesName, double argument, double value)
    {
        if (string.IsNullOrWhiteSpace(pattern))
        {
            return value.ToString("G6", CultureInfo.InvariantCulture);
        }

        return pattern
               .Replace("{S}", seriesName, StringComparison.Ordinal)
               .Replace("{A}", argument.ToString("G6", CultureInfo.InvariantCulture), StringComparison.Ordinal)
               .Replace("{V}", value.ToString("G6", CultureInfo.InvariantCulture), StringComparison.Ordinal);
    }

    /// <summary>
    /// Linear interpolation on sorted numeric X in the series. Returns false if outside X span or undefined.
    /// </summary>
    public static bool TryInterpolateY(XyDataSeries<double, double> series, double x, out double y)
    {
        y = double.NaN;
        var n = series.Count;
        // At least two points are needed to form a segment.
        if (n < 2)
        {
            return false;
        }

        var xMin = series.XValues[0];
        var xMax = series.XValues[n - 1];
        // Uses the smaller and larger of the first and last X, so the span check also works for
        // descending data.
        if (x < Math.Min(xMin, xMax) || x > Math.Max(xMin, xMax))
        {
            return false;
        }

        // Binary search that narrows to an adjacent pair bracketing x. Example: X {0, 2, 4, 6}
        // with x = 3 starts at lo 0 and hi 3. Mid 1 (X 2) moves lo to 1, then mid 2 (X 4) moves hi
        // to 2, giving segment 2..4.
        var lo = 0;
        var hi = n - 1;
        var ascending = xMax >= xMin;
        while (hi - lo > 1)
        {
            var mid = (lo + hi) / 2;
            var xm = series.XValues[mid];
            bool goRight = ascending ? xm <= x : xm >= x;
            if (goRight)
            {
                lo = mid;
            }
            else
            {
                hi = mid;
            }
        }

        var x0 = series.XValues[lo];
        var x1 = series.XValues[hi];
        var y0 = series.YValues[lo];
        var y1 = series.YValues[hi];
        // Repeated X values would divide by zero, so the left point's Y is returned.
        if (Math.Abs(x1 - x0) < double.Epsilon)
        {
            y = y0;
            return true;
        }

        // t runs from 0 to 1 across the segment. Example: (2, 10) to (4, 20) at x 3 gives t 0.5
        // and y 15. A NaN Y in the data yields false.
        var t = (x - x0) / (x1 - x0);
        y = y0 + t * (y1 - y0);
        return !double.IsNaN(y);
    }

    /// <summary>
    /// Pixels per data unit along X. Prefers the active coordinate calculator;
    /// falls back to axis pixel length / <see cref="IAxisParams.VisibleRange"/> span when the calculator is not ready yet.
    /// </summary>
    public static double? TryGetPixelsPerDataUnit(IAxis? xAxis)
    {
        // Null means the scale cannot be determined yet.
        if (xAxis is null)
        {
            return null;
        }

        var calc = xAxis.GetCurrentCoordinateCalculator();
        if (calc is not null)
        {
            // The pixel distance between data values 0 and 1 gives the scale directly; Abs covers
            // flipped axes.
            var k = Math.Abs(calc.GetCoordinate(1.0) - calc.GetCoordinate(0.0));
            if (IsValidPositive(k))
            {
                return k;
            }
        }

        if (xAxis.VisibleRange is null)
        {
            return null;
        }

        // The fallback divides axis length by visible span. The length is width for horizontal
        // alignments and height otherwise, swapping to the other dimension if the preferred one is
        // not positive. Example: width 800 over range 0..200 gives 4.
        var span = Math.Abs(
            Convert.ToDouble(xAxis.VisibleRange.Max)
            - Convert.ToDouble(xAxis.VisibleRange.Min));
        var isHorizontal = IsHorizontalAxisAlignment(xAxis.AxisAlignment);
        var pixels = isHorizontal ? xAxis.Width : xAxis.Height;
        if (!IsValidPositive(pixels))
        {
            pixels = isHorizontal ? xAxis.Height : xAxis.Width;
        }

        if (!IsValidPositive(pixels) || !IsValidPositive(span))
        {
            return null;
        }

        return pixels / span;
    }

    /// <summary>Top/Bottom XAxes use horizontal sizing; Left/Right XAxes use vertical sizing.</summary>
    public static bool IsHorizontalAxisAlignment(AxisAlignment alignment) =>
        alignment is AxisAlignment.Top or AxisAlignment.Bottom;

    /// <summary>True for finite values greater than a tiny positive threshold.</summary>
    public static bool IsValidPositive(double value) =>
        !double.IsNaN(value) && !double.IsInfinity(value) && value > 1e-9;

    /// <summary>
    /// Forces value-axis bands on the same alignment to the same size across panes. One consolidated pass per
    /// alignment group: clear every group member's fixed dimension (so measurement reflects intrinsic size), then
    /// pump one layout pass before computing the max so the group pipeline never alternates measured → fixed inside
    /// the same call.
    /// </summary>
    public static void SynchronizeValueAxisBandSizes(IReadOnlyList<SciChartSurface> surfaces, Func<int, bool> paneShowsValueAxis)
    {
        // With one pane there is nothing to align.
        if (surfaces.Count <= 1)
        {
            return;
        }

        // Groups each eligible pane's first visible Y axis by alignment, so left-side and
        // right-side bands are sized independently.
        var rendered = new Dictionary<AxisAlignment, List<AxisBase>>();
        for (var i = 0; i < surfaces.Count; i++)
        {
            if (!paneShowsValueAxis(i))
            {
                continue;
            }

            if (surfaces[i].YAxes.FirstOrDefault() is not AxisBase axis || axis.Visibility != Visibility.Visible)
            {
                continue;
            }

            var key = axis.AxisAlignment;
            if (!rendered.TryGetValue(key, out var list))
            {
                list = [];
                rendered[key] = list;
            }

            list.Add(axis);
        }

        foreach (var peers in rendered.Values)
        {
            if (peers.Count <= 1)
            {
                continue;
            }

            // Fixed sizes are cleared first; otherwise a previous maximum would be measured back
            // and could never shrink.
            foreach (var p in peers)
            {
                ClearAxisBandFixedSize(p);
            }

            // Layout runs on every surface once, after all clearing and before any measuring, so
            // no peer is measured while another still holds an old fixed size.
            foreach (var s in surfaces)
            {
                s.UpdateLayout();
            }

            // Example: measured widths 40, 55 and 48 all become 55. If no positive size is
            // measured, the group is left cleared.
            var max = 0.0;
            foreach (var p in peers)
            {
                max = Math.Max(max, MeasureAxisBandSize(p));
            }

            if (!IsValidPositive(max))
            {
                continue;
            }

            foreach (var p in peers)
            {
                ApplyAxisBandFixedSize(p, max);
            }
        }
    }

    /// <summary>Returns the perpendicular thickness allocated to the axis band (height for Top/Bottom alignments, width for Left/Right).</summary>
    public static double MeasureAxisBandSize(AxisBase axis)
    {
        // Forces layout, then reads the actual perpendicular size, falling back to the desired
        // size when the actual one is not yet positive.
        axis.UpdateLayout();
        if (IsHorizontalAxisAlignment(axis.AxisAlignment))
        {
            return IsValidPositive(axis.ActualHeight) ? axis.ActualHeight : axis.DesiredSize.Height;
        }

        return IsValidPositive(axis.ActualWidth) ? axis.ActualWidth : axis.DesiredSize.Width;
    }

    /// <summary>
    /// Removes the locally set thickness on the perpendicular dimension only, letting the axis size
    /// itself again.
    /// </summary>
    internal static void ClearAxisBandFixedSize(AxisBase rendered)
    {
        if (IsHorizontalAxisAlignment(rendered.AxisAlignment))
        {
            rendered.ClearValue(FrameworkElement.HeightProperty);
        }
        else
        {
            rendered.ClearValue(FrameworkElement.WidthProperty);
        }
    }

    /// <summary>
    /// Clears every X and Y axis on every surface, not only those that were grouped for
    /// synchronization.
    /// </summary>
    internal static void ClearAllAxisBandFixedSizes(IReadOnlyList<SciChartSurface> surfaces)
    {
        foreach (var s in surfaces)
        {
            foreach (var x in s.XAxes.OfType<AxisBase>())
            {
                ClearAxisBandFixedSize(x);
            }

            foreach (var y in s.YAxes.OfType<AxisBase>())
            {
                ClearAxisBandFixedSize(y);
            }
        }
    }

    /// <summary>
    /// Pins the perpendicular thickness as a local value, which ClearAxisBandFixedSize later
    /// removes.
    /// </summary>
    private static void ApplyAxisBandFixedSize(AxisBase rendered, double bandSize)
    {
        if (IsHorizontalAxisAlignment(rendered.AxisAlignment))
        {
            rendered.Height = bandSize;
        }
        else
        {
            rendered.Width = bandSize;
        }
    }
}

/// <summary>
/// Font styling options for multipane chart text.
/// </summary>
public partial class MultipaneFontOptions : ObservableObject
{
    /// <summary>
    /// The toolkit generates change-notifying properties from these fields. The defaults are
    /// 14-point Arial with no italic, bold or underline.
    /// </summary>
    [ObservableProperty]
    private bool _italic;

    [ObservableProperty]
    private bool _bold;

    [ObservableProperty]
    private bool _underlined;

    [ObservableProperty]
    private double _fontSize = 14.0;

    [ObservableProperty]
    private string _fontName = "Arial";
}
