/*
 * Builds and maintains a chart of 5%-damped response spectra for one selected motion: a black
 * curve for the input motion plus one curve for each selected soil layer, drawn on a logarithmic
 * period axis. The constructor sets up a single pane and Y axis, then calls BuildAllSeries.
 * BuildAllSeries keeps series cached by motion or layer ID in _seriesMap. On each run it builds
 * only series that are not cached yet, and it removes layers deselected since the previous run by
 * comparing against _previouslySelectedIds. Changing SelectedMotion clears the chart through
 * Cleanup and rebuilds it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using EngineeringUnits.Units;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace DeepSoilProject.ViewModels
{
    public partial class ResponseSpectraSummaryViewVM : DeepSoilChartViewModel, IHasResultsProvider
    {
        /// <summary>
        /// Supplies unit labels for the axes and is handed to every synthetic MotionVM built for
        /// layers.
        /// </summary>
        private IProvideUnits unitProvider;

        ObservableCollection<IMotion> motions;

        public IList<ISelectableLayer> soilLayers;

        /// <summary>
        /// When null, layer curves come from synthetic motion data instead of analysis results;
        /// BuildAllSeries reads this field on every run.
        /// </summary>
        IIndividualProfileResultsProvider? results { get; set; }
        public void UpdateResultsProvider(IIndividualProfileResultsProvider? results)
        {
            // Only affects series built afterwards, because layers already cached in _seriesMap
            // are not rebuilt.
            this.results = results;
        }

        public ObservableCollection<IMotion> Motions
        {
            get { return motions; }
            set
            {
                motions = value;
                OnPropertyChanged(nameof(Motions));
            }
        }
        [ObservableProperty]
        IMotion selectedMotion;
        [ObservableProperty]
        bool anyDataSelected = true;

        IAxis yAxisAcceleration { get; }
        IChartPane accelerationPane { get; }
        /// <summary>
        /// Assigns the selectedMotion field directly rather than through SelectedMotion, so
        /// OnSelectedMotionChanged does not run here and the first build comes from the explicit
        /// BuildAllSeries call.
        /// </summary>
        public ResponseSpectraSummaryViewVM(IList<IMotion> motionList, IProvideUnits unitProvider, IList<ISelectableLayer> soilLayers, IIndividualProfileResultsProvider? results = null)
        {
            this.results = results;
            this.unitProvider = unitProvider;
            motions = new ObservableCollection<IMotion>(motionList);
            selectedMotion = Motions.FirstOrDefault();
            this.soilLayers = soilLayers;

            // construct the chart options (except for the Title, which is data dependent)
            var chartOpts = new XYChartOptions() { ShowLegend = true };

            // construct the chartViewModel, which is used in the template to destribute
            // the relevant information to the libary pieces

            var xyChart = new XYChartOptionsViewModel(chartOpts);
            CopyableMultipaneChartVM multiPaneVm = new(xyChart);
            // Period is plotted on a logarithmic X axis; both axis titles carry the current unit
            // strings.
            xyChart.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Period", unitProvider.TimeString);
            xyChart.YAxisVM.axisOptions.Title = unitProvider.addUnitString("5% Damped Spectral Acceleration", unitProvider.acceleration);
            xyChart.XAxisVM.axisOptions.Logarithmic = true;

            accelerationPane = new PaneViewModel()
            {
                Title = "5% Damped Spectral Acceleration",
                ShowYAxis = true,
                ShowXAxis = true
            };

            multiPaneVm.panesSource.Add(accelerationPane);

            yAxisAcceleration = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("5% Damped Spectral Acceleration", unitProvider.acceleration),
                    Interlaced = true,
                    GridLinesVisible = true
                }
            });

            multiPaneVm.yAxisSource.Add(yAxisAcceleration);

            // chartViewModel must be assigned before BuildAllSeries, which adds options and series
            // to it.
            chartViewModel = multiPaneVm;


            // build the data series is a second (possibly-long-running) build step
            BuildAllSeries(default);

            // Export is wired only after the series exist and only for the multipane chart type.
            if (chartViewModel is CopyableMultipaneChartVM multipane)
            {
                multipane.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
        }

        public void updateLayers(IList<IMotion> motionList, IList<ISelectableLayer> layers)
        {
            soilLayers = layers;
            var newMotions = new ObservableCollection<IMotion>(motionList);
            // The toolkit setter raises OnSelectedMotionChanged only when the value actually
            // changes, so a selection that survives the update triggers no rebuild here.
            if(SelectedMotion == null ||  !newMotions.Contains(SelectedMotion))
            {
                SelectedMotion = newMotions.FirstOrDefault();
            }
            Motions = newMotions;
        }

        /// <summary>
        /// The yName is combined with the SERIES_STR and VAL_STR placeholders into the crosshair
        /// label, and the axis is attached as the series' secondary Y axis.
        /// </summary>
        public static ChartSeries createSeries(
            SeriesType type,
            string seriesName, string yName,
            double[] arguments, double[] values,
            IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
        {
            var series = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}"
            };
            series.SetXyData(arguments, values);
            return series;
        }


        public void BuildAllSeries(CancellationToken? token = null)
        {
            // Any recipient answering true to this message cancels the whole build before any
            // state changes.
            var suppress = WeakReferenceMessenger.Default.Send(new SuppressResultChartsMessage());
            if (suppress == true)
                return;
            // Start inverted so that the first UpdateMinMaxRange call replaces both bounds with
            // real data; the range covers only series built in this run.
            double yMin = double.MaxValue;
            double yMax = double.MinValue;

            var motion = SelectedMotion as MotionVM;
            // Non-MotionVM selections, and a null selection, produce no chart.
            if (motion == null) { return; }

            List<IChartSeries> allNewSeries = new List<IChartSeries>();
            if (!_seriesMap.ContainsKey(motion.ID))
            {
                var s = motion.spectralAccelerationPeriodData;
                // A complementary equivalent-linear motion with no spectral data of its own
                // borrows the spectrum of its source motion.
                if (motion.Type == eMotionVMType.Complementary_Equivalent_Linear && !motion.spectralAccelerationPeriodData.Any())
                {
                    s = motion.SourceMotion.spectralAccelerationPeriodData;

                }
                var (inputXData, inputYData) = ToXyArrays(s);

                var seriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions())
                {
                    SeriesName = $"Motion: {motion.Name} | RS of Input Motion",
                    Color = System.Drawing.Color.Black
                };

                var series = createSeries(SeriesType.Line, $"Motion: {motion.Name} | RS of Input Motion", "5% Damped Spectral Acceleration",
                                inputXData, inputYData, accelerationPane, yAxisAcceleration, seriesOptions);

                chartViewModel.Options.addSeriesOptions(seriesOptions);
                ChangeSeriesColor(series, seriesOptions.Color);
                allNewSeries.Add(series);
                // The input curve is cached under the motion ID, so a later run with the same
                // motion skips rebuilding it.
                _seriesMap[motion.ID] = allNewSeries;

                // update series min/max trackers
                (yMin, yMax) = UpdateMinMaxRange(inputYData, yMin, yMax);
            }

            // Only selected layers are plotted, in profile order by Index1Based, which sets the
            // order in which their series are added.
            var selectedLayers = soilLayers.OfType<SelectableLayerVM>()
                .Where(s => s.IsSelected)
                .OrderBy(s => s.Layer.Index1Based)
                .ToList();

            var selectedIds = selectedLayers.Select(s => s.Layer.ID).ToHashSet();
            // Clean up unselected layers
            if(_previouslySelectedIds.Any()) { 
                // IDs selected last time but not now lose their series from the chart and from the
                // cache, so reselecting them later rebuilds them.
                var toRemove = _previouslySelectedIds.Except(selectedIds).ToList();

                foreach (var id in toRemove)
                {
                    if (_seriesMap.TryGetValue(id, out var seriesList))
                    {
                        foreach (var series in seriesList)
                        {
                            chartViewModel.seriesDataSource.Remove(series);
                        }

                        _seriesMap.Remove(id);
                    }
                }
            }

            foreach (var layer in selectedLayers)
            {
                // On cancellation, series already built are still added by breaking out of the
                // loop. With none built, returning early leaves _previouslySelectedIds and the
                // axis range unchanged.
                if (token?.IsCancellationRequested == true)
                {
                    if (allNewSeries.Any())
                        break;
                    else
                        return; // NO NEW SERIES! We can just bail now.
                }

                if (!_seriesMap.ContainsKey(layer.Layer.ID)) { 
                    // The synthetic motion is created for every uncached layer, but its spectrum
                    // is used only when no results provider is set.
                    var seriesMotion = new MotionVM(new DeepSoilFile.Motion() {Name = layer.Layer.NameWithIndex, Color = layer.Layer.Color }, unitProvider);
                    MotionHelpers.GenerateFourierAndSpectralData(seriesMotion);

                    double[] layerXData, layerYData;
                    if (results == null)
                    {
                        (layerXData, layerYData) = ToXyArrays(seriesMotion.spectralAccelerationPeriodData);
                    }
                    else
                    {
                        (layerXData, layerYData) = ResultsChartXyConverter.GetRSXy(results, motion, layer);
                    }

                    var seriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions())
                    {
                        SeriesName = $"Motion: {motion.Name} | RS of {layer.Layer.NameWithIndex}",
                        Color = layer.Layer.Color
                    };

                    var series = createSeries(SeriesType.Line, $"Motion: {motion.Name} | RS of {layer.Layer.NameWithIndex}", "5% Damped Spectral Acceleration",
                                layerXData, layerYData, accelerationPane, yAxisAcceleration, seriesOptions);

                    chartViewModel.Options.addSeriesOptions(seriesOptions);
                    ChangeSeriesColor(series, seriesOptions.Color);
                    allNewSeries.Add(series);
                    // Each layer is cached under its own ID with a one-element list, which lets
                    // the removal step above drop it by ID.
                    _seriesMap[layer.Layer.ID] = [series];

                    // update series min/max trackers
                    (yMin, yMax) = UpdateMinMaxRange(layerYData, yMin, yMax);
                }
            }

            // Now, update our axes
            UpdateAxisMinMax(yAxisAcceleration, yMin, yMax);

            // Save off so we can clean up old ones later.
            _previouslySelectedIds = selectedIds;

            // New series reach the chart in one batch, and only when the data source is a
            // BatchObservableCollection.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> boc)
                boc.AddRange(allNewSeries);

        }

        /// <summary>
        /// Clearing before rebuilding matters because cached entries are keyed by ID; without
        /// Cleanup, layer series from the previous motion would stay cached and would not be
        /// rebuilt for the new one.
        /// </summary>
        partial void OnSelectedMotionChanged(IMotion value)
        {
            Cleanup();
            BuildAllSeries();
            AnyDataSelected = SelectableLayerVM.AnyMotionSelected(soilLayers);
        }
    }
}
