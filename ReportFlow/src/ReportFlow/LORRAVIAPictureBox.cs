/*
 * Picture box that zooms its image and centres it by default, and can skip chosen pages.
 * PrintOnPage cancels output when the zero-based page index is in HideOnPages. Align keeps the
 * vertical band of the current ImageAlignment and changes only its horizontal part through
 * AlignTop, AlignMiddle or AlignBottom. It records no resize defaults.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ReportFlow
{
    public class LORRAVIAPictureBox : XRPictureBox, IHideOnPageControl, IHorizontalAlignment
    {

        /// <summary>
        /// A null set turns hiding off, because HideOnFirstPage and OnPrintOnPage both return early
        /// on it.
        /// </summary>
        public HashSet<int> HideOnPages { get; set; } = new HashSet<int>();
        public LORRAVIAPictureBox(ImageSizeMode sizing = ImageSizeMode.ZoomImage, ImageAlignment ia = ImageAlignment.MiddleCenter)
        {
            Sizing = sizing;
            ImageAlignment = ia;
            PrintOnPage += OnPrintOnPage;
        }
        public void Align(System.Windows.HorizontalAlignment a)
        {
            // Example: BottomCenter with Right becomes BottomRight; a value outside the nine
            // listed cases is left alone.
            switch (ImageAlignment)
            {
                case ImageAlignment.TopLeft:
                case ImageAlignment.TopCenter:
                case ImageAlignment.TopRight:
                    AlignTop(a);
                    return;
                case ImageAlignment.MiddleLeft:
                case ImageAlignment.MiddleCenter:
                case ImageAlignment.MiddleRight:
                    AlignMiddle(a);
                    break;
                case ImageAlignment.BottomLeft:
                case ImageAlignment.BottomCenter:
                case ImageAlignment.BottomRight:
                    AlignBottom(a);
                    break;
            }
        }

        public void AlignTop(System.Windows.HorizontalAlignment a)
        {
            // Only Center, Left and Right map to a value; Stretch or anything else keeps
            // ImageAlignment unchanged.
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    ImageAlignment = ImageAlignment.TopCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    ImageAlignment = ImageAlignment.TopLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    ImageAlignment = ImageAlignment.TopRight;
                    break;
            }
        }
        public void AlignMiddle(System.Windows.HorizontalAlignment a)
        {
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    ImageAlignment = ImageAlignment.MiddleCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    ImageAlignment = ImageAlignment.MiddleLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    ImageAlignment = ImageAlignment.MiddleRight;
                    break;
            }
        }
        public void AlignBottom(System.Windows.HorizontalAlignment a)
        {
            switch (a)
            {
                case System.Windows.HorizontalAlignment.Center:
                    ImageAlignment = ImageAlignment.BottomCenter;
                    return;
                case System.Windows.HorizontalAlignment.Left:
                    ImageAlignment = ImageAlignment.BottomLeft;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    ImageAlignment = ImageAlignment.BottomRight;
                    break;
            }
        }
        /// <summary>
        /// Adds or removes index 0, the first page; repeating either call changes nothing further
        /// because the set holds each index once.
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

            // Ignores events whose sender is another object, and prints normally when the event
            // data or the set is null.
            if (this != sender || e == null || HideOnPages == null)
                return;

            //if page number is to be hidden then cancel printing
            if (HideOnPages.Contains(e.PageIndex))
            {
                // Cancelling skips the image on this page only; other pages print as usual.
                e.Cancel = true;
            }
        }
    }
}
