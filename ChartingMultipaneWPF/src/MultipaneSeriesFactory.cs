/*
 * Builds SciChart renderable series view-models and their XY data series from a
 * MultipaneSeriesModel. TryCreate picks a builder from the series type name, and each builder
 * creates its data series and copies color, stroke, marker and label settings onto the view-model.
 * When BarWidth is positive, a column is expanded into ColumnExtentSampleCount samples spread
 * evenly across the bar's width. The per-sample pixel width is then set so those samples tile that
 * width. The class holds no state, so every call returns new series and brushes.
 */
using System.Windows;
using System.Windows.Media;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ChartingMultipane.WPF;

/// <summary>Shared builders for <see cref="MultipaneSeriesModel"/>.</summary>
internal static class MultipaneSeriesFactory
{
    /// <summary>Synthetic samples per authored column so hit-testing spans the footprint, not just one X.</summary>
    public const int ColumnExtentSampleCount = 17;

    /// <summary>
    /// Returns null for any type name not listed, so callers must handle an unsupported type.
    /// Side-by-side bars get no pixel scale here, so they fall back to Ratio width mode.
    /// </summary>
    public static IRenderableSeriesViewModel? TryCreate(MultipaneSeriesModel series, bool highlightPoints)
    {
        return series.SeriesTypeName switch
        {
            "Line" or "ScatterLine" or "Dashed Line" or "Scatter Line" or "Spline"
                => CreateLineSeriesViewModel(series, CreateXyDataSeries(series), isDigital: false, highlightPoints),
            "StepLine" or "Step Line"
                => CreateLineSeriesViewModel(series, CreateXyDataSeries(series), isDigital: true, highlightPoints),
            "Side-by-Side Bar"
                => CreateColumnSeriesViewModel(series, pixelsPerDataUnit: null),
            "Stacked Bar"
                => CreateStackedColumnSeriesViewModel(series),
            "Area"
                => CreateMountainSeriesViewModel(series, CreateXyDataSeries(series)),
            _ => null,
        };
    }

    public static XyDataSeries<double, double> CreateXyDataSeries(MultipaneSeriesModel series)
    {
        var data = new XyDataSeries<double, double>
        {
            SeriesName = series.SeriesName,
            AcceptsUnsortedData = series.AcceptsUnsortedData,
        };

        // Mismatched or empty arrays do not throw; the result is a named but empty series.
        if (series.XValues is { Length: > 0 } xs && series.YValues is { Length: > 0 } ys && xs.Length == ys.Length)
        {
            data.Append(xs, ys);
        }

        return data;
    }

    /// <summary>
    /// Column samples — multiple points per bar along ±footprint/2 (see <see cref="MultipaneSeriesModel.BarWidth"/> in X data units).
    /// Exactly one sample per band carries the series name for series-level data labels.
    /// </summary>
    public static XyDataSeries<double, double> CreateColumnXyDataSeries(MultipaneSeriesModel series, out bool expandedAlongBarWidth)
    {
        // Assigned before the early return because an out parameter must be set on every path.
        expandedAlongBarWidth = false;

        // Unsorted data is always allowed here because band samples from neighboring bars can
        // interleave. For example, bars at X 0 and 1 with width 3 produce samples out to about
        // 1.41 and back from about -0.41.
        var data = new XyDataSeries<double, double>
        {
            SeriesName = series.SeriesName,
            AcceptsUnsortedData = true,
        };

        if (series.XValues is not { Length: > 0 } xs || series.YValues is not { Length: > 0 } ys || xs.Length != ys.Length)
        {
            return data;
        }

        // Only a label name turns into point metadata, so with ShowLabels off no sample carries a
        // label.
        string? name = series.ShowLabels ? series.SeriesName : null;

        // The pattern is also true for null, zero, negative or NaN widths; each authored point
        // then becomes exactly one sample.
        if (series.BarWidth is not > 0d)
        {
            for (int i = 0; i < xs.Length; i++)
            {
                AppendColumnSample(data, xs[i], ys[i], name);
            }

            return data;
        }

        expandedAlongBarWidth = true;
        for (int i = 0; i < xs.Length; i++)
        {
            // Each authored point adds ColumnExtentSampleCount samples, so 4 bars give 68 points.
            AppendColumnBandSamples(data, xs[i], ys[i], series.BarWidth.Value, name);
        }

        return data;
    }

