using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil.ViewModels;
using DeepSoilProject.ViewModels;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;


namespace DeepSoilProject
{
    public partial class DeepSoilChartViewModel : ObservableObject, IHaveChartViewModels
    {
        public DeepSoilChartViewModel()
        {
            // The default constructor uses an empty data provider.
            dataProvider = new ProvideDeepSoilData();
            chartOptions = new XYChartOptionsViewModel(new XYChartOptions { ShowLegend = true, SideMargins = 0 });
            chartViewModel = new ChartViewModel(chartOptions);
        }

        public DeepSoilChartViewModel(IProvideDeepSoilData dataProvider)
        {
            this.dataProvider = dataProvider;

            chartOptions = new XYChartOptionsViewModel(new XYChartOptions { ShowLegend = true, SideMargins = 0 });
            chartViewModel = new ChartViewModel(chartOptions);
        }

        public virtual void Unsubscribe()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        // clean up all plot data - further improves performance
        public virtual void Cleanup()
        {
            foreach (var vm in getChartViewModels())
            {
                foreach (var series in vm.seriesDataSource)
                    if (series is ChartSeries) (series as ChartSeries).dataSource = null;

                vm.seriesDataSource.Clear();
                vm.Options.clearSeriesOptions();

                // retain axis options, but clear min and max. Fluff the axis min and max out so they get instantly replaced by values from the new chart
                if (vm is IMultiPaneChart mc)
                {
                    // Setting Min to double.MaxValue and Max to double.MinValue makes the next
                    // UpdateAxisMinMax replace both bounds outright instead of merging them with
                    // the old chart's range.
                    foreach (var axis in mc.yAxisSource)
                    {
                        axis.Min = double.MaxValue;
                        axis.Max = double.MinValue;
                    }

                    foreach (var axis in mc.xAxisSource)
                    {
                        axis.Min = double.MaxValue;
                        axis.Max = double.MinValue;
                    }

                }
            }

            // The motion-to-series map is rebuilt by the next load, so colour updates never reach
            // series that were removed.
            _seriesMap.Clear();
            _previouslySelectedIds.Clear();
        }

        protected IProvideDeepSoilData dataProvider { get; }

        protected HashSet<Guid> _previouslySelectedIds = new();

        protected Dictionary<Guid, List<IChartSeries>> _seriesMap = new();

        // when the _deepsoilproject's resuls, we need to recompute the data in the charts
        // it would be great if we could do this on a background thread, however the problem is
        // the data depends on what's in the profile and motion which can be changed by the user
        // sometime we might have to copy the info, but I don't think it's a big deal. 
        // also time series to response spectrum is really fast
        public void OnProcessedDataUpdate(IProvideDeepSoilData a)
        {
            RecomputeData();
        }

        /// <summary>
        /// (to be implemented by derived classes) Updates the data in the chart from the project results
        /// </summary>
        public virtual void RecomputeData()
        {
        }

        /// <summary>
        /// Does nothing for a motion with no mapped series. The colour is applied once per chart
        /// view model, so with several charts each series is set repeatedly to the same colour.
        /// </summary>
        public void UpdateSeriesColorByMotion(MotionVM motion)
        {
            if (_seriesMap.ContainsKey(motion.ID))
            {
                var series = _seriesMap[motion.ID];
                foreach (var vm in getChartViewModels())
                {
                    foreach (var se in series)
                        if (se.displayOptions is XYSeriesOptionsViewModel options)
                            options.Color = motion.Color;
                }
            }
        }

        /// <summary>
        /// (to be implemented by derived classes) Returns a list of chart viewmodels associated with this viewmodel
        /// </summary>
        public virtual IList<LORRAVIA.Charting.ChartViewModel> getChartViewModels() => [chartViewModel];

        public virtual LORRAVIA.Charting.ChartViewModel chartViewModel { get; set; }

        public virtual LORRAVIA.Charting.IChartOptions chartOptions { get; }

        public virtual bool isMultipane => false;

        [RelayCommand]
        void ExportChartToExcel()
        {
            WeakReferenceMessenger.Default.Send(new ExportChartToExcelMessage(this));
        }

        [RelayCommand]
        public void ZoomAllCharts()
        {
            foreach (var vm in getChartViewModels())
                vm.ZoomAll?.Invoke();
        }

