/*
 * Starts as an empty report and collects detail bands handed over by report suppliers, appending
 * each returned band to its own band collection; GetAllControls then walks every band and gathers
 * their controls into one list.
 */
using System.Collections.Generic;

using DevExpress.XtraReports.UI;
namespace ReportFlow
{
    public class BlankMergeableReport : XtraReport, IReportMerger
    {
        public BlankMergeableReport():base()
        {
            
        }
        public void Merge(IReportSupplier report)
        {
            if(report == null || this.Bands == null)
            {
                return;
            }
            var band = report.PrintDetailReportBand();

            // A supplier that yields no band is skipped quietly, so callers can merge any number
            // of suppliers without checking each result.
            if(band == null)
            {
                return;
            }

            this.Bands.Add(band);
        }

        public List<XRControl> GetAllControls()
        {
            if(this.Bands == null)
            {
                return null;
            }
            List<XRControl> controls = new List<XRControl>();
            foreach(var b in this.Bands)
            {
                XtraReportUtility.GetAllControls(b as Band, controls);
            }
            return controls;
        }
    }
}
