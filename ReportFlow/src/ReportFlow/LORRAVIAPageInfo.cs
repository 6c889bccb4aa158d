/*
 * Page-number control that can be kept off chosen pages, realigned horizontally without losing its
 * vertical position, and rescaled through ResizeUtil. Its constructor hooks two handlers. The
 * first AfterPrint stores the size and position as defaults and then detaches. Every PrintOnPage
 * checks the zero-based page index against HideOnPages and cancels printing on a match. Align
 * reads the vertical part of the current TextAlignment and calls AlignTop, AlignMiddle or
 * AlignBottom, each of which sets only the horizontal part.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Collections.Generic;


namespace ReportFlow
{
    public class LORRAVIAPageInfo : XRPageInfo, IResizable, IHideOnPageControl, IHorizontalAlignment
    {
        /// <summary>
        /// Zero-based indexes of pages to skip; setting this to null turns hiding off, because both
        /// HideOnFirstPage and OnPrintOnPage return early on null.
        /// </summary>
        public HashSet<int> HideOnPages { get; set; } = new HashSet<int>();
        /// <summary>
        /// Allow display of information about current page and total pages
        /// </summary>
        /// <param name="a">Optional alignment of text. MiddleCenter is default</param>
        public LORRAVIAPageInfo(TextAlignment a = TextAlignment.MiddleCenter)
        {
            AfterPrint += OnFirstAfterPrint;
            PrintOnPage += OnPrintOnPage;
            TextAlignment = a;
        }

        // default values for resizing
        public System.Drawing.SizeF DefaultSizeF { get; set; } = System.Drawing.SizeF.Empty;
        public System.Drawing.PointF DefaultLocationF { get; set; } = System.Drawing.PointF.Empty;

        //resize based on paper size and settings
        public void Resize(float w, float s) => ResizeUtil.ScaleWidthAndLocation(this, w, s);


        //record the default dims. and pos. for resizing based on paper 
        public void OnFirstAfterPrint(object sender, System.EventArgs e)
        {
            DefaultSizeF = SizeF;
            DefaultLocationF = LocationF;
            AfterPrint -= OnFirstAfterPrint;
        }

        public void Align(System.Windows.HorizontalAlignment a)
        {
            // Example: MiddleRight with Left becomes MiddleLeft. A current value outside these
            // nine cases leaves the alignment unchanged.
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
            // Stretch, or any value other than Center, Left and Right, leaves TextAlignment as it
            // is; return and break end the switch in the same way.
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
        /// Index 0 is the first page; adding it again changes nothing because HideOnPages is a set,
        /// and removing an absent 0 does nothing.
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
        //print on each pagenum unless specifed
        public void OnPrintOnPage(object sender, PrintOnPageEventArgs e)
        {

            // Only events raised for this instance are acted on; null event data or a null set
            // lets the page print normally.
            if (this != sender || e == null || HideOnPages == null)
                return;

            //if page number is to be hidden then cancel printing
            if (HideOnPages.Contains(e.PageIndex))
            {
                // Cancel suppresses output on this page only, so HideOnPages {0} hides the control
                // on page one and leaves every later page printed.
                e.Cancel = true;
            }
        }

    }
}
