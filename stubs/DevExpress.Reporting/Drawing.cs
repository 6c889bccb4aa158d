// Stands in for DevExpress.Drawing of the report renderer: the font, image format and margins values that
// reports and chart image exports take, with the conversions from their System.Drawing counterparts.
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace DevExpress.Drawing;

[Flags]
public enum DXFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

public class DXFont
{
    public DXFont(string name, float size, DXFontStyle style = DXFontStyle.Regular)
    {
        Name = name;
        Size = size;
        Style = style;
    }

    public string Name { get; }
    public float Size { get; }
    public DXFontStyle Style { get; }

    public static implicit operator DXFont(System.Drawing.Font font) =>
        font == null ? null : new DXFont(font.Name, font.Size, (DXFontStyle)font.Style);
}

public class DXImageFormat
{
    private DXImageFormat(string name) => Name = name;

    public string Name { get; }

    public static DXImageFormat Png { get; } = new("Png");
    public static DXImageFormat Wmf { get; } = new("Wmf");

    public static implicit operator DXImageFormat(ImageFormat format) =>
        format == null ? null : new DXImageFormat(format.ToString());
}

/// <summary>
/// Page margins in report units, in the order left, right, top, bottom.
/// </summary>
public class DXMargins
{
    public DXMargins(float left, float right, float top, float bottom)
    {
        Left = left;
        Right = right;
        Top = top;
        Bottom = bottom;
    }

    public float Left { get; set; }
    public float Right { get; set; }
    public float Top { get; set; }
    public float Bottom { get; set; }

    public DXMargins Clone() => new(Left, Right, Top, Bottom);

    public static implicit operator DXMargins(Margins m) => m == null ? null : new(m.Left, m.Right, m.Top, m.Bottom);

    public static explicit operator Margins(DXMargins m) =>
        m == null ? null : new((int)m.Left, (int)m.Right, (int)m.Top, (int)m.Bottom);
}
