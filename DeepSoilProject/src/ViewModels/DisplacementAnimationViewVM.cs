/*
 * Builds a depth-versus-displacement chart that replays a soil profile's displacement over time
 * and keeps the envelope of extremes visible. The view model filters the motions, makes a
 * DisplacementAnimationData of depths and time-keyed snapshots from the results provider, and
 * builds the current, minimum and maximum series from it. A timer, started through OnStartTimer or
 * a DispatchTimerStartMessage, calls ExecuteOnTick, which advances CurrentInterval. Each change of
 * CurrentInterval looks up the snapshot for that time and swaps it into the first chart series.
 * Changing motions, layers or the selected motion clears the snapshots, regenerates them and
 * rebuilds the series, in that order.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil;
using DeepSoilProject;
using DeepSoilProject.Helpers;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;

namespace DeepSoilProject.ViewModels;

public partial class DisplacementAnimationViewVM : DeepSoilChartViewModel, ITimerControl, IHasResultsProvider
{


    /// <summary>
    /// Each tick moves the animation by this many time steps, so with a time step of 0.01 a tick
    /// advances CurrentInterval by 0.02.
    /// </summary>
    private const double timeStepFactor = 2;
    public DisplacementAnimationData animationData { get; set; }
    /// <summary>
    /// MinSpeed and MaxSpeed set the midpoint that GetRealTimeInterval treats as real time: (1 +
    /// 150) / 2 = 75.5.
    /// </summary>
    public double MaxSpeed { get; set; } = 150;
    public double MinSpeed { get; set; } = 1;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TimerLabel))]
    private double currentInterval;
    [ObservableProperty]
    double speed = 75;

    private LORRAVIA.Charting.ChartSeries displacementLineSeries;
    public List<ChartDoubleData> currentDisplacementData { get; set; }
    /// <summary>
    /// When the chart is not a SoilLayerMultipaneChartVM, each read returns a new empty collection,
    /// so clearing or filling it has no lasting effect.
    /// </summary>
    public IList<ConstantLineVM> constantLinesSource => (chartViewModel as SoilLayerMultipaneChartVM)?.constantLinesSource ?? new BatchObservableCollection<ConstantLineVM>();

    [ObservableProperty]
    bool showLayers;
    [ObservableProperty]
    IMotion selectedMotion;
    /// <summary>
    /// Set while EnsureSelectedMotionInList changes SelectedMotion, so OnSelectedMotionChanged does
    /// not rebuild a chart that UpdateMotions rebuilds itself.
    /// </summary>
    private bool skipSelectedMotionChartRebuild;
    private IProvideUnits unitProvider;

    public DisplacementAnimationViewVM(
        IList<IMotion> motions, IProvideUnits unitProvider, IList<ISoilLayer> soilLayers, IProjectSettings projectSettings,
        IIndividualProfileResultsProvider results = null, IList<IMotion> motionTripletContext = null)
    {
        // projectSettings and motionTripletContext must be set before SetMotions, which filters
        // with both.
        this.projectSettings = projectSettings;
        this.motionTripletContext = motionTripletContext ?? motions;
        this.results = results;
        this.unitProvider = unitProvider;

        SetMotions(motions);
        // Assigns the backing field so OnSelectedMotionChanged does not fire before the chart
        // objects below exist.
        selectedMotion = this.motions.FirstOrDefault();
        this.soilLayers = soilLayers;
        this.unitProvider = unitProvider;
        LayerDepthsChart = new(soilLayers, unitProvider);

        // Built with a time step of 0 when there are no motions, while initNewAnimationData later
        // falls back to 0.1.
        animationData = new
                             (selectedMotion?.timeStep ?? 0,
                             DisplacementAnimationData.GenerateDepths(soilLayers));
        currentDisplacementData = new(soilLayers.Count);
        ChartOptions = new(new LORRAVIA.Charting.XYChartOptions()
        {
            ShowLegend = true,
            SwapAxes = true
        });
        ChartOptions.XGridLinesVisible = true;
        ChartOptions.XAxisVM.axisOptions.Interlaced = true;

        ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, includeColon: false);
        ChartOptions.YTitle = unitProvider.addUnitString("Displacement", unitProvider.length, includeColon: false);

        var multipaneVM = new SoilLayerMultipaneChartVM(ChartOptions);
        displacementPane = new PaneViewModel()
        {
            Title = "Displacement",
            ShowYAxis = true,
            ShowXAxis = false
        };
        multipaneVM.panesSource.Add(displacementPane);
        yAxisDisplacement = new AxisViewModel(new AxisModel()
        {
            axisOptionsModel = new AxisOptionsModel()
            {
                Title = unitProvider.addUnitString("Displacement", unitProvider.length, includeColon: false),
                Interlaced = false,
                GridLinesVisible = false
            }
        });
        multipaneVM.yAxisSource.Add(yAxisDisplacement);

        this.chartViewModel = multipaneVM;

        // Snapshots must exist before BuildAllSeries reads the snapshot at time 0 and the
        // envelope.
        GenerateAnimationData();

        BuildAllSeries();

        if (chartViewModel is SoilLayerMultipaneChartVM slChartViewModel)
        {
            slChartViewModel.ExportChartToExcelCommand = ExportChartToExcelCommand;
        }
    }

    /// <summary>
    /// Unlike the constructor, a null motionTripletContext keeps the previous context, and null or
    /// empty soilLayers keep the previous layers and depth chart.
    /// </summary>
    public void UpdateMotions(IList<IMotion> motions, IList<ISoilLayer> soilLayers, IProjectSettings projectSettings,
        IList<IMotion> motionTripletContext = null)
    {
        this.projectSettings = projectSettings;
        if (motionTripletContext != null)
        {
            this.motionTripletContext = motionTripletContext;
        }

        SetMotions(motions);
        if (soilLayers != null && soilLayers.Any())
        {
            this.soilLayers = soilLayers.ToList();
            LayerDepthsChart = new(soilLayers, unitProvider);
        }

        // Runs after SetMotions so the selection is checked against the newly filtered list.
        EnsureSelectedMotionInList();

        // clear data
        foreach (var item in animationData.Snapshots)
        {
            item.Value.Displacements.Clear();
        }

        // Snapshots are cleared here, and the series are removed by Cleanup, because
        // BuildAllSeries does nothing while any series remains.
        animationData.Snapshots.Clear();

        OnPropertyChanged(nameof(motions));
        GenerateAnimationData();
        ResetAnimation();
        Cleanup();
        BuildAllSeries();
    }

    #region Charting
    public static ChartSeries createSeries(SeriesType type, string xName, string yName, IList<ChartDoubleData> data,
     string argName, string valName,
     IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions, IProvideUnits unitProvider)
    {
        ChartSeries series = new(type, seriesOptions)
        {
            Pane = chartPane,
            secondaryYAxis = yAxis,
            CrosshairLabelPattern = $"{yName}: {VAL_STR}\nDepth ({unitProvider?.length?.Unit}): {{A}}",
        };
        series.SetData(argName, valName, data);
        series.NumData = data.Count;
        return series;
    }
    public static void AddSeries(ChartSeries series, ChartViewModel chartVM, Color color)
    {
        chartVM.seriesDataSource.Add(series);
        if (series.displayOptions is XYSeriesOptionsViewModel vm)
        {
            vm.Color = color;
        }
    }
    /// <summary>
    /// Returns early when a listener asks to suppress result charts or when series already exist,
    /// so callers run Cleanup first. Layer lines are placed at cumulative layer bottoms:
    /// thicknesses 2 and 3 give lines at 2 and 5 and an X range of 0 to 5.
    /// </summary>
    public void BuildAllSeries(CancellationToken? token = default)
    {
        var suppressResultChartsMessage = WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>();
        if (suppressResultChartsMessage.Response == true)
        {
            return;
        }

        if (chartViewModel.seriesDataSource.Any())
        {
            return;
        }

        constantLinesSource.Clear();
        List<ConstantLineVM> constantLines = new(soilLayers.Count);
        double cumulativeDepth = 0;
        foreach (var item in soilLayers)
        {
            cumulativeDepth += item.Thickness;

            constantLines.Add(new ConstantLineVM()
            {
                Color = ChartLabels.layerLineColor,
                LineStyle = LineStyle.DashThick,
                Value = cumulativeDepth,
                Label = item.Name,
                IsVisible = ShowLayers
            });
        }
        (constantLinesSource as BatchObservableCollection<ConstantLineVM>)?.AddRange(constantLines);

        // -------------------- Series chart data --------------------
        var series = new List<IChartSeries>();
        double minValue = double.MaxValue, maxValue = double.MinValue;

        // Layer lines are already built at this point, so they still appear when no motion is
        // selected.
        if (SelectedMotion is null)
        {
            return;
        }
        var snapshot = animationData.GetSnapshotAtTime(0);
        // The current series copies the time-0 snapshot and is added first, which
        // OnCurrentIntervalChanged relies on when it replaces index 0.
        currentDisplacementData = snapshot.Displacements.ToList();

        displacementLineSeries = createSeries(SeriesType.Line, "Depth", "Displacement",
            currentDisplacementData, "Argument", "Value",
            displacementPane, yAxisDisplacement, new(new XYSeriesOptions())
            {
                SeriesName = $"Current {"Displacement"}",
                ShowInLegend = true,
            }, unitProvider);
        ChangeSeriesColor(displacementLineSeries, Color.Blue);
        series.Add(displacementLineSeries);

        // A cancelled token returns before any series is added, leaving the chart empty but with
        // layer lines.
        if (token is { IsCancellationRequested: true }) { return; }

        var (minLine, maxLine) = animationData.GetDisplacementEnvelope();
        series.AddRange(BuildDisplacementEnvelopeSeries(minLine, maxLine));
        // With an empty envelope the axis range falls back to 0, instead of keeping the
        // double.MaxValue and double.MinValue starting values.
        minValue = minLine.Count != 0 ? Math.Min(minValue, minLine.Min(x => x)) : 0;
        maxValue = maxLine.Count != 0 ? Math.Max(maxValue, maxLine.Max(x => x)) : 0;

        if (token is { IsCancellationRequested: true }) { return; }
        // -------------------- Add all series --------------------

        if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batchCollection)
        {
            batchCollection.AddRange(series);
        }

        // -------------------- Axis ranges --------------------
        yAxisDisplacement.Min = minValue;
        yAxisDisplacement.Max = maxValue;

        ChartOptions.MinX = 0;
        ChartOptions.MaxX = cumulativeDepth;
    }

    private IList<IChartSeries> BuildDisplacementEnvelopeSeries(List<double> minLine, List<double> maxLine)
    {
        List<IChartSeries> series = new();
        // Pairs each depth with the envelope value at the same index, so both envelope lists must
        // have one entry per depth.
        var data = Enumerable.Range(0, animationData.Depths.Count)
                .Select(x => new ChartDoubleData(animationData.Depths[x], minLine[x])).ToList();
        var chartSeries = createSeries(SeriesType.Line, "Depth", "Displacement",
            data, "Argument", "Value",
            displacementPane, yAxisDisplacement, new(new XYSeriesOptions())
            {
                SeriesName = $"Minimum {"Displacement"}",
                ShowInLegend = false
            }, unitProvider);
        ChangeSeriesColor(chartSeries, Color.Orange);
        series.Add(chartSeries);

        data = Enumerable.Range(0, animationData.Depths.Count)
                 .Select(x => new ChartDoubleData(animationData.Depths[x], maxLine[x])).ToList();
        chartSeries = createSeries(SeriesType.Line, "Depth", "Displacement",
            data, "Argument", "Value",
            displacementPane, yAxisDisplacement, new(new XYSeriesOptions())
            {
                SeriesName = $"Maximum {"Displacement"}",
                ShowInLegend = true,
            }, unitProvider);
        ChangeSeriesColor(chartSeries, Color.Orange);
        series.Add(chartSeries);

        return series;
    }
    #endregion

    #region Animation
    public Action OnStartTimer { get; set; }
    public Action OnStopTimer { get; set; }
    public Action<double> OnTimerSpeedChanged { get; set; }
    public bool isPlaying { get; set; }
    public string ControlString => !isPlaying ? "Start" : "Pause";
    public double TimeStep => animationData.TimeStep;
    public double Duration => animationData.Duration;
    public string TimerLabel => $"{CurrentInterval.ToString("0.###")} ({unitProvider.TimeString })";

    /// <summary>
    /// Scales the data time step by how far Speed sits from the midpoint. With the defaults, Speed
    /// 75 gives TimeStep × 75.5 / 75, slightly slower than real time, and Speed 150 gives TimeStep
    /// / (150 / 75.5), about twice as fast.
    /// </summary>
    private double GetRealTimeInterval()
    {
        var timeInterval = TimeStep;
        var median = (MinSpeed + MaxSpeed) / 2;
        if (Speed == median)
        {
            return timeInterval;
        }
        if (Speed < median)
        {
            var stretchFactor = median / Speed;
            return timeInterval * stretchFactor;
        }
        var shrinkFactor = Speed / median;
        return timeInterval / shrinkFactor;
    }

    [RelayCommand]
    private void StartPause()
    {
        // A positive CurrentInterval means an animation was already started, so the command
        // toggles pause and resume. At 0 it starts fresh one tick ahead.
        if (CurrentInterval > 0)
        {
            if (isPlaying)
            {
                OnStopTimer?.Invoke();
                isPlaying = false;
            }
            else
            {
                // With no view-supplied start action, the timer is requested through the messenger
                // at the current speed.
                if(OnStartTimer == null)
                {
                    WeakReferenceMessenger.Default.Send(new DispatchTimerStartMessage(this, GetRealTimeInterval()));
                }
                OnStartTimer?.Invoke();
                isPlaying = true;
            }
            OnPropertyChanged(nameof(ControlString));
        }
        else
        {
            CurrentInterval = animationData.TimeStep * timeStepFactor;
            WeakReferenceMessenger.Default.Send(new DispatchTimerStartMessage(this, GetRealTimeInterval()));
            isPlaying = true;
            OnPropertyChanged(nameof(ControlString));
        }
    }

    [RelayCommand]
    private void Finish()
    {
        // Jumping past Duration makes the following tick reset. ResetAnimation clears isPlaying,
        // so the tick adds nothing and the chart ends on the time-0 snapshot.
        CurrentInterval = animationData.Duration + animationData.TimeStep;
        ExecuteOnTick(null, new EventArgs());
    }

    public void ExecuteOnTick(object sender, EventArgs e)
    {
        // The check runs before the increment, so the last tick may show a time past Duration,
        // which has no snapshot and leaves the line unchanged.
        if (CurrentInterval > animationData.Duration)
        {
            ResetAnimation();
        }

        CurrentInterval += isPlaying ? animationData.TimeStep * timeStepFactor : 0;
    }

    private void initNewAnimationData()
    {
        // Falls back to 0.1 when no motion is selected, so Duration stays finite.
        animationData.TimeStep = SelectedMotion?.timeStep ?? 0.1;
        var depths = DisplacementAnimationData.GenerateDepths(soilLayers);
        animationData.Depths = depths;
    }

    public void GenerateAnimationData()
    {
        initNewAnimationData();
        // The generator takes the step and depths set just above. When the results provider or
        // motion is missing, the method returns and Snapshots keeps whatever it held.
        var generator = new DisplacementAnimationDataGenerator(
            animationData.TimeStep, animationData.Depths);
        if (results == null)
        {
            return;
        }
        if (SelectedMotion is null)
        {
            return;
        }

        IList<IRealTimeDisplacementChartData> dispData = results.GetRealTimeDisplacementData(SelectedMotion);
        animationData.Snapshots = generator.Generate(dispData).Snapshots;
    }

    void ResetAnimation()
    {
        OnStopTimer?.Invoke();
        isPlaying = false;
        // Setting CurrentInterval to 0 also redraws the line at the time-0 snapshot through
        // OnCurrentIntervalChanged.
        CurrentInterval = 0;
        OnPropertyChanged(nameof(TimeStep));
        OnPropertyChanged(nameof(ControlString));
        OnPropertyChanged(nameof(Duration));

    }
    /// <summary>
    /// Times without a snapshot leave the previous line in place. Assigning index 0 again makes the
    /// collection report the change so the chart redraws.
    /// </summary>
    partial void OnCurrentIntervalChanged(double value)
    {
        var snapshot = animationData.GetSnapshotAtTime(CurrentInterval);
        if (snapshot.NumPoints == 0)
        {
            return;
        }
        currentDisplacementData = snapshot.Displacements.ToList();
        if (displacementLineSeries != null && chartViewModel.seriesDataSource.Any())
        {
            displacementLineSeries.SetData("Argument", "Value", currentDisplacementData);
            displacementLineSeries.NumData = currentDisplacementData.Count;
            chartViewModel.seriesDataSource[0] = displacementLineSeries;
        }
    }
    partial void OnSpeedChanged(double value)
    {
        // Passes the new real-time interval so a running timer can change its period.
        OnTimerSpeedChanged?.Invoke(GetRealTimeInterval());
    }
    partial void OnShowLayersChanged(bool value)
    {
        SoilLayerChartUCVM.updateConstantLinesVisible(ShowLayers, constantLinesSource);
    }
    partial void OnSelectedMotionChanged(IMotion value)
    {
        if (skipSelectedMotionChartRebuild)
        {
            return;
        }
        // A running or paused animation is stopped and rewound before the data for the new motion
        // is generated.
        if (CurrentInterval > 0)
        {
            ResetAnimation();
        }
        GenerateAnimationData();
        Cleanup();
        BuildAllSeries();
    }
    #endregion

    #region Results
    private IIndividualProfileResultsProvider results { get; set; }
    public void UpdateResultsProvider(IIndividualProfileResultsProvider results)
    {
        this.results = results;
    }
    #endregion
    #region Motions

    void SetMotions(IList<IMotion> motionList)
    {
        motions = FemResultsChartHelper.FilterMotionsExcludingVerticalInput(
            projectSettings, motionList, motionTripletContext);
    }

    void EnsureSelectedMotionInList()
    {
        if (SelectedMotion is not null && motions.Contains(SelectedMotion))
        {
            return;
        }

        // The flag is cleared right after the assignment, so later user selections rebuild as
        // usual. An empty motion list leaves SelectedMotion null.
        skipSelectedMotionChartRebuild = true;
        SelectedMotion = motions.FirstOrDefault();
        skipSelectedMotionChartRebuild = false;
    }
    #endregion
    #region Data

    private IProjectSettings projectSettings { get; set; }
    private IList<IMotion> motionTripletContext { get; set; }
    public IList<IMotion> motions { get; set; }
    public IList<ISoilLayer> soilLayers { get; set; }



    #endregion
    #region properties
    private IAxis yAxisDisplacement { get; }
    private IChartPane displacementPane { get; }
    public LayerDepthsChartVM LayerDepthsChart { get; set; }
    #endregion

    private LORRAVIA.Charting.XYChartOptionsViewModel ChartOptions { get; }
}
public class DisplacementAnimationData
{
    public double TimeStep { get; set; }
    public List<double> Depths { get; set; } // can only change if soil layers change
    public Dictionary<double, DisplacementSnapshot> Snapshots { get; set; } // key is time
    /// <summary>
    /// Counts snapshots instead of reading their times, so 500 snapshots at a 0.01 step give a
    /// Duration of 5.
    /// </summary>
    public double Duration => Snapshots.Count * TimeStep;

    public DisplacementAnimationData(double timeStep, List<double> depths)
    {
        TimeStep = timeStep;
        Depths = depths;
        Snapshots = new Dictionary<double, DisplacementSnapshot>();
    }

    /// <summary>
    /// A snapshot whose point count differs from the depth count is dropped. A snapshot with an
    /// existing time replaces the earlier one.
    /// </summary>
    public void AddSnapshot(DisplacementSnapshot snapshot)
    {
        if (snapshot.Displacements.Count == Depths.Count)
        {
            Snapshots[snapshot.Time] = snapshot;
        }
    }
    public DisplacementSnapshot GetSnapshotAtTime(double time)
    {
        // Times are rounded to the generator's precision so a float sum such as 0.1 + 0.2 matches
        // its stored key. A miss returns a new snapshot holding only the rounded time.
        var adjustedTime = Math.Round(time, DisplacementAnimationDataGenerator.ROUND_NUMBER);
        if (Snapshots.TryGetValue(adjustedTime, out var snapshot))
        {
            return snapshot;
        }
        return new DisplacementSnapshot(adjustedTime);
    }

    /// <summary>
    /// Returns (minDisplacement over all time, maxDisplacement over all time) per depth.
    /// </summary>
    public (List<double> minDisplacement, List<double> maxDisplacement) GetDisplacementEnvelope()
    {
        int n = Depths.Count;
        var minPerDepth = new List<double>(new double[n]);
        var maxPerDepth = new List<double>(new double[n]);
        // Starting values are set only when snapshots exist, so with none both lists stay all
        // zeros.
        for (int i = 0; i < n && Snapshots.Count != 0; i++)
        {
            minPerDepth[i] = double.MinValue;
            maxPerDepth[i] = double.MaxValue;
        }
        foreach (var snapshot in Snapshots.Values)
        {
            for (int i = 0; i < n; i++)
            {
                double v = snapshot.Displacements[i].Value;
                // The list named minPerDepth gathers each depth's largest value and maxPerDepth
                // its smallest. The return swaps them, so the first tuple item holds the minima.
                if (v > minPerDepth[i]) minPerDepth[i] = v;
                if (v < maxPerDepth[i]) maxPerDepth[i] = v;
            }
        }
        return (maxPerDepth, minPerDepth);
    }

    public static List<double> GenerateDepths(IList<ISoilLayer> layers)
    {
        var depths = new List<double>();
        var currentDepth = 0.0;
        depths.Add(currentDepth);
        // The lambda updates currentDepth as it runs, giving running totals: thicknesses 2 and 3
        // give depths 0, 2 and 5, one more than the layer count.
        depths.AddRange(layers.Select(x => currentDepth += x.Thickness).ToList());
        return depths;
    }
}