        /// <summary>
        /// These placeholders are substituted by the chart's crosshair label. They are {A} for the
        /// argument, {V} for the value and {S} for the series.
        /// </summary>
        public static string ARG_STR = "{A}";
        public static string VAL_STR = "{V}";
        public static string SERIES_STR = "{S}";
        public static string GetCrosshairLabelPattern(string xTitle, string yTitle)
        {
            return $"{xTitle}:  {ARG_STR}" +
                   $"\n{yTitle}:  {VAL_STR}";
        }

        /// <summary>
        /// defaults to focused pane only because that's the existing behaviour
        /// </summary>
        public static DeepSoilProject.ViewModels.ChartTooltipMode LastChartTooltipMode { get; private set; }
            = DeepSoilProject.ViewModels.ChartTooltipMode.FocusedPane;

        /// <summary>
        /// shows the "no data" footer if there's no data (annotation, but only works in some cases)
        /// </summary>
        public virtual void AddFooterNoteIfNoData()
        {
            // Starts true so that a chart with no series also shows the footer. It turns false as
            // soon as any series has at least one point.
            bool areAnySeriesEmpty = true;
            if (chartViewModel.seriesDataSource.Count != 0)
            {
                foreach (var ser in this.chartViewModel.seriesDataSource)
                {
                    if (ser.dataSource?.Count > 0)
                    {
                        areAnySeriesEmpty = false;
                        break;
                    }
                }
            }
            if (areAnySeriesEmpty)
            {
                this.chartOptions.ChartFooterVisible = true;
                this.chartOptions.ChartFooter = $"No plot data";
            }
        }

        // respond to the chart properties mode changed message sent from the message bar when the Properties Mode is switched
        // on any amount of charts, single pane or multi-pane
        public static void ChartPropertiesModeChangedMessageResponse(ChartViewModel chartViewModel, ChartPropertiesModeChangedMessage m)
        {
            // Only multipane options carry the apply mode, and any other chart options are left
            // unchanged.
            if (chartViewModel.Options is MultipaneChartOptionsViewModel vm)
            {
                if (m.Value == ViewModels.ChartPropertiesApplyMode.AllPanes) vm.ApplyToFocusedPaneOnly = false;
                else if (m.Value == ViewModels.ChartPropertiesApplyMode.FocusedPane) vm.ApplyToFocusedPaneOnly = true;
            }
        }

        /// <summary>
        /// Replays the last tooltip mode as if the message had just arrived, so a newly created
        /// chart matches the others.
        /// </summary>
        public static void SyncChartTooltipMode(ChartViewModel chartViewModel)
        {
            // it's a derived property into the chart but make sure it's the most recent setting
            ChartTooltipModeChangedMessageResponse(chartViewModel, new ChartTooltipModeChangedMessage(LastChartTooltipMode));
        }

        public static void ApplyCrosshairToAllSeries(ChartViewModel chartViewModel)
        {
            foreach (var series in chartViewModel.seriesDataSource)
            {
                if (series.displayOptions is XYSeriesOptionsViewModel xy)
                    xy.CrosshairEnabled = true;
            }
        }

        /// <summary>
        /// Re-applies series crosshair toggles so newly loaded / added series match ShowCrosshair.
        /// </summary>
        public static void RefreshCrosshairSeriesIfEnabled(ChartViewModel chartViewModel)
        {
            if (chartViewModel.Options is ChartOptionsViewModel copt && copt.ShowCrosshair)
                ApplyCrosshairToAllSeries(chartViewModel);
        }

        /// <summary>
        /// Also records the mode as LastChartTooltipMode so later charts can copy it through
        /// SyncChartTooltipMode. The crosshair is shown for every mode except None.
        /// </summary>
        public static void ChartTooltipModeChangedMessageResponse(ChartViewModel chartViewModel, ChartTooltipModeChangedMessage m)
        {
            DeepSoilChartViewModel.LastChartTooltipMode = m.Value;
            bool showCrosshair = m.Value != ChartTooltipMode.None;
            if (chartViewModel.Options is ChartOptionsViewModel vm)
            {
                vm.ShowCrosshair = showCrosshair;
                switch (m.Value)
                {
                    case ViewModels.ChartTooltipMode.None:
                        vm.ShowOnlyInFocusedPane = false; break;
                    case ViewModels.ChartTooltipMode.FocusedPane:
                        vm.ShowOnlyInFocusedPane = true; break;
                    case ViewModels.ChartTooltipMode.AllPanes:
                        vm.ShowOnlyInFocusedPane = false; break;
                }
            }

            // explicitly set the crosshairs on all series
            foreach (var series in chartViewModel.seriesDataSource)
                if (series.displayOptions is XYSeriesOptionsViewModel xy)
                    xy.CrosshairEnabled = showCrosshair;
        }

