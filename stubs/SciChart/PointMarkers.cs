// Stands in for SciChart.Charting.Visuals.PointMarkers: marker shapes carrying size and colours; nothing is drawn.
using System.Windows.Controls;
using System.Windows.Media;

namespace SciChart.Charting.Visuals.PointMarkers;

public interface IPointMarker
{
}

public abstract class BasePointMarker : ContentControl, IPointMarker
{
    /// <summary>
    /// These are plain properties here, whereas SciChart's are dependency properties, so XAML
    /// bindings cannot target these.
    /// </summary>
    public Color Stroke { get; set; }
    public Color Fill { get; set; }
    public double StrokeThickness { get; set; }
}

public class EllipsePointMarker : BasePointMarker
{
}

public class CrossPointMarker : BasePointMarker
{
}

public class SquarePointMarker : BasePointMarker
{
}

public class TrianglePointMarker : BasePointMarker
{
}

public class InvertedTrianglePointMarker : BasePointMarker
{
}

public class XPointMarker : BasePointMarker
{
}
