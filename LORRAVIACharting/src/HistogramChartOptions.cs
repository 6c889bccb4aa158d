using System.ComponentModel;

namespace LORRAVIA.Charting
{
	/// <summary>
	/// Adds a bin count, default 20, to the XY chart settings and exposes it through a view model
	/// that writes through to the model like the others.
	/// </summary>
	public class HistogramChartOptions : XYChartOptions
    {
        public int NumBins { get; set; } = 20;
    }

    public class HistogramChartOptionsViewModel : XYChartOptionsViewModel
    {
        private HistogramChartOptions hModel {get;}

        public HistogramChartOptionsViewModel(HistogramChartOptions model) : base(model)
        {
            hModel = model;
           
        }

        [DisplayName("Bins")]
        public int NumBins { get => hModel.NumBins; set { hModel.NumBins = value; NotifyPropertyChanged("NumBins"); } }
    }
}
