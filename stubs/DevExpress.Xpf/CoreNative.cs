// Stands in for DevExpress.Xpf.Core.Native of the DevExpress WPF controls: the SVG icon renderer. WPF has no
// SVG renderer, so each icon becomes a blank placeholder image of the asked size (16 x 16 by default).
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native;

public class WpfSvgPalette
{
}

public static class WpfSvgRenderer
{
    public static ImageSource CreateImageSource(Uri uri) => CreateImageSource(uri, null, null, null, null, null, true, true);

    public static ImageSource CreateImageSource(Uri uri, Uri baseUri, Size? desiredSize, WpfSvgPalette palette,
        string state, bool? autoSize, bool usePalette, bool freeze)
    {
        Size size = desiredSize ?? new Size(16, 16);
        var image = new DrawingImage(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(size))));
        if (freeze)
            image.Freeze();
        return image;
    }
}
