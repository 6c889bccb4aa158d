/*
 * Builds a multipane depth-profile chart for a soil column: one pane of layer bars and one pane
 * each for PGA, PGD, maximum strain, maximum stress ratio, maximum pore-pressure ratio and
 * effective vertical stress, all plotted against a reversed depth axis. The constructor creates
 * the axes and panes, matches the pane set to the project settings, then calls BuildAllSeries.
 * BuildAllSeries keeps keyed caches across calls: _seriesMap holds the series for the layer bars
 * and for each selected motion, _motionRangeData holds the data used to range each axis, and
 * _previouslySelectedIds holds the last selection. Because of these caches, each call builds
 * series only for newly selected motions and removes only the deselected ones. A settings-changed
 * message and updateList both resync the panes and clear the motion cache before rebuilding.
 */
namespace DeepSoilProject.ViewModels
{
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Messaging;
    using DeepSoilProject.Helpers;
    using EngineeringUnits;
    using LORRAVIA.Charting;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public partial class ProfilePlotsResultViewVM : DeepSoilChartViewModel, IHasResultsProvider
    {
        /// <summary>
        /// Upper bounds passed to ChartDataGenerator.GenerateRandomChartData. The fallback data is
        /// used when no results provider is set or the provider returns null for a motion.
        /// </summary>
        private const double PGAMaxVal = 1.2;
        private const double PGDMaxVal = 2.0;
        private const double MaxStrainMaxVal = 10.0;
        private const double MaxStressMaxVal = 1.0;
        private const double MaxPWPRatioMaxVal = 1.0;
        private const double MaxEfffectiveMaxVal = 700;
        /// <summary>
        /// Position at which the PWP pane is reinserted. Panes are added as Layer(0), PGA(1),
        /// PGD(2), MaxStrain(3), MaxStressRatio(4), MaxPWPRatio(5), EffectiveVerticalStress(6), so
        /// index 5 puts it back in its original slot.
        /// </summary>
        private const int MaxPwpPaneIndex = 5;
        /// <summary>
        /// Key of the layer-bar series list in _seriesMap. It is a fresh Guid per instance, and
        /// ClearMotionSeriesCache skips it, so the layer bars survive a motion cache reset.
        /// </summary>
        private Guid _layerChartId = Guid.NewGuid();
        /// <summary>
        /// Per motion ID, the six data lists used for axis ranging, in the order PGA, PGD, max
        /// strain, max stress ratio, max PWP ratio, effective stress. A null entry means that
        /// quantity was not plotted for the motion and is skipped when ranging.
        /// </summary>
        private readonly Dictionary<object, IList<ChartDoubleData>?[]> _motionRangeData = new Dictionary<object, IList<ChartDoubleData>?[]>();
        /// <summary>
        /// The toolkit generates a public AnyDataSelected property with change notification from
        /// this field.
        /// </summary>
        [ObservableProperty]
        bool anyDataSelected = false;
        /// <summary>
        /// When null, or when a getter returns null, BuildAllSeries falls back to generated chart
        /// data.
        /// </summary>
        private IIndividualProfileResultsProvider? results { get; set; }

        /// <summary>
        /// Only swaps the provider; series already cached in _seriesMap keep their old data until
        /// the motion cache is cleared and rebuilt.
        /// </summary>
        public void UpdateResultsProvider(IIndividualProfileResultsProvider? results)
        {
            this.results = results;
        }

        IProjectSettings projectSettings { get; set; }

        public IProvideUnits unitProvider { get; }
        /// <summary>
        /// The constructor and updateList refill this list in place, so the instance is never
        /// replaced after construction.
        /// </summary>
        public IList<IMotion> motionList { get; set; }
        public IList<ISelectableLayer> soilLayers { get; set; }
        public IList<ISoilLayer> allLayers { get; set; }

        private IAxis yAxisLayer { get; }
        private IAxis yAxisPGA { get; }
        private IAxis yAxisPGD { get; }
        private IAxis yAxisMaxStrain { get; }
        private IAxis yAxisMaxStressRatio { get; }
        private IAxis yAxisMaxPWPRatio { get; }
        private IAxis yAxisEffectiveVerticalStress { get; }
        private IChartPane LayerPane { get; set; }
        private IChartPane PGAPane { get; set; }
        private IChartPane PGDPane { get; set; }
        private IChartPane MaxStrainPane { get; set; }
        private IChartPane MaxStressRatioPane { get; set; }
        private IChartPane MaxPWPRatioPane { get; set; }
        private IChartPane EffectiveVerticalStressPane { get; set; }

        public override bool isMultipane => true;

        private bool _isConstantLinesVisible = false;

        public bool IsConstantLinesVisible
        {
            get => _isConstantLinesVisible;
            set
            {
                // Skipping unchanged values avoids a redundant notification and a redundant pass
                // over the constant lines.
                if (_isConstantLinesVisible != value)
                {
                    _isConstantLinesVisible = value;
                    OnPropertyChanged(nameof(IsConstantLinesVisible));
                    UpdateConstantLinesVisible(value);
                }
            }
        }

        private void UpdateConstantLinesVisible(bool visible)
        {
            SoilLayerChartUCVM.updateConstantLinesVisible(visible, constantLinesSource);
        }

        public XYChartOptionsViewModel ChartOptions { get; }

        /// <summary>
        /// Returns the layer chart's own collection when chartViewModel is a
        /// SoilLayerMultipaneChartVM. Otherwise it returns a new empty collection on each read, so
        /// Clear and AddRange on it have no lasting effect.
        /// </summary>
        public IList<ConstantLineVM> constantLinesSource
        {
            get
            {
                if (chartViewModel is SoilLayerMultipaneChartVM layerChart)
                {
                    return layerChart.constantLinesSource;
                }
                return new BatchObservableCollection<ConstantLineVM>();
            }
        }

        public ProfilePlotsResultViewVM(IList<IMotion> motionList, IProvideUnits unitProvider, IList<ISoilLayer> layerList, IProjectSettings projectSettings, IIndividualProfileResultsProvider? results = null)
        {
            this.projectSettings = projectSettings;
            this.results = results;
            this.unitProvider = unitProvider;
            soilLayers = new List<ISelectableLayer>();
            allLayers = layerList;
            // Motions are copied into a new list rather than keeping the caller's list, because
            // updateList later clears and refills this list.
            this.motionList = new List<IMotion>();
            foreach (var motion in motionList)
            {
                this.motionList.Add(motion);
            }
            XYChartOptions chartOptions = new XYChartOptions();
            chartOptions.ShowLegend = false;
            // Depth is the argument (X) axis. It is reversed, and the result quantities use
            // separate per-pane Y axes.
            chartOptions.SwapAxes = true;
            ChartOptions = new MultipaneChartOptionsViewModel(chartOptions);
            ChartOptions.XGridLinesVisible = true;
            ChartOptions.XAxisVM.axisOptions.Interlaced = true;
            ChartOptions.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Depth", unitProvider.length, false);
            ChartOptions.XAxisVM.axisOptions.Reverse = true;

            var chartViewModelLocal = new SoilLayerMultipaneChartVM(ChartOptions);

            // The layer axis hides labels and tick marks because the layer pane shows bars only,
            // not numeric values.
            yAxisLayer = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Layers",
                    IsVisible = true,
                    GridLinesVisible = false,
                    IsLabelVisible = false,
                    TickmarksVisible = false,
                    TickmarksMinorVisible = false,
                }
            });
            yAxisPGA = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = unitProvider.addUnitString("PGA", "g", false),
                    Interlaced = true,
                    GridLinesVisible = true
                }
            });
            yAxisPGD = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = unitProvider.addUnitString("PGD", unitProvider.length, false),
                    Interlaced = true,
                    GridLinesVisible = true,
                }
            });
            yAxisMaxStrain = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Max. Strain (%)",
                    Interlaced = true,
                    GridLinesVisible = true
                }
            });
            yAxisMaxStressRatio = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Max. Stress Ratio",
                    Interlaced = true,
                    GridLinesVisible = true
                }
            });
            yAxisMaxPWPRatio = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Max. PWP Ratio",
                    Interlaced = true,
                    GridLinesVisible = true
                }
            });
            yAxisEffectiveVerticalStress = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = unitProvider.addUnitString("Effective Vertical Stress", unitProvider.pressure, false),
                    Interlaced = true,
                    GridLinesVisible = true,
                }
            });

            // Each pane takes its title from its matching axis, so the axis and pane lists below
            // stay paired by position.
            LayerPane = new CollapsablePaneViewModel()
            {
                Title = yAxisLayer.axisOptions.Title,
                TitleVisible = false,
                ShowXAxis = true,
                ShowYAxis = true
            };
            PGAPane = new CollapsablePaneViewModel
            {
                Title = yAxisPGA.axisOptions.Title,
                ShowYAxis = true
            };
            PGDPane = new CollapsablePaneViewModel()
            {
                Title = yAxisPGD.axisOptions.Title,
                ShowYAxis = true
            };
            MaxStrainPane = new CollapsablePaneViewModel()
            {
                Title = yAxisMaxStrain.axisOptions.Title,
                ShowYAxis = true
            };
            MaxStressRatioPane = new CollapsablePaneViewModel()
            {
                Title = yAxisMaxStressRatio.axisOptions.Title,
                ShowYAxis = true
            };
            // The PWP pane starts visible only when excess PWP generation is on.
            // SyncProfileResultPanes also adds or removes it from the chart.
            MaxPWPRatioPane = new CollapsablePaneViewModel()
            {
                Title = yAxisMaxPWPRatio.axisOptions.Title,
                ShowYAxis = true,
                IsVisible = projectSettings.generateExcessPWP
            };
            EffectiveVerticalStressPane = new CollapsablePaneViewModel()
            {
                Title = yAxisEffectiveVerticalStress.axisOptions.Title,
                ShowYAxis = true,
            };

            // Axes and panes are added in the same order. Series bind to a pane and an axis
            // explicitly through createSeries, not by index.
            chartViewModelLocal.yAxisSource.Add(yAxisLayer);
            chartViewModelLocal.yAxisSource.Add(yAxisPGA);
            chartViewModelLocal.yAxisSource.Add(yAxisPGD);
            chartViewModelLocal.yAxisSource.Add(yAxisMaxStrain);
            chartViewModelLocal.yAxisSource.Add(yAxisMaxStressRatio);
            chartViewModelLocal.yAxisSource.Add(yAxisMaxPWPRatio);
            chartViewModelLocal.yAxisSource.Add(yAxisEffectiveVerticalStress);

            chartViewModelLocal.panesSource.Add(LayerPane);
            chartViewModelLocal.panesSource.Add(PGAPane);
            chartViewModelLocal.panesSource.Add(PGDPane);
            chartViewModelLocal.panesSource.Add(MaxStrainPane);
            chartViewModelLocal.panesSource.Add(MaxStressRatioPane);
            chartViewModelLocal.panesSource.Add(MaxPWPRatioPane);
            chartViewModelLocal.panesSource.Add(EffectiveVerticalStressPane);

            (ChartOptions as MultipaneChartOptionsViewModel)?.UpdateAxisOptionsList(chartViewModelLocal.xAxisSource.Select(x => x.axisOptions).ToList(), chartViewModelLocal.yAxisSource.Select(x => x.axisOptions).ToList());

            // The chart view model is set before SyncProfileResultPanes and BuildAllSeries run,
            // because both read chartViewModel and the sync returns early unless it is an
            // IMultiPaneChart.
            chartViewModel = chartViewModelLocal;


            if (chartViewModel is SoilLayerMultipaneChartVM multipaneChartVM)
            {
                multipaneChartVM.ExportChartToExcelCommand = this.ExportChartToExcelCommand;
            }

            // On a settings change, panes are synced first so BuildAllSeries sees the new PWP and
            // effective-stress pane membership. The cache is cleared so every selected motion is
            // rebuilt for the new pane set, while the layer bars are kept.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
            {
                SyncProfileResultPanes();
                ClearMotionSeriesCache();
                BuildAllSeries();
            });

            // No cache clear is needed here because nothing has been built yet.
            SyncProfileResultPanes();
            BuildAllSeries();
            ResigterMessages();
        }


        /// <summary>
        /// Forwards chart tooltip-mode and properties-mode broadcasts to the shared static
        /// handlers, applied to whatever chartViewModel holds at the time the message arrives.
        /// </summary>
        private void ResigterMessages()
        {
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartTooltipModeChangedMessageResponse(chartViewModel, m);
            });
            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartPropertiesModeChangedMessageResponse(chartViewModel, m);
            });
        }

        /// <summary>
        /// Replaces the settings, selectable layers and motions, then rebuilds the motion series.
        /// The layer bars are not rebuilt, because their _seriesMap entry is left in place and
        /// allLayers is not changed here.
        /// </summary>
        public void updateList(IList<IMotion> motionList, IList<ISelectableLayer> layerList, IProjectSettings projectSettings)
        {
            this.projectSettings = projectSettings;
            // Syncing panes and clearing the cache happen before the lists change, so the removed
            // series are those built for the old selection.
            SyncProfileResultPanes();
            ClearMotionSeriesCache();
            soilLayers.Clear();
            this.motionList.Clear();
            // Clear empties the old list object, then a new copy of layerList replaces it. Any
            // holder of the old list reference therefore sees an empty list.
            soilLayers = new List<ISelectableLayer>(layerList);
            foreach (var motion in motionList)
            {
                this.motionList.Add(motion);
            }
            BuildAllSeries();
        }
        /// <summary>
        /// Builds one line series bound to a given pane and secondary Y axis, with the depth as
        /// argument. In the interpolated crosshair pattern, the doubled braces emit a literal {A}
        /// placeholder for the argument value. The unit lookup is null-conditional, so a missing
        /// unit provider leaves the unit text empty. data must not be null, because its Count is
        /// read.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, string xName, string yName, IList<ChartDoubleData> data, string argName, string valName, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions, IProvideUnits unitProvider)
        {
            ChartSeries series = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{DeepSoilChartViewModel.SERIES_STR}{yName}: {DeepSoilChartViewModel.VAL_STR}\nDepth ({unitProvider?.length?.Unit}): {{A}}",
            };

            series.SetData(argName, valName, data);
            series.NumData = data.Count;
            return series;
        }

        /// <summary>
        /// Incrementally syncs the chart with the current motion selection. It builds the layer
        /// bars once, removes series for deselected motions, builds and caches series for newly
        /// selected ones, recomputes every axis range from all selected motions, and adds only the
        /// new series to the chart. An optional token lets a caller stop early.
        /// </summary>
        public void BuildAllSeries(CancellationToken? token = null)
        {
            // Another component can veto chart building by answering true to this request, in
            // which case nothing changes.
            if (WeakReferenceMessenger.Default.Send(new SuppressResultChartsMessage()).Response)
            {
                return;
            }

            // Each minimum starts at double.MaxValue and each maximum at double.MinValue, so min
            // <= max holds afterwards only if at least one data list widened that range.
            // UpdateAxisIfAnyData relies on this.
            double PGAMin = double.MaxValue;
            double PGAMax = double.MinValue;
            double PGDMin = double.MaxValue;
            double PGDMax = double.MinValue;
            double MaxStrainMin = double.MaxValue;
            double MaxStrainMax = double.MinValue;
            double MaxStressMin = double.MaxValue;
            double MaxStressMax = double.MinValue;
            double MaxPWPRatioMin = double.MaxValue;
            double MaxPWPRatioMax = double.MinValue;
            double EffectiveMin = double.MaxValue;
            double EffectiveMax = double.MinValue;

            var motionPairs = HorizontalMotionPair.GenerateMotionPairs(motionList);
            var motionTriplets = MotionTriplet.GenerateMotionTriplets(motionList);
            double totalDepth = 0;

            // Layer bars and boundary lines are built only on the first call, when the layer key
            // is absent from _seriesMap.
            if (!_seriesMap.ContainsKey(_layerChartId))
            {
                constantLinesSource.Clear();
                var localConstantLinesTemp = new List<ConstantLineVM>(allLayers.Count);
                var localSeries = new List<IChartSeries>();
                foreach (ISoilLayer layer in allLayers)
                {
                    totalDepth += layer.Thickness;
                    // The literal {S} token is placed in the crosshair pattern ahead of the layer
                    // thickness text.
                    string iHatLayerString = $"{"{S}"}: Thickness = {layer.Thickness} {unitProvider.length.Unit}";
                    SeriesType barType = SeriesType.SideBySideBar;
                    XYSeriesOptions layerOptions = new XYSeriesOptions();
                    layerOptions.SeriesName = layer.Name;
                    layerOptions.Color = layer.Color;
                    layerOptions.ShowLabels = true;
                    StackedChartSeries barSeries = new StackedChartSeries(barType, new XYSeriesOptionsViewModel(layerOptions))
                    {
                        BarWidth = layer.Thickness,
                        extraData = layer,
                    };
                    // One dashed constant line is drawn at each layer's bottom depth. For layers 2
                    // and 3 thick, the lines fall at depths 2 and 5.
                    localConstantLinesTemp.Add(new ConstantLineVM
                    {
                        Color = ChartLabels.layerLineColor,
                        LineStyle = LineStyle.DashThick,
                        Value = totalDepth,
                        Label = layer.Name,
                        IsVisible = IsConstantLinesVisible,
                    });
                    barSeries.Pane = LayerPane;
                    barSeries.CrosshairLabelPattern = iHatLayerString;
                    // Each bar is centred at the layer mid-depth and is as wide as the layer. For
                    // layers 2 and 3 thick, the centres are 1 and 3.5, so the bars tile the
                    // profile from 0 to 5.
                    barSeries.SetData("arg", "val", new List<StackedLayer>() { new StackedLayer(layer, totalDepth - layer.Thickness / 2, SoilLayerChartUCVM.layerBarHeight) });
                    localSeries.Add(barSeries);
                }
                // The depth axis spans 0 to the summed thickness, for example 0 to 5 for the
                // layers above.
                ChartOptions.MaxX = totalDepth;
                ChartOptions.MinX = 0;
                _seriesMap[_layerChartId] = localSeries;
                (this.constantLinesSource as BatchObservableCollection<ConstantLineVM>)?.AddRange(localConstantLinesTemp);
                if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> layerBatch)
                {
                    layerBatch.AddRange(localSeries);
                }
            }

            // A cancelled run returns before touching motion series. _previouslySelectedIds keeps
            // its old value, so the next call still computes removals from the last completed
            // selection.
            if (token?.IsCancellationRequested == true) return;

            // Build the list of selected motions
            var selectedMotions = motionList.OfType<MotionVM>().Where(m => m.isSelected).OrderBy(m => m.SelectionIndex).ToList();
            var newSelectedIds = selectedMotions.Select(m => m.ID).ToHashSet();

            // Remove only the series for motions that are no longer selected
            if (_previouslySelectedIds.Any())
            {
                // Except yields IDs that were selected last time but not now. ToList materializes
                // them before _seriesMap is edited.
                foreach (var removedId in _previouslySelectedIds.Except(newSelectedIds).ToList())
                {
                    if (_seriesMap.TryGetValue(removedId, out var toRemove))
                    {
                        foreach (var s in toRemove)
                        {
                            // Deselected series are removed from both the chart and the cache, so
                            // reselecting a motion builds fresh series.
                            chartViewModel.seriesDataSource.Remove(s);
                        }
                        _seriesMap.Remove(removedId);
                    }
                }
            }

            // Both flags are read once per call. A motion builds PWP or effective-stress series
            // only if the matching pane is currently in the chart.
            bool hasMaxPwpPaneInChart = IsMaxPwpPaneInChart();
            bool hasEffectiveStressPaneInChart = chartViewModel is IMultiPaneChart effectiveChart && effectiveChart.panesSource.Contains(EffectiveVerticalStressPane);
            var localNewSeries = new List<IChartSeries>();

            foreach (var motion in selectedMotions)
            {
                // Series built earlier in this loop are already in _seriesMap, and later calls
                // skip building cached IDs. So the loop breaks to still add them to the chart
                // rather than returning; it returns only when nothing new was built.
                if (token?.IsCancellationRequested == true) { if (localNewSeries.Any()) break; else return; }

                // Build series for motions not already in the map
                if (!_seriesMap.ContainsKey(motion.ID))
                {
                    var localSeriesList = new List<IChartSeries>();
                    // The helpers use the project settings and the motion's pairing among the
                    // other motions to decide whether it is a vertical input and which direction
                    // tag to put in the series names.
                    bool isVerticalInput = FemResultsChartHelper.IsVerticalInputMotion(projectSettings, motion, motionList);
                    string directionTag = FemResultsChartHelper.GetFemProfileDirectionTag(projectSettings, motion, motionPairs, motionTriplets);

                    var localPGAOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "PGA" + directionTag + " value of " + motion.Name };
                    var localPGDOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "PGD" + directionTag + " value of " + motion.Name };
                    var localMaxStrainOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Max strain value of " + motion.Name };
                    var localMaxStressOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Max stress ratio value of " + motion.Name };
                    var localMaxPWPRatioOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Max PWP ratio value of " + motion.Name };
                    var localEffectiveStressOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Effective vertical stress value of " + motion.Name };

                    // Any missing provider or null result falls back to generated data scaled by
                    // the constant for that quantity.
                    var PGAdata = results?.GetPGAData(motion) ?? ChartDataGenerator.GenerateRandomChartData(PGAMaxVal, totalDepth);
                    var PGAseries = createSeries(SeriesType.Line, motion.Name, unitProvider.addUnitString("", unitProvider.acceleration, false), PGAdata,
                        "Argument", "Value", PGAPane, yAxisPGA, localPGAOptions, unitProvider);

                    var PGDdata = results?.GetPGDData(motion) ?? ChartDataGenerator.GenerateRandomChartData(PGDMaxVal, totalDepth);
                    var PGDseries = createSeries(SeriesType.Line, motion.Name, unitProvider.addUnitString("", unitProvider.length, false), PGDdata,
                        "Argument", "Value", PGDPane, yAxisPGD, localPGDOptions, unitProvider);

                    var MaxStraindata = results?.GetMaxStrainData(motion) ?? ChartDataGenerator.GenerateRandomChartData(MaxStrainMaxVal, totalDepth);
                    var MaxStrainseries = createSeries(SeriesType.Line, motion.Name, "", MaxStraindata,
                        "Argument", "Value", MaxStrainPane, yAxisMaxStrain, localMaxStrainOptions, unitProvider);

                    var MaxStressdata = results?.GetMaxStressData(motion) ?? ChartDataGenerator.GenerateRandomChartData(MaxStressMaxVal, totalDepth);
                    var MaxStressseries = createSeries(SeriesType.Line, motion.Name, "", MaxStressdata,
                        "Argument", "Value", MaxStressRatioPane, yAxisMaxStressRatio, localMaxStressOptions, unitProvider);

                    // PWP data and series stay null when the pane is absent. The null then flows
                    // into the range array, so this axis is not ranged from this motion.
                    ChartSeries? MaxPWPRatioSeries = null;
                    IList<ChartDoubleData>? MaxPWPRatiodata = null;
                    if (hasMaxPwpPaneInChart)
                    {
                        MaxPWPRatiodata = results?.GetMaxPWPRatioData(motion) ?? ChartDataGenerator.GenerateRandomChartData(MaxPWPRatioMaxVal, totalDepth);
                        MaxPWPRatioSeries = createSeries(SeriesType.Line, motion.Name, "", MaxPWPRatiodata,
                            "Argument", "Value", MaxPWPRatioPane, yAxisMaxPWPRatio, localMaxPWPRatioOptions, unitProvider);
                    }

                    // Effective-stress data and series stay null when the pane was removed for FEM
                    // bidirectional runs.
                    ChartSeries? EffectiveStressseries = null;
                    IList<ChartDoubleData>? EffectiveStressdata = null;
                    if (hasEffectiveStressPaneInChart)
                    {
                        EffectiveStressdata = results?.GetEfectiveStressData(motion) ?? ChartDataGenerator.GenerateRandomChartData(MaxEfffectiveMaxVal, totalDepth);
                        EffectiveStressseries = createSeries(SeriesType.Line, motion.Name, unitProvider.addUnitString("", unitProvider.pressure, false), EffectiveStressdata,
                            "Argument", "Value", EffectiveVerticalStressPane, yAxisEffectiveVerticalStress, localEffectiveStressOptions, unitProvider);
                    }

                    // All series for one motion share the motion's color so they can be matched
                    // across panes.
                    DeepSoilChartViewModel.ChangeSeriesColor(PGAseries, motion.Color);
                    localSeriesList.Add(PGAseries);
                    DeepSoilChartViewModel.ChangeSeriesColor(PGDseries, motion.Color);
                    localSeriesList.Add(PGDseries);
                    // Strain and stress-ratio series are built for every motion, but only added
                    // and ranged for motions that are not vertical input. For a vertical-only
                    // selection these two axes keep their previous range.
                    if (!isVerticalInput)
                    {
                        DeepSoilChartViewModel.ChangeSeriesColor(MaxStrainseries, motion.Color);
                        localSeriesList.Add(MaxStrainseries);
                        DeepSoilChartViewModel.ChangeSeriesColor(MaxStressseries, motion.Color);
                        localSeriesList.Add(MaxStressseries);
                    }
                    if (MaxPWPRatioSeries is not null)
                    {
                        DeepSoilChartViewModel.ChangeSeriesColor(MaxPWPRatioSeries, motion.Color);
                        localSeriesList.Add(MaxPWPRatioSeries);
                    }
                    if (EffectiveStressseries is not null)
                    {
                        DeepSoilChartViewModel.ChangeSeriesColor(EffectiveStressseries, motion.Color);
                        localSeriesList.Add(EffectiveStressseries);
                    }

                    // The cache entry is written even when cancellation follows, which is why the
                    // loop breaks rather than returns once anything has been built.
                    _seriesMap[motion.ID] = localSeriesList;
                    localNewSeries.AddRange(localSeriesList);
                    // Vertical-input motions store null for strain and stress-ratio, matching the
                    // series that were left out above, so those axes are not ranged from them.
                    _motionRangeData[motion.ID] = new IList<ChartDoubleData>?[] { PGAdata, PGDdata, isVerticalInput ? null : MaxStraindata, isVerticalInput ? null : MaxStressdata, MaxPWPRatiodata, EffectiveStressdata };
                }

                // Ranges cover every selected motion with cached series, not only those built now.
                if (_seriesMap.ContainsKey(motion.ID) && _motionRangeData.TryGetValue(motion.ID, out var rangeData))
                {
                    // UpdateMinMaxRange widens the running range with a data list. For example,
                    // PGA peaks of 0.3 and 0.5 from two motions give a range of 0.3 to 0.5 before
                    // padding.
                    if (rangeData[0] is not null) (PGAMin, PGAMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[0], PGAMin, PGAMax);
                    if (rangeData[1] is not null) (PGDMin, PGDMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[1], PGDMin, PGDMax);
                    if (rangeData[2] is not null) (MaxStrainMin, MaxStrainMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[2], MaxStrainMin, MaxStrainMax);
                    if (rangeData[3] is not null) (MaxStressMin, MaxStressMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[3], MaxStressMin, MaxStressMax);
                    if (rangeData[4] is not null) (MaxPWPRatioMin, MaxPWPRatioMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[4], MaxPWPRatioMin, MaxPWPRatioMax);
                    if (rangeData[5] is not null) (EffectiveMin, EffectiveMax) = DeepSoilChartViewModel.UpdateMinMaxRange(rangeData[5], EffectiveMin, EffectiveMax);
                }
            }

            // Each call pads its axis with a factor of 0.05. Axes with no selected data keep their
            // previous range.
            UpdateAxisIfAnyData(yAxisPGA, PGAMin, PGAMax);
            UpdateAxisIfAnyData(yAxisPGD, PGDMin, PGDMax);
            UpdateAxisIfAnyData(yAxisMaxStrain, MaxStrainMin, MaxStrainMax);
            UpdateAxisIfAnyData(yAxisMaxStressRatio, MaxStressMin, MaxStressMax);
            // When the PWP pane is absent, its axis is left unchanged. Its data is null in any
            // case, unless cached from before a settings change.
            if (hasMaxPwpPaneInChart)
            {
                UpdateAxisIfAnyData(yAxisMaxPWPRatio, MaxPWPRatioMin, MaxPWPRatioMax);
            }
            UpdateAxisIfAnyData(yAxisEffectiveVerticalStress, EffectiveMin, EffectiveMax);

            // Titles are re-derived on each call, so changes to the unit provider's length or
            // pressure unit show up after a rebuild.
            ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, false);
            yAxisPGA.axisOptions.Title = unitProvider.addUnitString("PGA", "g", false);
            yAxisPGD.axisOptions.Title = unitProvider.addUnitString("PGD", unitProvider.length, false);
            yAxisEffectiveVerticalStress.axisOptions.Title = unitProvider.addUnitString("Effective Vertical Stress", unitProvider.pressure, false);

            // Recorded only when the run completes, so the next call's removals compare against
            // this selection.
            _previouslySelectedIds = newSelectedIds;

            // Only newly built series are added here; cached series for still-selected motions are
            // already in the chart.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> bowlingBatch)
            {
                bowlingBatch.AddRange(localNewSeries);
            }
        }

        private bool IsMaxPwpPaneInChart()
        {
            return chartViewModel is IMultiPaneChart multiPaneChart && multiPaneChart.panesSource.Contains(MaxPWPRatioPane);
        }

        /// <summary>
        /// Skips the update when no data widened the range. For example, min = double.MaxValue and
        /// max = double.MinValue fail min &lt;= max, so the axis keeps its previous range.
        /// </summary>
        private static void UpdateAxisIfAnyData(IAxis axis, double min, double max)
        {
            if (min <= max)
            {
                DeepSoilChartViewModel.UpdateAxisMinMax(axis, min, max, 0.05);
            }
        }

        /// <summary>
        /// Matches the chart's pane list to the settings: the PWP pane follows generateExcessPWP,
        /// and the effective-stress pane is removed for FEM with bidirectional input and otherwise
        /// appended if absent. It does nothing unless the chart is an IMultiPaneChart.
        /// </summary>
        private void SyncProfileResultPanes()
        {
            if (chartViewModel is not IMultiPaneChart multiPaneChart)
            {
                return;
            }

            bool generateExcessPwp = projectSettings.generateExcessPWP;
            if (MaxPWPRatioPane is CollapsablePaneViewModel pwpPane)
            {
                pwpPane.IsVisible = generateExcessPwp;
            }

            if (generateExcessPwp && !multiPaneChart.panesSource.Contains(MaxPWPRatioPane))
            {
                // The insert index is clamped to the pane count. With only five panes, Min(5, 5) =
                // 5 appends the PWP pane at the end, so the insert stays within range.
                int insertIndex = Math.Min(MaxPwpPaneIndex, multiPaneChart.panesSource.Count);
                multiPaneChart.panesSource.Insert(insertIndex, MaxPWPRatioPane);
            }
            else if (!generateExcessPwp)
            {
                // Remove on a pane that is not present leaves the list unchanged, so repeated
                // syncs with PWP off are harmless.
                multiPaneChart.panesSource.Remove(MaxPWPRatioPane);
            }

            if (projectSettings.solverType == SolverType.FiniteElementMethod &&
                projectSettings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional)
            {
                multiPaneChart.panesSource.Remove(EffectiveVerticalStressPane);
            }
            else if (!multiPaneChart.panesSource.Contains(EffectiveVerticalStressPane))
            {
                // The pane is appended rather than inserted, so it sits after the PWP pane when
                // both are present.
                multiPaneChart.panesSource.Add(EffectiveVerticalStressPane);
            }
        }

        /// <summary>Clears cached motion series and removes them from the chart; does not touch the layer bar series.</summary>
        private void ClearMotionSeriesCache()
        {
            // Every key except the layer key is snapshotted with ToList, so _seriesMap can be
            // edited while looping.
            foreach (var id in _seriesMap.Keys.Where(id => id != _layerChartId).ToList())
            {
                if (_seriesMap.TryGetValue(id, out var series))
                {
                    foreach (var s in series)
                    {
                        chartViewModel.seriesDataSource.Remove(s);
                    }

                    _seriesMap.Remove(id);
                }
            }

            // After the clear, the next BuildAllSeries finds no previous selection to remove and
            // rebuilds every selected motion. Old _motionRangeData entries remain but are read
            // only for motions present in _seriesMap, and they are overwritten when a motion is
            // rebuilt.
            _previouslySelectedIds.Clear();
        }
    }
}
