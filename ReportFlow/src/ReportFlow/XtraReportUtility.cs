/*
 * Static helpers for DevExpress reports. They load saved layouts from disk and join the pages of
 * several reports into one document. They find controls by name to change their text or picture,
 * or to hide them. They also wrap controls in SubBands, collect a band's controls or a table's
 * cells, and prompt for an image file that can be turned into a GDI+ bitmap. The methods keep no
 * state, and each name-based overload finds the control with FindControl and passes it to the
 * control-based overload, so both go through the same checks. Most guard clauses report bad input
 * by returning null or false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using SeldaDor;
using System.Drawing;

namespace ReportFlow
{
    /// <summary>
    /// Utility methods for generating XtraReport instances
    /// </summary>
    public class XtraReportUtility
    {
        public static XtraReport LoadLayout(String path)
        {
            // A missing file yields null instead of an exception, but anything
            // XtraReport.LoadLayout raises for an existing file is not caught here.
            if ((String.IsNullOrEmpty(path)) || (!File.Exists(path)))
            {
                return null;
            }
            XtraReport r = new XtraReport();
            r.LoadLayout(path);
            return r;
        }


        /// <summary>
        /// Loads into a report the caller already holds, so that instance is reused; false means
        /// nothing was loaded.
        /// </summary>
        public static Boolean LoadLayout(XtraReport r, String path)
        {
            if ((r == null) || (String.IsNullOrEmpty(path)) || (!File.Exists(path)))
	        {
                return false;
	        }
            r.LoadLayout(path);
            return true;
        }


        public static XtraReport MergeReports(params XtraReport[] reports)
        {
            return MergeReports((IEnumerable<XtraReport>)reports);
        }


        public static XtraReport MergeReports(IEnumerable<XtraReport> reports)
        {
            if (reports == null)
            {
                return null;
            }
            XtraReport result = new XtraReport();
            // The page copying runs inside ModifyDocument, so the reports sequence is enumerated
            // at that point. n is the next insert position, so pages are appended in report order:
            // reports with 2 and 3 pages fill indices 0-1, then 2-4.
            Action<IDocumentModifier> _mod = (IDocumentModifier _m) =>
            {
                Int32 n = 0;
                foreach (XtraReport r in reports)
                {
                    if ((r != null) && (r.Pages != null))
                    {
                        // A report whose document has not been built yet has no pages, so it is
                        // generated before its pages are copied; null reports are skipped.
                        if (r.Pages.Count == 0)
                        {
                            r.CreateDocument();
                        }
                        foreach (Page p in r.Pages)
                        {
                            _m.InsertPage(n++, p);
                        }
                    }
                }
            };
            result.ModifyDocument(_mod);
            // Page numbers run on across the merged pages instead of restarting with each source
            // report.
            result.PrintingSystem.ContinuousPageNumbering = true;
            return result;
        }


        public static Boolean UpdateText(XtraReport r, String name, String txt)
        {
            // Null or empty text is rejected, so these overloads cannot clear a control's text;
            // FindControl with true also searches nested containers.
            if ((r == null) || (String.IsNullOrEmpty(name)) || (String.IsNullOrEmpty(txt)))
            {
                return false;
            }
            return UpdateText(r.FindControl(name, true), txt);
        }


        public static Boolean UpdateText(XRControl xrc, String txt)
        {
            if ((xrc == null) || (String.IsNullOrEmpty(txt)))
            {
                return false;
            }
            xrc.Text = txt;
            return true;
        }


        public static Boolean UpdateImage(XtraReport r, String name, String path)
        {
            if ((r == null) || (String.IsNullOrEmpty(name)) || (String.IsNullOrEmpty(path)))
            {
                return false;
            }
            return UpdateImage(r.FindControl(name, true), path);
        }


        /// <summary>
        /// Returns false when the control is not an XRPictureBox or the file does not exist; only
        /// the path is stored in ImageUrl, and the image bytes are not read here.
        /// </summary>
        public static Boolean UpdateImage(XRControl xrc, String path)
        {
            XRPictureBox xrpb = xrc as XRPictureBox;
            if (xrpb == null)
            {
                return false;
            }
            if ((String.IsNullOrEmpty(path)) || (!File.Exists(path)))
            {
                return false;
            }
            xrpb.ImageUrl = path;
            return true;
        }


        public static Boolean HideControl(XtraReport r, params String[] names)
        {
            if ((names == null) || (names.Length == 0))
            {
                return false;
            }
            // All stops at the first name that fails, so names after a missing control are left
            // visible; an empty or null list returns false.
            return names.All<String>(name => XtraReportUtility.HideControl(r, name));
        }


        public static Boolean HideControl(XtraReport r, String name)
        {
            if ((r == null) || (String.IsNullOrEmpty(name)))
            {
                return false;
            }
            return HideControl(r.FindControl(name, true));
        }


        public static Boolean HideControl(XRControl xrc)
        {
            if (xrc == null)
            {
                return false;
            }
            // CanShrink is set together with Visible so the band can give up the hidden control's
            // space rather than keep a blank gap.
            xrc.CanShrink = true;
            xrc.Visible = false;
            return true;
        }


        public static SubBand CreateSubBand(XRControl xrc)
        {
            if (xrc == null)
            {
                return null;
            }

            // The band takes its height from the control's own height.
            return new SubBand() { Controls = { xrc }, HeightF = xrc.HeightF };
        }


        public static SubBand CreateMultiItemSubBand(params XRControl[] xrcs)
        {
            if (xrcs == null)
            {
                return null;
            }

            SubBand sb = new SubBand();
            // Starts at 1 so a band with no non-null controls still has a height; otherwise it
            // grows to the tallest control, e.g. heights 20 and 35 give 35.
            sb.HeightF = 1.0f;
            foreach (XRControl xrc in xrcs)
            {
                if (xrc != null)
                {
                    sb.Controls.Add(xrc);
                    sb.HeightF = Math.Max(xrc.HeightF, sb.HeightF);
                }
            }

            return sb;
        }


        public static SubBand[] CreateSubBands(params XRControl[] xrcs)
        {
            if (xrcs == null)
            {
                return null;
            }
            // Null entries are dropped and each remaining control gets its own SubBand, in input
            // order; ToArray runs the lazy query before returning.
            IEnumerable<XRControl> _xrcs = xrcs.Where<XRControl>(xrc => (xrc != null));
            if (_xrcs == null)
            {
                return null;
            }
            IEnumerable<SubBand> result = _xrcs.Select<XRControl, SubBand>(xrc => XtraReportUtility.CreateSubBand(xrc));
            return (result == null) ? null : result.ToArray<SubBand>();
        }


        /// <summary>
        /// Get XtraReport's DetailBand
        /// -Only the first found DetailBand will be returned
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public static DetailBand GetDetailBand(XtraReport r)
        {
            if ((r == null) || (r.Bands == null))
            {
                return null;
            }
            // Bands are scanned in collection order and the first DetailBand wins.
            foreach (Band b in r.Bands)
            {
                if (b is DetailBand)
                {
                    return (b as DetailBand);
                }
            }
            return null;
        }



        /// <summary>
        /// Appends to the caller's list depth-first. Bands found among the controls are recursed
        /// into instead of being added, then each SubBand is walked the same way, so only non-band
        /// controls end up in the list.
        /// </summary>
        public static void GetAllControls(Band b, List<XRControl> xrcs)
        {
            if ((b == null) || (xrcs == null))
            {
                return;
            }
            if (b.Controls != null)
            {
                foreach (var c in b.Controls)
                {
                    if (c is XRControl)
                    {
                        if (c is Band)
                        {
                            GetAllControls(c as Band, xrcs);
                        }
                        else
                        {
                            xrcs.Add(c as XRControl);
                        }
                    }
                }
            }
            if (b.SubBands != null)
            {
                foreach (var sb in b.SubBands)
                {
                    GetAllControls(sb as Band, xrcs);
                }
            }
        }


        /// <summary>
        /// Flattens row by row in collection order, skipping null rows and cells; an empty table
        /// gives an empty list, while a null table or Rows gives null.
        /// </summary>
        public static List<XRTableCell> GetCells(XRTable tb)
        {
            if ((tb == null) || (tb.Rows == null))
            {
                return null;
            }
            List<XRTableCell> c = new List<XRTableCell>();
            foreach (XRTableRow row in tb.Rows)
            {
                if (row != null)
                {
                    foreach (XRTableCell _c in row.Cells)
                    {
                        if (_c != null)
                        {
                            c.Add(_c);
                        }
                    }
                }
            }
            return c;
        }


        public static float Height(XRControl xrc)
        {
            if (xrc == null)
            {
                return 0;
            }
            // Bottom edge of the control inside its container: Y 10 plus height 25 gives 35.
            return xrc.LocationF.Y + xrc.SizeF.Height;
        }


        /// <summary>
        /// Return image file path from browse dialog
        /// -Return null if browsing canceled
        /// </summary>
        /// <returns></returns>
        public static String GetImageFilePath()
        {
            // The filter from ImageFileFilter is "JPEG|*.jpg;*.jpeg|Portable Network
            // Graphics|*.png|Bitmap|*.bmp|Tagged Image File Format|*.tif;*.tiff".
            OpenFileDialog ofd = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = XtraReportUtility.ImageFileFilter()
            };
            Nullable<Boolean> result = ofd.ShowDialog();
            // ShowDialog returns a nullable result, and only an explicit true counts as a choice,
            // so cancelling yields null.
            return (result.HasValue && result.Value) ? ofd.FileName : null;
        }


        public static String ImageFileFilter()
        {
            return FileFilterUtil.Merge
            (
                FileFilterUtil.GetFilter("JPEG", "jpg", "jpeg"),
                FileFilterUtil.GetFilter("Portable Network Graphics", "png"),
                FileFilterUtil.GetFilter("Bitmap", "bmp"),
                FileFilterUtil.GetFilter("Tagged Image File Format", "tif", "tiff")
            );
        }


        public static System.Drawing.Image ConvertToImage(String url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }
            // new Uri needs an absolute path or URI and throws for a relative one, outside the try
            // below.
            Uri u = new Uri(url);
            System.Windows.Media.Imaging.BitmapFrame bf = null;
            try
            {
                // OnLoad caching reads the whole image now; any failure to open or decode it
                // returns null.
                bf = System.Windows.Media.Imaging.BitmapFrame.Create(u, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
            }
            catch (Exception)
            {
                return null;
            }
            if (bf == null)
            {
                return null;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                // The WPF frame is re-encoded as BMP into memory and read back as a GDI+ Bitmap.
                // Copying it into a second Bitmap separates the result from the stream, which the
                // using block then closes.
                System.Windows.Media.Imaging.BmpBitmapEncoder enc = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bf));
                enc.Save(ms);
                return new System.Drawing.Bitmap(new System.Drawing.Bitmap(ms));
            }
        }
    }
}
