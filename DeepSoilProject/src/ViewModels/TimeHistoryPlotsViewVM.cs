/*
 * Builds and maintains a four-pane time-history chart (acceleration, relative velocity, relative
 * displacement and Arias intensity) for every selected motion on every selected soil layer. The
 * constructor attaches the motions to each layer, creates the panes and y axes in matching order,
 * builds the series, and then registers for colour, tooltip and chart-properties messages.
 * BuildAllSeries works incrementally: per-layer dictionaries keyed by this view model remember
 * which motions already have series. Repeated calls therefore only add series for newly selected
 * motions and remove series for deselected motions or layers. Series data comes from the results
 * provider when one is set, and from each motion's seismic data otherwise.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using System.Linq;
using DeepSoilProject.Helpers;
using LORRAVIA.Charting;
using Color = System.Drawing.Color;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Results;

namespace DeepSoilProject.ViewModels {
    public partial class TimeHistoryPlotsViewVM : DeepSoilChartViewModel, IHasResultsProvider {
        /// <summary>
        /// Compared against incoming ColorModeChangedMessage values, so series colours are swapped
        /// only when the mode actually changes. It also decides which colour a newly built series
        /// starts with.
        /// </summary>
        public eColorMode currentColorMode { get; set; }

        /// <summary>
        /// The constructor and updateList replace this with a copy of the caller's list, so adding
        /// or removing layers here does not touch the caller's list.
        /// </summary>
        public IList<ISelectableLayer> soilLayers { get; set; } = new List<ISelectableLayer>();
        private IAxis yAxisAcceleration { get; }
        private IAxis yAxisRelativeDisplacement { get; }
        private IAxis yAxisRelativeVelocity { get; }
        private IAxis yAxisAriasIntensity { get; }
        private IChartPane relativeDisplacementPane { get; }
        private IChartPane realativeVelocityPane { get; }
        private IChartPane accelerationPane { get; }
        private IChartPane ariasIntensityPane { get; }
        private IProvideUnits unitProvider { get; }
        /// <summary>
        /// When null, BuildAllSeries charts each motion's own seismic data instead of converted
        /// results.
        /// </summary>
        private IIndividualProfileResultsProvider results { get; set; }
        /// <summary>
        /// Only swaps the provider. Series already built stay in the chart with their old data,
        /// because BuildAllSeries only builds series for motions missing from its per-layer map.
        /// </summary>
        public void UpdateResultsProvider(IIndividualProfileResultsProvider results) {
            this.results = results;
        }
        /// <summary>
        /// The results provider is optional. Passing null makes the chart read motion seismic data
        /// directly.
        /// </summary>
        public TimeHistoryPlotsViewVM(IList<IMotion> motionList, IProvideUnits unitProvider, IList<ISelectableLayer> layerList, IIndividualProfileResultsProvider results = null) {
            this.results = results;
            this.unitProvider = unitProvider;
            soilLayers = new List<ISelectableLayer>(layerList);
            // Every motion is added to every layer without a duplicate check, unlike updateList.
            foreach (var layer in soilLayers) {
                foreach (var motion in motionList) {
                    layer.Motion.Add(motion);
                }
            }

            XYChartOptions chartOptions = new XYChartOptions() {
                ShowLegend = false,
                ChartTitle = "Motions",
                ChartTitleVisible = false
            };
            MultipaneChartOptionsViewModel chartOptionsViewModel = new MultipaneChartOptionsViewModel(chartOptions);
            var multipaneChartViewModel = new CopyableMultipaneChartVM(chartOptionsViewModel);
            chartOptionsViewModel.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Time", unitProvider.TimeString);
            chartOptionsViewModel.ShowOnlyInFocusedPane = true;
            accelerationPane = new PaneViewModel() { Title = unitProvider.addUnitString("Acceleration", unitProvider.acceleration), ShowYAxis = true };
            realativeVelocityPane = new PaneViewModel() { Title = unitProvider.addUnitString("Velocity", unitProvider.VelocityString), ShowYAxis = true };
            relativeDisplacementPane = new PaneViewModel() { Title = unitProvider.addUnitString("Displacement", unitProvider.length), ShowYAxis = true };
            // This is the last pane added and the only one with ShowXAxis set, so the time axis
            // appears once, under the Arias intensity pane.
            ariasIntensityPane = new PaneViewModel() { Title = unitProvider.addUnitString("Arias Intensity", unitProvider.VelocityString), ShowYAxis = true, ShowXAxis = true };
            // Panes are added in the same order as the y axes below, so each pane lines up with
            // its axis by position.
            multipaneChartViewModel.panesSource.Add(accelerationPane);
            multipaneChartViewModel.panesSource.Add(realativeVelocityPane);
            multipaneChartViewModel.panesSource.Add(relativeDisplacementPane);
            multipaneChartViewModel.panesSource.Add(ariasIntensityPane);

            // The y axis titles start as the pane titles. BuildAllSeries later overwrites them
            // with the "Relative" wording for velocity and displacement.
            yAxisAcceleration = new AxisViewModel(new AxisModel() { 
                axisOptionsModel = new AxisOptionsModel() { 
                    Title = accelerationPane.Title, 
                    Interlaced = true, 
                    GridLinesVisible = true, 
                    TitleFont = new FontOptions() { FontSize = 12 } 
                } 
            });
            yAxisRelativeVelocity = new AxisViewModel(new AxisModel() { 
                axisOptionsModel = new AxisOptionsModel() { 
                    Title = realativeVelocityPane.Title, 
                    Interlaced = true, 
                    GridLinesVisible = true, 
                    TitleFont = new FontOptions() { FontSize = 12 } 
                } 
            });
            yAxisRelativeDisplacement = new AxisViewModel(new AxisModel() { 
                axisOptionsModel = new AxisOptionsModel() { 
                    Title = relativeDisplacementPane.Title, 
                    Interlaced = true, 
                    GridLinesVisible = true, 
                    TitleFont = new FontOptions() { FontSize = 12 } 
                } 
            });
            yAxisAriasIntensity = new AxisViewModel(new AxisModel() { 
                axisOptionsModel = new AxisOptionsModel() { 
                    Title = ariasIntensityPane.Title, 
                    Interlaced = true, 
                    GridLinesVisible = true, 
                    TitleFont = new FontOptions() { FontSize = 12 } 
                } 
            });
            multipaneChartViewModel.yAxisSource.Add(yAxisAcceleration);
            multipaneChartViewModel.yAxisSource.Add(yAxisRelativeVelocity);
            multipaneChartViewModel.yAxisSource.Add(yAxisRelativeDisplacement);
            multipaneChartViewModel.yAxisSource.Add(yAxisAriasIntensity);

            // Hands the options view model the axis option objects themselves, after all axes
            // exist, so the options panel edits the live axes.
            chartOptionsViewModel.UpdateAxisOptionsList(multipaneChartViewModel.xAxisSource.Select(x => x.axisOptions).ToList(), multipaneChartViewModel.yAxisSource.Select(x => x.axisOptions).ToList());
            
            // chartViewModel must be set before BuildAllSeries, which adds and removes series
            // through it.
            chartViewModel = multipaneChartViewModel;
            if (chartViewModel is CopyableMultipaneChartVM vm) {
                // Lets the copyable chart's own export action run the base view model's Excel
                // export.
                vm.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }

            BuildAllSeries();
            // Registered after the first build. A colour-mode message therefore always finds the
            // series already created.
            ResigterMessages();
        }
        private void ResigterMessages() {
            // Swaps colours only when the mode differs from the stored one, then records the new
            // mode. Repeated messages with the same mode do nothing.
            WeakReferenceMessenger.Default.Register<ColorModeChangedMessage>(this, (r, m) => {
                if (currentColorMode != m.Value) {
                    SwapAllSeriesColor(getChartViewModels());
                }
                currentColorMode = m.Value;
            });
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) => {
                ChartTooltipModeChangedMessageResponse(chartViewModel, m);
            });
            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) => {
                ChartPropertiesModeChangedMessageResponse(chartViewModel, m);
            });
        }
        /// <summary>
        /// Does not rebuild series itself. Each old layer's motion list is emptied before the
        /// layers are replaced.
        /// </summary>
        public void updateList(IList<IMotion> motionList, IList<ISelectableLayer> layerList) {
            foreach (var layer in soilLayers) {
                layer.Motion.Clear();
            }
            soilLayers.Clear();

            soilLayers = new List<ISelectableLayer>(layerList);
            foreach (var layer in soilLayers) {
                foreach (var motion in motionList) {
                    // The Contains check stops a motion from being added twice when motionList
                    // holds duplicates or a layer already carries that motion.
                    if (!layer.Motion.Contains(motion)) {
                        layer.Motion.Add(motion);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the motions of the layer with new motions that keep only each motion's name and colour.
        /// </summary>
        public static ISelectableLayer GenerateLinearResponse(ISelectableLayer layer, IProvideUnits unitProvider) {
            IList<IMotion> cachMotion = new List<IMotion>();
            foreach (var motion in layer.Motion) {
                MotionVM clonedMotion = new MotionVM(new Motion() { Name = motion.Name, Color = motion.Color }, unitProvider, 30, 0.01);
                cachMotion.Add(clonedMotion);
            }
            layer.Motion.Clear();
            layer.Motion = new List<IMotion>(cachMotion); 
            return layer;
        }
        /// <summary>
        /// The crosshair label combines the series placeholder with yName and the value
        /// placeholder, so each pane's tooltip names its own quantity and layer.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, string seriesName, string xName, string yName, double[] arguments, double[] values, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions) {
            var series = new ChartSeries(type, seriesOptions) {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}"
            };
            series.SetXyData(arguments, values);
            return series;
        }
        public void BuildAllSeries(CancellationToken? token = null) {
            // Another component can veto rebuilding by answering the suppress request with true.
            // Nothing is then changed, including axis ranges and titles.
            if (WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response == true) {
                return;
            }

            string xTitle = unitProvider.addUnitString("Time", unitProvider.TimeString);

            // Sentinel starts so that the first real value replaces each bound. If no new series
            // are built, these sentinels are what gets passed to UpdateAxisMinMax.
            double accelerationMin = double.MaxValue;
            double accelerationMax = double.MinValue;
            double relativeDisplacementMin = double.MaxValue;
            double relativeDisplacementMax = double.MinValue;
            double relativeVelocityMin = double.MaxValue;
            double relativeVelocityMax = double.MinValue;
            double ariasIntensityMin = double.MaxValue;
            double ariasIntensityMax = double.MinValue;

            List<IChartSeries> updatedSeries = new List<IChartSeries>();
            
            foreach (SelectableLayerVM layer in soilLayers) {
                // On cancellation before anything was built, the method returns and leaves axes
                // alone. Once some series exist, it stops the loop but still adds them and updates
                // the axes.
                if (token?.IsCancellationRequested == true) {
                    if (updatedSeries.Any()) {
                        break;
                    } else {
                        return;
                    }
                }
                // Maps are keyed by this view model, so one layer can be shown by several charts,
                // each tracking its own series and selection.
                if (!layer.motionSeriesMap.ContainsKey(this)) {
                    layer.motionSeriesMap.Add(this, new Dictionary<Guid, List<ChartSeries>>());
                }
                if (!layer.previouslySelectedMotionIds.ContainsKey(this)) {
                    layer.previouslySelectedMotionIds.Add(this, new HashSet<Guid>());
                }
                if (layer.IsSelected) {
                    double blendWeight = 1.0;
                    // Ordering by SelectionIndex fixes which motion gets which blend weight,
                    // independent of list order.
                    List<MotionVM> selectedMotions = layer.Motion.OfType<MotionVM>()
                        .Where(m => m.isSelected)
                        .OrderBy(m => m.SelectionIndex)
                        .ToList();
                    
                    HashSet<Guid> currentlySelectedMotionIds = selectedMotions.Select(m => m.ID).ToHashSet();

                    if (layer.previouslySelectedMotionIds.Any()) {
                        // Series whose motion was selected on the last build but not now are
                        // removed from the chart and forgotten, so reselecting that motion builds
                        // them again.
                        foreach (var removedId in layer.previouslySelectedMotionIds[this].Except(currentlySelectedMotionIds).ToList()) {
                            if (layer.motionSeriesMap[this].TryGetValue(removedId, out var seriesList)) {
                                foreach (var series in seriesList) {
                                    chartViewModel.seriesDataSource.Remove(series);
                                }
                                layer.motionSeriesMap[this].Remove(removedId);
                            }
                        }
                    }

                    foreach (MotionVM motion in selectedMotions) {
                        // Motions that already have series here are skipped. Their data, colours
                        // and values stay as they were and are not counted in the axis ranges
                        // below.
                        if (!layer.motionSeriesMap[this].ContainsKey(motion.ID)) {
                            List<ChartSeries> motionSeriesList = new List<ChartSeries>();

                            // Example: with 4 motions on the layer, the selected motions receive
                            // weights 1.0, 0.75, 0.5 and 0.25 in selection order, before this
                            // scaling.
                            double seriesLayerBlendWeight = blendWeight.ScaleSeriesLayerBlendWeight();

                            Color blendColor = layer.Layer.Color.Blend(motion.Color, seriesLayerBlendWeight);
                            // In BlendColor mode the series shows the layer/motion blend and keeps
                            // the plain motion colour as the alternate; in other modes the two are
                            // reversed.
                            Color dominantColor = currentColorMode == eColorMode.BlendColor ? blendColor : motion.Color;
                            Color nonDominantColor = currentColorMode == eColorMode.BlendColor ? motion.Color : blendColor;
                            (double _parentWeight, Color _nonDominantColor) colorTuple = (seriesLayerBlendWeight, nonDominantColor);
                            string baseName = $"{motion.Name} with {layer.Layer.NameWithIndex}";

                            // One options object is shared by all four series of this motion and
                            // layer, so a single entry is added to the chart options for them.
                            var xySeriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions() { SeriesName = baseName });

                            ChartSeries nextSeries;

                            // Acceleration
                            (double[] nextX, double[] nextY) = results == null
                                ? CreateXyFromSeismic(motion.seismicData, static d => d.Acceleration)
                                : ResultsChartXyConverter.GetAccelerationXy(results, motion, layer);
                            // Kept separately because nextY is reused for the next quantity, but
                            // the acceleration values are needed for the range update below.
                            double[] accelerationValues = nextY;
                            nextSeries = createSeries(SeriesType.Line, baseName, xTitle, $"Acceleration with {layer.Layer.NameWithIndex}", nextX, nextY, accelerationPane, yAxisAcceleration, xySeriesOptions);
                            nextSeries.extraData = colorTuple;
                            ChangeSeriesColor(nextSeries, dominantColor);
                            motionSeriesList.Add(nextSeries);

                            // RelativeVelocity
                            (nextX, nextY) = results == null
                                ? CreateXyFromSeismic(motion.seismicData, static d => d.Velocity)
                                : ResultsChartXyConverter.GetVelocityXy(results, motion, layer);
                            double[] relativeVelocityValues = nextY;
                            nextSeries = createSeries(SeriesType.Line, baseName, xTitle, $"Relative Velocity with {layer.Layer.NameWithIndex}", nextX, nextY, realativeVelocityPane, yAxisRelativeVelocity, xySeriesOptions);
                            nextSeries.extraData = colorTuple;
                            ChangeSeriesColor(nextSeries, dominantColor);
                            motionSeriesList.Add(nextSeries);

                            // RelativeDisplacement
                            (nextX, nextY) = results == null
                                ? CreateXyFromSeismic(motion.seismicData, static d => d.Displacement)
                                : ResultsChartXyConverter.GetDisplacementXy(results, motion, layer);
                            double[] relativeDisplacementValues = nextY;
                            nextSeries = createSeries(SeriesType.Line, baseName, xTitle, $"Relative Displacement with {layer.Layer.NameWithIndex}", nextX, nextY, relativeDisplacementPane, yAxisRelativeDisplacement, xySeriesOptions);
                            nextSeries.extraData = colorTuple;
                            ChangeSeriesColor(nextSeries, dominantColor);
                            motionSeriesList.Add(nextSeries);

                            // AriasIntensity
                            (nextX, nextY) = results == null
                                ? CreateXyFromSeismic(motion.seismicData, static d => d.AriasIntensity)
                                : ResultsChartXyConverter.GetAriasXy(results, motion, layer);
                            nextSeries = createSeries(SeriesType.Line, baseName, xTitle, $"Arias Intensity with {layer.Layer.NameWithIndex}", nextX, nextY, ariasIntensityPane, yAxisAriasIntensity, xySeriesOptions);
                            nextSeries.extraData = colorTuple;
                            ChangeSeriesColor(nextSeries, dominantColor);
                            motionSeriesList.Add(nextSeries);

                            // Registered once per motion and layer, after all four series using it
                            // exist.
                            chartViewModel.Options.addSeriesOptions(xySeriesOptions);

                            // Recording the series list under the motion's ID is what later lets
                            // deselection remove exactly these four series.
                            layer.motionSeriesMap[this][motion.ID] = motionSeriesList;
                            updatedSeries.AddRange(motionSeriesList);

                            (accelerationMin, accelerationMax) = UpdateMinMaxRange(accelerationValues, accelerationMin, accelerationMax);
                            (relativeVelocityMin, relativeVelocityMax) = UpdateMinMaxRange(relativeVelocityValues, relativeVelocityMin, relativeVelocityMax);
                            (relativeDisplacementMin, relativeDisplacementMax) = UpdateMinMaxRange(relativeDisplacementValues, relativeDisplacementMin, relativeDisplacementMax);
                            (ariasIntensityMin, ariasIntensityMax) = UpdateMinMaxRange(nextY, ariasIntensityMin, ariasIntensityMax);
                        }
                        // Decremented for every selected motion, including ones skipped because
                        // they were already charted. The divisor is the layer's full motion count,
                        // not the selected count.
                        blendWeight -= 1.0 / layer.Motion.Count;
                    }
                    // Stored after processing, so the next call compares against this build's
                    // selection.
                    layer.previouslySelectedMotionIds[this] = currentlySelectedMotionIds;
                } else {
                    // An unselected layer loses all its series in this chart, and both maps are
                    // cleared, so selecting it again rebuilds everything.
                    foreach (var (_, seriesList) in layer.motionSeriesMap[this]) {
                        foreach (var series in seriesList) {
                            chartViewModel.seriesDataSource.Remove(series);
                        }
                    }
                    layer.motionSeriesMap[this].Clear();
                    layer.previouslySelectedMotionIds[this].Clear();
                }
            }

            // New series are added in one batch after the loop, while removals above happen one
            // series at a time.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batchChartSeries && updatedSeries.Any()) {
                batchChartSeries.AddRange(updatedSeries);
            }
            // Each range covers only series built in this call.
            UpdateAxisMinMax(yAxisAcceleration, accelerationMin, accelerationMax);
            UpdateAxisMinMax(yAxisRelativeDisplacement, relativeDisplacementMin, relativeDisplacementMax);
            UpdateAxisMinMax(yAxisRelativeVelocity, relativeVelocityMin, relativeVelocityMax);
            UpdateAxisMinMax(yAxisAriasIntensity, ariasIntensityMin, ariasIntensityMax);

            // Titles are rewritten on every build, so a change of units in unitProvider reaches
            // the axes the next time series are built.
            yAxisAcceleration.axisOptions.Title = unitProvider.addUnitString("Acceleration", unitProvider.acceleration);
            yAxisRelativeVelocity.axisOptions.Title = unitProvider.addUnitString("Relative Velocity", unitProvider.VelocityString);
            yAxisRelativeDisplacement.axisOptions.Title = unitProvider.addUnitString("Relative Displacement", unitProvider.length);
            yAxisAriasIntensity.axisOptions.Title = unitProvider.addUnitString("Arias Intensity", unitProvider.VelocityString);
        }
        public override bool isMultipane {
            get {
                return true;
            }
        }
        /// <summary>
        /// The toolkit's source generator turns this field into a public AnyDataSelected property
        /// with change notification.
        /// </summary>
        [ObservableProperty] private bool anyDataSelected;
    }
}
