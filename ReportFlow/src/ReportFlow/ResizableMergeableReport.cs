/*
 * Keeps control layout in step with margin changes made through the printing system. On
 * AfterMarginsChange it compares the content width under the printing system's margins with the
 * width under the report's own Margins. It then rescales every resizable control, copies the
 * margins back to the report, rebuilds the document and raises AfterCreateDocument. default_width
 * is fixed at the first change, so every later scale is measured against the same starting width.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ReportFlow
{
    public class ResizableMergeableReport : BlankMergeableReport
    {
        /// <summary>
        /// Starts as an empty lambda, so CreateDocumentResizable can invoke it without a null
        /// check. Handlers should be added with +=, because assigning to this public field replaces
        /// the existing handlers.
        /// </summary>
        public System.EventHandler AfterCreateDocument = (object sender, System.EventArgs args) => { };

        // Content width the controls' default sizes were recorded at, taken at the first change.
        private int? default_width;

        public ResizableMergeableReport() 
        {
            PrintingSystem.AfterMarginsChange += on_after_margins_change;
        }

        private void on_after_margins_change(
            object sender, 
            DevExpress.XtraPrinting.MarginsChangeEventArgs e)
        {
            var ow = PrintedContentWidth;
            var nw = PageContentWidth;
            // Skips when margins exceed the page, when the widths already match, or when the
            // report's own width is zero. A zero width would otherwise be stored in default_width
            // and used as the divisor.
            if (ow < 0 || nw < 0 || ow == nw || nw == 0)
            {
                return;
            }
            var items = GetAllResizableControls();
            if (items == null)
            {
                return;
            }
            // Controls scale from their default sizes, so the scale is taken against the width those
            // were recorded at. Example: margins widened from 50 to 100 each side on 850 gives ow
            // 650, nw 750, scale about 0.867.
            var scale = (float)ow / (float)(default_width ??= nw);
            foreach (var i in items)
            {
                i.Resize(ow, scale);
            }
            // Copying the new margins back makes PageContentWidth match the printed width, so the
            // next change is measured from here.
            sync_margins();
            CreateDocumentResizable();
        }

        protected void CreateDocumentResizable()
        {
            // Rebuilds the pages with the resized controls before notifying listeners.
            CreateDocument();
            AfterCreateDocument(null, System.EventArgs.Empty);
        }

        public int TotalHorizontalMargin(System.Drawing.Printing.Margins m)
        {
            // Null margins count as 0, which gives the full page width.
            return (m == null) ? 0 : m.Right + m.Left;
        }

        public int PageContentWidth
        {
            get
            {
                return PageWidth - TotalHorizontalMargin((System.Drawing.Printing.Margins)Margins);
            }
        }

        public int PrintedContentWidth 
        {
            get
            {
                return PageWidth - TotalHorizontalMargin((System.Drawing.Printing.Margins)PrintingSystem?.PageMargins);
            }
        }

        private void sync_margins()
        {
            if (Margins == null || PrintingSystem?.PageMargins == null)
            {
                return;
            }
            Margins = PrintingSystem.PageMargins.Clone();
        }

        public IEnumerable<IResizable> GetAllResizableControls()
        {
            var xrc = GetAllControls();
            if (xrc == null)
            {
                return null;
            }

            var xrcs = xrc.Where(xrc => xrc is IResizable);

            if (xrcs == null)
            {
                return null;
            }
            return xrcs.Select(xrc => xrc as IResizable);
        }
    }
}
