using System.ComponentModel;

namespace LORRAVIA.Charting
{
	/// <summary>
	/// View models over SeriesOptions that act as the ISeriesDisplayOptions a ChartSeries uses,
	/// writing every change into the wrapped model and raising a notification under the property's
	/// name. XYSeriesOptionsViewModel adds crosshair and marker settings and keeps a typed
	/// reference to the same model object the base holds.
	/// </summary>
	public class SeriesOptionsViewModel : ViewModelBase, ISeriesDisplayOptions
    {
        protected SeriesOptions model;

        public SeriesOptionsViewModel(SeriesOptions model)
        {
            this.model = model;
        }

        /// <summary>
        /// Hidden from the grid, but ChartSeries.SeriesName reads and writes it through this
        /// property.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Series name")]
        public string SeriesName { get => model.SeriesName; set { model.SeriesName = value; NotifyPropertyChanged("SeriesName"); } }

        [DisplayName("Color")]
        public System.Drawing.Color Color { get => model.Color; set { model.Color = value; NotifyPropertyChanged("Color"); } }

        [DisplayName("Labels visible")]
        public bool ShowLabels { get => model.ShowLabels; set { model.ShowLabels = value; NotifyPropertyChanged("ShowLabels"); } }

        [DisplayName("Show in legend")]
        public bool ShowInLegend { get => model.ShowInLegend; set { model.ShowInLegend = value; NotifyPropertyChanged("ShowInLegend"); } }
    }

    public class XYSeriesOptionsViewModel : SeriesOptionsViewModel
    {
        [Browsable(false)]
        public XYSeriesOptions xyModel { get; }

        public XYSeriesOptionsViewModel(XYSeriesOptions model) : base(model)
        {
            xyModel = model;
        }

        [DisplayName("Enable crosshair")]
        public bool CrosshairEnabled { get => model.CrosshairEnabled; set { model.CrosshairEnabled = value; NotifyPropertyChanged("CrosshairEnabled"); } }

        [DisplayName("Show markers")]
        public bool ShowMarkers { get => xyModel.ShowMarkers; set { xyModel.ShowMarkers = value; NotifyPropertyChanged("ShowMarkers"); } }

        [DisplayName("Marker type")]
        public MarkerType MarkerType { get => xyModel.MarkerType; set { xyModel.MarkerType = value; NotifyPropertyChanged("MarkerType"); } }

        [DisplayName("Marker size")]
        public double MarkerSize { get => xyModel.MarkerSize; set { xyModel.MarkerSize = value; NotifyPropertyChanged("MarkerSize"); } }
    }
}
