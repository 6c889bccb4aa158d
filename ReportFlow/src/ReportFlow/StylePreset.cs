/*
 * Holds shared, mutable static fonts and colours that the style and control classes read when they
 * are constructed, so a change here affects only objects created afterwards.
 */
using DevExpress.Drawing;
using System.Drawing;

namespace ReportFlow
{
    // A place to store common font and colour styles
    public abstract class StylePreset
    {           
        
        /// <summary>
        /// These System.Drawing fonts are converted to DXFont where a control uses them, as in
        /// LORRAVIACell.GetCell.
        /// </summary>
        public static Font DefaultCellFont = new("Tahoma", 10);

        public static Font TitleCellFont = new("Tahoma", 10, FontStyle.Bold);
        public static Color TitleCellBackgroundColour = Color.LightGray;

        public static Color DataTitleCellBackgroundColour = Color.Gainsboro;
        public static Color DataAlternateBackgroundColour = Color.WhiteSmoke;
        public static Color DataHighlightBackgroundColour = Color.Yellow;

        public static Font DefaultLabelFont = new("Tahoma", 12, FontStyle.Bold);

        public static Color DividerColour = Color.DarkGray;
        public static Color TopMarginDividerColour = Color.DarkGreen;
        public static Color BottomMarginDivideColour = Color.FromArgb(255, 232, 125, 19);
    }
}