    /// <summary>Stacked columns use a single X per bar (stack grouping).</summary>
    public static XyDataSeries<double, double> CreateStackedColumnXyDataSeries(MultipaneSeriesModel series)
    {
        var data = new XyDataSeries<double, double>
        {
            SeriesName = series.SeriesName,
            AcceptsUnsortedData = series.AcceptsUnsortedData,
        };

        if (series.XValues is not { Length: > 0 } xs || series.YValues is not { Length: > 0 } ys || xs.Length != ys.Length)
        {
            return data;
        }

        string? name = series.ShowLabels ? series.SeriesName : null;
        for (int i = 0; i < xs.Length; i++)
        {
            // Only a single bar is expanded, using a 1-unit footprint when no width is set. With
            // several bars, each keeps one X so stacking groups by X. ResolveStackedBarWidthRatio
            // returns 1 for this case so the samples fill their steps.
            if (xs.Length == 1)
            {
                double footprint = series.BarWidth is > 0d ? series.BarWidth.Value : 1d;
                AppendColumnBandSamples(data, xs[i], ys[i], footprint, name);
            }
            else
            {
                AppendColumnSample(data, xs[i], ys[i], name);
            }
        }

        return data;
    }

    private static void AppendColumnBandSamples(
        XyDataSeries<double, double> data,
        double centerX,
        double y,
        double footprintDataUnits,
        string? labelName)
    {
        // Example with footprint 1.7 and 17 samples: step is 0.1, labelIndex is 8, and the samples
        // run from center-0.8 to center+0.8. The labelled one lands exactly on the center.
        double halfFootprint = footprintDataUnits * 0.5;
        int n = ColumnExtentSampleCount;
        double step = footprintDataUnits / n;
        int labelIndex = n / 2;

        // A near-zero footprint would stack all samples on one X, so a single labelled sample is
        // written instead.
        if (step < 1e-12)
        {
            AppendColumnSample(data, centerX, y, labelName);
            return;
        }

        // Bin centers from center−W/2 to center+W/2 (edges at the footprint boundaries).
        double start = centerX - halfFootprint + (step * 0.5);
        for (int j = 0; j < n; j++)
        {
            AppendColumnSample(data, start + (j * step), y, j == labelIndex ? labelName : null);
        }
    }

    private static void AppendColumnSample(XyDataSeries<double, double> data, double x, double y, string? label)
    {
        // Metadata is attached only for a non-empty label; this is how
        // SeriesNameBarDataLabelProvider can tell the labelled sample apart.
        if (!string.IsNullOrEmpty(label))
        {
            data.Append(x, y, new ColumnPointLabelMetadata { Label = label! });
        }
        else
        {
            data.Append(x, y);
        }
    }

    /// <summary>
    /// SciChart <c>DataPointWidth</c> in X data units when <see cref="MultipaneSeriesModel.BarWidth"/> is authored;
    /// otherwise <see langword="null"/> (Ratio mode).
    /// </summary>
    public static double? ResolveColumnDataWidthDataUnits(MultipaneSeriesModel series)
    {
        // Same width test as CreateColumnXyDataSeries, so the returned width matches whether the
        // samples were expanded.
        if (series.BarWidth is not > 0d)
        {
            return null;
        }

        // Width of one sample, so the samples together tile the footprint; BarWidth 1.7 gives 0.1.
        return series.BarWidth / ColumnExtentSampleCount;
    }

    /// <summary>Full concrete line series view-model; <paramref name="data"/> is shared when also updating <c>DynamicLinePointColorModifier</c>.</summary>
    public static LineRenderableSeriesViewModel CreateLineSeriesViewModel(
        MultipaneSeriesModel series,
        XyDataSeries<double, double> data,
        bool isDigital,
        bool highlightPoints)
    {
        var color = series.Color;
        bool showMarkers = series.ShowMarkers || highlightPoints;
        // A non-positive thickness falls back to 2. The value is rounded and clamped to at least 1
        // below, so 0.4 becomes 1 and 2.6 becomes 3.
        double thickness = series.StrokeThickness > 0 ? series.StrokeThickness : 2d;

        return new LineRenderableSeriesViewModel
        {
            DataSeries = data,
            Stroke = color,
            StrokeThickness = (int)System.Math.Max(1d, System.Math.Round(thickness)),
            StrokeDashArray = series.StrokeDashArray is { Length: > 0 } da ? da : null,
            AntiAliasing = true,
            IsDigitalLine = isDigital,
            PointMarker = showMarkers
                ? ChartingStyleHelpers.CreatePointMarker(series.MarkerTypeName, series.MarkerSize, color)
                : null,
            ShowDataLabels = series.ShowLabels,
        };
    }

