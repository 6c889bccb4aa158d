/*
 * Extends the XY series options view model with a bar width setting, labelled "Bar Width" and
 * starting at 1.
 */
using LORRAVIA.Charting;
using System.ComponentModel;

namespace DeepSoilProject
{
    public class BarSeriesOptionsViewModel:XYSeriesOptionsViewModel
    {
        [DisplayName("Bar Width")]
        public double barWidth { get; set; } = 1;

        public BarSeriesOptionsViewModel(XYSeriesOptions model) : base(model)
        {
        }
    }
}
