// Stands in for SciChart.Charting.Model.ChartSeries: the axis and renderable-series view models the MVVM API binds.
using System.Windows;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.RenderableSeries.DataLabelProviders;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.ChartSeries;

public interface IAxisCoreViewModel
{
    IRange VisibleRange { get; set; }
}

public interface IAxisViewModel : IAxisCoreViewModel
{
}

public abstract partial class AxisBaseViewModel : ObservableObject, IAxisViewModel
{
    [ObservableProperty] private string _id;
    [ObservableProperty] private double _fontSize;
    [ObservableProperty] private FontWeight _fontWeight;
    [ObservableProperty] private ILabelProvider _labelProvider;
    [ObservableProperty] private IRange _growBy;
    [ObservableProperty] private int _maxAutoTicks;
    [ObservableProperty] private AutoRange _autoRange;
    [ObservableProperty] private IRange _visibleRange;
    [ObservableProperty] private bool _drawMajorGridLines;
    [ObservableProperty] private bool _drawMinorGridLines;
    [ObservableProperty] private bool _drawMajorBands;
    [ObservableProperty] private bool _drawLabels;
    [ObservableProperty] private bool _drawMajorTicks;
    [ObservableProperty] private bool _drawMinorTicks;
    [ObservableProperty] private Visibility _visibility;
    [ObservableProperty] private AxisAlignment _axisAlignment;
    [ObservableProperty] private string _axisTitle;
    [ObservableProperty] private bool _flipCoordinates;
}

public class NumericAxisViewModel : AxisBaseViewModel
{
}

public partial class LogarithmicNumericAxisViewModel : AxisBaseViewModel
{
    [ObservableProperty] private double _logarithmicBase;
    [ObservableProperty] private ScientificNotation _scientificNotation;
}

public interface IRenderableSeriesViewModel
{
    bool IsSelected { get; set; }
    Color Stroke { get; }
}

public abstract partial class BaseRenderableSeriesViewModel : ObservableObject, IRenderableSeriesViewModel
{
    [ObservableProperty] private IDataSeries _dataSeries;
    [ObservableProperty] private Color _stroke;
    [ObservableProperty] private int _strokeThickness;
    [ObservableProperty] private double[] _strokeDashArray;
    [ObservableProperty] private bool _antiAliasing;
    [ObservableProperty] private bool _showDataLabels;
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private bool _isVisible;
}

public partial class LineRenderableSeriesViewModel : BaseRenderableSeriesViewModel
{
    [ObservableProperty] private bool _isDigitalLine;
    [ObservableProperty] private IPointMarker _pointMarker;
}

public partial class ColumnRenderableSeriesViewModel : BaseRenderableSeriesViewModel
{
    [ObservableProperty] private Brush _fill;
    [ObservableProperty] private double _zeroLineY;
    [ObservableProperty] private BarDataLabelProvider _dataLabelProvider;
    [ObservableProperty] private DataPointWidthMode _dataPointWidthMode;
    [ObservableProperty] private double _dataPointWidth;
}

public partial class StackedColumnRenderableSeriesViewModel : BaseRenderableSeriesViewModel
{
    [ObservableProperty] private Brush _fill;
    [ObservableProperty] private BarDataLabelProvider _dataLabelProvider;
    [ObservableProperty] private double _dataPointWidth;
    [ObservableProperty] private string _stackedGroupId;
}

public partial class MountainRenderableSeriesViewModel : BaseRenderableSeriesViewModel
{
    [ObservableProperty] private Brush _fill;
    [ObservableProperty] private double _zeroLineY;
}
