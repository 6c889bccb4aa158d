/*
 * Builds a DevExpress bottom-margin band, 50 units high, that can add one footer divider of a
 * caller-given width with line width 2, named from the Editable enum member's text.
 */
using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    public class LORRAVIABottomMarginBand : BottomMarginBand
    {
        public LORRAVIABottomMarginBand(string name = null)
        {
            this.Name = name;
            HeightF = 50;
        }

        public void AddDivider(float w)
        {
            if (this.Controls == null)
            {
                return;
            }

            BottomMarginDivider divider = new BottomMarginDivider(w, 5.0f, 0, 0) { Name = Editable.FooterLine.ToString(), LineWidth = 2 };
            this.Controls.Add(divider);
        }

        public enum Editable { FooterLine = 0 };
    }
}
