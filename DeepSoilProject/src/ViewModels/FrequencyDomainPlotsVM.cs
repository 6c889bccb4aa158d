/*
 * Builds a two-pane chart for a set of ground motions: Fourier amplitude against frequency on top,
 * and 5% damped spectral acceleration against period below. The constructor sets up the axes and
 * panes, then builds the series once and registers for messenger traffic. After that, motion
 * property changes and messages call ScheduleRebuild, which waits briefly and then runs
 * BuildAllSeries on a worker thread under a lock. BuildAllSeries works incrementally. It caches
 * each motion's series in _seriesMap by motion ID and only computes and adds what is not already
 * shown. SuppressBuild and RunWithSuppressedBuild can pause rebuilds during batch edits.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;

namespace DeepSoilProject.ViewModels
{
    public partial class FrequencyDomainPlotsVM : DeepSoilChartViewModel
    {
        /// <summary>
        /// Axis Limits
        /// </summary>
        private const double MIN_XAXIS = 0.01, MAX_XAXIS = 100;

        /// <summary>
        /// Each of these flags starts false and turns true the first time its spectral option kind
        /// is handled in BuildAllSeries, whether or not the option is selected. Only a series
        /// created while its flag was still false gets ShowInLegend, so the legend lists each
        /// option kind once rather than once per motion.
        /// </summary>
        private bool isHadSmoothedLegend;
        private bool isHadDuhamelLegend;
        private bool isHadDuhamelCorrLegend;
        private bool isHadNewmarkLegend;
        private bool isHadNewmarkCorrLegend;

        /// <summary>
        /// Motions this view can plot. Only those that are MotionVM instances with isSelected set
        /// are drawn, ordered by SelectionIndex.
        /// </summary>
        public IList<IMotion> motions { get; set; } = new BatchObservableCollection<IMotion>();

        /// <summary>
        /// A dictionary mapping each motion to its corresponding spectral plot option settings.
        /// </summary>
        private Dictionary<IMotion, List<SpectralPlotOptionItem>> spectralPlotOptions { get; set; } =
            new Dictionary<IMotion, List<SpectralPlotOptionItem>>();

        /// <summary>
        /// These axes are kept as fields because BuildAllSeries checks whether they are still in
        /// yAxisSource to decide which spectra to compute, and passes them to each new series.
        /// </summary>
        private IAxis yAxisAmplitude { get; }

        private IAxis yAxisAcceleration { get; }

        private IAxis xAxisFrequency { get; }

        /// <summary>
        /// The amplitude pane holds Fourier and smoothed Fourier series. The acceleration pane
        /// holds response spectra and the Duhamel and Newmark options.
        /// </summary>
        private IChartPane amplitudePane { get; }

        private IChartPane accelerationPane { get; }

        private IProvideUnits unitProvider { get; }

        /// <summary>
        /// Tells the base chart view model that this chart uses several panes.
        /// </summary>
        public override bool isMultipane => true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motionList">IList of Motions</param>
        /// <param name="chartTitle">Chart title</param>
        /// <param name="isUseLogarithmic">Show plots in logarithmic form</param>
        /// <param name="isUseLegend">Show legend in plot</param>
        public FrequencyDomainPlotsVM(IList<IMotion> motionList, IProvideUnits unitProvider, string chartTitle = "", bool isUseLogarithmic = false, bool isUseLegend = false)
        {
            //Get unit set from the current project
            this.unitProvider = unitProvider;

            // Each motion gets this view's unit provider and a change handler before it is added,
            // so that selection changes can schedule rebuilds.
            foreach (var motion in motionList)
            {
                motion.PropertyChanged += Motion_PropertyChanged;
                motion.unitProvider = unitProvider;
                motions.Add(motion);
            }

            //Generate implementation for chart
            var options = new XYChartOptions();
            options.ShowLegend = isUseLegend;
            options.ChartTitle = chartTitle;

            // The constructor keeps the concrete type so it can reach xAxisSource, panesSource and
            // yAxisSource. The base field receives it only once setup is finished.
            CopyableMultipaneChartVM chartViewModel;

            #region setup options

            //Wrap chart with options
            var optionsViewModel = new MultipaneChartOptionsViewModel(options);
            // The options wrapper is created first because the chart view model is built from it.
            chartViewModel = new CopyableMultipaneChartVM(optionsViewModel);

            //Hardcode MinX, MaxX, and axis title
            optionsViewModel.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Period", unitProvider.TimeString);
            optionsViewModel.MinX = MIN_XAXIS;
            optionsViewModel.MaxX = MAX_XAXIS;
            optionsViewModel.XAxisVM.axisOptions.Logarithmic = true;

            //Show only these axes when in focus pane
            optionsViewModel.ShowOnlyInFocusedPane = true;

            #endregion

            #region Setup axes

            // A second, frequency x-axis covering the same 0.01–100 range. It is reversed and
            // aligned to the far side, and only series that name it as their x-axis, the Fourier
            // ones, use it.
            xAxisFrequency = new AxisViewModel(new AxisModel()
            {
                Min = MIN_XAXIS,
                Max = MAX_XAXIS,
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("Frequency", unitProvider.frequency),
                    Logarithmic = true,
                    Interlaced = false,
                    GridLinesVisible = false,
                    Reverse = true,
                    Alignment = AxisAlignment.Far,
                    TitleFont = new FontOptions
                    {
                        FontSize = 12.0
                    }
                }
            });
            // Axes and panes must be in the chart's sources before any series is created that
            // points at them.
            chartViewModel.xAxisSource.Add(xAxisFrequency);

            amplitudePane = new PaneViewModel
            {
                Title = "Fourier Amplitude",
                ShowYAxis = true,
            };
            // Only the lower pane shows its x-axis, so the period axis appears once at the bottom
            // of the stack.
            accelerationPane = new PaneViewModel
            {
                Title = "5% Damped Spectral Acceleration",
                ShowYAxis = true,
                ShowXAxis = true
            };
            chartViewModel.panesSource.Add(amplitudePane);
            chartViewModel.panesSource.Add(accelerationPane);

            // Only the amplitude axis follows the isUseLogarithmic flag. The acceleration axis
            // leaves Logarithmic at its default.
            yAxisAmplitude = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("Fourier Amplitude", unitProvider.AmplitudeString),
                    Logarithmic = isUseLogarithmic,
                    Interlaced = true,
                    GridLinesVisible = true,
                    TitleFont = new FontOptions
                    {
                        FontSize = 12.0
                    }
                }
            });
            yAxisAcceleration = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("5% Damped Spectral Acceleration", unitProvider.acceleration),
                    Interlaced = true,
                    GridLinesVisible = true,
                    TitleFont = new FontOptions
                    {
                        FontSize = 12.0
                    }
                }
            });
            // BuildAllSeries computes each spectrum only while its y-axis is in yAxisSource, so
            // removing an axis from this list turns off the matching calculation.
            chartViewModel.yAxisSource.Add(yAxisAmplitude);
            chartViewModel.yAxisSource.Add(yAxisAcceleration);
            // The options view model is given the axis options of every x and y axis now in the
            // chart, after all of them have been added.
            optionsViewModel.UpdateAxisOptionsList(chartViewModel.xAxisSource.Select(x => x.axisOptions).ToList(), chartViewModel.yAxisSource.Select(x => x.axisOptions).ToList());
            #endregion
            // This must come before BuildAllSeries, which reads this.chartViewModel throughout.
            this.chartViewModel = chartViewModel;


            // The first build runs on the calling thread with no cancellation token, so the
            // constructor returns only after the chosen motions' series exist.
            BuildAllSeries();

            if (chartViewModel is CopyableMultipaneChartVM copiable)
            {
                // Hooks the chart's export button to this view model's Excel export command.
                copiable.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
            // Messages are registered last, so no message-driven rebuild can start before the
            // initial series are in place.
            RegisterMessages();
        }

        /// <summary>
        /// Incrementally update and re-build all series shown in the chart window
        /// </summary>
        public void BuildAllSeries(System.Threading.CancellationToken? token = null, bool? overrideCalculateFAS = null, bool? overrideCalculateRS = null)
        {
            // While builds are suppressed, a call only clears the loading flag. The scheduled
            // rebuild that RunWithSuppressedBuild issues afterwards does the real work.
            if (suppressBuild)
            {
                ChartLoading = false;
                return;
            }

            #region Update Y-axis min/max
            // The ranges start inverted so that the first real value replaces both ends. Motions
            // with no data leave them untouched.
            double yMinAmplitude = double.MaxValue, yMaxAmplitude = double.MinValue;
            double yMinAcceleration = double.MaxValue, yMaxAcceleration = double.MinValue;

            // Include selected legend entries
            var selectedMotions = motions.OfType<MotionVM>().Where(m => m.isSelected).OrderBy(m => m.SelectionIndex).ToList();
            // Motions that were selected last time but are not selected now have their series
            // taken out of the chart and the cache.
            var selectedIds = selectedMotions.Select(m => m.ID).ToHashSet();

            // Determine which motions were deselected - remove their series
            var deselectedIds = _previouslySelectedIds.Except(selectedIds).ToList();
            // Notifications are paused while removing in bulk, so the chart refreshes once rather
            // than once per series.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> fseriesCollection)
            {
                fseriesCollection.SuppressNotifications();
                try
                {
                    foreach (var id in deselectedIds)
                    {
                        if (_seriesMap.TryGetValue(id, out var toRemove))
                        {
                            foreach (var s in toRemove)
                                fseriesCollection.Remove(s);
                            _seriesMap.Remove(id);
                        }
                    }
                }
                finally
                {
                    // The finally block resumes notifications even if a removal throws, so the
                    // collection is never left silent.
                    fseriesCollection.ResumeNotifications();
                }
            }
            else
            {
                // This is the same removal for a series source that cannot batch, one notification
                // per removal.
                foreach (var id in deselectedIds)
                {
                    if (_seriesMap.TryGetValue(id, out var toRemove))
                    {
                        foreach (var s in toRemove)
                            chartViewModel.seriesDataSource.Remove(s);
                        _seriesMap.Remove(id);
                    }
                }
            }

            // Both spectra are computed by default. For a multipane chart, each depends on whether
            // its y-axis is still in the chart.
            bool calcFAS = true, calcSpectral = true;
            if (chartViewModel is IMultiPaneChart multipaneChartViewModel)
            {
                calcFAS = multipaneChartViewModel.yAxisSource.Contains(yAxisAmplitude);
                calcSpectral = multipaneChartViewModel.yAxisSource.Contains(yAxisAcceleration);
            }


            // Caller overrides win over the axis check in both directions.
            if (overrideCalculateFAS.HasValue)
            {
                calcFAS = overrideCalculateFAS.Value;
            }
            if (overrideCalculateRS.HasValue)
            {
                calcSpectral = overrideCalculateRS.Value;
            }
            #endregion

            // Generate series data source for every selected motionVM
            var result = new List<IChartSeries>();
            foreach (var motion in selectedMotions)
            {
                // On cancellation, series that are already built are kept and added. Only when
                // nothing was built does the method clear the spinner and exit without touching
                // the chart or _previouslySelectedIds.
                if (token?.IsCancellationRequested == true)
                {
                    if (result.Any())
                    {
                        break; // Partial results available, stop generating the rest of the series
                    }
                    // No results available, return
                    ChartLoading = false;
                    return;
                }
                // Holds the series this call creates for this motion. They are added to the cache
                // and to the batch that gets added to the chart.
                var motionSeries = new List<IChartSeries>();
                //Update chart series options
                XYSeriesOptions seriesOptions = new XYSeriesOptions();
                // A fresh options object is made for every selected motion on every build, even
                // when its series come from the cache, and is registered with the chart options
                // below.
                XYSeriesOptionsViewModel optionsVM = new XYSeriesOptionsViewModel(seriesOptions);
                optionsVM.SeriesName = motion.Name;
                optionsVM.CrosshairEnabled = true;

                #region Create or fetch chart series

                // Fourier and response spectrum series are created only the first time a motion ID
                // is seen. Cached motions skip the expensive calculation entirely.
                if (!_seriesMap.ContainsKey(motion.ID))
                {
                    // The parallelism argument is at least 8 and otherwise the processor count. On
                    // a 4-core machine it passes 8, and on a 16-core machine it passes 16.
                    MotionHelpers.CalculateFASAndRS(motion, DSHelper.defaultDamping, calcSpectral, calcFAS, Math.Max(8, Environment.ProcessorCount));
                    // The token is checked again after the calculation, because a long calculation
                    // makes a cancellation during it likely.
                    if (token?.IsCancellationRequested == true)
                    {
                        if (result.Any())
                        {
                            break; // Partial results available, stop generating the rest of the series
                        }
                        // No results available, return
                        ChartLoading = false;
                        return;
                    }

                    // FAS
                    var (xValues, yValues) = ToXyArrays(motion.fourierAmplitudeFrequencyData);
                    // The motion's line style is passed into CreateSeries, which stores it in
                    // extraData. That keeps these series from ever matching the spectral-option
                    // lookups below.
                    var fasLineStyle = motion.LineStyle;
                    var series = CreateSeries(SeriesType.Line, motion.Name, "Frequency", "Fourier Amplitude", xValues, yValues, amplitudePane, yAxisAmplitude, optionsVM, xAxisFrequency, fasLineStyle);
                    // Motion series stay out of the legend. Motions are identified by the
                    // selection list and the crosshair label instead.
                    series.displayOptions.ShowInLegend = false;
                    ChangeSeriesColor(series, motion.Color);
                    motionSeries.Add(series);

                    // RS
                    var (xValues2, yValues2) = ToXyArrays(motion.spectralAccelerationPeriodData);
                    var rsLineStyle = motion.LineStyle;
                    series = CreateSeries(SeriesType.Line, motion.Name, "Period", "Frequency Domain", xValues2, yValues2, accelerationPane, yAxisAcceleration, optionsVM, null, rsLineStyle);
                    series.displayOptions.ShowInLegend = false;
                    ChangeSeriesColor(series, motion.Color);
                    motionSeries.Add(series);
                }

                #endregion

                // Series options are registered for every selected motion, whether its series were
                // just created or taken from the cache.
                chartViewModel.Options.addSeriesOptions(optionsVM);

                // Update min/max
                if (motion.fourierAmplitudeFrequencyData.Any())
                {
                    yMinAmplitude = Math.Min(yMinAmplitude, motion.fourierAmplitudeFrequencyData.Min(x => x.Item2));
                    yMaxAmplitude = Math.Max(yMaxAmplitude, motion.fourierAmplitudeFrequencyData.Max(x => x.Item2));
                }
                if (motion.spectralAccelerationPeriodData.Any())
                {
                    yMinAcceleration = Math.Min(yMinAcceleration, motion.spectralAccelerationPeriodData.Min(x => x.Item2));
                    yMaxAcceleration = Math.Max(yMaxAcceleration, motion.spectralAccelerationPeriodData.Max(x => x.Item2));
                }

                // Collects cached option series that are still shown in the chart, so they are
                // added back to this motion's cache entry after the loop.
                List<IChartSeries> modifiedSeries = new();
                #region spectral plot options
                // Option lists are set per motion by SpectralPlotOptionChangedMessage. A motion
                // with no entry gets only its two base series.
                if (spectralPlotOptions.ContainsKey(motion))
                {
                    foreach (var option in spectralPlotOptions[motion])
                    {
                        //Reset IChartSeries
                        var xAxisName = string.Empty;
                        var yAxisName = string.Empty;
                        IList<(double, double)> valuesList = new List<(double, double)>();
                        var color = System.Drawing.Color.Red;

                        bool showInLegend = false;


                        //Fill IChartSeries with details from the option object
                        switch (option.Option)
                        {
                            case SpectralPlotOptions.SmoothedFAS:
                                // Every option is computed lazily. The result is stored on the
                                // motion and reused while it is non-empty, so toggling an option
                                // off and on does not compute it again.
                                if (!motion.smoothedFASData.Any())
                                {
                                    motion.smoothedFASData = FourierSpectrumHelpers.SmoothFourierSpectrum(motion);
                                }
                                showInLegend = !isHadSmoothedLegend;
                                if (!isHadSmoothedLegend) isHadSmoothedLegend = true;
                                valuesList = motion.smoothedFASData;
                                xAxisName = "Frequency";
                                yAxisName = "Smoothed Fourier Amplitude";
                                color = System.Drawing.Color.Red;
                                break;
                            case SpectralPlotOptions.Duhamel:
                                if (!motion.duhamelData.Any())
                                {
                                    // Duhamel and Newmark both take the raw acceleration array,
                                    // point count, time step and default damping. The last
                                    // argument picks the version with time-step correction.
                                    motion.duhamelData = DSHelper.RsDuhamel(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DSHelper.defaultDamping, false);
                                }
                                showInLegend = !isHadDuhamelLegend;
                                if (!isHadDuhamelLegend) isHadDuhamelLegend = true;
                                valuesList = motion.duhamelData;
                                xAxisName = "Period";
                                yAxisName = "Duhamel Integral";
                                color = System.Drawing.Color.Yellow;
                                break;
                            case SpectralPlotOptions.DuhamelCorr:
                                if (!motion.duhamelCorrectedData.Any())
                                {
                                    motion.duhamelCorrectedData = DSHelper.RsDuhamel(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DSHelper.defaultDamping, true);
                                }
                                showInLegend = !isHadDuhamelCorrLegend;
                                if (!isHadDuhamelCorrLegend) isHadDuhamelCorrLegend = true;
                                valuesList = motion.duhamelCorrectedData;
                                xAxisName = "Period";
                                yAxisName = "Duhamel Integral (with timestep correction)";
                                color = System.Drawing.Color.Yellow;
                                break;
                            case SpectralPlotOptions.Newmark:
                                if (!motion.newmarkData.Any())
                                {
                                    motion.newmarkData = DSHelper.RsNewmark(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DSHelper.defaultDamping, false);
                                }
                                showInLegend = !isHadNewmarkLegend;
                                if (!isHadNewmarkLegend) isHadNewmarkLegend = true;
                                valuesList = motion.newmarkData;
                                xAxisName = "Period";
                                yAxisName = "Newmark Beta Method";
                                color = System.Drawing.Color.Green;
                                break;
                            case SpectralPlotOptions.NewmarkCorr:
                                if (!motion.newmarkCorrectedData.Any())
                                {
                                    motion.newmarkCorrectedData = DSHelper.RsNewmark(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DSHelper.defaultDamping, true);
                                }
                                showInLegend = !isHadNewmarkCorrLegend;
                                if (!isHadNewmarkCorrLegend) isHadNewmarkCorrLegend = true;
                                valuesList = motion.newmarkCorrectedData;
                                xAxisName = "Period";
                                yAxisName = "Newmark Beta Method (with timestep correction)";
                                color = System.Drawing.Color.Green;
                                break;
                        }

                        // A selected option is either reused from the cache when it is still in
                        // the chart, or rebuilt. An unselected option is removed from the chart.
                        if (option.IsSelected)
                        {
                            if (_seriesMap.ContainsKey(motion.ID))
                            {
                                // Cached option series are matched by both their name, which is
                                // the y-axis label, and the option stored in extraData.
                                var existing = _seriesMap[motion.ID].FirstOrDefault(x => x.SeriesName == yAxisName && x.extraData is SpectralPlotOptions optionType && optionType == option.Option);
                                if (existing != null)
                                {
                                    // already present in chart; nothing to change
                                    if (chartViewModel.seriesDataSource.Contains(existing))
                                    {
                                        // The series is already shown, so it is kept and skipped.
                                        // Its data is not added to the y-range in this case.
                                        modifiedSeries.Add(existing);
                                        // This goes to the next option without creating a
                                        // duplicate series.
                                        continue;
                                    }
                                    // remove from cache if no longer present in chart
                                    _seriesMap[motion.ID].Remove(existing);
                                }
                            }

                            // Setup chart series options
                            XYSeriesOptions spectralSeriesOptions = new XYSeriesOptions();
                            // The series is named after the option's label, not the motion, and
                            // shows in the legend only for the first of its kind.
                            XYSeriesOptionsViewModel optionsVM2 = new XYSeriesOptionsViewModel(spectralSeriesOptions)
                            {
                                SeriesName = yAxisName,
                                ShowInLegend = showInLegend
                            };


                            var (xValues, yValues) = ToXyArrays(valuesList);

                            // The smoothed Fourier spectrum shares the amplitude pane and the
                            // frequency axis. Every other option is a response spectrum and goes
                            // in the acceleration pane against period.
                            if (option.Option == SpectralPlotOptions.SmoothedFAS)
                            {
                                var series = CreateSeries(SeriesType.Line, motion.Name, xAxisName, yAxisName, xValues, yValues, amplitudePane, yAxisAmplitude, optionsVM2, xAxisFrequency);

                                ChangeSeriesColor(series, color);
                                // The option value overwrites extraData, which is what the cache
                                // lookups above and below match on.
                                series.extraData = option.Option;
                                motionSeries.Add(series);
                                // The new series' values widen the amplitude range, so the axis
                                // fits the smoothed curve as well.
                                var updated = UpdateMinMaxRange(yValues, yMinAmplitude, yMaxAmplitude);
                                yMinAmplitude = updated.min;
                                yMaxAmplitude = updated.max;
                            }
                            else
                            {
                                var series = CreateSeries(SeriesType.Line, motion.Name, xAxisName, yAxisName, xValues, yValues, accelerationPane, yAxisAcceleration, optionsVM2);
                                ChangeSeriesColor(series, color);
                                series.extraData = option.Option;
                                motionSeries.Add(series);
                                var updated = UpdateMinMaxRange(yValues, yMinAcceleration, yMaxAcceleration);
                                yMinAcceleration = updated.min;
                                yMaxAcceleration = updated.max;
                            }
                        }
                        else
                        {
                            // This finds this motion's cached series for the option, matched by
                            // its name and the option stored in extraData.
                            var existing = _seriesMap.TryGetValue(motion.ID, out var cachedSeries) ? cachedSeries.FirstOrDefault(x => x.SeriesName == yAxisName && x.extraData is SpectralPlotOptions optionType && optionType == option.Option) : null;
                            if (existing != null)
                            {
                                chartViewModel.seriesDataSource.Remove(existing);
                            }
                        }
                    }
                }
                #endregion
                // Newly created series join the motion's cache entry and the batch added to the
                // chart at the end.
                if (motionSeries.Any())
                {
                    if (_seriesMap.ContainsKey(motion.ID))
                    {
                        _seriesMap[motion.ID].AddRange(motionSeries);
                    }
                    else
                    {
                        _seriesMap[motion.ID] = motionSeries.ToList();
                    }
                    result.AddRange(motionSeries);
                }

                // Reused option series are appended to the cache entry only when the motion
                // already has one.
                if (_seriesMap.ContainsKey(motion.ID))
                {
                    _seriesMap[motion.ID].AddRange(modifiedSeries);
                }
            }

            // Adjust Y-axis minmax
            UpdateAxisMinMax(xAxisFrequency, MIN_XAXIS, MAX_XAXIS);
            UpdateAxisMinMax(yAxisAmplitude, yMinAmplitude, yMaxAmplitude);
            UpdateAxisMinMax(yAxisAcceleration, yMinAcceleration, yMaxAcceleration);

            // Recording the selection here is what lets the next call find which motions were
            // deselected.
            _previouslySelectedIds = selectedIds;
            ChartLoading = false;

            // New series reach the chart in a single batch, and only when the source supports
            // AddRange.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> collection)
            {
                collection.AddRange(result);
            }
            // Lets the crosshair, if it is on, pick up series added or removed by this build.
            RefreshCrosshairSeriesIfEnabled(chartViewModel);
        }

        private bool suppressBuild = false;

        /// <summary>
        /// Turning suppression on also cancels any pending debounced build and drops its token
        /// source, so a build already waiting stops instead of running later.
        /// </summary>
        public void SuppressBuild(bool val)
        {
            suppressBuild = val;
            if (val)
            {
                _cts?.Cancel();
                _cts = null; // Clear to hide spinner constantly if user is in the middle of calculating
            }
        }

        /// <summary>
        /// Runs a batch of changes without triggering a rebuild for each one. The finally block
        /// always lifts suppression and schedules exactly one rebuild, even if the action throws.
        /// </summary>
        public void RunWithSuppressedBuild(Action action)
        {
            SuppressBuild(true);
            try
            {
                action();
            }
            finally
            {
                SuppressBuild(false);
                ScheduleRebuild();
            }
        }

        /// <summary>
        /// Each call cancels the previous pending build and starts a new one, so only the last of a
        /// burst of changes builds. For example, two clicks 200 ms apart: the first delay is
        /// cancelled, and the build runs 500 ms after the second click.
        /// </summary>
        private void ScheduleRebuild()
        {
            _cts?.Cancel();
            _cts = new System.Threading.CancellationTokenSource();
            var token = _cts.Token;

            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    // The spinner turns on as soon as the rebuild is scheduled, covering the
                    // debounce wait as well as the build.
                    ChartLoading = true;
                    // Debounce fast consecutive changes (like checkbox clicking)
                    await System.Threading.Tasks.Task.Delay(buildSeriesDelay, token);

                    // This catches a cancellation that lands just as the delay ends, before the
                    // lock is taken.
                    token.ThrowIfCancellationRequested();

                    // The lock keeps two builds from changing _seriesMap and the chart at the same
                    // time. The token still lets BuildAllSeries stop early.
                    lock (_buildLock)
                    {
                        BuildAllSeries(token);
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // Build was cancelled because click was made before delay time elapsed
                    ChartLoading = false;
                }
            }, token);
        }
        /// <summary>
        /// Bound by the view to show the loading spinner. It is set on worker threads as well as
        /// the UI thread.
        /// </summary>
        [ObservableProperty]
        private bool chartLoading = false;
        private System.Threading.CancellationTokenSource? _cts;
        /// <summary>
        /// Debounce delay in milliseconds before a scheduled build runs.
        /// </summary>
        private const int buildSeriesDelay = 500;
        private readonly object _buildLock = new object();

        #region Messenger logic
        /// <summary>
        /// Only changes to selection or to a motion's data, reported as "IList", trigger a rebuild.
        /// All other property changes are ignored.
        /// </summary>
        public void Motion_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "isSelected" || e.PropertyName == "IList")
            {
                if (suppressBuild) return;
                ScheduleRebuild();
            }
        }

        /// <summary>
        /// Every handler registered here is removed again by UnregisterMessages. The last line
        /// brings the chart's tooltip mode in line right away instead of waiting for the next
        /// message.
        /// </summary>
        public void RegisterMessages()
        {
            // Deleted motions are taken out of the list. The rebuild then sees them as deselected
            // and removes their series.
            WeakReferenceMessenger.Default.Register<MotionDeleteMessage>(this, (r, m) =>
            {
                foreach (var motion in m.Value)
                {
                    motions.Remove(motion);
                }
                ScheduleRebuild();
            });
            // The whole list is swapped out. Handlers are detached from the old motions first so
            // they stop scheduling rebuilds, and the new motions get a handler and this view's
            // unit provider.
            WeakReferenceMessenger.Default.Register<ChangeMotionListMessage>(this, (r, m) =>
            {
                foreach (var motion in motions)
                {
                    motion.PropertyChanged -= Motion_PropertyChanged;
                }
                this.motions.Clear();
                foreach (var motion in m.Value)
                {
                    motions.Add(motion);
                    motion.PropertyChanged += Motion_PropertyChanged;
                    motion.unitProvider = this.unitProvider;
                }
            });

            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                ChartTooltipModeChangedMessageResponse(chartViewModel, m);
            });

            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                ChartPropertiesModeChangedMessageResponse(chartViewModel, m);
            });

            //Check if spectral data should be included.
            WeakReferenceMessenger.Default.Register<SpectralPlotOptionChangedMessage>(this, (r, m) =>
            {
                // An empty message is ignored, because the target motion comes from the first
                // item.
                if (!m.Value.Any()) return; //For safety?
                var optionsList = new List<SpectralPlotOptionItem>(m.Value);
                // The message replaces the motion's whole option list. Every item is taken to
                // belong to the same motion as the first one.
                spectralPlotOptions[m.Value[0]._motion] = optionsList;
                ScheduleRebuild();
            });

            WeakReferenceMessenger.Default.Register<MotionAddedMessage>(this, (r, m) =>
            {
                // The new motion is wired up before it is added, so its later selection changes
                // schedule rebuilds too.
                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = this.unitProvider;
                motions.Add(m.Value);
                ScheduleRebuild();
            });

            WeakReferenceMessenger.Default.Register<MotionOverWriteMessage>(this, (r, m) =>
            {
                // An overwritten motion is found by file name and replaced by the new object in
                // the list.
                var existing = MotionSaveSyncHelper.FindMotionByFileName(motions, m.Value.FileName);

                if (existing != null)
                {
                    motions.Remove(existing);
                }

                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = this.unitProvider;
                motions.Add(m.Value);

                ScheduleRebuild();
            });
            SyncChartTooltipMode(chartViewModel);
        }

        /// <summary>
        /// Unregisters messages
        /// </summary>
        public void UnregisterMessages()
        {
            // Removes each message registration made in RegisterMessages.
            WeakReferenceMessenger.Default.Unregister<MotionDeleteMessage>(this);
            WeakReferenceMessenger.Default.Unregister<ChangeMotionListMessage>(this);
            WeakReferenceMessenger.Default.Unregister<ChartTooltipModeChangedMessage>(this);
            WeakReferenceMessenger.Default.Unregister<ChartPropertiesModeChangedMessage>(this);
            WeakReferenceMessenger.Default.Unregister<SpectralPlotOptionChangedMessage>(this);
            WeakReferenceMessenger.Default.Unregister<MotionAddedMessage>(this);
            WeakReferenceMessenger.Default.Unregister<MotionOverWriteMessage>(this);
        }
        #endregion

        public override void Unsubscribe()
        {
            // Suppression comes first so that no pending or new event can start building series
            // while the view is torn down.
            SuppressBuild(true); // Stops event listeners from creating series
            foreach (var motion in motions)
            {
                motion.PropertyChanged -= Motion_PropertyChanged;
            }
            Cleanup();
            UnregisterMessages();
        }

        /// <summary>
        /// Builds one series bound to the given pane and secondary axes. A null xAxis leaves the
        /// series on the chart's main x-axis.
        /// </summary>
        public static ChartSeries CreateSeries(
            SeriesType type,
            string seriesName,
            string xName,
            string yName,
            double[] arguments,
            double[] values,
            IChartPane chartPane,
            IAxis yAxis,
            XYSeriesOptionsViewModel seriesOptions,
            IAxis xAxis = null,
            LineStyle lineStyle = null)
        {
            ChartSeries series = new ChartSeries(type, seriesOptions);
            series.Pane = chartPane;
            series.secondaryYAxis = yAxis;
            series.secondaryXAxis = xAxis;
            if (lineStyle != null)
            {
                // A non-null line style is kept in extraData. Callers that assign an option value
                // to extraData afterwards replace it.
                series.extraData = lineStyle;
            }
            // The label takes the form "<motion> <y name>: <value>". It is shown in the crosshair
            // for this series.
            series.CrosshairLabelPattern = string.Format("{0} {1}: {2}", seriesName, yName, VAL_STR);
            series.SetXyData(arguments, values);
            return series;
        }

        /// <summary>
        /// Adds the series to the chart first and then applies the color.
        /// </summary>
        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, System.Drawing.Color color)
        {
            chartViewModel.seriesDataSource.Add(series);
            ChangeSeriesColor(series, color);
        }
    }
}
