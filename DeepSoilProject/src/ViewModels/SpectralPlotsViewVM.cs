/*
 * Builds the data and chart view models for spectral result plots: a one-pane chart of 5% damped
 * spectral acceleration against period, and a two-pane chart of Fourier amplitude and amplitude
 * ratio against frequency. SpectralPlotsViewVM links every motion to every soil layer.
 * BuildAllSeries then walks the selected layers and motions, asks one reused
 * SpectralPlotsDataGenerator for x/y arrays, and adds the resulting coloured line series to the
 * two charts in batches. Drawn series are recorded per layer in maps keyed by this view model, so
 * a rebuild only adds newly selected motions and removes deselected ones. Messenger handlers keep
 * colour, tooltip and property modes in step.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.Charting;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Turns one motion and layer into six x/y arrays for the three spectral plots. The public
    /// array fields are replaced on every Generate call, so a caller that reuses one instance must
    /// read them before generating for the next motion, as BuildAllSeries does.
    /// </summary>
    public class SpectralPlotsDataGenerator
    {
        /// <summary>
        /// When null, Generate takes the synthetic path, which builds its data from the motion
        /// alone instead of from stored results.
        /// </summary>
        private IIndividualProfileResultsProvider? results;
        public double[] accelerationArgs = [];
        public double[] accelerationVals = [];
        public double[] amplitudeArgs = [];
        public double[] amplitudeVals = [];
        public double[] amplitudeRatioArgs = [];
        public double[] amplitudeRatioVals = [];
        public SpectralPlotsDataGenerator(IIndividualProfileResultsProvider? results = null)
        {
            this.results = results; 
        }
        /// <summary>
        /// Fills all six arrays for the given motion and layer. Without a results provider the
        /// layer argument is not used at all.
        /// </summary>
        public void Generate(IMotion motion, ISelectableLayer layer, IProvideUnits unitProvider)
        {
            // Fake data
            if (results == null)
            {
                GenerateFakeData(motion, unitProvider);
                return;
            }
            // Ground truth
            (accelerationArgs, accelerationVals) = DeepSoilProject.Results.ResultsChartXyConverter.GetRSXy(results, motion, layer);
            (amplitudeArgs, amplitudeVals) = DeepSoilProject.Results.ResultsChartXyConverter.GetFASXy(results, motion, layer, 0.1);
            (amplitudeRatioArgs, amplitudeRatioVals) = DeepSoilProject.Results.ResultsChartXyConverter.GetFASRatioXy(results, motion, layer, 0.1);
        }

        /// <summary>
        /// Builds a temporary MotionVM that carries only the base motion's name and colour,
        /// computes its Fourier and response spectra, and converts them to arrays. The ratio fields
        /// are set to the very same array instances as the amplitude fields, so on this path the
        /// ratio pane plots the Fourier amplitude.
        /// </summary>
        private void GenerateFakeData(IMotion baseMotion, IProvideUnits unitProvider)
        {
            // Ugly but works as a fail safe. Glitches may occur
            MotionVM motion_ = new MotionVM(new Motion() { Name = baseMotion.Name, Color = baseMotion.Color }, unitProvider, 30d, 0.01);
            Helpers.MotionHelpers.GenerateFourierAndSpectralData(motion_);
            ValueTuple<double[], double[]> rsXy = DeepSoilChartViewModel.ToXyArrays(motion_.spectralAccelerationPeriodData);
            accelerationArgs = rsXy.Item1;
            accelerationVals = rsXy.Item2;
            ValueTuple<double[], double[]> fasXy = DeepSoilChartViewModel.ToXyArrays(motion_.fourierAmplitudeFrequencyData);
            amplitudeArgs = fasXy.Item1;
            amplitudeVals = fasXy.Item2;
            amplitudeRatioArgs = amplitudeArgs;
            amplitudeRatioVals = amplitudeVals;
        }
        /// <summary>
        /// Returns a new list in which both coordinates are replaced by their base-10 logarithm,
        /// and leaves the input unchanged. A non-positive coordinate has no logarithm and becomes
        /// NaN instead of throwing. For example, (100, 0) becomes (2, NaN) and (0.01, 10) becomes
        /// (-2, 1).
        /// </summary>
        public static IList<ChartDoubleData> LogTransformXY(IList<ChartDoubleData> chartValues)
        {
            var ret = new List<ChartDoubleData>();
            foreach (var d in chartValues)
            {
                var arg = d.Argument > 0 ? Math.Log10(d.Argument) : double.NaN;
                var val = d.Value > 0 ? Math.Log10(d.Value) : double.NaN;
                ret.Add(new ChartDoubleData(arg, val));
            }
            return ret;
        }
    }
    /// <summary>
    /// Wrapper that hands the two-pane amplitude chart to the view and reports itself as multipane.
    /// </summary>
    public class AmplitudeSpectralPlotsChartViewVM : DeepSoilChartViewModel
    {
        /// <summary>
        /// Points the chart's export command at this wrapper's command and keeps the chart, so
        /// getChartViewModels reads it from here afterwards. BuildAllSeries calls this at its end.
        /// </summary>
        public void UpdateChart(CopyableMultipaneChartVM amplitudeChart)
        {
            amplitudeChart.ExportChartToExcelCommand = ExportChartToExcelCommand;
            chartViewModel = amplitudeChart;
        }
        public override bool isMultipane
        {
            get { return true; }
        }
    }
    /// <summary>
    /// Does the same wiring as the amplitude wrapper, for the single-pane acceleration chart, and
    /// does not override isMultipane.
    /// </summary>
    public class AccelerationSpectralPlotChartViewVM : DeepSoilChartViewModel
    {
        public void UpdateChart(CopyableMultipaneChartVM accelerationChart)
        {
            accelerationChart.ExportChartToExcelCommand = ExportChartToExcelCommand;
            chartViewModel = accelerationChart;
        }
    }
    public partial class SpectralPlotsViewVM : DeepSoilChartViewModel, IHasResultsProvider
    {
        /// <summary>
        /// getChartViewModels reads the charts from these wrappers, not from the chart properties,
        /// so it sees a chart only after UpdateChart has run.
        /// </summary>
        public AccelerationSpectralPlotChartViewVM accelerationSpectralPlotChartViewVM { get; set; } = new AccelerationSpectralPlotChartViewVM();
        public AmplitudeSpectralPlotsChartViewVM amplitudeSpectralPlotsChartViewVM { get; set; } = new AmplitudeSpectralPlotsChartViewVM();

        private IAxis yAxisAcceleration { get; }
        private IAxis yAxisAmplitude { get; }
        private IAxis yAxisAmplitudeRatio { get; }

        private IChartPane accelerationPane { get; }
        private IProvideUnits unitProvider { get; }
        /// <summary>
        /// Replaced through UpdateResultsProvider. Each BuildAllSeries passes the current value to
        /// a new generator, so a change takes effect from the next build.
        /// </summary>
        private IIndividualProfileResultsProvider? results { get; set; }
        public void UpdateResultsProvider(IIndividualProfileResultsProvider results)
        {
            this.results = results;
        }

        private IChartPane amplitudePane { get; }
        private IChartPane amplitudeRatioPane { get; }

        /// <summary>
        /// CommunityToolkit generates an observable AnyDataSelected property from this field, which
        /// is why the class is partial.
        /// </summary>
        [ObservableProperty]
        private bool anyDataSelected;
        public IList<ISelectableLayer> soilLayers { get; set; } = new List<ISelectableLayer>();

        public CopyableMultipaneChartVM accelerationChart { get; set; }
        public CopyableMultipaneChartVM amplitudeChart { get; set; }
        /// <summary>
        /// Read when BuildAllSeries picks series colours and written only by the colour mode
        /// handler. Until such a message arrives, it holds the enum's default value.
        /// </summary>
        private eColorMode currentColorMode;
        /// <summary>
        /// Links each motion to each layer, builds both charts with their panes and axes, and draws
        /// the initial series. Only after that does it register for messages, so the first build
        /// uses the default colour mode.
        /// </summary>
        public SpectralPlotsViewVM(IList<IMotion> motionList, IProvideUnits unitProvider, IList<ISelectableLayer> layerList, IIndividualProfileResultsProvider? results = null)
        {
            this.results = results;
            this.unitProvider = unitProvider;
            // Copies the caller's list, so clearing soilLayers later leaves the list passed in
            // untouched. The layer objects and their Motion collections are still shared with the
            // caller.
            soilLayers = new List<ISelectableLayer>(layerList);
            foreach (ISelectableLayer xx in soilLayers)
            {
                foreach (IMotion x in motionList)
                {
                    // Appends every motion to every layer, so 3 layers and 2 motions make 6
                    // additions. Each layer's Motion.Count later sets the blend step in
                    // BuildAllSeries.
                    xx.Motion.Add(x);
                }
            }

            //Acceleration
            var accelerationChartOptions = new XYChartOptions { ShowLegend = false, ChartTitleVisible = false };
            var accelerationChartOptionsVM = new XYChartOptionsViewModel(accelerationChartOptions);
            accelerationChart = new CopyableMultipaneChartVM(accelerationChartOptionsVM);
            accelerationChartOptionsVM.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Period", unitProvider.TimeString, false);
            // Period is shown on a logarithmic x axis. The acceleration y axis built below sets no
            // Logarithmic flag.
            accelerationChartOptionsVM.XAxisVM.axisOptions.Logarithmic = true;

            accelerationPane = new PaneViewModel() { Title = "5% Damped Spectral Acceleration", ShowYAxis = true, ShowXAxis = true };
            yAxisAcceleration = new AxisViewModel(
                       new AxisModel
                       {
                           axisOptionsModel = new AxisOptionsModel
                           {
                               Title = unitProvider.addUnitString("5% Damped Spectral Acceleration", unitProvider.acceleration, false),
                               Interlaced = true,
                               GridLinesVisible = true
                           }
                       }
                   );

            // Registers the pane and y axis that every acceleration series created in
            // BuildAllSeries points to.
            accelerationChart.panesSource.Add(accelerationPane);
            accelerationChart.yAxisSource.Add(yAxisAcceleration);

            //Amplitude
            var amplitudeChartOptionsVM = new MultipaneChartOptionsViewModel(new XYChartOptions { ShowLegend = false, ChartTitleVisible = false });
            amplitudeChart = new CopyableMultipaneChartVM(amplitudeChartOptionsVM);
            amplitudeChartOptionsVM.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Frequency", unitProvider.frequency, false);
            amplitudeChartOptionsVM.XAxisVM.axisOptions.Logarithmic = true;

            // The amplitude pane does not set ShowXAxis, while the ratio pane below does. Both
            // panes use the frequency axis options set above.
            amplitudePane = new PaneViewModel() { Title = "Fourier Amplitude", ShowYAxis = true };
            yAxisAmplitude = new AxisViewModel(
                new AxisModel
                {
                    axisOptionsModel = new AxisOptionsModel
                    {
                        Title = unitProvider.addUnitString("Fourier Amplitude", unitProvider.AmplitudeString, false),
                        Interlaced = true,
                        GridLinesVisible = true,
                        Logarithmic = true
                    }
                }
            );

            amplitudeRatioPane = new PaneViewModel() { Title = "Fourier Amp. Ratio (surface/input)", ShowYAxis = true, ShowXAxis = true };
            // The ratio axis reuses the pane title as its own title and, like the amplitude axis,
            // is logarithmic.
            yAxisAmplitudeRatio = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = amplitudeRatioPane.Title, Interlaced = true, GridLinesVisible = true, Logarithmic = true } });

            // Both panes and both y axes go into the one amplitude chart. Its series list
            // therefore mixes amplitude and ratio series, and each series is told apart by its own
            // Pane and secondary axis.
            amplitudeChart.panesSource.Add(amplitudePane);
            amplitudeChart.panesSource.Add(amplitudeRatioPane);
            amplitudeChart.yAxisSource.Add(yAxisAmplitude);
            amplitudeChart.yAxisSource.Add(yAxisAmplitudeRatio);
            //UpdateAxisOptions
            amplitudeChartOptionsVM.UpdateAxisOptionsList(amplitudeChart.xAxisSource.Select(x => x.axisOptions).ToList(), amplitudeChart.yAxisSource.Select(x => x.axisOptions).ToList());

            // Runs before the registrations below, so no message can reach the instance during the
            // first build.
            BuildAllSeries();
            ResigterMessages();
        }
        /// <summary>
        /// Registers three handlers on the shared WeakReferenceMessenger with this instance as
        /// recipient. Being weak-reference based, the messenger does not keep this view model
        /// alive.
        /// </summary>
        private void ResigterMessages()
        {
            WeakReferenceMessenger.Default.Register<ColorModeChangedMessage>(this, (r, m) =>
            {
                // Swaps colours only when the mode actually changes, so a repeated message for the
                // current mode leaves the series alone. The mode is recorded in either case.
                if (currentColorMode != m.Value)
                {
                    SwapAllSeriesColor(getChartViewModels());
                }
                currentColorMode = m.Value;
            });

            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                // Forwards the tooltip mode change to both charts alike; property mode changes
                // below are handled the same way.
                ChartTooltipModeChangedMessageResponse(accelerationChart, m);
                ChartTooltipModeChangedMessageResponse(amplitudeChart, m);
            });

            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                ChartPropertiesModeChangedMessageResponse(accelerationChart, m);
                ChartPropertiesModeChangedMessageResponse(amplitudeChart, m);
            });
        }

        /// <summary>
        /// Detaches all motions from the old layers, switches to a copy of the new layer list, and
        /// attaches each motion to each new layer. It touches no series, so the charts show the
        /// change only after BuildAllSeries runs again.
        /// </summary>
        public void updateList(IList<IMotion> motionList, IList<ISelectableLayer> layerList)
        {
            foreach (ISelectableLayer x in soilLayers)
            {
                x.Motion.Clear();
            }
            soilLayers.Clear();
            soilLayers = new List<ISelectableLayer>(layerList);
            foreach (ISelectableLayer xx in soilLayers)
            {
                foreach (IMotion x in motionList)
                {
                    // Adds a motion only if the layer does not already hold it.
                    if (!xx.Motion.Contains(x))
                    {
                        xx.Motion.Add(x);
                    }
                }
            }
        }
        /// <summary>
        /// Creates one series bound to the given pane and secondary y axis, with a crosshair label
        /// built from the base class's series and value placeholders. It then loads the two arrays
        /// as the series' x and y data.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, double[] arguments, double[] values, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
        {
            ChartSeries seriesToUpdate = new ChartSeries(type, seriesOptions);
            seriesToUpdate.Pane = chartPane;
            seriesToUpdate.secondaryYAxis = yAxis;
            seriesToUpdate.CrosshairLabelPattern = $"{SERIES_STR}: {VAL_STR}";
            seriesToUpdate.SetXyData(arguments, values);
            return seriesToUpdate;
        }
        /// <summary>
        /// Maps the (arg, val) tuples one to one into a new list of chart points.
        /// </summary>
        public static IList<ChartDoubleData> ConvertToChartData(IList<(double arg, double val)> data)
            => data.Select(t => new ChartDoubleData(t.arg, t.val)).ToList();

        /// <summary>
        /// Brings both charts in line with the current layer and motion selection. For each layer
        /// it removes the series of deselected motions and builds series only for selected motions
        /// that have none stored. New series are collected so each chart gets a single batch add at
        /// the end, and the y-axis ranges come only from series built in this call.
        /// </summary>
        public void BuildAllSeries(CancellationToken? token = null)
        {
            // The response will be false if the message is unhandled
            if (WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response)
            {
                return;
            }
            // The ranges start inverted, so the first real values passed through UpdateMinMaxRange
            // can replace them.
            double maxAccel = double.MinValue, minAccel = double.MaxValue;
            double maxAmp = double.MinValue, minAmp = double.MaxValue;
            double maxAmpRat = double.MinValue, minAmpRat = double.MaxValue;
            List<IChartSeries> accelerationSeries = new();
            List<IChartSeries> amplitudeSeries = new();

            // One generator serves every motion. Its arrays are read right after each Generate
            // call, before the next call overwrites them.
            SpectralPlotsDataGenerator spg = new SpectralPlotsDataGenerator(results);
            foreach (SelectableLayerVM layer in soilLayers)
            {
                // Cancellation is checked only before each layer. Changes already made to earlier
                // layers' maps and to the charts stay in place.
                if (token?.IsCancellationRequested == true)
                {
                    if (accelerationSeries.Any() || amplitudeSeries.Any())
                        break; // Add the series that were built if not cancelled
                    return; // Nothing built. Return once cancelled.
                }
                // The maps are keyed by this view model, so a layer shared with other views keeps
                // a separate series record for each view.
                if (!layer.motionSeriesMap.ContainsKey(this))
                    layer.motionSeriesMap.Add(this, new Dictionary<Guid, List<ChartSeries>>());

                if (!layer.previouslySelectedMotionIds.ContainsKey(this))
                    layer.previouslySelectedMotionIds.Add(this, new HashSet<Guid>());
                if (layer.IsSelected)
                {
                    //handle blend weight
                    double blend = 1.0;
                    // Takes the selected motions in selection order. That order sets each motion's
                    // blend step and therefore its colour.
                    var motionsInView = layer.Motion.OfType<MotionVM>().Where(m => m.isSelected).OrderBy(m => m.SelectionIndex).ToList();
                    // Build set of motions that are currently in the view
                    var motionIdsInView = motionsInView.Select(m => m.ID).ToHashSet();
                    // Remove series for motions that are no longer in the view
                    if (layer.previouslySelectedMotionIds.ContainsKey(this))
                    {
                        // ToList takes a snapshot of the set difference before the map is changed
                        // inside the loop. Each stored list holds the acceleration, amplitude and
                        // ratio series of one motion, so every series is removed from both charts.
                        foreach (var motionId in layer.previouslySelectedMotionIds[this].Except(motionIdsInView).ToList())
                        {
                            if (layer.motionSeriesMap[this].TryGetValue(motionId, out var srList))
                            {
                                foreach (var series in srList)
                                {
                                    accelerationChart.seriesDataSource.Remove(series);
                                    amplitudeChart.seriesDataSource.Remove(series);
                                }
                                layer.motionSeriesMap[this].Remove(motionId);
                            }
                        }
                    }
                    foreach (var motion in motionsInView)
                    {
                        // Series already exist
                        if (layer.motionSeriesMap[this].ContainsKey(motion.ID))
                        {
                            // A motion whose series are already drawn still uses up a blend step,
                            // so the motions after it keep their colours. With four motions on the
                            // layer, blend is 1.0, 0.75, 0.5 and 0.25 for the first to fourth in
                            // selection order.
                            blend -= 1.0 / layer.Motion.Count;
                            continue; // Skip adding
                        }
                        // Delete all series of a motion
                        ClearMotionSeriesFromCharts(layer, motion);
                        List<ChartSeries> newAssSeries = new();
                        List<ChartSeries> newFasSeries = new();
                        // Refills the generator's arrays for this motion and layer; the three
                        // series below read them.
                        spg.Generate(motion, layer, unitProvider);

                        // The scaled weight decides how much of the layer colour is mixed with the
                        // motion colour.
                        double layerBlendValue = Helpers.ColorExtensions.ScaleSeriesLayerBlendWeight(blend);
                        Color blendColor = Helpers.ColorExtensions.Blend(layer.Layer.Color, motion.Color, layerBlendValue);

                        // In blend mode the series shows the mixed colour and extraData keeps the
                        // plain motion colour; in any other mode the two swap places. This way
                        // both colours travel with each series, together with the scaled weight.
                        Color seriesColor = currentColorMode == eColorMode.BlendColor ? blendColor : motion.Color;
                        Color blendExportColor = currentColorMode == eColorMode.BlendColor ? motion.Color : blendColor;
                        var exportData = (layerBlendValue, blendExportColor);

                        XYSeriesOptionsViewModel accelerationSeriesOptions = new(new XYSeriesOptions()) { SeriesName = $"5% Damped Spectral Acceleration of {motion.Name} using {layer.Layer.NameWithIndex}" };
                        XYSeriesOptionsViewModel amplitudeSeriesOptions = new(new XYSeriesOptions()) { SeriesName = $"Fourier Amplitude of {motion.Name} using {layer.Layer.NameWithIndex}" };
                        XYSeriesOptionsViewModel amplitudeRatioSeriesOptions = new(new XYSeriesOptions()) { SeriesName = $"Fourier Amplitude ratio of {motion.Name} using {layer.Layer.NameWithIndex}" };

                        // Add spectral acceleration period series
                        var accelerationChartSeries = createSeries(SeriesType.Line,
                                                          spg.accelerationArgs,
                                                          spg.accelerationVals,
                                                          this.accelerationPane,
                                                          yAxisAcceleration,
                                                          accelerationSeriesOptions);
                        ChangeSeriesColor(accelerationChartSeries, seriesColor);
                        accelerationChartSeries.extraData = exportData;
                        newAssSeries.Add(accelerationChartSeries);

                        // Add Fourier amplitude series
                        var amplitudeChartSeries = createSeries(SeriesType.Line,
                                                          spg.amplitudeArgs,
                                                          spg.amplitudeVals,
                                                          this.amplitudePane,
                                                          yAxisAmplitude,
                                                          amplitudeSeriesOptions);
                        ChangeSeriesColor(amplitudeChartSeries, seriesColor);
                        amplitudeChartSeries.extraData = exportData;
                        newFasSeries.Add(amplitudeChartSeries);

                        var amplitudeRatioSeries = createSeries(SeriesType.Line,
                                                          spg.amplitudeRatioArgs,
                                                          spg.amplitudeRatioVals,
                                                          this.amplitudeRatioPane,
                                                          yAxisAmplitudeRatio,
                                                          amplitudeRatioSeriesOptions);
                        ChangeSeriesColor(amplitudeRatioSeries, seriesColor);
                        amplitudeRatioSeries.extraData = exportData;

                        newFasSeries.Add(amplitudeRatioSeries);
                        // Store all series built into list for addition
                        accelerationSeries.AddRange(newAssSeries);
                        amplitudeSeries.AddRange(newFasSeries);

                        // The stored list starts as newAssSeries and gains the two frequency
                        // series, so one map entry covers all three series of the motion.
                        // accelerationSeries already copied its elements, so this AddRange does
                        // not reach it.
                        layer.motionSeriesMap[this][motion.ID] = newAssSeries;
                        layer.motionSeriesMap[this][motion.ID].AddRange(newFasSeries);

                        (minAccel, maxAccel) = UpdateMinMaxRange(spg.accelerationVals, minAccel, maxAccel);
                        (minAmp, maxAmp) = UpdateMinMaxRange(spg.amplitudeVals, minAmp, maxAmp);
                        (minAmpRat, maxAmpRat) = UpdateMinMaxRange(spg.amplitudeRatioVals, minAmpRat, maxAmpRat);

                        blend -= 1.0 / layer.Motion.Count;
                    }
                    // Update previously selected motion IDs for this pane
                    layer.previouslySelectedMotionIds[this] = motionIdsInView;
                }
                else
                {
                    // Remove all series for the layer if its no longer in the view
                    foreach (var kvp in layer.motionSeriesMap[this])
                    {
                        foreach (var series in kvp.Value)
                        {
                            accelerationChart.seriesDataSource.Remove(series);
                            amplitudeChart.seriesDataSource.Remove(series);
                        }
                    }
                    // With both records cleared, every selected motion counts as new when the
                    // layer is selected again, and its series are rebuilt.
                    layer.motionSeriesMap[this].Clear();
                    layer.previouslySelectedMotionIds[this].Clear();
                }
            }
            // New series are added in one batch, and only when the chart's source is a
            // BatchObservableCollection and the list is not empty.
            if (accelerationChart.seriesDataSource is BatchObservableCollection<IChartSeries> accelSeriesData && accelerationSeries.Any())
            {
                accelSeriesData.AddRange(accelerationSeries);
            }
            if (amplitudeChart.seriesDataSource is BatchObservableCollection<IChartSeries> ampSeriesData && amplitudeSeries.Any())
            {
                ampSeriesData.AddRange(amplitudeSeries);
            }

            // Update axis min and max
            UpdateAxisMinMax(this.yAxisAcceleration, minAccel, maxAccel, 0d);
            UpdateAxisMinMax(this.yAxisAmplitude, minAmp, maxAmp, 0d);
            UpdateAxisMinMax(this.yAxisAmplitudeRatio, minAmpRat, maxAmpRat, 0d);

            // Rewires both wrappers on each completed build, so getChartViewModels returns these
            // charts from then on.
            accelerationSpectralPlotChartViewVM.UpdateChart(accelerationChart);
            amplitudeSpectralPlotsChartViewVM.UpdateChart(amplitudeChart);
        }
        /// <summary>
        /// Removes a motion's series from both charts in two passes. The first uses the references
        /// stored in the map; the second matches by series name, which catches series for this
        /// motion and layer that the map no longer holds.
        /// </summary>
        private void ClearMotionSeriesFromCharts(SelectableLayerVM layer, MotionVM motion)
        {
            if (layer.motionSeriesMap[this].TryGetValue(motion.ID, out var srList))
            {
                foreach (var series in srList)
                {
                    accelerationChart.seriesDataSource.Remove(series);
                    amplitudeChart.seriesDataSource.Remove(series);
                }
                layer.motionSeriesMap[this].Remove(motion.ID);
            }
            // For a motion named Quake on a layer whose NameWithIndex is L, the marker is "Quake
            // using L". That matches names such as "Fourier Amplitude of Quake using L".
            var nameMarker = $"{motion.Name} using {layer.Layer.NameWithIndex}";
            RemoveSeriesByNameMarker(accelerationChart, nameMarker);
            RemoveSeriesByNameMarker(amplitudeChart, nameMarker);
        }

        private static void RemoveSeriesByNameMarker(ChartViewModel chart, string marker)
        {
            // Name matching works only on a BatchObservableCollection source; for any other source
            // nothing is removed here.
            if (chart.seriesDataSource is not BatchObservableCollection<IChartSeries> observable)
                return;
            // Matches " of " plus the marker at the end of the name using ordinal comparison, and
            // skips series that have no name. The matches are copied to a list first, so removing
            // them doesn't change the sequence being enumerated.
            foreach (var series in observable.Where(s => s.SeriesName?.EndsWith(" of " + marker, StringComparison.Ordinal) == true).ToList())
                observable.Remove(series);
        }
        /// <summary>
        /// Returns the charts held by the two wrappers, which UpdateChart sets at the end of
        /// BuildAllSeries. The colour mode handler swaps series colours on this list.
        /// </summary>
        public override IList<ChartViewModel> getChartViewModels()
        {
            return new List<ChartViewModel>() { accelerationSpectralPlotChartViewVM.chartViewModel, amplitudeSpectralPlotsChartViewVM.chartViewModel };
        }
    }
}
