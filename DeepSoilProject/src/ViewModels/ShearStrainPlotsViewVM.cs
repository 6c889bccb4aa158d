/*
 * Builds and maintains two multipane charts of per-layer shear results: one plots shear strain,
 * shear stress ratio and, optionally, excess pore-water-pressure ratio against time, and the other
 * plots shear stress ratio against shear strain and, for FEM projects, against effective vertical
 * stress. The constructor creates the panes and axes, attaches every motion to every layer, builds
 * all series once and subscribes to messages. updateList adds or removes optional panes and
 * replaces the layer list. BuildAllSeries adds series for selected motion/layer pairs and removes
 * those no longer selected, then recomputes axis ranges. Series are tracked in per-layer
 * dictionaries keyed by this instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using DevExpress.Mvvm;
using EngineeringUnits;
using LORRAVIA;
using LORRAVIA.Charting;
using System.Diagnostics.CodeAnalysis;

namespace DeepSoilProject.ViewModels
{
    public partial class ShearStrainPlotsViewVM : DeepSoilChartViewModel, IHasResultsProvider
    {
        #region Properties

        #region Axes
        /// <summary>
        /// Y axes for the time chart (strain, ratio 1, PWP ratio) and the strain chart (ratio 2,
        /// FEM ratio 3), plus the FEM x axis; all are created once in the constructor and reused
        /// when panes are added or removed.
        /// </summary>
        private IAxis yAxisShearStrain { get; }
        private IAxis yAxisShearStressRatio1 { get; }
        private IAxis yAxisShearStressRatio2 { get; }
        private IAxis yAxisShearStressRatio3 { get; }
        private IAxis xAxisEffectiveVerticalStress { get; }
        private IAxis yAxisExcessPWPRatio { get; }
        #endregion

        #region Panes
        /// <summary>
        /// Panes are created once; updateList only adds them to or removes them from a chart's
        /// panesSource, so the same instances keep their settings.
        /// </summary>
        private IChartPane shearStrainPane { get; }
        private IChartPane shearStressRatio1Pane { get; }
        private IChartPane shearStressRatio2Pane { get; }
        private IChartPane excessPWPRatioPane { get; }
        private IChartPane effectiveVerticalStressPane { get; }
        #endregion

        #region Results
        private IProvideUnits unitProvider { get; }
        /// <summary>
        /// Read only when BuildAllSeries creates a new ShearStrainDataGenerator, so a provider
        /// swapped in here takes effect on the next build.
        /// </summary>
        private IIndividualProfileResultsProvider? results { get; set; }

        public void UpdateResultsProvider(IIndividualProfileResultsProvider? results)
        {
            this.results = results;
        }
        #endregion

        #region Chart Models
        /// <summary>
        /// Chart models that own the panes, axes and series collections; BuildAllSeries adds and
        /// removes series in their seriesDataSource.
        /// </summary>
        public ChartViewModel shearStrainStressRatioChartModel { get; set; }
        public ChartViewModel shearStressRatioChartModel { get; set; }
        #endregion

        #region Charts
        /// <summary>
        /// Chart wrappers that are refreshed from the chart models at the end of each build;
        /// getChartViewModels returns their chartViewModel, not the models above.
        /// </summary>
        public ShearStrainStressRatioChart shearStrainStressRatioChart { get; set; }
        public ShearStressRatioChart shearStressRatioChart { get; set; }
        #endregion

        #region state properties
        /// <summary>
        /// Checked on every build and list update to decide whether the excess PWP and FEM panes,
        /// axes and series exist.
        /// </summary>
        private IProjectSettings projectSettings { get; set; }
        /// <summary>
        /// Both charts have several panes, so the base class treats this view model as multipane.
        /// </summary>
        public override bool isMultipane => true;

        /// <summary>
        /// The toolkit source generator turns this field into a public AnyDataSelected property
        /// that raises change notifications.
        /// </summary>
        [ObservableProperty]
        private bool anyDataSelected;

        /// <summary>
        /// Tracks the last color mode received, so a color-mode message only swaps series colors
        /// when the mode really changes.
        /// </summary>
        private eColorMode currentColorMode;
        #endregion
        #endregion

        /// <summary>
        /// A copy of the caller's layer list; each layer also carries this view model's series map
        /// and selected-motion set.
        /// </summary>
        public IList<ISelectableLayer> soilLayers { get; set; } = new List<ISelectableLayer>();

        #region constructors
        /// <summary>
        /// Set-up order matters: panes and axes must exist before BuildAllSeries runs, and both
        /// chart wrappers must exist because BuildAllSeries ends by calling UpdateChart on them.
        /// </summary>
        public ShearStrainPlotsViewVM(IList<IMotion> motionList, IProvideUnits unitProvider, IList<ISelectableLayer> layerList, IProjectSettings projectSettings, IIndividualProfileResultsProvider? results = null)
        {
            this.results = results;
            this.unitProvider = unitProvider;
            // Copied into a new list, so later clears or replacements of soilLayers do not change
            // the caller's list.
            this.soilLayers = new List<ISelectableLayer>(layerList);
            this.projectSettings = projectSettings;

            // Every motion is added to every layer with no duplicate check, unlike updateList,
            // which skips motions a layer already has.
            foreach (ISelectableLayer layer in soilLayers)
            {
                foreach (IMotion motion in motionList)
                {
                    layer.Motion.Add(motion);
                }
            }

            #region shearStrainStressRatioChartModel setup
            // First chart: panes share a time x axis, with legend and title hidden.
            XYChartOptions shearStrainStressRatioChartOptions = new();
            shearStrainStressRatioChartOptions.ShowLegend = false;
            shearStrainStressRatioChartOptions.ChartTitleVisible = false;

            MultipaneChartOptionsViewModel viewModel = new(shearStrainStressRatioChartOptions);
            CopyableMultipaneChartVM model = new(viewModel);

            // The shared x axis title is "Time" plus the unit string from the unit provider.
            viewModel.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Time", unitProvider.TimeString);

            // The strain pane shows only its y axis; the x axis is drawn on a lower pane.
            shearStrainPane = new PaneViewModel { Title = "Shear Strain (%)", ShowYAxis = true };
            shearStressRatio1Pane = new PaneViewModel { Title = "Shear Stress Ratio (Shear/Eff. Vert.)", ShowXAxis = true, ShowYAxis = true };
            excessPWPRatioPane = new PaneViewModel { Title = "Excess PWP ratio, Ru", ShowXAxis = true, ShowYAxis = true };
            yAxisShearStrain = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = "Shear Strain (%)", Interlaced = true, GridLinesVisible = true } });
            yAxisShearStressRatio1 = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = "Shear Stress Ratio (Shear/Eff. Vert.)", Interlaced = true, GridLinesVisible = true } });
            yAxisExcessPWPRatio = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = "Excess PWP ratio, Ru", Interlaced = true, GridLinesVisible = true } });

            //Add panes to model
            model.panesSource.Add(shearStrainPane);
            model.panesSource.Add(shearStressRatio1Pane);

            model.yAxisSource.Add(yAxisShearStrain);
            model.yAxisSource.Add(yAxisShearStressRatio1);

            // When the PWP pane is added below the ratio pane, the ratio pane hides its x axis so
            // that only the bottom pane shows it.
            if (projectSettings.generateExcessPWP)
            {
                shearStressRatio1Pane.ShowXAxis = false;
                model.panesSource.Add(excessPWPRatioPane);
                model.yAxisSource.Add(yAxisExcessPWPRatio);
            }

            ((MultipaneChartOptionsViewModel?)viewModel)?.UpdateAxisOptionsList(
                model.xAxisSource.Select(x => x.axisOptions).ToList(),
                model.yAxisSource.Select(x => x.axisOptions).ToList());

            // The axis options list was refreshed above so the options view lists the y axes
            // actually added.
            shearStrainStressRatioChartModel = model;
            #endregion

            #region shearStressRatioChartModel setup
            // Second chart: shear stress ratio against shear strain, plus an optional FEM pane
            // against effective vertical stress.
            XYChartOptions shearStressRatioChartOptions = new();
            shearStressRatioChartOptions.ShowLegend = false;
            shearStressRatioChartOptions.ChartTitleVisible = false;

            MultipaneChartOptionsViewModel viewModel2 = new(shearStressRatioChartOptions);
            model = new CopyableMultipaneChartVM(viewModel2);

            // The x axis of this chart is shear strain, and BuildAllSeries later sets its range
            // from the shear strain values.
            viewModel2.XAxisVM.axisOptions.Title = "Shear Strain (%)";
            shearStressRatio2Pane = new PaneViewModel { Title = "Shear Stress Ratio (Shear/Eff. Vert.)", ShowXAxis = true, ShowYAxis = true };
            effectiveVerticalStressPane = new PaneViewModel { Title = "Effective Vertical Stress", ShowXAxis = true, ShowYAxis = true };
            yAxisShearStressRatio2 = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = "Shear Stress Ratio (Shear/Eff. Vert.)", Interlaced = true, GridLinesVisible = true } });
            yAxisShearStressRatio3 = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = "Shear Stress Ratio (Shear/Eff. Vert.)", Interlaced = true, GridLinesVisible = true } });
            // The FEM pane has its own x axis, titled with the pressure unit, because its
            // arguments are stresses rather than strains.
            xAxisEffectiveVerticalStress = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel { Title = unitProvider.addUnitString("Effective Vertical Stress", unitProvider.pressure), Interlaced = true, GridLinesVisible = true } });

            //Add panes to model
            model.panesSource.Add(shearStressRatio2Pane);

            model.yAxisSource.Add(yAxisShearStressRatio2);

            // The FEM pane, its y axis and its x axis are added together and are removed together
            // in updateList.
            if (FemResultsChartHelper.IsFem(projectSettings))
            {
                model.panesSource.Add(effectiveVerticalStressPane);
                model.yAxisSource.Add(yAxisShearStressRatio3);
                model.xAxisSource.Add(xAxisEffectiveVerticalStress);
            }

            ((MultipaneChartOptionsViewModel?)viewModel2)?.UpdateAxisOptionsList(
                model.xAxisSource.Select(x => x.axisOptions).ToList(),
                model.yAxisSource.Select(x => x.axisOptions).ToList());

            shearStressRatioChartModel = model;
            #endregion

            // Must be created before BuildAllSeries, which ends by calling UpdateChart on both
            // wrappers.
            shearStrainStressRatioChart = new ShearStrainStressRatioChart();
            shearStressRatioChart = new ShearStressRatioChart();

            BuildAllSeries();

            // Runs after the first build, so messages only act on charts that already hold series.
            ResigterMessages();
        }
        #endregion

        /// <summary>
        /// Uses the weak-reference messenger, which holds this recipient weakly, so the
        /// registration alone does not keep the view model alive.
        /// </summary>
        private void ResigterMessages()
        {

            // For example, receiving BlendColor twice swaps colors only the first time, because
            // currentColorMode is updated after the comparison.
            WeakReferenceMessenger.Default.Register<ColorModeChangedMessage>(this, (r, m) =>
            {
                if (currentColorMode != m.Value)
                {
                    SwapAllSeriesColor(getChartViewModels());
                }
                currentColorMode = m.Value;
            });

            // Tooltip and properties modes are applied to both chart models so that the two charts
            // stay in the same mode.
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                ChartTooltipModeChangedMessageResponse(shearStressRatioChartModel, m);
                ChartTooltipModeChangedMessageResponse(shearStrainStressRatioChartModel, m);
            });

            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                ChartPropertiesModeChangedMessageResponse(shearStressRatioChartModel, m);
                ChartPropertiesModeChangedMessageResponse(shearStrainStressRatioChartModel, m);
            });
        }

        /// <summary>
        /// Rebuilds the options panel's axis list from the chart's current x and y axis sources; it
        /// does nothing unless the chart is a multipane chart with multipane options.
        /// </summary>
        private static void RefreshAxisOptionsList(ChartViewModel chart)
        {
            if (chart is not IMultiPaneChart multiPane || chart.Options is not MultipaneChartOptionsViewModel viewModel)
            {
                return;
            }

            viewModel.UpdateAxisOptionsList(
                multiPane.xAxisSource.Select(x => x.axisOptions).ToList(),
                multiPane.yAxisSource.Select(x => x.axisOptions).ToList());
        }

        #region Update Lists
        /// <summary>
        /// Reconciles optional panes with the new settings, refreshes the axis option lists and
        /// swaps in the new layers with their motions; it builds no series itself.
        /// </summary>
        public void updateList(IList<IMotion> motionList, IList<ISelectableLayer> layerList, IProjectSettings projectSettings)
        {
            this.projectSettings = projectSettings;

            // If the cast fails, chartModel is null and each Contains(...) == false test is false,
            // so nothing is added.
            var chartModel = shearStrainStressRatioChartModel as IMultiPaneChart;

            if (projectSettings.generateExcessPWP)
            {
                shearStressRatio1Pane.ShowXAxis = false;
                // The Contains checks stop the pane or axis from being added twice when updateList
                // runs repeatedly with PWP enabled.
                if (chartModel?.panesSource.Contains(excessPWPRatioPane) == false)
                    chartModel?.panesSource.Add(excessPWPRatioPane);
                if (chartModel?.yAxisSource.Contains(yAxisExcessPWPRatio) == false)
                    chartModel?.yAxisSource.Add(yAxisExcessPWPRatio);
            }
            else
            {
                // With no PWP pane below it, the ratio pane again shows the time x axis.
                shearStressRatio1Pane.ShowXAxis = true;
                chartModel?.panesSource.Remove(excessPWPRatioPane);
                chartModel?.yAxisSource.Remove(yAxisExcessPWPRatio);
            }

            chartModel = shearStressRatioChartModel as IMultiPaneChart;
            if (FemResultsChartHelper.IsFem(projectSettings))
            {
                // Only the pane is checked; its y and x axes are added in the same step, so the
                // three stay in step.
                if (chartModel?.panesSource.Contains(effectiveVerticalStressPane) == false)
                {
                    chartModel?.panesSource.Add(effectiveVerticalStressPane);
                    chartModel?.yAxisSource.Add(yAxisShearStressRatio3);
                    chartModel?.xAxisSource.Add(xAxisEffectiveVerticalStress);
                }
            }
            else
            {
                chartModel?.panesSource.Remove(effectiveVerticalStressPane);
                chartModel?.yAxisSource.Remove(yAxisShearStressRatio3);
                chartModel?.xAxisSource.Remove(xAxisEffectiveVerticalStress);
            }

            // Needed after pane changes so the options panel lists only axes still in the charts.
            RefreshAxisOptionsList(shearStrainStressRatioChartModel);
            RefreshAxisOptionsList(shearStressRatioChartModel);

            // Motions are stripped from the outgoing layers before they are dropped from the list.
            foreach (var layer in soilLayers)
            {
                layer.Motion.Clear();
            }

            soilLayers.Clear();
            // A fresh copy of layerList, as in the constructor.
            soilLayers = new List<ISelectableLayer>(layerList);

            foreach (ISelectableLayer layer in soilLayers)
            {
                foreach (IMotion motion in motionList)
                {
                    //only add motions that aren't already in the layer's motion list
                    if (!layer.Motion.Contains(motion))
                    {
                        layer.Motion.Add(motion);
                    }
                }
            }
        }
        #endregion

        #region Series Creation
        /// <summary>
        /// Wraps ChartSeries construction: attaches the series to a pane and secondary axes, sets a
        /// crosshair label from the series placeholder, yName and value placeholder, and loads the
        /// x/y arrays. xAxis is only passed for the FEM effective-stress series.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, string xName, string yName,
                                                double[] arguments, double[] values,
                                                IChartPane chartPane, IAxis yAxis,
                                                XYSeriesOptionsViewModel seriesOptions,
                                                IAxis? xAxis = null)
        {
            var ret = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                secondaryXAxis = xAxis,
                CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}"
            };
            ret.SetXyData(arguments, values);

            return ret;
        }

        /// <summary>
        /// Maps (time, value) tuples one-to-one to ChartDoubleData points in the same order.
        /// </summary>
        public static IList<ChartDoubleData> ConvertToChartData(IList<(double timeSec, double value)> data) =>
            data.Select(t => new ChartDoubleData(t.timeSec, t.value)).ToList();
        #endregion
        #region Build All Series
        /// <summary>
        /// Adds series for newly selected motions on selected layers, removes series of deselected
        /// motions and layers, and recomputes axis ranges from all selected motions. Motions that
        /// already have series keep them; only their data ranges are counted again.
        /// </summary>
        public void BuildAllSeries(CancellationToken? token = null)
        {
            // A responder to this message can suppress the whole build; nothing, including axis
            // bounds, is changed in that case.
            if (WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response)
                return;

            // Sentinel start values: the first real value replaces MaxValue as minimum and
            // MinValue as maximum.
            double yAxisShearStrainMin = double.MaxValue;
            double yAxisShearStrainMax = double.MinValue;
            double yAxisShearStressRatio1Min = double.MaxValue;
            double yAxisShearStressRatio1Max = double.MinValue;
            double yAxisShearStressRatio2Min = double.MaxValue;
            double yAxisShearStressRatio2Max = double.MinValue;
            double yAxisShearStressRatio3Min = double.MaxValue;
            double yAxisShearStressRatio3Max = double.MinValue;
            double xAxisEffectiveVerticalStressMin = double.MaxValue;
            double xAxisEffectiveVerticalStressMax = double.MinValue;
            double excessPWPRatioMin = double.MaxValue;
            double excessPWPRatioMax = double.MinValue;

            // Bounds are cleared before the new range is computed; the FEM and PWP axes are
            // cleared only when those panes are in use.
            yAxisShearStrain.Max = yAxisShearStrain.Min = null;
            yAxisShearStressRatio1.Max = yAxisShearStressRatio1.Min = null;
            yAxisShearStressRatio2.Max = yAxisShearStressRatio2.Min = null;

            if (FemResultsChartHelper.IsFem(projectSettings))
            {
                yAxisShearStressRatio3.Max = yAxisShearStressRatio3.Min = null;
                xAxisEffectiveVerticalStress.Max = xAxisEffectiveVerticalStress.Min = null;
            }

            if (projectSettings.generateExcessPWP)
            {
                yAxisExcessPWPRatio.Max = yAxisExcessPWPRatio.Min = null;
            }

            // Despite the names, the "time" list collects series for the first chart (strain,
            // ratio, PWP against time) and the "yAmplification" list collects series for the
            // second chart.
            List<IChartSeries> successfulSeriesListyAmplification = new();
            List<IChartSeries> successfulSeriesListtime = new();
            // A single generator is reused; each Generate call replaces the arrays read below with
            // data for one motion and layer.
            ShearStrainDataGenerator generator = new(results);

            foreach (SelectableLayerVM layer in soilLayers)
            {
                // A null token never cancels.
                if (token?.IsCancellationRequested == true)
                {
                    //We just break instad of returning because it will break the DeepSoil tests.
                    //DeepSoil seemed to generate results plots even when there is cancellation.
                    //This is different than to Deconvolution Charts. Refreshing charts yields to some weird behaviours too
                    if (successfulSeriesListyAmplification.Any() || successfulSeriesListtime.Any())
                        break;
                    else
                        return;
                }

                // Each layer holds dictionaries keyed by view model, so this instance's series and
                // selection are kept under its own key; they must exist before the selected and
                // deselected branches index them.
                if (!layer.motionSeriesMap.ContainsKey(this))
                    layer.motionSeriesMap.Add(this, new());
                if (!layer.previouslySelectedMotionIds.ContainsKey(this))
                    layer.previouslySelectedMotionIds.Add(this, new());

                if (layer.IsSelected)
                {
                    double layerColorWeight = 1.0;

                    // Selected motions in the order they were selected; the order sets the color
                    // weight each motion gets.
                    List<MotionVM> selectedMotions = layer.Motion.OfType<MotionVM>()
                        .Where(m => m.isSelected)
                        .OrderBy(m => m.SelectionIndex)
                        .ToList();

                    var currentSelectedMotionIds = selectedMotions.Select(m => m.ID).ToHashSet();

                    if (layer.previouslySelectedMotionIds.ContainsKey(this))
                    {
                        // Motions selected last build but not now; their tracked series are
                        // removed from both charts, since one list holds series of both.
                        var removedMotionIds = layer.previouslySelectedMotionIds[this]
                            .Except(currentSelectedMotionIds)
                            .ToList();

                        foreach (var removedId in removedMotionIds)
                        {
                            if (layer.motionSeriesMap[this].TryGetValue(removedId, out var removedSeriesList))
                            {
                                foreach (var removedSeries in removedSeriesList)
                                {
                                    shearStrainStressRatioChartModel.seriesDataSource.Remove(removedSeries);
                                    shearStressRatioChartModel.seriesDataSource.Remove(removedSeries);
                                }
                                layer.motionSeriesMap[this].Remove(removedId);
                            }
                        }
                    }

                    foreach (var motion in selectedMotions)
                    {
                        // Vertical input motions get no series, add nothing to axis ranges and do
                        // not lower the color weight.
                        if (FemResultsChartHelper.IsVerticalInputMotion(projectSettings, motion, layer.Motion))
                            continue;

                        // Runs for every selected motion, even one already charted, because its
                        // arrays feed the axis ranges below.
                        generator.Generate(motion, layer, unitProvider);

                        // Series are built only for motions that have no tracked entry yet.
                        if (!layer.motionSeriesMap[this].ContainsKey(motion.ID))
                        {
                            // This also removes series whose names are built from "<motion> using
                            // <layer>" even when they are not tracked in the map, so a rebuild
                            // does not leave a duplicate on the chart.
                            ClearMotionSeriesFromCharts(layer, motion);

                            var seriesListtime = new List<ChartSeries>();
                            var seriesListyAmplification = new List<ChartSeries>();

                            // The raw weight is 1.0 for the first motion and falls with each later
                            // one; the helper scales it before blending the layer color with the
                            // motion color.
                            double motionColorWeight = layerColorWeight.ScaleSeriesLayerBlendWeight();
                            var blended = layer.Layer.Color.Blend(motion.Color, motionColorWeight);
                            // In BlendColor mode the line uses the blend and the tooltip the pure
                            // motion color; in other modes the two swap.
                            var lineColor = currentColorMode == eColorMode.BlendColor ? blended : motion.Color;
                            var tooltipColor = currentColorMode == eColorMode.BlendColor ? motion.Color : blended;
                            var extraData = (motionColorWeight, tooltipColor);

                            // These names end with "<motion> using <layer>", which
                            // RemoveSeriesByNameMarker matches later.
                            var seriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Shear Strain (%) of " + motion.Name + " using " + layer.Layer.NameWithIndex };
                            var seriesOptions2 = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Shear Stress of " + motion.Name + " using " + layer.Layer.NameWithIndex };

                            // An empty or all-zero value array empties both values and arguments,
                            // so the series exists but draws nothing; for example values {0, 0, 0}
                            // give two empty arrays.
                            var shearStrainVals = generator.shearStrainVals.Length == 0 || generator.shearStrainVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStrainVals;
                            var shearStrainArgs = generator.shearStrainVals.Length == 0 || generator.shearStrainVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStrainArgs;

                            var shearStressRatioVals = generator.shearStressRatioVals.Length == 0 || generator.shearStressRatioVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStressRatioVals;
                            var shearStressRatioArgs = generator.shearStressRatioVals.Length == 0 || generator.shearStressRatioVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStressRatioArgs;

                            var shearStrainToShearStressRatioVals = generator.shearStrainToShearStressRatioVals.Length == 0 || generator.shearStrainToShearStressRatioVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStrainToShearStressRatioVals;
                            var shearStrainToShearStressRatioArgs = generator.shearStrainToShearStressRatioVals.Length == 0 || generator.shearStrainToShearStressRatioVals.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.shearStrainToShearStressRatioArgs;

                            // This pair is tested on the argument array rather than the value
                            // array, so all-zero effective stresses blank the series.
                            var effectiveVerticalStressToShearStressRatioVals = generator.effectiveVerticalStressToShearStressRatioArgs.Length == 0 || generator.effectiveVerticalStressToShearStressRatioArgs.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.effectiveVerticalStressToShearStressRatioVals;
                            var effectiveVerticalStressToShearStressRatioArgs = generator.effectiveVerticalStressToShearStressRatioArgs.Length == 0 || generator.effectiveVerticalStressToShearStressRatioArgs.All(x => x == 0.0)
                                ? Array.Empty<double>()
                                : generator.effectiveVerticalStressToShearStressRatioArgs;

                            var shearStrainSeries = createSeries(SeriesType.Line, motion.Name, string.Empty, shearStrainArgs, shearStrainVals, shearStrainPane, yAxisShearStrain, seriesOptions);
                            shearStrainSeries.extraData = extraData;
                            ChangeSeriesColor(shearStrainSeries, lineColor);
                            seriesListyAmplification.Add(shearStrainSeries);

                            var shearStressRatio1Series = createSeries(SeriesType.Line, motion.Name, string.Empty, shearStressRatioArgs, shearStressRatioVals, shearStressRatio1Pane, yAxisShearStressRatio1, seriesOptions2);
                            shearStressRatio1Series.extraData = extraData;
                            ChangeSeriesColor(shearStressRatio1Series, lineColor);
                            seriesListyAmplification.Add(shearStressRatio1Series);

                            // A scatter line because the x axis is shear strain, which does not
                            // rise steadily as time does.
                            var shearStressRatio2Series = createSeries(SeriesType.ScatterLine, motion.Name, string.Empty, shearStrainToShearStressRatioArgs, shearStrainToShearStressRatioVals, shearStressRatio2Pane, yAxisShearStressRatio2, seriesOptions2);
                            shearStressRatio2Series.extraData = extraData;
                            ChangeSeriesColor(shearStressRatio2Series, lineColor);
                            seriesListtime.Add(shearStressRatio2Series);

                            if (FemResultsChartHelper.IsFem(projectSettings))
                            {
                                var shearStressRatio3Series = createSeries(SeriesType.Line, motion.Name, string.Empty, effectiveVerticalStressToShearStressRatioArgs, effectiveVerticalStressToShearStressRatioVals, effectiveVerticalStressPane, yAxisShearStressRatio3, seriesOptions2, xAxisEffectiveVerticalStress);
                                shearStressRatio3Series.extraData = extraData;
                                ChangeSeriesColor(shearStressRatio3Series, lineColor);
                                seriesListtime.Add(shearStressRatio3Series);
                            }

                            if (projectSettings.generateExcessPWP)
                            {
                                // Complementary equivalent linear motions always get an empty PWP
                                // series, as do empty or all-zero PWP arrays.
                                var excessPWPRatioVals = motion.Type == eMotionVMType.Complementary_Equivalent_Linear || generator.excessPWPRatioVals.Length == 0 || generator.excessPWPRatioVals.All(x => x == 0.0)
                                    ? Array.Empty<double>()
                                    : generator.excessPWPRatioVals;
                                var excessPWPRatioArgs = motion.Type == eMotionVMType.Complementary_Equivalent_Linear || generator.excessPWPRatioVals.Length == 0 || generator.excessPWPRatioVals.All(x => x == 0.0)
                                    ? Array.Empty<double>()
                                    : generator.excessPWPRatioArgs;

                                var seriesOptions3 = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Excess PWP ratio, Ru of " + motion.Name + " using " + layer.Layer.NameWithIndex };
                                var excessPWPSeries = createSeries(SeriesType.Line, motion.Name, string.Empty, excessPWPRatioArgs, excessPWPRatioVals, excessPWPRatioPane, yAxisExcessPWPRatio, seriesOptions3);
                                excessPWPSeries.extraData = extraData;
                                ChangeSeriesColor(excessPWPSeries, lineColor);
                                seriesListyAmplification.Add(excessPWPSeries);
                            }

                            // First-chart series go to successfulSeriesListtime and second-chart
                            // series to successfulSeriesListyAmplification, matching the AddRange
                            // targets below.
                            successfulSeriesListtime.AddRange(seriesListyAmplification);
                            successfulSeriesListyAmplification.AddRange(seriesListtime);

                            // The stored list is seriesListyAmplification itself with the other
                            // series appended, so the map entry holds every series built for this
                            // motion.
                            layer.motionSeriesMap[this][motion.ID] = seriesListyAmplification;
                            layer.motionSeriesMap[this][motion.ID].AddRange(seriesListtime);
                        }

                        (yAxisShearStrainMin, yAxisShearStrainMax) = UpdateMinMaxRange(generator.shearStrainVals, yAxisShearStrainMin, yAxisShearStrainMax);
                        (yAxisShearStressRatio1Min, yAxisShearStressRatio1Max) = UpdateMinMaxRange(generator.shearStressRatioVals, yAxisShearStressRatio1Min, yAxisShearStressRatio1Max);
                        (yAxisShearStressRatio2Min, yAxisShearStressRatio2Max) = UpdateMinMaxRange(generator.shearStrainToShearStressRatioVals, yAxisShearStressRatio2Min, yAxisShearStressRatio2Max);

                        // Ranges use the raw generator arrays, not the emptied copies above, so a
                        // series blanked for being all zeros still adds 0 to the range.
                        if (FemResultsChartHelper.IsFem(projectSettings))
                        {
                            (yAxisShearStressRatio3Min, yAxisShearStressRatio3Max) = UpdateMinMaxRange(generator.effectiveVerticalStressToShearStressRatioVals, yAxisShearStressRatio3Min, yAxisShearStressRatio3Max);
                            (xAxisEffectiveVerticalStressMin, xAxisEffectiveVerticalStressMax) = UpdateMinMaxArgumentRange(generator.effectiveVerticalStressToShearStressRatioArgs, xAxisEffectiveVerticalStressMin, xAxisEffectiveVerticalStressMax);
                        }

                        if (projectSettings.generateExcessPWP)
                        {
                            (excessPWPRatioMin, excessPWPRatioMax) = UpdateMinMaxRange(generator.excessPWPRatioVals, excessPWPRatioMin, excessPWPRatioMax);
                        }

                        // Lowered by 1 / total layer motions, not selected ones; with four motions
                        // the raw weights are 1.0, 0.75, 0.5 and 0.25.
                        layerColorWeight -= 1.0 / layer.Motion.Count;
                    }

                    // Stored so the next build can spot which motions were deselected.
                    layer.previouslySelectedMotionIds[this] = currentSelectedMotionIds;
                }
                else
                {
                    // An unselected layer loses all series this instance tracked for it, and its
                    // selection record is emptied so reselection rebuilds them.
                    foreach (var motionSeriesList in layer.motionSeriesMap[this])
                    {
                        foreach (var series in motionSeriesList.Value)
                        {
                            shearStrainStressRatioChartModel.seriesDataSource.Remove(series);
                            shearStressRatioChartModel.seriesDataSource.Remove(series);
                        }
                    }
                    layer.motionSeriesMap[this].Clear();
                    layer.previouslySelectedMotionIds[this].Clear();
                }
            }

            // New series are added in one batch per chart, only when the source is a batch
            // collection and there is something to add.
            if (shearStrainStressRatioChartModel.seriesDataSource is BatchObservableCollection<IChartSeries> time && successfulSeriesListtime.Any())
            {
                time.AddRange(successfulSeriesListtime);
            }

            if (shearStressRatioChartModel.seriesDataSource is BatchObservableCollection<IChartSeries> shearStrain && successfulSeriesListyAmplification.Any())
            {
                shearStrain.AddRange(successfulSeriesListyAmplification);
            }

            UpdateAxisMinMax(yAxisShearStrain, yAxisShearStrainMin, yAxisShearStrainMax);
            UpdateAxisMinMax(yAxisShearStressRatio1, yAxisShearStressRatio1Min, yAxisShearStressRatio1Max);
            UpdateAxisMinMax(yAxisShearStressRatio2, yAxisShearStressRatio2Min, yAxisShearStressRatio2Max);

            if (FemResultsChartHelper.IsFem(projectSettings))
            {
                UpdateAxisMinMax(yAxisShearStressRatio3, yAxisShearStressRatio3Min, yAxisShearStressRatio3Max);
                UpdateAxisMinMax(xAxisEffectiveVerticalStress, xAxisEffectiveVerticalStressMin, xAxisEffectiveVerticalStressMax);
            }

            // The PWP axis keeps null bounds unless some PWP value moved both sentinels.
            if (excessPWPRatioMin != double.MaxValue && excessPWPRatioMax != double.MinValue && projectSettings.generateExcessPWP)
            {
                UpdateAxisMinMax(yAxisExcessPWPRatio, excessPWPRatioMin, excessPWPRatioMax);
            }

            // The second chart's x axis is shear strain, so it takes the strain value range found
            // for the first chart's strain axis.
            if (shearStressRatioChartModel.Options is MultipaneChartOptionsViewModel shearStressRatioOptions)
            {
                shearStressRatioOptions.XAxisVM.Min = yAxisShearStrainMin;
                shearStressRatioOptions.XAxisVM.Max = yAxisShearStrainMax;
            }

            shearStrainStressRatioChart.UpdateChart(shearStrainStressRatioChartModel);
            shearStressRatioChart.UpdateChart(shearStressRatioChartModel);
        }
        #endregion

        /// <summary>
        /// Removes tracked series for this motion and layer, then also removes any series found by
        /// name, as the comment in BuildAllSeries explains.
        /// </summary>
        private void ClearMotionSeriesFromCharts(SelectableLayerVM layer, MotionVM motion)
        {
            if (layer.motionSeriesMap[this].TryGetValue(motion.ID, out var motionSeriesList))
            {
                foreach (var series in motionSeriesList)
                {
                    shearStrainStressRatioChartModel.seriesDataSource.Remove(series);
                    shearStressRatioChartModel.seriesDataSource.Remove(series);
                }
                layer.motionSeriesMap[this].Remove(motion.ID);
            }

            // Same "<motion> using <layer>" suffix used in the series names built in
            // BuildAllSeries.
            var seriesNameMarker = motion.Name + " using " + layer.Layer.NameWithIndex;
            RemoveSeriesByNameMarker(shearStrainStressRatioChartModel, seriesNameMarker);
            RemoveSeriesByNameMarker(shearStressRatioChartModel, seriesNameMarker);
        }

        /// <summary>
        /// Matches only the three name prefixes this class uses; a source that is not a batch
        /// collection is left as is.
        /// </summary>
        private static void RemoveSeriesByNameMarker(ChartViewModel chart, string marker)
        {
            if (chart.seriesDataSource is not BatchObservableCollection<IChartSeries> source)
                return;

            // The matches are copied with ToList before removal so the collection is not changed
            // while it is being enumerated.
            foreach (var series in source
                .Where(s => s.SeriesName == "Shear Strain (%) of " + marker
                    || s.SeriesName == "Shear Stress of " + marker
                    || s.SeriesName == "Excess PWP ratio, Ru of " + marker)
                .ToList())
            {
                source.Remove(series);
            }
        }

        #region Get Charts
        /// <summary>
        /// Returns the two wrappers' view models, time chart first; color swaps act on these.
        /// </summary>
        public override IList<ChartViewModel> getChartViewModels()
        {
            var charts = new List<ChartViewModel>();
            charts.Add(shearStrainStressRatioChart.chartViewModel);
            charts.Add(shearStressRatioChart.chartViewModel);
            return charts;
        }
        #endregion
    }
}
