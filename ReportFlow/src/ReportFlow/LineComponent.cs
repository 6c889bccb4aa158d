using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;

namespace ReportFlow
{
    // Custom xrline that resizes based on paper size HideOnPage(pagenum) will suppress printing on that specific page
    public class LORRAVIALine : XRLine, IResizable, IHideOnPageControl
    {
        /// <summary>
        /// Zero-based page indexes on which the line is not printed.
        /// </summary>
        public HashSet<int> HideOnPages { get; set; } = new HashSet<int>();
        /// <summary>
        /// Width comes first in this signature, not position as in the labels.
        /// </summary>
        public LORRAVIALine(float w = 750F, float h = 1F, float x = 0, float y = 0)
        {
            SizeF = new System.Drawing.SizeF(w, h);
            LocationF = new System.Drawing.PointF(x, y);
            CanGrow = true;
            CanShrink = true;
            // The first print records the layout size used as the base for resizing.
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
            AfterPrint -= OnFirstAfterPrint;
        }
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

            // Ignores events raised by other controls.
            if (this != sender || e == null || HideOnPages == null)
                return;

            //if page number is to be hidden then cancel printing
            if (HideOnPages.Contains(e.PageIndex))
            {
                // Cancelling suppresses the line only on that page.
                e.Cancel = true;
            }
        }
    }
    // Generates common divider for sections - a basic line with style
    public class Divider : LORRAVIALine
    {
        public Divider(float w = 750F, float h = 1F, float x = 0, float y = 0)
        : base(w, h, x, y)
        {
            // The style must be added by LineStyle.AddStyles for its colour to apply.
            StyleName = "DividerStyle";
        }
    }

    public class TopMarginDivider : LORRAVIALine
    {
        public TopMarginDivider(float w = 750F, float h = 1F, float x = 0, float y = 0)
        : base(w, h, x, y)
        {
            StyleName = "TopMarginDividerStyle";
        }
    }
    public class BottomMarginDivider : LORRAVIALine
    {
        public BottomMarginDivider(float w = 750F, float h = 1F, float x = 0, float y = 0)
        : base(w, h, x, y)
        {
            StyleName = "BottomMarginDividerStyle";
        }
    }
}
