/*
 * Applies font settings from MultipaneFontOptions to WPF text blocks and to the titles of rendered
 * SciChart axes, fixes axis tick labels at a default size, and builds point markers from a type
 * name. Font families are resolved the same way everywhere: a blank name or one the FontFamily
 * constructor rejects falls back to DefaultFontName. DefaultFontName is a writable static field
 * read by every fallback path, so assigning it changes the default for all later calls.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.PointMarkers;

using MediaColor = System.Windows.Media.Color;

namespace ChartingMultipane.WPF;

internal static class ChartingStyleHelpers
{
    public static string  DefaultFontName    = SystemFonts.MessageFontFamily.Source;
    public const  double  DefaultTickFontSize = 12d;

    // ── TextBlock font ────────────────────────────────────────────────────────

    public static void ApplyFontToTextBlock(TextBlock? block, MultipaneFontOptions? font, double fallbackSize = 14d)
    {
        if (block is null) return;
        // A null options object or a non-positive size uses fallbackSize, so FontSize 0 with the
        // default argument gives 14.
        double size = font is { FontSize: > 0 } ? font.FontSize : fallbackSize;
        block.FontSize       = size;
        // A null options object resets weight, style and decorations to normal rather than leaving
        // earlier values in place.
        block.FontWeight     = font?.Bold      == true ? FontWeights.Bold                : FontWeights.Normal;
        block.FontStyle      = font?.Italic    == true ? FontStyles.Italic               : FontStyles.Normal;
        // Assigning null removes any underline left by an earlier call.
        block.TextDecorations = font?.Underlined == true ? TextDecorations.Underline      : null;
        // If the FontFamily constructor throws for the given name, the default family is used and
        // the exception is not passed on.
        try
        {
            block.FontFamily = string.IsNullOrWhiteSpace(font?.FontName)
                ? new FontFamily(DefaultFontName)
                : new FontFamily(font.FontName);
        }
        catch { block.FontFamily = new FontFamily(DefaultFontName); }
    }

    // ── AxisBaseViewModel ─────────────────────────────────────────────────────

    // Tick label font always uses system default at fixed size.
    public static void ApplyTickLabelFontToAxisVm(AxisBaseViewModel axis)
    {
        axis.FontSize   = DefaultTickFontSize;
        axis.FontWeight = FontWeights.Normal;
    }

    // ── Rendered AxisBase title font ──────────────────────────────────────────

    public static void ApplyTitleFontToRenderedAxis(AxisBase axis, MultipaneFontOptions? font, double fallbackTitleSize = 14d)
    {
        // Unlike ApplyFontToTextBlock, a null options object leaves the axis title style as it
        // was.
        if (font is null) return;
        double titleSize = font.FontSize > 0 ? font.FontSize : fallbackTitleSize;
        // Each call replaces the whole TitleStyle with a new Style that sets only family, size,
        // weight and style; the Underlined option is not applied to axis titles.
        var titleStyle = new Style(typeof(AxisTitle));
        titleStyle.Setters.Add(new Setter(Control.FontFamilyProperty, ResolveFontFamily(font.FontName)));
        titleStyle.Setters.Add(new Setter(Control.FontSizeProperty,   titleSize));
        titleStyle.Setters.Add(new Setter(Control.FontWeightProperty, font.Bold   ? FontWeights.Bold   : FontWeights.Normal));
        titleStyle.Setters.Add(new Setter(Control.FontStyleProperty,  font.Italic ? FontStyles.Italic  : FontStyles.Normal));
        axis.TitleStyle = titleStyle;
    }

    private static FontFamily ResolveFontFamily(string? fontName)
    {
        if (string.IsNullOrWhiteSpace(fontName)) return new FontFamily(DefaultFontName);
        try   { return new FontFamily(fontName); }
        catch { return new FontFamily(DefaultFontName); }
    }

    // ── Point marker factory ──────────────────────────────────────────────────

    public static IPointMarker CreatePointMarker(string markerTypeName, double markerSize, MediaColor stroke)
    {
        // A non-positive size becomes 10.
        double size = markerSize > 0 ? markerSize : 10d;
        string t    = string.IsNullOrWhiteSpace(markerTypeName) ? "Simple" : markerTypeName;
        BasePointMarker marker;
        // The switch compares names exactly and is case-sensitive, so an unlisted name such as
        // "circle" falls to the default ellipse.
        switch (t)
        {
            case "Cross":
            case "Plus":
                marker = new CrossPointMarker(); break;
            case "Square":
                marker = new SquarePointMarker(); break;
            case "Triangle":
                marker = new TrianglePointMarker(); break;
            case "InvertedTriangle":
                marker = new InvertedTrianglePointMarker(); break;
            case "Star":
            // "Star", "X" and "Diamond" all produce the same XPointMarker.
            case "X":
            case "Diamond":
                marker = new XPointMarker(); break;
            case "Ring":
                // "Ring" uses the same ellipse as the default case; it differs only in its
                // transparent fill, set below.
                marker = new EllipsePointMarker(); break;
            default:
                marker = new EllipsePointMarker(); break;
        }
        marker.Width           = size;
        marker.Height          = size;
        marker.Stroke          = stroke;
        marker.StrokeThickness = 1d;
        // Markers are filled with the stroke colour, except "Ring", which is drawn as a hollow
        // outline.
        marker.Fill            = t == "Ring" ? Colors.Transparent : stroke;
        return marker;
    }
}
