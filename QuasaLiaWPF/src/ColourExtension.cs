/*
 * Converts colours between the System.Windows.Media and System.Drawing types by copying the alpha,
 * red, green and blue bytes unchanged in either direction.
 */
using System.Windows.Media;

using Color = System.Drawing.Color;
using Color2 = System.Windows.Media.Color;
namespace QuasaLia
{
    public static class ColourExtension
    {
        public static Color ToDrawingColor(this Color2 mediaColour)
        {
            return Color.FromArgb(mediaColour.A, mediaColour.R, mediaColour.G, mediaColour.B);
        }
        public static Color2 ToMediaColor(this Color drawingColour)
        {
            return Color2.FromArgb(drawingColour.A, drawingColour.R, drawingColour.G, drawingColour.B);
        }
    }
}
