/*
 * Defines line styles whose names equal their class names and whose only setting is a fore colour
 * read from StylePreset when each style is constructed. LineStyle.AddStyles puts one of each on a
 * report's style sheet so that line controls can refer to them by name.
 */
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using System.Drawing;

namespace ReportFlow
{
    public class CustomDividerStyle : XRControlStyle
    {
        public CustomDividerStyle()
        {
        }
        public void UpdateColour(System.Drawing.Color color)
        {
            ForeColor = color;
        }
    }
    public class DividerStyle : CustomDividerStyle
    {
        public DividerStyle()
        {
            // TypeName yields "DividerStyle", which is the name Divider sets as its StyleName.
            Name = this.TypeName();
            UpdateColour(StylePreset.DividerColour);
        }
    }

    public class TopMarginDividerStyle : CustomDividerStyle
    {
        public TopMarginDividerStyle()
        {
            Name = this.TypeName();
            UpdateColour(StylePreset.TopMarginDividerColour);
        }
    }

    public class BottomMarginDividerStyle : CustomDividerStyle
    {
        public BottomMarginDividerStyle()
        {
            Name = this.TypeName();
            UpdateColour(StylePreset.BottomMarginDivideColour);
        }
    }

    // contains list of all required divider styles. 
    public abstract class LineStyle
    {
        public static void AddStyles(XtraReport r)
        {
            // sanity check
            if (r?.StyleSheet == null)
                return;

            // This is reached only with a report whose style sheet is not null; otherwise the
            // method returns without adding anything.
            r.StyleSheet.AddRange(new XRControlStyle[]
            {
                new DividerStyle(),
                new TopMarginDividerStyle(),
                new BottomMarginDividerStyle()
            });
        }
    }
}