    /// <summary>
    /// Authored <c>BarWidth</c> data units: <paramref name="pixelsPerDataUnit"/> maps to SciChart <c>DataPointWidth</c> (pixels).
    /// SciChart <c>DataPointWidthMode.Standard</c> interprets <c>DataPointWidth</c> as pixels;
    /// <c>FixedInDataValue</c> also reads <c>DataPointWidth</c> as pixels (docs still call it "in data value" units).
    /// </summary>
    public static ColumnRenderableSeriesViewModel CreateColumnSeriesViewModel(
        MultipaneSeriesModel series,
        double? pixelsPerDataUnit)
    {
        bool expanded;
        // Builds the samples with the same width rule that ResolveColumnDataWidthDataUnits applies
        // below.
        var data = CreateColumnXyDataSeries(series, out expanded);
        double thickness = series.StrokeThickness > 0 ? series.StrokeThickness : 1d;

        var column = new ColumnRenderableSeriesViewModel
        {
            DataSeries = data,
            Stroke = series.Color,
            StrokeThickness = (int)System.Math.Max(1d, System.Math.Round(thickness)),
            Fill = CreateSeriesFill(series.Color, alpha: 255),
            AntiAliasing = true,
            ShowDataLabels = series.ShowLabels,
            // Pin the zero line so a bar whose Y equals the zero line still draws.
            ZeroLineY = 0,
            DataLabelProvider = series.ShowLabels ? new SeriesNameBarDataLabelProvider() : null,
        };

        // When BarWidth is positive this is the per-sample width. Otherwise both sides are null or
        // non-positive, and ApplyColumnBarWidth falls back to Ratio mode.
        double? barWidthDataUnits = ResolveColumnDataWidthDataUnits(series) ?? series.BarWidth;
        ApplyColumnBarWidth(column, barWidthDataUnits, pixelsPerDataUnit);
        return column;
    }

    public static StackedColumnRenderableSeriesViewModel CreateStackedColumnSeriesViewModel(MultipaneSeriesModel series)
    {
        double thickness = series.StrokeThickness > 0 ? series.StrokeThickness : 1d;

        // The stacked group is keyed by pane title, so series in the same pane stack together.
        // Series without a pane share the "default" group.
        return new StackedColumnRenderableSeriesViewModel
        {
            DataSeries = CreateStackedColumnXyDataSeries(series),
            Stroke = series.Color,
            StrokeThickness = (int)System.Math.Max(1d, System.Math.Round(thickness)),
            Fill = CreateSeriesFill(series.Color, alpha: 255),
            AntiAliasing = true,
            ShowDataLabels = series.ShowLabels,
            DataPointWidth = ResolveStackedBarWidthRatio(series),
            StackedGroupId = series.Pane?.Title ?? "default",
            DataLabelProvider = series.ShowLabels ? new SeriesNameBarDataLabelProvider() : null,
        };
    }

    /// <summary>
    /// Mountain (area) series use a half-transparent fill (alpha 128) so underlying series stay
    /// visible.
    /// </summary>
    public static MountainRenderableSeriesViewModel CreateMountainSeriesViewModel(
        MultipaneSeriesModel series, XyDataSeries<double, double> data)
    {
        double thickness = series.StrokeThickness > 0 ? series.StrokeThickness : 2d;
        return new MountainRenderableSeriesViewModel
        {
            DataSeries = data,
            Stroke = series.Color,
            StrokeThickness = (int)System.Math.Max(1d, System.Math.Round(thickness)),
            StrokeDashArray = series.StrokeDashArray is { Length: > 0 } da ? da : null,
            Fill = CreateSeriesFill(series.Color, alpha: 128),
            AntiAliasing = true,
            ShowDataLabels = series.ShowLabels,
            // See column note: pin the fill base line so Y == baseLine still renders.
            ZeroLineY = 0,
        };
    }

    /// <summary>
    /// Sets width mode and width together so they always agree.
    /// </summary>
    public static void ApplyColumnBarWidth(
        ColumnRenderableSeriesViewModel column,
        double? barWidthDataUnits,
        double? pixelsPerDataUnit)
    {
        // Both values must be positive. For example, a 0.1-unit sample at 50 pixels per unit gives
        // 5 pixels, with a floor of 0.5 pixels.
        if (barWidthDataUnits is > 0 && pixelsPerDataUnit is > 0)
        {
            column.DataPointWidthMode = DataPointWidthMode.Standard;
            column.DataPointWidth = System.Math.Max(0.5d, barWidthDataUnits.Value * pixelsPerDataUnit.Value);
            return;
        }

        // Fallback for a missing scale or width: each column takes 80% of the spacing between
        // points.
        column.DataPointWidthMode = DataPointWidthMode.Ratio;
        column.DataPointWidth = 0.8d;
    }

    /// <summary>
    /// Null, zero, negative or NaN widths all give the 0.8 ratio.
    /// </summary>
    public static double ResolveRelativeBarWidth(double? barWidth)
        => barWidth is > 0 ? barWidth.Value : 0.8d;

