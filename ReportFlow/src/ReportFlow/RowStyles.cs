/*
 * Defines the table row styles, each a Tahoma 10-point CustomFontControlStyle named after its
 * class. Title rows use bold fonts, and background colours are taken from StylePreset at
 * construction. RowStyle.AddStyles puts seven of these styles on a report's style sheet so that
 * table cells can refer to them by name.
 */
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using System.Drawing;


namespace ReportFlow
{

    // specific font and fontstyles for: 
    // top titles, middle titles and section data titles
    public class RowTitleStyle : CustomFontControlStyle, ITitleRow, IDataText
    {
        public RowTitleStyle()
            :base("Tahoma", 10, FontStyle.Bold)
        {
            // The name comes from the runtime type, so each style's name equals its class name and
            // cells select it by that string.
            Name = this.TypeName();
            BackColor = StylePreset.TitleCellBackgroundColour;
        }
    }

    public class RowSubTitleStyle : CustomFontControlStyle, IDataTitleRow, IDataText
    {
        public RowSubTitleStyle()
            : base("Tahoma", 10, FontStyle.Bold)
        {
            Name = this.TypeName();
            // The sub-title and data-title styles share the same font and background and differ
            // only in name.
            BackColor = StylePreset.DataTitleCellBackgroundColour;
        }
    }

    public class RowDataTitleStyle : CustomFontControlStyle, IDataTitleRow, IDataText
    {
        public RowDataTitleStyle()
            : base("Tahoma", 10, FontStyle.Bold)
        {
            Name = this.TypeName();
            BackColor = StylePreset.DataTitleCellBackgroundColour;
        }
    }

    public class RowCoverPageStyle : CustomFontControlStyle, IDataText
    {
        public RowCoverPageStyle()
            : base("Tahoma", 10, FontStyle.Regular)
        {
            Name = this.TypeName();
        }
    }
        // specific font and fontstyle for data table main default rows
        public class RowHighlightStyle : CustomFontControlStyle, IDataText
        {
            public RowHighlightStyle()
            : base("Tahoma", 10, FontStyle.Regular)
            {
                Name = this.TypeName();
                BackColor = StylePreset.DataHighlightBackgroundColour;
            }
        }

        public class RowDefaultStyle : CustomFontControlStyle, IDataText
        {
            public RowDefaultStyle()
            : base("Tahoma", 10, FontStyle.Regular)
            {
                Name = this.TypeName();
            }
        }

        public class RowDefaultAlternateStyle : RowDefaultStyle
        {
            public RowDefaultAlternateStyle()
            {
                // The base constructor has already set this name, because TypeName reads the
                // runtime type, so this line assigns the same value again.
                Name = this.TypeName();
                // Only this background colour distinguishes alternate rows from RowDefaultStyle.
                BackColor = StylePreset.DataAlternateBackgroundColour;
            }
        }

        public class RowSizeableStyle : CustomFontControlStyle, IDataText
        {
            public RowSizeableStyle()
            :base("Tahoma", 10, FontStyle.Regular)
            {
                Name = this.TypeName();
                fontSizeoffset = 0;
            }
            
            /// <summary>
            /// Both sizeable styles start this offset at 0.
            /// </summary>
            public int fontSizeoffset { get; set; }
        }

        public class RowAlternateSizeableStyle : RowSizeableStyle
        {
            public RowAlternateSizeableStyle()
            {
                Name = this.TypeName();
                fontSizeoffset = 0;
                BackColor = StylePreset.DataAlternateBackgroundColour;
            }
        }
    

// contains list of all row table cell styles
// Style Name : CustomFontControlStyle
public abstract class RowStyle : StylePreset
    {
        public static void AddStyles(XtraReport r)
        {
            
            // sanity check
            if (r?.StyleSheet == null)
                return;

            // Adds seven styles; a null report or style sheet returns before this, so nothing is
            // added in that case.
            r.StyleSheet.AddRange(new XRControlStyle[]
            {
                new RowTitleStyle(),
                new RowSubTitleStyle(),
                new RowDataTitleStyle(),
                new RowCoverPageStyle(),                
                new RowDefaultStyle(),
                new RowDefaultAlternateStyle(),
                new RowHighlightStyle(),
            });
        }
    }
}
