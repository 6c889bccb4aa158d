/*
 * Defines the text and title styles used by labels, page info and the table of contents, each a
 * Tahoma CustomFontControlStyle named after its class. Titles are 10, 12, 18 or 20 points, with
 * underline added only in TitleUnderlinedBold, and body text is 9.75 or 10 points.
 * TextStyle.AddStyles registers all eight on a report's style sheet, giving the StyleName strings
 * set in the label classes matching entries.
 */
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using System.Drawing;


namespace ReportFlow
{
    public class TitleUnderlinedBold : CustomFontControlStyle, ISectionTitleText
    {
        public TitleUnderlinedBold()
            :base("Tahoma", 12, FontStyle.Bold | FontStyle.Underline)
        { 
            // The combined flags give a font that is both bold and underlined.
            Name = this.TypeName();
        }
    }
    public class TitleBoldExtraSmall : CustomFontControlStyle, ISectionTitleText
    {
        public TitleBoldExtraSmall()
            :base("Tahoma", 10, FontStyle.Bold)
        { 
            Name = this.TypeName();
        }
    }

    public class TitleBoldSmall : CustomFontControlStyle, ISectionTitleText
    {
        public TitleBoldSmall()
            :base("Tahoma", 12, FontStyle.Bold)
        { 
            Name = this.TypeName();
        }
    }

    public class TitleBoldLarge : CustomFontControlStyle, ISectionTitleText
    {
        public TitleBoldLarge()
            :base("Tahoma", 18, FontStyle.Bold)
        { 
            Name = this.TypeName();
        }
    }

    public class TitleBoldExtraLarge : CustomFontControlStyle, ISectionTitleText
    {
        public TitleBoldExtraLarge()
            :base("Tahoma", 20, FontStyle.Bold)
        { 
            Name = this.TypeName();
        }
    }

    public class PageInfoStyle : CustomFontControlStyle, IDataText
    {
        /// <summary>
        /// At 9.75 points this is just under the 10 used for other body text, and any
        /// UpdateFontSize delta is measured from 9.75.
        /// </summary>
        public PageInfoStyle()
            : base("Tahoma", 9.75F, FontStyle.Regular)
        { 
            Name = this.TypeName();
        }
    }

    public class TableOfContentsStyle : CustomFontControlStyle, IDataText
    {
        public TableOfContentsStyle()
            : base("Tahoma", 10, FontStyle.Regular)
        {
            Name = this.TypeName();
        }
    }
    public class TextDefaultStyle : CustomFontControlStyle, IDataText
    {
        public TextDefaultStyle()
            : base("Tahoma", 10, FontStyle.Regular)
        { 
            Name = this.TypeName();
        }
    }


    // contains list of all standard text styles
    // Style Name : CustomFontControlStyle
    public abstract class TextStyle
    {
        public static void AddStyles(XtraReport r)
        {
            // sanity check
            if (r?.StyleSheet == null)
                return;

            // A null report or style sheet returns before this, so nothing is added in that case.
            r.StyleSheet.AddRange(new XRControlStyle[]
            {
                new TitleUnderlinedBold(),
                new TitleBoldExtraSmall(),
                new TitleBoldSmall(),
                new TitleBoldLarge(),
                new TitleBoldExtraLarge(),
                new TextDefaultStyle(),
                new PageInfoStyle(),
                new TableOfContentsStyle(),
                
            });
        }
    }
}