    public static double ResolveStackedBarWidthRatio(MultipaneSeriesModel series)
    {
        // No authored width or no X values gives the default 0.8 ratio.
        if (series.BarWidth is not > 0d || series.XValues is not { Length: > 0 } xs)
        {
            return ResolveRelativeBarWidth(null);
        }

        // A lone bar is written as band samples one step apart, so each sample fills its step.
        if (xs.Length == 1)
        {
            return 1d;
        }

        // Convert the data-unit width into a ratio of the smallest spacing between bars.
        var sorted = (double[])xs.Clone();
        System.Array.Sort(sorted);
        double minSpacing = double.MaxValue;
        for (int i = 1; i < sorted.Length; i++)
        {
            double d = sorted[i] - sorted[i - 1];
            // Zero gaps from duplicate X values are skipped. For example, X {3,1,2,2} sorts to
            // 1,2,2,3 with minimum spacing 1, so BarWidth 0.6 gives ratio 0.6.
            if (d > 0d && d < minSpacing)
            {
                minSpacing = d;
            }
        }

        // If every X is equal no positive gap exists, so the default ratio is used.
        return minSpacing == double.MaxValue ? ResolveRelativeBarWidth(null) : series.BarWidth.Value / minSpacing;
    }

    /// <summary>
    /// Builds a two-point line at a fixed value. With fixOnX the line is vertical at X = value from
    /// span0 to span1; otherwise it is horizontal at Y = value.
    /// </summary>
    public static LineRenderableSeriesViewModel CreateConstantLine(
        double value,
        double span0,
        double span1,
        bool fixOnX,
        Color color,
        double strokeThickness,
        double[]? strokeDashArray)
    {
        // Unsorted data is allowed because span0 may exceed span1, or both points share the same
        // X.
        var lineData = new XyDataSeries<double, double>
        {
            SeriesName = string.Empty,
            AcceptsUnsortedData = true,
        };

        if (fixOnX)
        {
            lineData.Append(value, span0);
            lineData.Append(value, span1);
        }
        else
        {
            lineData.Append(span0, value);
            lineData.Append(span1, value);
        }

        return new LineRenderableSeriesViewModel
        {
            DataSeries = lineData,
            Stroke = color,
            StrokeThickness = (int)System.Math.Max(1d, System.Math.Round(strokeThickness > 0 ? strokeThickness : 1d)),
            StrokeDashArray = strokeDashArray is { Length: > 0 } dash ? dash : null,
            AntiAliasing = true,
            IsVisible = true,
        };
    }

    public static SolidColorBrush CreateSeriesFill(Color color, byte alpha = 255)
    {
        // At alpha 255 the color keeps its own alpha; any other alpha replaces it while keeping
        // RGB. Freezing makes the brush immutable so it can be shared across series and threads.
        var brush = new SolidColorBrush(alpha == 255 ? color : Color.FromArgb(alpha, color.R, color.G, color.B));
        brush.Freeze();
        return brush;
    }

    /// <summary>
    /// Composites a vector hatch pattern over a flat series color. This builds a new DrawingBrush whose root
    /// drawing is a group containing a flat-colored rect followed by the source pattern's drawing tree, reusing the
    /// pattern's tile geometry (TileMode/Viewport/Viewbox) so the hatch keeps its authored tile size.
    /// The result is frozen.
    /// </summary>
    public static Brush CreateSelectionFill(Color seriesColor, DrawingBrush hatchBrush)
    {
        // The flat rect sits first so the hatch drawing is painted on top of the series color.
        var group = new DrawingGroup();
        // The base rect is 30 by 30 drawing units, independent of the hatch tile's Viewbox.
        group.Children.Add(new GeometryDrawing(
            new SolidColorBrush(seriesColor),
            null,
            new RectangleGeometry(new Rect(0, 0, 30, 30))));
        // A hatch brush without a drawing yields a flat series-color fill.
        if (hatchBrush.Drawing is not null)
        {
            // Cloning keeps the caller's hatch drawing from being frozen along with the group.
            group.Children.Add(hatchBrush.Drawing.CloneCurrentValue());
        }
        group.Freeze();

        // Copies the tile settings from the hatch brush so the composite repeats at the same size
        // and offset.
        var brush = new DrawingBrush(group)
        {
            TileMode = hatchBrush.TileMode,
            Viewport = hatchBrush.Viewport,
            ViewportUnits = hatchBrush.ViewportUnits,
            Viewbox = hatchBrush.Viewbox,
            ViewboxUnits = hatchBrush.ViewboxUnits,
            Transform = hatchBrush.Transform?.CloneCurrentValue(),
        };
        brush.Freeze();
        return brush;
    }
}
