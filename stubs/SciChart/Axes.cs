// Stands in for SciChart.Charting.Visuals.Axes: axis enums, the axis interface and a plain axis element that maps
// pixels to data linearly over its visible range and draws nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes;

public enum AxisAlignment
{
    Right,
    Left,
    Top,
    Bottom,
}

public enum AutoRange
{
    Once,
    Always,
    Never,
}

/// <summary>
/// Only None is defined here, while SciChart's ScientificNotation also has Normalized, E and
/// LogarithmicBase.
/// </summary>
public enum ScientificNotation
{
    None,
}

public interface ICoordinateCalculator<T>
{
    double GetCoordinate(T dataValue);
    T GetDataValue(double pixelCoordinate);
}

public interface IAxis
{
    string Id { get; }
    string AxisTitle { get; }
    IRange VisibleRange { get; }
    AxisAlignment AxisAlignment { get; }
    double Width { get; }
    double Height { get; }
    ICoordinateCalculator<double> GetCurrentCoordinateCalculator();
    IComparable GetDataValue(double pixelCoordinate);
}

public class AxisCollection : ObservableCollection<IAxis>
{
}

public class AxisTitle : ContentControl
{
}

public abstract class AxisBase : ContentControl, IAxis
{
    public static readonly DependencyProperty IdProperty =
        DependencyProperty.Register(nameof(Id), typeof(string), typeof(AxisBase));

    public static readonly DependencyProperty AxisAlignmentProperty =
        DependencyProperty.Register(nameof(AxisAlignment), typeof(AxisAlignment), typeof(AxisBase));

    public static readonly DependencyProperty AxisTitleProperty =
        DependencyProperty.Register(nameof(AxisTitle), typeof(string), typeof(AxisBase));

    public static readonly DependencyProperty VisibleRangeProperty =
        DependencyProperty.Register(nameof(VisibleRange), typeof(IRange), typeof(AxisBase));

    public string Id
    {
        get => (string)GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }

    public AxisAlignment AxisAlignment
    {
        get => (AxisAlignment)GetValue(AxisAlignmentProperty);
        set => SetValue(AxisAlignmentProperty, value);
    }

    public string AxisTitle
    {
        get => (string)GetValue(AxisTitleProperty);
        set => SetValue(AxisTitleProperty, value);
    }

    public IRange VisibleRange
    {
        get => (IRange)GetValue(VisibleRangeProperty);
        set => SetValue(VisibleRangeProperty, value);
    }

    public Style TitleStyle { get; set; }

    /// <summary>Null until the axis has a laid-out size and a numeric visible range.</summary>
    public ICoordinateCalculator<double> GetCurrentCoordinateCalculator()
    {
        var horizontal = AxisAlignment is AxisAlignment.Top or AxisAlignment.Bottom;
        var size = horizontal ? ActualWidth : ActualHeight;
        if (size <= 0 || VisibleRange is not { Min: not null, Max: not null } range)
        {
            return null;
        }

        // Vertical axes count pixels from the top, where the largest value sits.
        return new LinearCoordinateCalculator(Convert.ToDouble(range.Min), Convert.ToDouble(range.Max), size, !horizontal);
    }

    public IComparable GetDataValue(double pixelCoordinate)
        => GetCurrentCoordinateCalculator()?.GetDataValue(pixelCoordinate) ?? double.NaN;

    private sealed class LinearCoordinateCalculator(double min, double max, double size, bool fromMax) : ICoordinateCalculator<double>
    {
        public double GetCoordinate(double dataValue)
        {
            var fraction = (dataValue - min) / (max - min);
            return (fromMax ? 1 - fraction : fraction) * size;
        }

        public double GetDataValue(double pixelCoordinate)
        {
            var fraction = pixelCoordinate / size;
            return min + (fromMax ? 1 - fraction : fraction) * (max - min);
        }
    }
}

/// <summary>
/// Adds nothing to the base, so this axis renders no ticks, labels or gridlines, unlike SciChart's
/// NumericAxis, which draws them across its visible range.
/// </summary>
public class NumericAxis : AxisBase
{
}
