/*
 * Property-grid-facing view models over the ChartOptions models. Each property reads from and
 * writes to the wrapped model, then raises a change notification under its own name, so no state
 * is copied and the model always holds the current value. Category and DisplayName group and label
 * entries in a property grid, and Browsable(false) hides entries meant only for code.
 * XYChartOptionsViewModel reaches axis settings through two AxisViewModel wrappers built over the
 * model's axes, and CircularChartOptionsViewModel adds rotation settings. Each constructor reads
 * the model's font and axis objects right away, so the model must be fully built first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LORRAVIA.Charting
{
	public class ChartOptionsViewModel : ViewModelBase, IChartOptions
    {
        /// <summary>
        /// Shared with subclasses; the XY and circular subclasses also keep a typed reference to
        /// this same object to reach their extra fields.
        /// </summary>
        protected ChartOptions model;

        public const string GENERAL_CATEGORY = "General";

        /// <summary>
        /// Starts empty and is separate from model.SeriesOptions, so adding or removing here leaves
        /// the model's list unchanged.
        /// </summary>
        [Category(GENERAL_CATEGORY)]
        [DisplayName("Series")]
        public ObservableCollection<ISeriesDisplayOptions> SeriesOptions { get; } = new ObservableCollection<ISeriesDisplayOptions>();

        public ChartOptionsViewModel(ChartOptions model)
        {
            this.model = model;
            // The wrappers point at the model's existing font objects, so font edits land in
            // model.TitleFont and FooterFont; if the model later gets a new font object, these
            // wrappers keep the old one.
            TitleFontOptions = new FontOptionsViewModel(model.TitleFont);
            FooterFontOptions = new FontOptionsViewModel(model.FooterFont);
        }


        [Category(GENERAL_CATEGORY)]
        [DisplayName("Legend visible")]

        public bool ShowLegend { get => model.ShowLegend; set { model.ShowLegend = value; NotifyPropertyChanged("ShowLegend"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Title")]

        public string ChartTitle { get => model.ChartTitle; set { model.ChartTitle = value; NotifyPropertyChanged("ChartTitle"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Title visible")]

        public bool ChartTitleVisible { get => model.ChartTitleVisible; set { model.ChartTitleVisible = value; NotifyPropertyChanged("ChartTitleVisible"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Title font options")]
        public IFontOptions TitleFontOptions { get; set; }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Title font name")]

        public string TitleFontName { get => TitleFontOptions.FontName; set { TitleFontOptions.FontName = value; NotifyPropertyChanged("TitleFontName"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Footer")]

        public string ChartFooter { get => model.ChartFooter; set { model.ChartFooter = value; NotifyPropertyChanged("ChartFooter"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Footer visible")]

        public bool ChartFooterVisible { get => model.ChartFooterVisible; set { model.ChartFooterVisible = value; NotifyPropertyChanged("ChartFooterVisible"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Footer font options")]
        public IFontOptions FooterFontOptions { get; set; }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Footer font name")]
        public string FooterFontName { get => FooterFontOptions.FontName; set { FooterFontOptions.FontName = value; NotifyPropertyChanged("FooterFontName"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Crosshair visible")]

        public bool ShowCrosshair { get => model.ShowCrosshair; set { model.ShowCrosshair = value; NotifyPropertyChanged("ShowCrosshair"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Crosshair mode")]
        public ChartOptions.eCrosshairLabelMode CrosshairLabelMode { get => model.crosshairLabelMode; set { model.crosshairLabelMode = value; NotifyPropertyChanged("CrosshairLabelMode"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Show only in focused pane")]

        public bool ShowOnlyInFocusedPane { get => model.showOnlyInFocusedPane; set { model.showOnlyInFocusedPane = value; NotifyPropertyChanged("ShowOnlyInFocusedPane"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Highlight points")]

        public bool HighlightPoints { get => model.HighlightPoints; set { model.HighlightPoints = value; NotifyPropertyChanged("HighlightPoints"); } }

        /// <summary>
        /// Duplicates are allowed, and each call raises one collection-change event.
        /// </summary>
        public void addSeriesOptions(ISeriesDisplayOptions options)
        {
            SeriesOptions.Add(options);
        }

        /// <summary>
        /// Removes only the first entry that equals options, and does nothing if there is none.
        /// </summary>
        public void removeSeriesOptions(ISeriesDisplayOptions options)
        {
            SeriesOptions.Remove(options);
        }

        public void clearSeriesOptions()
        {
            SeriesOptions.Clear();
        }
    }

    public class XYChartOptionsViewModel : ChartOptionsViewModel
    {
        /// <summary>
        /// The same object as the base model, typed so the axis models and SideMargins can be
        /// reached.
        /// </summary>
        private XYChartOptions xyModel { get; }

        /// <summary>
        /// Hidden from the grid because its fields are exposed below as flat X properties.
        /// </summary>
        [Browsable(false)]
        public AxisViewModel XAxisVM { get; }

        [Browsable(false)]
        public AxisViewModel YAxisVM { get; }

        public const string XAXIS_CATEGORY = "X Axis";
        public const string YAXIS_CATEGORY = "Y Axis";

        public XYChartOptionsViewModel(XYChartOptions model) : base(model)
        {
            xyModel = model;
            // Wraps the model's existing axis objects, so axis edits land in model.xAxis and
            // model.yAxis.
            XAxisVM = new AxisViewModel(model.xAxis);
            YAxisVM = new AxisViewModel(model.yAxis);
            // This wraps the same TitleFont object that XAxisVM.axisOptions.TitleFont wraps, so
            // the two wrappers share state, but listeners of one hear nothing when the other
            // changes it.
            XFontOptions = new FontOptionsViewModel(model.xAxis.axisOptionsModel.TitleFont);
            YFontOptions = new FontOptionsViewModel(model.yAxis.axisOptionsModel.TitleFont);
        }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X title")]

        public string XTitle { get => XAxisVM.axisOptions.Title; set { XAxisVM.axisOptions.Title = value; NotifyPropertyChanged("XTitle"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X title visible")]

        public bool XTitleVisible { get => XAxisVM.axisOptions.TitleVisible; set { XAxisVM.axisOptions.TitleVisible = value; NotifyPropertyChanged("XTitleVisible"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y title")]

        public string YTitle { get => YAxisVM.axisOptions.Title; set { YAxisVM.axisOptions.Title = value; NotifyPropertyChanged("YTitle"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y title visible")]

        public bool YTitleVisible { get => YAxisVM.axisOptions.TitleVisible; set { YAxisVM.axisOptions.TitleVisible = value; NotifyPropertyChanged("YTitleVisible"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X title font options")]
        public IFontOptions XFontOptions { get; set; }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("X title font name")]
        public string XFontName { get => XFontOptions.FontName; set { XFontOptions.FontName = value; NotifyPropertyChanged("XFontName"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y title font options")]
        public IFontOptions YFontOptions { get; set; }


        [Category(GENERAL_CATEGORY)]
        [DisplayName("Y title font name")]
        public string YFontName { get => YFontOptions.FontName; set { YFontOptions.FontName = value; NotifyPropertyChanged("YFontName"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X axis visible")]

        public bool XAxisVisible { get => XAxisVM.axisOptions.IsVisible; set { XAxisVM.axisOptions.IsVisible = value; NotifyPropertyChanged("XAxisVisible"); } }


        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y axis visible")]

        public bool YAxisVisible { get => YAxisVM.axisOptions.IsVisible; set { YAxisVM.axisOptions.IsVisible = value; NotifyPropertyChanged("YAxisVisible"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("Logarithmic X axis")]
        public bool LogXAxis { get => XAxisVM.axisOptions.Logarithmic; set { XAxisVM.axisOptions.Logarithmic = value; NotifyPropertyChanged("LogXAxis"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("Reverse X axis")]
        public bool ReverseX { get => XAxisVM.axisOptions.Reverse; set { XAxisVM.axisOptions.Reverse = value; NotifyPropertyChanged("ReverseX"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Reverse Y axis")]
        public bool ReverseY { get => YAxisVM.axisOptions.Reverse; set { YAxisVM.axisOptions.Reverse = value; NotifyPropertyChanged("ReverseY"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X interlaced")]
        public bool XInterlaced { get => XAxisVM.axisOptions.Interlaced; set { XAxisVM.axisOptions.Interlaced = value; NotifyPropertyChanged("XInterlaced"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y interlaced")]
        public bool YInterlaced { get => YAxisVM.axisOptions.Interlaced; set { YAxisVM.axisOptions.Interlaced = value; NotifyPropertyChanged("YInterlaced"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Logarithmic Y axis")]
        public bool LogYAxis { get => YAxisVM.axisOptions.Logarithmic; set { YAxisVM.axisOptions.Logarithmic = value; NotifyPropertyChanged("LogYAxis"); } }

        [Category(GENERAL_CATEGORY)]
        [DisplayName("Swap axes")]
        public bool SwapAxes { get => xyModel.SwapAxes; set { xyModel.SwapAxes = value; NotifyPropertyChanged("SwapAxes"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X grid lines")]
        public bool XGridLinesVisible { get => XAxisVM.axisOptions.GridLinesVisible; set { XAxisVM.axisOptions.GridLinesVisible = value; NotifyPropertyChanged("XGridLinesVisible"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("X axis alignment")]
        public AxisAlignment XAxisAlignment { get => XAxisVM.axisOptions.Alignment; set { XAxisVM.axisOptions.Alignment = value; NotifyPropertyChanged("XAxisAlignment"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y axis alignment")]
        public AxisAlignment YAxisAlignment { get => YAxisVM.axisOptions.Alignment; set { YAxisVM.axisOptions.Alignment = value; NotifyPropertyChanged("YAxisAlignment"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Y grid lines")]
        public bool YGridLinesVisible { get => YAxisVM.axisOptions.GridLinesVisible; set { YAxisVM.axisOptions.GridLinesVisible = value; NotifyPropertyChanged("YGridLinesVisible"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("Min X")]
        public double? MinX { get => XAxisVM.Min; set { XAxisVM.Min = value; NotifyPropertyChanged("MinX"); } }

        [Category(XAXIS_CATEGORY)]
        [DisplayName("Max X")]
        public double? MaxX { get => XAxisVM.Max; set { XAxisVM.Max = value; NotifyPropertyChanged("MaxX"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Min Y")]
        public double? MinY { get => YAxisVM.Min; set { YAxisVM.Min = value; NotifyPropertyChanged("MinY"); } }

        [Category(YAXIS_CATEGORY)]
        [DisplayName("Max Y")]
        public double? MaxY { get => YAxisVM.Max; set { YAxisVM.Max = value; NotifyPropertyChanged("MaxY"); } }

        /// <summary>
        /// Hidden from the grid, so only code can set it; any value is stored unchecked.
        /// </summary>
        [Browsable(false)]
        public double SideMargins { get => xyModel.SideMargins; set { xyModel.SideMargins = value; NotifyPropertyChanged("SideMargins"); } }
    }

    public class CircularChartOptionsViewModel : ChartOptionsViewModel
    {
        /// <summary>
        /// The same object as the base model, typed to reach the rotation fields.
        /// </summary>
        private CircularChartOptions circularModel { get; }

        public CircularChartOptionsViewModel(CircularChartOptions model) : base(model)
        {
            circularModel = model;
        }

        [Browsable(false)]
        public CircularChartOptions.eRotationDirection RotationDirection { get => circularModel.RotationDirection; set { circularModel.RotationDirection = value; NotifyPropertyChanged("RotationDirection"); } }

        [Browsable(false)]
        public double StartAngle { get => circularModel.StartAngle; set { circularModel.StartAngle = value; NotifyPropertyChanged("StartAngle"); } }
    }
}
