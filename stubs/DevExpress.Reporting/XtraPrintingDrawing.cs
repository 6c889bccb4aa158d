// Stands in for DevExpress.XtraPrinting.Drawing of the report renderer: the page watermark settings and the
// image source a picture box shows.
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Utils.Svg;

namespace DevExpress.XtraPrinting.Drawing;

public enum DirectionMode { Horizontal, ForwardDiagonal, BackwardDiagonal, Vertical }

public enum ImageViewMode { Clip, Stretch, Zoom }

public class Watermark : IDisposable
{
    public string Text { get; set; } = "";
    public DirectionMode TextDirection { get; set; } = DirectionMode.ForwardDiagonal;
    public DXFont Font { get; set; } = new("Verdana", 36);
    public Color ForeColor { get; set; } = Color.Red;
    public Image Image { get; set; }
    public ImageViewMode ImageViewMode { get; set; }
    public bool ImageTiling { get; set; }
    public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;
    public int ImageTransparency { get; set; }
    public bool ShowBehind { get; set; } = true;
    public string PageRange { get; set; } = "";

    public void CopyFrom(Watermark other)
    {
        Text = other.Text;
        TextDirection = other.TextDirection;
        Font = other.Font;
        ForeColor = other.ForeColor;
        Image = other.Image;
        ImageViewMode = other.ImageViewMode;
        ImageTiling = other.ImageTiling;
        ImageAlign = other.ImageAlign;
        ImageTransparency = other.ImageTransparency;
        ShowBehind = other.ShowBehind;
        PageRange = other.PageRange;
    }

    public override bool Equals(object obj) =>
        obj is Watermark w && Text == w.Text && TextDirection == w.TextDirection && Font?.Name == w.Font?.Name
        && Font?.Size == w.Font?.Size && Font?.Style == w.Font?.Style && ForeColor == w.ForeColor && Image == w.Image
        && ImageViewMode == w.ImageViewMode && ImageTiling == w.ImageTiling && ImageAlign == w.ImageAlign
        && ImageTransparency == w.ImageTransparency && ShowBehind == w.ShowBehind && PageRange == w.PageRange;

    public override int GetHashCode() => HashCode.Combine(Text, TextDirection, ForeColor, PageRange);

    /// <summary>
    /// Drops the image reference; copies made by CopyFrom share the image, so it is not disposed here.
    /// </summary>
    public void Dispose() => Image = null;
}

public class ImageSource
{
    public ImageSource(SvgImage svg) => Svg = svg;

    public SvgImage Svg { get; }
}