        /// <summary>
        /// Widens the axis to cover min..max and never shrinks it, so calling once per series gives
        /// the union of all series ranges. A min of double.MaxValue or a max of double.MinValue
        /// means nothing was accumulated, and the axis is left alone.
        /// </summary>
        public static void UpdateAxisMinMax(IAxis axis, double min, double max, double sideMarginFraction = .0)
        {
            if (min == double.MaxValue || max == double.MinValue)
                return;

            if (sideMarginFraction > 0)
            {
                var range = max - min;
                // A single value or a flat series gives a zero range, so the margin is based on
                // the largest magnitude instead. For example, min = max = 5 with a 0.1 fraction
                // gives 4.5 to 5.5. If both are zero, a range of 1 is used, giving -0.1 to 0.1.
                if (range <= 0) range = Math.Max(Math.Abs(max), Math.Abs(min));
                if (range <= 0) range = 1.0;
                var sideMargin = range * sideMarginFraction;
                min -= sideMargin;
                max += sideMargin;
            }

            // An unset axis bound (null) is treated as the opposite extreme, so the new value
            // always wins.
            axis.Min = Math.Min(min, axis.Min ?? double.MaxValue);
            axis.Max = Math.Max(max, axis.Max ?? double.MinValue);
        }

        /// <summary>
        /// Folds the data's value range into minVal/maxVal. Null, empty or all-zero data leaves the
        /// range unchanged, so an all-zero series never pulls the axis to include 0.
        /// </summary>
        public static (double min, double max) UpdateMinMaxRange(IList<ChartDoubleData> data, double minVal, double maxVal)
        {
            if (data == null || data.Count == 0 || data.All(x => x.Value == 0))
                return (minVal, maxVal);

            minVal = Math.Min(minVal, data.Min(x => x.Value));
            maxVal = Math.Max(maxVal, data.Max(x => x.Value));
            return (minVal, maxVal);
        }

        public static (double min, double max) UpdateMinMaxRange(double[] values, double minVal, double maxVal)
        {
            if (values == null || values.Length == 0 || values.All(x => x == 0))
                return (minVal, maxVal);

            minVal = Math.Min(minVal, values.Min());
            maxVal = Math.Max(maxVal, values.Max());
            return (minVal, maxVal);
        }

        /// <summary>
        /// Pairs each row's Time with the selected value. Both arrays have the same length as the
        /// input, and the input must not be null.
        /// </summary>
        public static (double[] xValues, double[] yValues) CreateXyFromSeismic(
            IList<ISeismicData> seismicData,
            Func<ISeismicData, double> valueSelector)
        {
            var count = seismicData.Count;
            var xValues = new double[count];
            var yValues = new double[count];
            for (var i = 0; i < count; i++)
            {
                var row = seismicData[i];
                xValues[i] = row.Time;
                yValues[i] = valueSelector(row);
            }

            return (xValues, yValues);
        }

        /// <summary>
        /// Null or empty input gives two empty arrays, never null.
        /// </summary>
        public static (double[] arguments, double[] values) ToXyArrays(IList<ChartDoubleData> data)
        {
            if (data == null || data.Count == 0)
                return (Array.Empty<double>(), Array.Empty<double>());

            var count = data.Count;
            var arguments = new double[count];
            var values = new double[count];
            for (var i = 0; i < count; i++)
            {
                arguments[i] = data[i].Argument;
                values[i] = data[i].Value;
            }

            return (arguments, values);
        }

        public static (double[] arguments, double[] values) ToXyArrays(IList<(double x, double y)> data)
        {
            if (data == null || data.Count == 0)
                return (Array.Empty<double>(), Array.Empty<double>());

            var count = data.Count;
            var arguments = new double[count];
            var values = new double[count];
            for (var i = 0; i < count; i++)
            {
                arguments[i] = data[i].x;
                values[i] = data[i].y;
            }

            return (arguments, values);
        }

