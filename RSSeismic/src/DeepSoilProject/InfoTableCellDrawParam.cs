/*
 * Bundles the colours, font settings and margin used to draw an InfoTableCell. The longer
 * constructors chain to the six-argument one, which sets black text and normal style, and then
 * override font colour, style and stretch in turn. clone goes through the full constructor to copy
 * every setting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DeepSoilProject
{
    public class InfoTableCellDrawParam
    {
        /// <summary>
        /// font_stretch is assigned only by the nine-argument constructor; the others leave it at
        /// the struct's default value.
        /// </summary>
        public InfoTableCellDrawParam(SolidColorBrush Interior, SolidColorBrush Exterior, int MarginSize, double fontSize, FontFamily fontType, FontWeight fontWeight)
        {
            interior = Interior;
            exterior = Exterior;
            font_size = fontSize;
            font_type = fontType;
            font_weight = fontWeight;
            margin_size = MarginSize;
            font_color = Colors.Black;
            font_style = FontStyles.Normal;
        }
        public InfoTableCellDrawParam(SolidColorBrush Interior, SolidColorBrush Exterior, int MarginSize, double fontSize, FontFamily fontType, FontWeight fontWeight, Color fontColor) :
            this(Interior, Exterior, MarginSize, fontSize, fontType, fontWeight)
        {
            font_color = fontColor;
            font_style = FontStyles.Normal;
        }
        public InfoTableCellDrawParam(SolidColorBrush Interior, SolidColorBrush Exterior, int MarginSize, double fontSize, FontFamily fontType, FontWeight fontWeight, Color fontColor, FontStyle fontStyle) :
            this(Interior, Exterior, MarginSize, fontSize, fontType, fontWeight)
        {
            font_color = fontColor;
            font_style = fontStyle;
        }
        public InfoTableCellDrawParam(SolidColorBrush Interior, SolidColorBrush Exterior, int MarginSize, double fontSize, FontFamily fontType, FontWeight fontWeight, Color fontColor, FontStyle fontStyle, FontStretch fontStretch) :
            this(Interior, Exterior, MarginSize, fontSize, fontType, fontWeight)
        {
            font_color = fontColor;
            font_style = fontStyle;
            font_stretch = fontStretch;
        }
        /// <summary>
        /// Property assignments on the copy do not touch the source, but the brush and FontFamily
        /// objects themselves are shared between the two.
        /// </summary>
        public object clone()
        {
            return new InfoTableCellDrawParam(interior, exterior, margin_size, font_size, font_type, font_weight, font_color, font_style, font_stretch);
        }

        /// <summary>
        /// interior fills the cell background and exterior draws its 1.5-unit border.
        /// </summary>
        public SolidColorBrush interior { get; set; }
        public SolidColorBrush exterior { get; set; }
        /// <summary>
        /// font_size also sets the side length of a colour swatch.
        /// </summary>
        public double font_size { get; set; }
        public FontWeight font_weight { get; set; }
        public FontFamily font_type { get; set; }
        public Color font_color { get; set; }
        public FontStyle font_style { get; set; }
        public FontStretch font_stretch { get; set; }
        public int margin_size { get; set; }
    }
}
