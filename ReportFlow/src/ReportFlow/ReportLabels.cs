/*
 * Builds the report's text controls. A base label can skip chosen pages and realign horizontally,
 * a resizable label also records its first printed size and position, and thin subclasses only
 * pick a named style. Each StyleName string must match the Name of a style on the report's style
 * sheet, and those styles take their names from their class names. During PrintOnPage, pages are
 * matched by zero-based index in HideOnPages, and a match cancels output for that page only.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;

namespace ReportFlow
{
    // Base Class for all labels.
    // provides functionality to Hide specified pages on Print
    public class LORRAVIALabelBase : XRLabel, IHideOnPageControl, IHorizontalAlignment
    {
        /// <summary>
        /// Set of zero-based page indexes on which this label is not printed; null disables the
        /// check.
        /// </summary>
        public HashSet<int> HideOnPages { get; set; } = new HashSet<int>();

        public LORRAVIALabelBase()
        {
            // Subclass LORRAVIALabel hooks this handler again, so it runs twice per page there;
            // cancelling twice has the same result.
            PrintOnPage += OnPrintOnPage;

        }
        public void Align(System.Windows.HorizontalAlignment a)
        {
            // The vertical part of the current TextAlignment picks the helper, which then sets
            // only the horizontal part; for example, TopCenter with Left becomes TopLeft. Values
            // outside the nine listed cases stay unchanged.
            switch (TextAlignment)
            {
                case TextAlignment.TopLeft:
                case TextAlignment.TopCenter:
                case TextAlignment.TopRight:
                    AlignTop(a);
                    return;
                case TextAlignment.MiddleLeft:
                case TextAlignment.MiddleCenter:
                case TextAlignment.MiddleRight:
                    AlignMiddle(a);
                    break;
                case TextAlignment.BottomLeft:
                case TextAlignment.BottomCenter:
                case TextAlignment.BottomRight:
                    AlignBottom(a);
                    break;
            }
        }

        public void AlignTop(System.Windows.HorizontalAlignment a)
        {
            // Stretch, or any value other than Center, Left or Right, leaves TextAlignment
            // unchanged.
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    TextAlignment = TextAlignment.TopCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    TextAlignment = TextAlignment.TopLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    TextAlignment = TextAlignment.TopRight;
                    break;
            }
        }
        public void AlignMiddle(System.Windows.HorizontalAlignment a)
        {
            // Returning after Center and breaking after the other cases end the method in the same
            // way.
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    TextAlignment = TextAlignment.MiddleCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    TextAlignment = TextAlignment.MiddleLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    TextAlignment = TextAlignment.MiddleRight;
                    break;
            }
        }
        public void AlignBottom(System.Windows.HorizontalAlignment a)
        {
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    TextAlignment = TextAlignment.BottomCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    TextAlignment = TextAlignment.BottomLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    TextAlignment = TextAlignment.BottomRight;
                    break;
            }
        }
        /// <summary>
        /// True adds index 0, the first page, and false removes it; a set holds each index once, so
        /// repeating a call has no further effect.
        /// </summary>
        public void HideOnFirstPage(bool b)
        {
            if (HideOnPages == null)
                return;
            if (b)
                HideOnPages.Add(0);
            else
                HideOnPages.Remove(0);
        }
        //track which pages this is being printed on and toggle visibility based on pages to hide on
        public void OnPrintOnPage(object sender, PrintOnPageEventArgs e)
        {

            // Acts only on this label's own events; null event data or a null set lets the label
            // print.
            if (this != sender || e == null || HideOnPages == null)
                return;

            //if page number is to be hidden then cancel printing
            if (HideOnPages.Contains(e.PageIndex))
            {
                e.Cancel = true;
            }
        }

    }

    public class LORRAVIALabel : LORRAVIALabelBase, IResizable
    {
        /// <summary>
        /// Passes StylePreset.DefaultLabelFont to the font overload, so the defaults are position
        /// 0, 0 and size 350 by 25.
        /// </summary>
        public LORRAVIALabel(string txt = null, float x = 0, float y = 0, float w = 350, float h = 25)
            : this(StylePreset.DefaultLabelFont, txt, x, y, w, h)
        {
            
        }
        public LORRAVIALabel(System.Drawing.Font f, string txt = null, float x = 0, float y = 0, float w = 350, float h = 25)
        {
            Borders = DevExpress.XtraPrinting.BorderSide.None;

            //only set text if it's not null or empty
            if (!string.IsNullOrEmpty(txt))
                Text = txt;

            // These are the values the first AfterPrint records as defaults, unless the control's
            // size or position changes before then.
            SizeF = new System.Drawing.SizeF(w, h);
            LocationF = new System.Drawing.PointF(x, y);
            // CanGrow and CanShrink let the label's height follow its text instead of staying at
            // h.
            CanGrow = true;
            CanShrink = true;
            AfterPrint += OnFirstAfterPrint;
            PrintOnPage += OnPrintOnPage;
        }

        // default values for resizing
        public System.Drawing.SizeF DefaultSizeF { get; set; } = System.Drawing.SizeF.Empty;
        public System.Drawing.PointF DefaultLocationF { get; set; } = System.Drawing.PointF.Empty;

        //resize based on paper size and settings
        public void Resize(float w, float s) => ResizeUtil.ScaleWidthAndLocation(this, w, s);


        //record the default dims. and pos. for resizing based on paper 
        public void OnFirstAfterPrint(object sender, EventArgs e)
        {
            DefaultSizeF = SizeF;
            DefaultLocationF = LocationF;
            // Detaching after the first call keeps later prints from overwriting the recorded
            // defaults.
            AfterPrint -= OnFirstAfterPrint;
        }
    }

    // Title label for sections : bold
    public class BoldTitle : LORRAVIALabel
    {
        public BoldTitle(string txt, float x = 0, float y = 0, float w = 350, float h = 25)
           : base(txt, x, y, w, h)
        {
            // Uses the 10-point bold style that TextStyle.AddStyles registers; this string must
            // match that style's class name exactly.
            StyleName = "TitleBoldExtraSmall";
        }

    }

    public class UnderlinedTitle : LORRAVIALabel
    {
        public UnderlinedTitle(string txt, float x = 0, float y = 0, float w = 350, float h = 25)
           : base(txt, x, y, w, h)
        {
            StyleName = "TitleUnderlinedBold";
        }
    }
    // Small bold
    public class SmallLabelTitle : LORRAVIALabel
    {
        /// <summary>
        /// Defaults differ from the base label: x 25 and y 10 offset the title from the origin,
        /// with the 12-point bold TitleBoldSmall style.
        /// </summary>
        public SmallLabelTitle(string txt, float x = 25, float y = 10, float w = 350, float h = 25)
            : base(txt, x, y, w, h)
        {
            StyleName = "TitleBoldSmall";
        }
    }

    // Large bold
    public class LargeLabelTitle : LORRAVIALabel
    {
        /// <summary>
        /// Default position is 25, 50, with the 18-point bold TitleBoldLarge style.
        /// </summary>
        public LargeLabelTitle(string txt, float x = 25, float y = 50, float w = 350, float h = 25)
            : base(txt, x, y, w, h)
        {
            StyleName = "TitleBoldLarge";
        }
    }

    // Extra Large bold
    public class ExtraLargeLabelTitle : LORRAVIALabel
    {
        /// <summary>
        /// Default width is 400, wider than the 350 of the other titles, with the 20-point
        /// TitleBoldExtraLarge style.
        /// </summary>
        public ExtraLargeLabelTitle(string txt, float x = 25, float y = 50, float w = 400, float h = 25)
            : base(txt, x, y, w, h)
        {
            StyleName = "TitleBoldExtraLarge";
        }
    }

    // Label for header and footer text: default text style
    public class HeaderFooterText : LORRAVIALabelBase
    {
        /// <summary>
        /// Derives from the base label, so it has page hiding and alignment but no Resize or
        /// recorded defaults.
        /// </summary>
        public HeaderFooterText()
        {
            StyleName = "TextDefaultStyle";
        }
    }

    /// <summary>
    /// Class to simplify printing page infomation (ie Navigation etc.)
    /// </summary>
    public class PageInfoText : LORRAVIAPageInfo
    {
        /// <summary>
        /// Fixes the text to centre alignment and takes its 9.75-point font from PageInfoStyle.
        /// </summary>
        public PageInfoText()
            :base(TextAlignment.MiddleCenter)
        {
            StyleName = "PageInfoStyle";
        }
    }

    /// <summary>
    /// Class to simplify printing table of contents
    /// </summary>
    public class TableOfContentsText : XRTableOfContents
    {
        public TableOfContentsText(string txt = "")
        {
            // The empty default leaves the table-of-contents level title blank.
            LevelTitle.Text = txt;
            StyleName = "TableOfContentsStyle";
        }
    }

    // Custom label for freeform text: Default font and styles
    public class CommentText : LORRAVIALabel
    {
        /// <summary>
        /// Default width 700 is double the width of the other labels; the text uses the 10-point
        /// TextDefaultStyle.
        /// </summary>
        public CommentText(string txt = null, float x = 0, float y = 0, float w = 700, float h = 25)
            : base(txt, x, y, w, h)
        {
            StyleName = "TextDefaultStyle";
        }
    }
}
