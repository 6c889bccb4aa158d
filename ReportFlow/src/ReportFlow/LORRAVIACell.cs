/*
 * Table cell that grows, shrinks and wraps its text, with static factories that build a cell of
 * any derived type holding the given text at equal weight. After its first print it records its
 * size and position once as resize defaults, but its own Resize does nothing.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Drawing;
using System.Windows;


namespace ReportFlow
{
    public class LORRAVIACell : XRTableCell, IResizable
    {
        // simple cell generator
        public static T GetCell<T>(string txt) where T : LORRAVIACell, new()
        {
            // Null text gives a null result rather than an empty cell, so callers must check what
            // comes back.
            if (txt == null)
                return default;
            var cell = new T
            {
                Text = txt,
                Padding = new PaddingInfo(2, 2, 0, 0)
            };
            // A weight of 1 on every cell gives the cells in a row equal shares of its width
            // unless a weight is changed later.
            cell.Weight = 1d;
            return cell;
        }
        //Generator for header and footer cells
        public static T GetCell<T>(string txt, System.Drawing.Font font) where T : LORRAVIACell, new()
        {
            if (txt == null)
                return default;
            // A null font falls back to StylePreset.DefaultCellFont, which the explicit cast turns
            // into a DXFont.
            var cell = new T
            {
                Text = txt,
                Padding = new PaddingInfo(2, 2, 0, 0),
                Font = (DXFont)(font ?? StylePreset.DefaultCellFont)
            };
            cell.Weight = 1d;
            return cell;
        }
    public LORRAVIACell()
        {
            CanGrow = true;
            CanShrink = true;
            AfterPrint += OnFirstAfterPrint;
            Multiline = true;
        }
        // default values for resizing
        public System.Drawing.SizeF DefaultSizeF { get; set; } = System.Drawing.SizeF.Empty;
        public System.Drawing.PointF DefaultLocationF { get; set; } = System.Drawing.PointF.Empty;

        // cells are not resized individually
        public void Resize(float w, float s)
        {
        }


        //record the default dims. and pos. for resizing based on paper 
        public void OnFirstAfterPrint(object sender, System.EventArgs e)
        {
            DefaultSizeF = this.SizeF;
            DefaultLocationF = this.LocationF;
            // Unsubscribing makes this handler run once, so later prints cannot overwrite the
            // recorded defaults.
            AfterPrint -= OnFirstAfterPrint;
        }
    }
}