        /// <summary>
        /// Same rule as UpdateMinMaxRange but over Argument: all-zero arguments are ignored.
        /// </summary>
        public static (double min, double max) UpdateMinMaxArgumentRange(IList<ChartDoubleData> data, double minVal, double maxVal)
        {
            if (data == null || data.Count == 0 || data.All(x => x.Argument == 0))
                return (minVal, maxVal);

            if (data.Count > 0)
            {
                minVal = Math.Min(minVal, data.Min(x => x.Argument));
                maxVal = Math.Max(maxVal, data.Max(x => x.Argument));
            }
            return (minVal, maxVal);
        }

        public static (double min, double max) UpdateMinMaxArgumentRange(double[] arguments, double minVal, double maxVal)
        {
            if (arguments == null || arguments.Length == 0 || arguments.All(x => x == 0))
                return (minVal, maxVal);

            minVal = Math.Min(minVal, arguments.Min());
            maxVal = Math.Max(maxVal, arguments.Max());
            return (minVal, maxVal);
        }

        /// <summary>
        /// Changes the color of the given series ignoring the color of grid line series extra data
        /// </summary>
        public static void ChangeSeriesColor(IChartSeries series, System.Drawing.Color color)
        {
            // ignore grid line extra data for the color change
            if (series.displayOptions is XYSeriesOptionsViewModel options)
                options.Color = color;
        }

        /// <summary>
        /// Swaps the color over of the series and the extra data if it's a color. 
        /// </summary>
        public static void SwapAllSeriesColor(IList<ChartViewModel> chartViewModels)
        {
            foreach (var vm in chartViewModels)
            {
                // The foreach casts every series to ChartSeries, so a series of any other type
                // throws InvalidCastException.
                foreach (ChartSeries series in vm.seriesDataSource)
                {
                    if (series.displayOptions is XYSeriesOptionsViewModel options)
                    {
                        // A (double, Color) tuple swaps its colour with the series colour and
                        // keeps the double. The continue stops the plain-Color branch from running
                        // on the tuple case.
                        if (series.extraData is ITuple t && t.Length == 2)
                        {
                            if (t[0] is double y && t[1] is System.Drawing.Color c)
                            {
                                (options.Color, c) = (c, options.Color);
                                series.extraData = (y, c);
                                continue; // tricksy
                            }
                        }
                        if (series.extraData is System.Drawing.Color cl)
                        {
                            (options.Color, series.extraData) = (cl, options.Color);
                        }

                    }
                }
            }
        }

        [RelayCommand]
        void ShowChartPropertiesDialog()
        {
            // The dialog only opens if some recipient answers the launcher request.
            if (WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response is { } launcher)
                launcher.ShowDialog(new global::DeepSoil.ViewModels.ChartPropertiesDialogUCVM(chartViewModel), true, false);
        }

        /// <summary>
        /// Collects the chart images and sends them to be placed on the clipboard
        /// If stack_vertically is true, it stacks the charts vertically, otherwise it stacks them attempting to fit into a square
        /// </summary>
        public static void CopyChartImagesToClipboardStatic(IEnumerable<ChartViewModel> charts, bool stack_vertically = true)
        {
            // Charts that have no image callback, or that return null, are skipped. The clipboard
            // message is only sent when at least one image exists.
            var imagestreams = new List<System.IO.MemoryStream>();
            foreach (var chartvm in charts)
            {
                var stream = chartvm?.ChartToImageMemoryStream?.Invoke();

                // add to list if not null
                if (stream != null) imagestreams.Add(stream);
            }

            if (imagestreams.Count > 0)
                WeakReferenceMessenger.Default.Send(new ImageStreamsToClipboardMessage(imagestreams, stack_vertically));
        }

        // copy the charts to the clipboard
        public void CopyChartImages()
        {
            CopyChartImagesToClipboardStatic(this.getChartViewModels());
        }

        void CopyDataToClipboard()
        {
            WeakReferenceMessenger.Default.Send(new CopyChartDataToClipboardMessage(this.chartViewModel));
        }


    }
}
