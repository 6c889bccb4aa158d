using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;

using System;

namespace LORRAVIA.Charting
{
    /// <summary>
    /// Top-level view models a chart view binds to. ChartViewModel holds the options and series
    /// list, ChartMultipaneViewModel adds lists of panes and extra axes, and PaneViewModel,
    /// AxisViewModel and AxisOptionsViewModel describe the parts. The series list is a
    /// BatchObservableCollection, so a caller can cast it and add many series with one Reset
    /// notification. ChartToImageMemoryStream and ZoomAll are null until other code assigns them,
    /// letting export and zoom be triggered without a reference to the view. The axis view models
    /// wrap AxisModel and AxisOptionsModel and write through to them.
    /// </summary>
    public class ChartViewModel : ISupportChartFeatures, IChart
    {
        #region Properties
        public IChartOptions Options { get; set; }
        /// <summary>
        /// Typed as IList, so AddRange is reachable only by casting; the property is getter-only,
        /// so the instance a view binds to is never replaced.
        /// </summary>
        public IList<IChartSeries> seriesDataSource { get; } = new BatchObservableCollection<IChartSeries>();

        /// <summary>
        /// Null until assigned, so callers must check before invoking it or get a
        /// NullReferenceException.
        /// </summary>
        public Func<MemoryStream> ChartToImageMemoryStream { get; set; }
        public Action ZoomAll { get; set; }
        #endregion
        #region ctor
        public ChartViewModel(IChartOptions options)
        {
            // Not null-checked; a null options object is stored as is.
            Options = options;
        }
        #endregion

    }

    public class ChartMultipaneViewModel : ChartViewModel, IMultiPaneChart
    {
        /// <summary>
        /// Plain ObservableCollections, so each add or remove raises its own event, unlike the
        /// series list.
        /// </summary>
        public IList<IChartPane> panesSource { get; } = new ObservableCollection<IChartPane>();
        public IList<IAxis> yAxisSource { get; } = new ObservableCollection<IAxis>();
        public IList<IAxis> xAxisSource { get; } = new ObservableCollection<IAxis>();

        public ChartMultipaneViewModel(IChartOptions options) : base(options)
        {
        }
    }

    public class PaneViewModel : ViewModelBase, IChartPane
    {
        /// <summary>
        /// The pane properties are plain auto-properties that raise no change notifications despite
        /// the base class.
        /// </summary>
        public bool ShowXAxis { get; set; }
        public bool ShowYAxis { get; set; }
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 1, so an untouched pane has weight 1.
        /// </summary>
        public int Weight { get; set; } = 1;
        public bool TitleVisible { get; set; }
    }

	public class AxisViewModel : ViewModelBase, IAxis
    {
        /// <summary>
        /// Write-through target for Min and Max; a new AxisModel cannot be swapped in after
        /// construction.
        /// </summary>
        private AxisModel model { get; }

        public AxisViewModel(AxisModel model)
        {
            this.model = model;
            // Built once over the model's options object; if model.axisOptionsModel is later
            // replaced, this wrapper still edits the old one.
            axisOptions = new AxisOptionsViewModel(model.axisOptionsModel);
        }

        /// <summary>
        /// Null means no bound is stored; the value goes straight into model.Min.
        /// </summary>
        public double? Min { get => model.Min; set { model.Min = value; NotifyPropertyChanged("Min"); } }
        public double? Max { get => model.Max; set { model.Max = value; NotifyPropertyChanged("Max"); } }

        /// <summary>
        /// Replacing this wrapper raises no notification and leaves the model unchanged.
        /// </summary>
        public IAxisOptions axisOptions { get; set; }
    }

    public class AxisOptionsViewModel : ViewModelBase, IAxisOptions
    {
        private AxisOptionsModel model;
        public AxisOptionsViewModel(AxisOptionsModel model)
        {
            this.model = model;
            // Wraps the model's existing title font, which XYChartOptionsViewModel may also wrap
            // separately.
            TitleFont = new FontOptionsViewModel(model.TitleFont);
        }

        public bool GridLinesVisible { get => model.GridLinesVisible; set { model.GridLinesVisible = value; NotifyPropertyChanged("GridLinesVisible"); } }
        public bool GridLinesMinorVisible { get => model.GridLinesMinorVisible; set { model.GridLinesMinorVisible = value; NotifyPropertyChanged("GridLinesMinorVisible"); } }
        public bool TickmarksVisible { get => model.TickmarksVisible; set { model.TickmarksVisible = value; NotifyPropertyChanged("TickmarksVisible"); } }
        public bool TickmarksMinorVisible { get => model.TickmarksMinorVisible; set { model.TickmarksMinorVisible = value; NotifyPropertyChanged("TickmarksMinorVisible"); } }
        public bool Interlaced { get => model.Interlaced; set { model.Interlaced = value; NotifyPropertyChanged("Interlaced"); } }
        public bool Logarithmic { get => model.Logarithmic; set { model.Logarithmic = value; NotifyPropertyChanged("Logarithmic"); } }
        public bool IsVisible { get => model.IsVisible; set { model.IsVisible = value; NotifyPropertyChanged("IsVisible"); } }
        public bool IsLabelVisible { get => model.IsLabelVisible; set { model.IsLabelVisible = value; NotifyPropertyChanged("IsLabelVisible"); } }
        public bool Reverse { get => model.Reverse; set { model.Reverse = value; NotifyPropertyChanged("Reverse"); } }
        public AxisAlignment Alignment { get => model.Alignment; set { model.Alignment = value; NotifyPropertyChanged("Alignment"); } }
        public string Title { get => model.Title; set { model.Title = value; NotifyPropertyChanged("Title"); } }
        public bool TitleVisible { get => model.TitleVisible; set { model.TitleVisible = value; NotifyPropertyChanged("TitleVisible"); } }
        /// <summary>
        /// Replacing this wrapper raises no notification and does not change model.TitleFont.
        /// </summary>
        public IFontOptions TitleFont { get; set; }
    }
}
