// Stands in for DevExpress.Xpf.Charts of the DevExpress WPF controls: the chart control with its XY diagram,
// axes and ranges, the marker models and the chart enumerations. It draws no series; an image export writes
// what the control shows as a PNG picture, whatever format is asked (WPF writes no metafiles).
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Charts;

public enum AxisAlignment { Near, Far, Zero, Center }

public enum CrosshairLabelMode { ShowForEachSeries, ShowForNearestSeries, ShowCommonForAllSeries }

public enum CircularDiagramRotationDirection { Clockwise, Counterclockwise }

public enum ElementSelectionMode { None, Single }

[ContentProperty(nameof(Diagram))]
public class ChartControl : ContentControl
{
    public Diagram Diagram
    {
        get => Content as Diagram;
        set => Content = value;
    }

    public ChartToolTipController ToolTipController { get; set; }

    public void ExportToImage(Stream stream, ImageExportOptions options)
    {
        var bitmap = new RenderTargetBitmap((int)Math.Max(1, ActualWidth), (int)Math.Max(1, ActualHeight), 96, 96, PixelFormats.Pbgra32);
        bitmap.Render(this);
        var encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(bitmap));
        encoder.Save(stream);
    }
}

public class ChartToolTipController
{
}

public class Diagram : Control
{
}

public class XYDiagram2D : Diagram
{
    public AxisX2D AxisX { get; set; }
    public AxisY2D AxisY { get; set; }
    public ObservableCollection<SecondaryAxisX2D> SecondaryAxesX { get; } = new();
    public ObservableCollection<SecondaryAxisY2D> SecondaryAxesY { get; } = new();
}

public class Axis2D
{
    public Range WholeRange { get; set; }
    public Range ActualVisualRange { get; } = new();
}

public class AxisX2D : Axis2D
{
}

public class AxisY2D : Axis2D
{
}

public class SecondaryAxisX2D : AxisX2D
{
}

public class SecondaryAxisY2D : AxisY2D
{
}

public class Range
{
    public bool AutoSideMargins { get; set; } = true;
    public double SideMarginsValue { get; set; }
    public object MinValue { get; set; }
    public object MaxValue { get; set; }

    /// <summary>
    /// Drops the set limits, so the range follows the data again.
    /// </summary>
    public void SetAuto()
    {
        MinValue = null;
        MaxValue = null;
    }
}

public abstract class Marker2DModel
{
}

public class SimpleMarker2DModel : Marker2DModel
{
}

public class CrossMarker2DModel : Marker2DModel
{
}

public class PolygonMarker2DModel : Marker2DModel
{
}

public class RingMarker2DModel : Marker2DModel
{
}

public class SquareMarker2DModel : Marker2DModel
{
}

public class StarMarker2DModel : Marker2DModel
{
}

public class TriangleMarker2DModel : Marker2DModel
{
}

public class InvertedTriangleMarker2DModel : Marker2DModel
{
}

public class DiamondMarker2DModel : Marker2DModel
{
}

public class PlusMarker2DModel : Marker2DModel
{
}

public class PentagonMarker2DModel : Marker2DModel
{
}
