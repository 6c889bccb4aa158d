/*
 * Wraps an XRControlStyle around one font built from a family, size and style, and keeps the
 * construction size so that later size changes are measured from it rather than from the current
 * font.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Drawing;


namespace ReportFlow
{
    public class CustomFontControlStyle : XRControlStyle
    {
        public CustomFontControlStyle(string font_family = "Tahoma", float size = 10, FontStyle style = FontStyle.Regular)
        {
            DefaultSize = size;
            Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(font_family, DefaultSize, style);
        }

        public float DefaultSize { get; private set; }

        public float HeaderAlignment { get; private set; }

        /// <summary>
        /// The new size is DefaultSize plus delta, not the current size plus delta, so calls do not
        /// add up: with a default of 10 and a delta of 2, the size is 12 after one call and still
        /// 12 after a second.
        /// </summary>
        public void UpdateFontSize(float delta)
        {
            if (Font != null)
            {
                Font = new DevExpress.Drawing.DXFont(Font.Name, DefaultSize + delta, Font.Style);
            }
        }

        public void UpdateFontFamily(string font_family)
        {
            if (Font != null)
            {
                Font = new DevExpress.Drawing.DXFont(font_family, Font.Size, Font.Style);
            }
        }
    }
}
