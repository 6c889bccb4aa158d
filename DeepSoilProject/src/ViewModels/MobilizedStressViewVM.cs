/*
 * Builds a four-pane depth chart. The first pane shows soil layer bars with dashed boundary lines;
 * the other three show mobilized shear stress, normalized shear stress and mobilized friction
 * angle, one line per selected motion that is not a vertical input motion. Built series are cached
 * in _seriesMap, keyed by _layerChartId for the layer bars or by motion ID, so a rebuild adds
 * series only for newly selected motions and removes those of deselected ones. When no results are
 * available, random placeholder data from ChartDataGenerator fills the panes. A red reference line
 * on the normalized pane is replaced on every build.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using EngineeringUnits;
using LORRAVIA.Charting;
using System.Drawing;
using System.Linq;
using System.Threading;
using Color = System.Drawing.Color;

namespace DeepSoilProject.ViewModels;

/// <summary>
/// A pane whose visibility setter raises a change notification on every assignment, even when the
/// value is unchanged; panes start visible.
/// </summary>
public class CollapsablePaneViewModel : PaneViewModel
{
    public bool IsVisible
    {
        get => isVisible;
        set
        {
            isVisible = value;
            NotifyPropertyChanged(nameof(IsVisible));
        }
    }
    bool isVisible = true;
}

public partial class MobilizedStressViewVM : DeepSoilChartViewModel
{
    #region Properties

    /// <summary>
    /// Passed to FemResultsChartHelper to decide which motions are vertical input motions and get
    /// no series.
    /// </summary>
    private IProjectSettings projectSettings { get; set; }
    private IIndividualProfileResultsProvider results { get; set; }
    /// <summary>
    /// Only swaps the provider: series already cached in _seriesMap keep their old data until their
    /// motion is deselected and later reselected.
    /// </summary>
    public void UpdateResultsProvider(IIndividualProfileResultsProvider results)
    {
        this.results = results;
    }

    /// <summary>
    /// Hmm we have to keep track of the unit provider, as chartinfo only stores 
    /// the chart viewmodel, and not the vm which generates it.
    /// </summary>

    //Stored after initialization to keep updates
    public IProvideUnits unitProvider { get; }
    /// <summary>
    /// The constructor and updateList both copy motions into this object's own list rather than
    /// keeping the caller's list.
    /// </summary>
    public IList<IMotion> motionList { get; set; }

    // We need these lists to remember unselected motions
    public IList<ISelectableLayer> soilLayers { get; set; }

    /// <summary>
    /// Drives the layer bars, the boundary lines and the depth extent of the reference line;
    /// updateList does not change it.
    /// </summary>
    public IList<ISoilLayer> allLayers { get; set; }

    // stores y axes here so that we can modify them when changing units
    IAxis yAxisLayer { get; }
    /// <summary>
    /// Kept as fields so that BuildAllSeries can reset their titles and ranges on each rebuild.
    /// </summary>
    IAxis yAxisMobilizedStress { get; }
    IAxis yAxisNormalizedStress { get; }
    IAxis yAxisMobilizedFrictionAngle { get; }

    IChartPane LayerPane { get; set; }
    IChartPane MobilizedStressPane { get; set; }
    IChartPane NormalizedStressPane { get; set; }
    IChartPane MobilizedFrictionAnglePane { get; set; }

    /// <summary>
    /// Currently not used , supresss CA1822 warning
    /// </summary>
    public override bool isMultipane => true;

    /// <summary>
    /// Upper bounds for the random placeholder values of the three result panes.
    /// </summary>
    const double MobilizedStressMaxVal = 400;
    const double NormalizedStressMaxVal = 8;
    const double MobilizedFrictionAngleMaxVal = 180;
    /// <summary>
    /// Used only in the reference line's title; the plotted height comes from the default argument
    /// of PlotEffectiveVertialStress.
    /// </summary>
    const double MobilizedVerticalStress = 0.22;

    [ObservableProperty]
    bool anyDataSelected;

    #endregion Properties

    #region Fields

    bool _isConstantLinesVisible = false;
    /// <summary>
    /// Key under which the layer bars are stored in _seriesMap, so they are built once and then
    /// skipped on later rebuilds.
    /// </summary>
    Guid _layerChartId = Guid.NewGuid();

    #endregion Fields

    #region Constructor

    public MobilizedStressViewVM(IList<IMotion> motionList,
        IProvideUnits unitProvider,
        IList<ISoilLayer> layerList,
        IProjectSettings projectSettings,
        IIndividualProfileResultsProvider? results = null)
    {
        this.projectSettings = projectSettings;
        this.results = results;
        this.unitProvider = unitProvider;
        soilLayers = new List<ISelectableLayer>();
        allLayers = layerList;
        this.motionList = new List<IMotion>();
        foreach (var motion in motionList)
        {
            this.motionList.Add(motion);
        }

        ChartOptions = new MultipaneChartOptionsViewModel(new XYChartOptions()
        {
            ShowLegend = false,
            SwapAxes = true,
        })
        { XGridLinesVisible = true };

        ChartOptions.XAxisVM.axisOptions.Interlaced = true;
        ChartOptions.XAxisVM.axisOptions.Reverse = true;
        ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, false);
        // This local shadows the chartViewModel member until it is assigned below, so everything
        // up to that point configures the local instance.
        var chartViewModel = new SoilLayerMultipaneChartVM(ChartOptions);

        // The layer axis hides labels, tick marks and grid lines, because the bars there carry
        // only layer names and thicknesses.
        yAxisLayer = new AxisViewModel(new AxisModel()
        {
            axisOptionsModel = new AxisOptionsModel()
            {
                Title = "Layers",
                IsVisible = true,
                GridLinesVisible = false,
                IsLabelVisible = false,
                TickmarksVisible = false,
                TickmarksMinorVisible = false,
            },
        });
        yAxisMobilizedStress = new AxisViewModel(new AxisModel()
        {
            axisOptionsModel = new AxisOptionsModel()
            {
                Title = unitProvider.addUnitString("Mobilized Shear Stress", unitProvider.pressure, false),
                Interlaced = true,
                GridLinesVisible = true,
            },
        });
        yAxisNormalizedStress = new AxisViewModel(new AxisModel()
        {
            axisOptionsModel = new AxisOptionsModel()
            {
                Title = "Normalized shear stress (Shear/Eff. Vert.)",
                Interlaced = true,
                GridLinesVisible = true,
            },
        });
        yAxisMobilizedFrictionAngle = new AxisViewModel(new AxisModel()
        {
            axisOptionsModel = new AxisOptionsModel()
            {
                Title = unitProvider.addUnitString("Mobilized friction angle", unitProvider.angle, false),
                Interlaced = true,
                GridLinesVisible = true,
            },
        });

        // The layer pane hides its title but shows both axes, while the three result panes show a
        // y axis titled after their own axis.
        LayerPane = new CollapsablePaneViewModel()
        {
            Title = yAxisLayer.axisOptions.Title,
            TitleVisible = false,
            ShowXAxis = true,
            ShowYAxis = true
        };
        MobilizedStressPane = new CollapsablePaneViewModel() { Title = yAxisMobilizedStress.axisOptions.Title, ShowYAxis = true };
        NormalizedStressPane = new CollapsablePaneViewModel() { Title = yAxisNormalizedStress.axisOptions.Title, ShowYAxis = true };
        MobilizedFrictionAnglePane = new CollapsablePaneViewModel() { Title = yAxisMobilizedFrictionAngle.axisOptions.Title, ShowYAxis = true };

        // Axes and panes are added in the same order: layer, mobilized stress, normalized stress,
        // friction angle.
        chartViewModel.yAxisSource.Add(yAxisLayer);
        chartViewModel.yAxisSource.Add(yAxisMobilizedStress);
        chartViewModel.yAxisSource.Add(yAxisNormalizedStress);
        chartViewModel.yAxisSource.Add(yAxisMobilizedFrictionAngle);

        chartViewModel.panesSource.Add(LayerPane);
        chartViewModel.panesSource.Add(MobilizedStressPane);
        chartViewModel.panesSource.Add(NormalizedStressPane);
        chartViewModel.panesSource.Add(MobilizedFrictionAnglePane);

        (ChartOptions as MultipaneChartOptionsViewModel)?.UpdateAxisOptionsList(chartViewModel.xAxisSource.Select(x => x.axisOptions).ToList(), chartViewModel.yAxisSource.Select(x => x.axisOptions).ToList());
        // Must be assigned before BuildAllSeries and the message handlers run, since both read the
        // chartViewModel member.
        this.chartViewModel = chartViewModel;

        // Export is hooked up only if the chart is a CopyableMultipaneChartVM.
        if (chartViewModel is CopyableMultipaneChartVM copyableChartVM) copyableChartVM.ExportChartToExcelCommand = ExportChartToExcelCommand;

        // Initial build with no cancellation token, so it runs to completion unless suppressed.
        BuildAllSeries(null);

        ResigterMessages();
    }

    private void ResigterMessages()
    {
        // Registered with the weak messenger; each handler passes along the chart view model
        // current at the time the message arrives.
        WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
        {
            ChartTooltipModeChangedMessageResponse(chartViewModel, m);
        });
        WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
        {
            ChartPropertiesModeChangedMessageResponse(chartViewModel, m);
        });
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// Replaces settings, motions and selectable layers without rebuilding; BuildAllSeries must be
    /// called afterwards to show the change.
    /// </summary>
    public void updateList(IList<IMotion> motionList, IList<ISelectableLayer> layerList, IProjectSettings projectSettings)
    {
        this.projectSettings = projectSettings;

        soilLayers.Clear();
        this.motionList.Clear();

        soilLayers = new List<ISelectableLayer>(layerList);
        foreach (var motion in motionList)
        {
            this.motionList.Add(motion);
        }
    }

    /// <summary>
    /// Builds a series bound to the given pane and secondary y axis. Its crosshair text shows the
    /// series, the value and the depth with the length unit, which is blank when unitProvider is
    /// null. NumData records the point count.
    /// </summary>
    public static ChartSeries createSeries(SeriesType type, string? xName, IList<ChartDoubleData> data,
    string? argName, string? valName, IChartPane? chartPane, IAxis? yAxis, XYSeriesOptionsViewModel? seriesOptions, IProvideUnits? unitProvider)
    {
        var chartSeries = new ChartSeries(type, seriesOptions)
        { Pane = chartPane, secondaryYAxis = yAxis };
        chartSeries.CrosshairLabelPattern = $"{SERIES_STR}: {VAL_STR}\nDepth ({unitProvider?.length?.Unit}): {{A}}";

        chartSeries.SetData(argName, valName, data);

        chartSeries.NumData = data.Count;
        return chartSeries;
    }

    /// <summary>
    /// Updates the chart incrementally. Layer bars are built once, series of deselected motions are
    /// removed, series are built for newly selected motions, and then the reference line, axis
    /// ranges and titles are refreshed. Finally the new series are added in one batch.
    /// </summary>
    public void BuildAllSeries(CancellationToken? token = null)
    {
        if (WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response)
            return;
        // minX1, maxY and maxFriction hold the running maxima for the three panes. If no new
        // motion series is built in this call, they are still double.MinValue when passed on.
        double minX = double.MaxValue; double minFriction = double.MaxValue; double minY = double.MaxValue;
        double minX1 = double.MinValue; double maxFriction = double.MinValue; double maxY = double.MinValue;
        // depth is summed only while the layer bars are first built; it also sets the length of
        // any random placeholder data.
        double depth = 0.0;

        // Runs only while the layer bars are not yet cached; the boundary lines are cleared and
        // rebuilt alongside them. Layers 2 and 3 thick give bars centred at 1 and 3.5, dashed
        // lines at 2 and 5, and a depth range of 0 to 5.
        if (!_seriesMap.ContainsKey(_layerChartId))
        {
            constantLinesSource.Clear();
            List<ConstantLineVM> constantLines = new List<ConstantLineVM>();
            List<IChartSeries> layerSeries = new();
            foreach (var layer in allLayers)
            {
                depth += layer.Thickness;
                var chartTooltip = string.Format("{{S}}: " + "Thickness" + " = {0} {1}", layer.Thickness, unitProvider.length.Unit.ToString());
                var barType = SeriesType.SideBySideBar;
                var seriesOptions = new XYSeriesOptions()
                {
                    SeriesName = layer.Name,
                    Color = layer.Color,
                    ShowLabels = true
                };

                var chartSeries = new StackedChartSeries(barType, new XYSeriesOptionsViewModel(seriesOptions))
                { BarWidth = layer.Thickness };
                // One dashed line at the bottom of each layer, labelled with the layer name,
                // visible according to the current IsConstantLinesVisible setting.
                constantLines.Add(new ConstantLineVM()
                {
                    Color = ChartLabels.layerLineColor,
                    LineStyle = LineStyle.DashThick,
                    Value = depth,
                    Label = layer.Name,
                    IsVisible = IsConstantLinesVisible
                });

                chartSeries.Pane = LayerPane;
                chartSeries.CrosshairLabelPattern = chartTooltip;
                chartSeries.SetData("arg", "val", new List<StackedLayer> { new StackedLayer(layer, depth - layer.Thickness / 2, SoilLayerChartUCVM.layerBarHeight) });
                layerSeries.Add(chartSeries);
            }

            ChartOptions.MaxX = depth;
            ChartOptions.MinX = 0;

            // The bars are recorded in the map even when the series source is not a
            // BatchObservableCollection, in which case AddRange is not reached.
            _seriesMap[_layerChartId] = layerSeries;
            (constantLinesSource as BatchObservableCollection<ConstantLineVM>)?.AddRange(constantLines);
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batchCollection)
            {
                batchCollection.AddRange(layerSeries);
            }
        }

        // Only selected MotionVM items count, ordered by SelectionIndex so that new series are
        // added in selection order.
        var filteredMotions = motionList.OfType<MotionVM>().Where(m => m.isSelected).OrderBy(m => m.SelectionIndex).ToList();
        var selectedFilteredGuids = filteredMotions.Select(m => m.ID).ToHashSet();

        // Removes the three series of each motion that was selected last time but not now. With
        // {A,B} before and {B,C} now, A is removed, C is built and B is left untouched.
        if (_previouslySelectedIds.Any())
        {
            var removedIdsList = _previouslySelectedIds.Except(selectedFilteredGuids).ToList();
            foreach (var removedId in removedIdsList)
            {
                if (_seriesMap.TryGetValue(removedId, out var seriesList))
                {
                    foreach (var series in seriesList)
                    {
                        chartViewModel.seriesDataSource.Remove(series);
                    }
                    _seriesMap.Remove(removedId);
                }
            }
        }

        // The below code only adds the chart if its not already in the chartviewmodel
        // Thus, the chart is not unnecessarily rebuilt even if it is already present
        List<IChartSeries> newChart = new List<IChartSeries>();
        foreach (var motion in filteredMotions)
        {
            // Vertical input motions get no series at all.
            if (FemResultsChartHelper.IsVerticalInputMotion(projectSettings, motion, motionList) is false)
            {
                // On cancellation, series already built in this call are kept and added. If none
                // were built, the method returns before the axes, titles and
                // _previouslySelectedIds are updated. Unbuilt motions stay out of the map, so a
                // later call builds them.
                if (token?.IsCancellationRequested is true)
                {
                    if (newChart.Any()) break;
                    else return;
                }

                // Motions already cached are skipped, so their series are not rebuilt.
                if (!_seriesMap.ContainsKey(motion.ID))
                {
                    var motionSeriesList = new List<IChartSeries>();
                    var mobilizedSeriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions());
                    mobilizedSeriesOptions.SeriesName = "Mobilized Stress value of " + motion.Name + " (" + unitProvider.pressure + ")";
                    var normalizedSeriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions());
                    normalizedSeriesOptions.SeriesName = "Normalized Stress value of " + motion.Name;
                    var mobilizedFrictionOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions());
                    mobilizedFrictionOptions.SeriesName = "Mobilized Friction Angle value of " + motion.Name + " (" + unitProvider.angle + ")";

                    // Falls back to random data when there is no results provider or it returns
                    // null.
                    var mobilizedStressData = results?.GetMobilizedStressData(motion)
                                    ?? ChartDataGenerator.GenerateRandomChartData(MobilizedStressMaxVal, depth);
                    var mobilizedStressSeries = createSeries(SeriesType.Line, motion.Name, mobilizedStressData, "Argument", "Value", MobilizedStressPane, yAxisMobilizedStress, mobilizedSeriesOptions, unitProvider);
                    var normalizedStressData = results?.GetNormalizedStressData(motion)
                                    ?? ChartDataGenerator.GenerateRandomChartData(NormalizedStressMaxVal, depth);
                    var normalizedStressSeries = createSeries(SeriesType.Line, motion.Name, normalizedStressData, "Argument", "Value", NormalizedStressPane, yAxisNormalizedStress, normalizedSeriesOptions, unitProvider);
                    var mobilizedStressFrictionAngleData = results?.GetMobilizedFrictionAngleData(motion)
                                    ?? ChartDataGenerator.GenerateRandomChartData(MobilizedFrictionAngleMaxVal, depth);
                    var mobilizedStressFrictionAngleSeries = createSeries(SeriesType.Line, motion.Name, mobilizedStressFrictionAngleData, "Argument", "Value", MobilizedFrictionAnglePane, yAxisMobilizedFrictionAngle, mobilizedFrictionOptions, unitProvider);

                    // All three series of a motion share its colour.
                    ChangeSeriesColor(mobilizedStressSeries, motion.Color);
                    motionSeriesList.Add(mobilizedStressSeries);
                    ChangeSeriesColor(normalizedStressSeries, motion.Color);
                    motionSeriesList.Add(normalizedStressSeries);
                    ChangeSeriesColor(mobilizedStressFrictionAngleSeries, motion.Color);
                    motionSeriesList.Add(mobilizedStressFrictionAngleSeries);

                    // The map entry lets later calls skip or remove this motion; the bounds below
                    // are widened only by newly built data.
                    _seriesMap[motion.ID] = motionSeriesList;
                    newChart.AddRange(motionSeriesList);

                    (minX, minX1) = UpdateMinMaxRange(mobilizedStressData, minX, minX1);
                    (minY, maxY) = UpdateMinMaxRange(normalizedStressData, minY, maxY);
                    (minFriction, maxFriction) = UpdateMinMaxRange(mobilizedStressFrictionAngleData, minFriction, maxFriction);
                }
            }
        }

        // Refreshed on every call, whether or not any motion series was added.
        PlotEffectiveVertialStress();
        // Each result axis starts at 0 and ends at the maximum found among this call's newly built
        // series.
        UpdateAxisMinMax(yAxisMobilizedStress, 0, minX1, 0);
        UpdateAxisMinMax(yAxisNormalizedStress, 0, maxY, 0);
        UpdateAxisMinMax(yAxisMobilizedFrictionAngle, 0, maxFriction, 0);
        // Titles are reset on every build, so a unit change shows up on the next rebuild.
        ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, false);
        yAxisMobilizedStress.axisOptions.Title = unitProvider.addUnitString("Mobilized Shear Stress", unitProvider.pressure, false);
        yAxisMobilizedFrictionAngle.axisOptions.Title = unitProvider.addUnitString("Mobilized friction angle", unitProvider.angle, false);
        // Stored after the build as the baseline for the next call's removal step.
        _previouslySelectedIds = selectedFilteredGuids;
        if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batch1)
        {
            batch1.AddRange(newChart);
        }
    }

    /// <summary>
    /// Draws a horizontal step line at yVal across the full profile depth; layers 2 and 3 thick
    /// with the default give points (5, 0.22) and (0, 0.22). An existing series with the same title
    /// is replaced at its position rather than added again.
    /// </summary>
    void PlotEffectiveVertialStress(double yVal = .22)
    {
        var limit = allLayers.Sum(x => x.Thickness);

        List<ChartDoubleData> chartDatas = new List<ChartDoubleData>()
    {
        new(limit, yVal),
        new(0, yVal),
    };

        string title = MobilizedVerticalStress.ToString() + " * Eff.Vert.Stress";
        var seriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()
        {
            SeriesName = title,
            Color = Color.Red,
            ShowLabels = true
        });
        var effSeries = createSeries(SeriesType.StepLine, title, chartDatas, "Argument", "Value", NormalizedStressPane, yAxisNormalizedStress, seriesOptions, unitProvider);
        ChangeSeriesColor(effSeries, Color.Red);
        var existingSeries = chartViewModel.seriesDataSource
            .FirstOrDefault(x => x.SeriesName == title);

        if (existingSeries == null)
        {
            chartViewModel.seriesDataSource.Add(effSeries);
        }
        else
        {
            var index = chartViewModel.seriesDataSource.IndexOf(existingSeries);
            if (index == -1)
                return;

            chartViewModel.seriesDataSource[index] = effSeries;
        }
    }
    #endregion Methods
    /// <summary>
    /// Setting the same value does nothing; a change notifies listeners and then pushes the new
    /// visibility to every boundary line.
    /// </summary>
    public bool IsConstantLinesVisible
    {
        get => _isConstantLinesVisible;
        set
        {
            if (_isConstantLinesVisible == value) return;

            _isConstantLinesVisible = value;
            OnPropertyChanged(nameof(IsConstantLinesVisible));
            UpdateConstantLinesVisible(value);
        }
    }

    void UpdateConstantLinesVisible(bool visible) => SoilLayerChartUCVM.updateConstantLinesVisible(visible, constantLinesSource);

    XYChartOptionsViewModel ChartOptions { get; }

    /// <summary>
    /// Returns the multipane chart's own line collection. For any other chart type it returns a new
    /// empty collection on each read, so changes made to it are not kept.
    /// </summary>
    public IList<ConstantLineVM> constantLinesSource
    {
        get
        {
            if (chartViewModel is SoilLayerMultipaneChartVM soilChartViewModel)
            {
                return soilChartViewModel.constantLinesSource;
            }
            else
            {
                // Fallback: return empty list if cast fails
                return new BatchObservableCollection<ConstantLineVM>();
            }
        }
    }
}
