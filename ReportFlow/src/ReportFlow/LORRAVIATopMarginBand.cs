using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    public class LORRAVIATopMarginBand : TopMarginBand
    {
        public LORRAVIATopMarginBand(string name = null):base()
        {
            // A null name is allowed. The band then has no name.
            this.Name = name;
            this.HeightF = 50;
        }

        /// <summary>
        /// LORRAVIA scoring [-157]
        /// adds a decoration line within the top margin band. 
        /// usually this only requires calling before the band is printed.
        /// </summary>
        public void AddDivider(float w)
        {
            if(this.Controls == null)
            {
                return;
            }
            // The divider is placed at the bottom of the 50 high band, with w being its width. Its
            // name comes from Editable so that it can be found again by name.
            TopMarginDivider divider = new TopMarginDivider(w, 5, 0, this.HeightF - 5);
            divider.Name = Editable.HeaderLine.ToString();
            divider.LineWidth = 2f;
            this.Controls.Add(divider);
        }

        public enum Editable
        {
            HeaderLine
        }
    }
}
