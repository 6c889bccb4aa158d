/*
 * Builds a multi-pane depth-profile chart for a soil column: one pane of layer bars and six panes
 * of step lines for shear wave velocity, max frequency, small strain damping, implied shear
 * strength, normalized shear strength and implied friction angle. The constructor sets up the
 * shared chart options and the seven panes once, computes the profile data with
 * ProfilePlotCalculator, then calls RebuildAllCharts; UpdateProfilePlotData recomputes the data
 * and rebuilds into the same panes. Each rebuild clears all axes and series, lets
 * SoilLayerChartUCVM redraw the layer bars, moves them onto the layers pane, then appends one Y
 * axis and series per profile pane, plus P-wave and volumetric damping series in FEM
 * tri-directional projects. The messenger handlers registered in the constructor stay active until
 * Unsubscribe is called. TempJunkDataGenerator produces random chart data along evenly spaced
 * arguments.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Calculators;
using DeepSoilProject.ViewModels;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DeepSoilProject;

public class ProfilePlotsUCVM : ObservableObject
{
    /// <summary>
    /// Pane objects are created once in the constructor and reused by every rebuild; only their
    /// titles are rewritten each time.
    /// </summary>
    private PaneViewModel layersPane;
    private PaneViewModel shearWaveVelPane;
    private PaneViewModel maxFrequencyPane;
    private PaneViewModel smallStrainPane;
    private PaneViewModel impliedShearStrengthPane;
    private PaneViewModel normalizedShearStrengthPane;
    private PaneViewModel impliedFrictionAnglePane;

    private IProvideUnits units { get; set; }
    private IProjectSettings projectSettings { get; set; }
    /// <summary>
    /// Reads through soilLayerChartUCVM, so it can be used only after the constructor has assigned
    /// that field.
    /// </summary>
    private XYChartOptionsViewModel chartOptions => soilLayerChartUCVM.soilLayersChartOptions;

    private ISoilLayersRetriever soilLayersRetriever { get; set; }

    public SoilLayerChartUCVM soilLayerChartUCVM { get; set; }
    public SoilLayerMultipaneChartVM soilLayerMultipaneChartVM => soilLayerChartUCVM.soilLayerMultipaneChartVM;

    public bool GetShowLayers() => ShowLayers;

    /// <summary>
    /// Assigned to soilLayerMultipaneChartVM.SetShowLayers, so the chart can push an explicit
    /// value; it also updates the constant lines' visibility, which a plain property set would not.
    /// </summary>
    public void SetShowLayers(bool val)
    {
        ShowLayers = val;
        OnPropertyChanged(nameof(ShowLayers));
        SoilLayerChartUCVM.updateConstantLinesVisible(ShowLayers, constantLinesSource);
    }

    /// <summary>
    /// Subscribed to ShowLayersAction; it flips the current value rather than setting one, then
    /// refreshes the constant lines in the same way as SetShowLayers.
    /// </summary>
    private void OnShowLayers()
    {
        ShowLayers = !ShowLayers;
        OnPropertyChanged(nameof(ShowLayers));
        SoilLayerChartUCVM.updateConstantLinesVisible(ShowLayers, constantLinesSource);
    }

    /// <summary>
    /// Plain auto-property: assigning it directly raises no change notification and leaves the
    /// constant lines unchanged, so SetShowLayers is the path that keeps them in step.
    /// </summary>
    public bool ShowLayers { get; set; }
    public IList<ConstantLineVM> constantLinesSource => soilLayerMultipaneChartVM.constantLinesSource;



    /// <summary>
    /// The default instance is replaced in the constructor by the result of
    /// CalculateAllProfilePlotData.
    /// </summary>
    public ProfilePlotCalculator profilePlotCalculator { get; set; } = new ProfilePlotCalculator();


    /// <summary>
    /// Order matters here: soilLayerChartUCVM must exist before chartOptions is touched, and
    /// projectSettings, units and soilLayersRetriever must be assigned before RebuildAllCharts,
    /// which reads all three.
    /// </summary>
    public ProfilePlotsUCVM(SoilLayerUCVM soilLayersRetriever, IProvideUnits units, IProjectSettings projectSettings)
    {
        this.projectSettings = projectSettings;
        this.soilLayerChartUCVM = new SoilLayerChartUCVM(soilLayersRetriever, units);
        this.soilLayerChartUCVM.CanSelectSeries = false;
        this.profilePlotCalculator = ProfilePlotCalculator.CalculateAllProfilePlotData(soilLayersRetriever, 
            soilLayersRetriever.bedrockLayer as IBedrockLayer, units);
        chartOptions.XTitle = $"Depth ({units.length.Unit})";
        chartOptions.ShowLegend = false;
        // With swapped axes the depth argument axis is drawn vertically, and Reverse flips its
        // direction.
        chartOptions.SwapAxes = true;
        chartOptions.XGridLinesVisible = true;
        chartOptions.XAxisVM.axisOptions.Reverse = true;
        chartOptions.XAxisVM.axisOptions.Interlaced = true;
        // Removes any panes already present so the list holds only the seven added below, in the
        // order they are added.
        soilLayerMultipaneChartVM.panesSource.Clear();

        // The two delegates are combined with +=, while SetShowLayers is assigned with = and
        // replaces any earlier handler.
        soilLayerMultipaneChartVM.ShowLayersAction += OnShowLayers;
        soilLayerMultipaneChartVM.ShowLayersFunc += GetShowLayers;
        soilLayerMultipaneChartVM.SetShowLayers = SetShowLayers;

        this.units = units;
        this.soilLayersRetriever = soilLayersRetriever;

        layersPane = new PaneViewModel { Title = "Layers", ShowXAxis = true, ShowYAxis = true };
        shearWaveVelPane = new PaneViewModel { ShowYAxis = true };
        maxFrequencyPane = new PaneViewModel { ShowYAxis = true };
        smallStrainPane = new PaneViewModel { ShowYAxis = true };
        impliedShearStrengthPane = new PaneViewModel { ShowYAxis = true };
        normalizedShearStrengthPane = new PaneViewModel { ShowYAxis = true };
        impliedFrictionAnglePane = new PaneViewModel { ShowYAxis = true };
        soilLayerMultipaneChartVM.panesSource.Add(layersPane);
        soilLayerMultipaneChartVM.panesSource.Add(shearWaveVelPane);
        soilLayerMultipaneChartVM.panesSource.Add(maxFrequencyPane);
        soilLayerMultipaneChartVM.panesSource.Add(smallStrainPane);
        soilLayerMultipaneChartVM.panesSource.Add(impliedShearStrengthPane);
        soilLayerMultipaneChartVM.panesSource.Add(normalizedShearStrengthPane);
        soilLayerMultipaneChartVM.panesSource.Add(impliedFrictionAnglePane);

        OnPropertyChanged("isMultipane");
        RebuildAllCharts();

        // The handlers are registered after the first rebuild, and SyncChartTooltipMode then
        // applies the current tooltip mode to the freshly built chart.
        ResigterMessages();
    }

    private void ResigterMessages()
    {
        // The handlers ignore the recipient argument and act on this instance's multipane chart
        // view model.
        WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) => DeepSoilChartViewModel.ChartTooltipModeChangedMessageResponse(soilLayerMultipaneChartVM, m));
        WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) => DeepSoilChartViewModel.ChartPropertiesModeChangedMessageResponse(soilLayerMultipaneChartVM, m));
        DeepSoilChartViewModel.SyncChartTooltipMode(soilLayerMultipaneChartVM);
    }

    /// <summary>
    /// Removes both message registrations and the child chart's subscriptions, so no further
    /// mode-change messages reach this instance.
    /// </summary>
    public void Unsubscribe()
    {
        WeakReferenceMessenger.Default.Unregister<ChartTooltipModeChangedMessage>(this);
        WeakReferenceMessenger.Default.Unregister<ChartPropertiesModeChangedMessage>(this);
        soilLayerChartUCVM?.Unsubscribe();
    }

    /// <summary>
    /// projectSettings is kept from construction, so whether the FEM tri-directional series appear
    /// still follows the settings object passed to the constructor.
    /// </summary>
    public void UpdateProfilePlotData(SoilLayerUCVM soilLayersRetriever, IProvideUnits units)
    {
        this.units = units;
        this.soilLayersRetriever = soilLayersRetriever;
        this.profilePlotCalculator = ProfilePlotCalculator.CalculateAllProfilePlotData(soilLayersRetriever, soilLayersRetriever.bedrockLayer as IBedrockLayer, units);

        RebuildAllCharts();
    }

    private void RebuildAllCharts()
    {
        var layers = soilLayersRetriever.soilLayers;

        // After this clear, seriesDataSource holds only the layer bars added by
        // RebuildSoilLayersChart, which is why the loop below can send every series in it to
        // layersPane; the profile series are added only after that loop.
        soilLayerMultipaneChartVM.yAxisSource.Clear();
        soilLayerMultipaneChartVM.seriesDataSource.Clear();
        // The depth axis spans the whole column, for example 30 of soil plus 5 of bedrock gives a
        // range of 0 to 35.
        chartOptions.MaxX = soilLayersRetriever.TotalSoilThickness + soilLayersRetriever.BedrockThickness;
        chartOptions.MinX = 0;

        SoilLayerChartUCVM.RebuildSoilLayersChart(soilLayerMultipaneChartVM, layers, units, constantLinesSource);
        SoilLayerChartUCVM.updateConstantLinesVisible(ShowLayers , constantLinesSource);

        var layersYAxis = new AxisViewModel(new AxisModel
        {
            axisOptionsModel = new AxisOptionsModel
            {
                Title = "Layers",
                IsVisible = false,
                GridLinesVisible = false,
                IsLabelVisible = false,
                TickmarksVisible = false,
                TickmarksMinorVisible = false,
            }
        });

        layersYAxis.axisOptions.TitleFont.FontSize = 10;
        // Pads the layer bar range by 10% of the bar height on each side; a bar height of 1 gives
        // -0.1 to 1.1.
        layersYAxis.Min = 0d - SoilLayerChartUCVM.layerBarHeight * .1D;
        layersYAxis.Max = SoilLayerChartUCVM.layerBarHeight + SoilLayerChartUCVM.layerBarHeight * .1D;
        soilLayerMultipaneChartVM.yAxisSource.Add(layersYAxis);
        foreach (ChartSeries series in soilLayerMultipaneChartVM.seriesDataSource)
        {
            series.Pane = layersPane;
            series.secondaryYAxis = layersYAxis;
        }

        // The series are collected first and added in one batch after all panes have their axes.
        var seriesToAdd = new List<IChartSeries>();
        var shearWaveChart = CreateShearWaveVelocity(soilLayerMultipaneChartVM);
        seriesToAdd.Add(shearWaveChart);
        // The extra P-wave line is drawn only in FEM tri-directional projects, and only if some
        // P-wave value is non-zero; that check also guarantees the list is non-empty before Max is
        // taken.
        if (DeepSoilProject.Helpers.FemResultsChartHelper.IsFemTriDirectional(projectSettings)
            && HasNonZeroValue(profilePlotCalculator.PWaveVelocityData))
        {
            var velUnit = units.VelocityString;
            var vsPaneTitle = $"Wave velocity ({velUnit})";
            shearWaveVelPane.Title = vsPaneTitle;
            // CreateChartPane always sets secondaryYAxis to an AxisViewModel, so this cast holds.
            var vsAxis = (AxisViewModel)shearWaveChart.secondaryYAxis!;
            vsAxis.axisOptions.Title = vsPaneTitle;
            var pVelData = profilePlotCalculator.PWaveVelocityData
                .Select(x => new ChartDoubleData(x.Depth, x.Velocity)).ToArray();
            seriesToAdd.Add(CreateStepLineOnPane(pVelData, shearWaveVelPane, vsAxis, Color.Green, $"P-wave velocity ({velUnit})"));
            // vsAxis.Max already holds the padded shear-wave maximum. With a Vs maximum of 300
            // (axis max 330) and a P maximum of 600, dataMax is 600 and ApplyPaneYRange sets the
            // range to about -54.5 to 660.
            var dataMax = Math.Max(vsAxis.Max ?? double.MinValue,
                profilePlotCalculator.PWaveVelocityData.Max(x => x.Velocity));
            ApplyPaneYRange(vsAxis, dataMax);
        }
        seriesToAdd.Add(CreateMaxFrequency(soilLayerMultipaneChartVM));
        var smallStrainChart = CreateSmallStrain(soilLayerMultipaneChartVM);
        seriesToAdd.Add(smallStrainChart);
        // Adds the volumetric damping line to the small strain pane under the same FEM and
        // non-zero test, sharing that pane's Y axis and widening its range in the same way.
        if (DeepSoilProject.Helpers.FemResultsChartHelper.IsFemTriDirectional(projectSettings)
            && HasNonZeroValue(profilePlotCalculator.DminVolumetricData))
        {
            var pdAxis = (AxisViewModel)smallStrainChart.secondaryYAxis!;
            var softsoilData = profilePlotCalculator.DminVolumetricData
                .Select(x => new ChartDoubleData(x.Depth, x.Damping)).ToArray();
            seriesToAdd.Add(CreateStepLineOnPane(softsoilData, smallStrainPane, pdAxis, Color.Green, "Dmin volumetric (%)"));
            var dataMax = Math.Max(pdAxis.Max ?? double.MinValue,
                profilePlotCalculator.DminVolumetricData.Max(x => x.Damping));
            ApplyPaneYRange(pdAxis, dataMax);
        }
        seriesToAdd.Add(CreateImpliedShearStrength(soilLayerMultipaneChartVM));
        seriesToAdd.Add(CreateNormalizedShearStrength(soilLayerMultipaneChartVM));
        seriesToAdd.Add(CreateImpliedFrictionAngle(soilLayerMultipaneChartVM));

        // Only a BatchObservableCollection receives the collected series here; a source of any
        // other type gets none of them.
        if (soilLayerMultipaneChartVM.seriesDataSource is BatchObservableCollection<IChartSeries> batchCollection)
        {
            batchCollection.AddRange(seriesToAdd);
        }

        // Hands the options view model the current axis option lists, so its per-axis settings
        // match the axes just rebuilt.
        if (chartOptions is MultipaneChartOptionsViewModel multiVM)
        {
            multiVM.UpdateAxisOptionsList(
                soilLayerMultipaneChartVM.xAxisSource.Select(x => x.axisOptions).ToList(),
                soilLayerMultipaneChartVM.yAxisSource.Select(x => x.axisOptions).ToList()
            );
        }

    }


    /// <summary>
    /// VelocityData must be non-empty, because Max on an empty sequence throws; the strength panes
    /// below use MaxOrDefault instead.
    /// </summary>
    private IChartSeries CreateShearWaveVelocity(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.VelocityData.Select(x => new ChartDoubleData(x.Depth, x.Velocity)).ToList();
        var paddedMaxVal = profilePlotCalculator.VelocityData.Max(x => x.Velocity) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, $"Shear wave velocity ({units.VelocityString})", shearWaveVelPane, paddedMaxVal);

        return chart;
    }
    private IChartSeries CreateMaxFrequency(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.FrequencyData.Select(x => new ChartDoubleData(x.Depth, x.Frequency)).ToList();
        var paddedMaxVal = profilePlotCalculator.FrequencyData.Max(x => x.Frequency) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, $"Max frequency (Hz)", maxFrequencyPane, paddedMaxVal);
        return chart;
    }
    private IChartSeries CreateSmallStrain(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.DampingData.Select(x => new ChartDoubleData(x.Depth, x.Damping)).ToList();
        var paddedMaxVal = profilePlotCalculator.DampingData.Max(x => x.Damping) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, $"Small strain damping ratio (%)", smallStrainPane, paddedMaxVal);

        return chart;
    }
    private IChartSeries CreateImpliedShearStrength(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.StrengthData.Select(x => new ChartDoubleData(x.Depth, x.Strength)).ToList();
        var paddedMaxVal = MaxOrDefault(profilePlotCalculator.StrengthData) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, $"Implied shear strength ({units?.pressure?.Unit})", impliedShearStrengthPane, paddedMaxVal);
        return chart;
    }
    private IChartSeries CreateNormalizedShearStrength(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.NormStrengthData.Select(x => new ChartDoubleData(x.Depth, x.NormalizedStrength)).ToList();
        var paddedMaxVal = MaxOrDefault(profilePlotCalculator.NormStrengthData) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, "Normalized implied shear strength", normalizedShearStrengthPane, paddedMaxVal);
        return chart;
    }
    private IChartSeries CreateImpliedFrictionAngle(ChartMultipaneViewModel chartViewModel)
    {
        var data = profilePlotCalculator.FrictionAngleData.Select(x => new ChartDoubleData(x.Depth, x.Angle)).ToList();
        var paddedMaxVal = MaxOrDefault(profilePlotCalculator.FrictionAngleData) * marginValue;
        var chart = CreateChartPane(data, chartViewModel, "Implied friction angle (deg)", impliedFrictionAnglePane, paddedMaxVal);
        return chart;
    }
    /// <summary>
    /// An empty list yields the fallback 1, so the pane gets a range of -0.1 to 1.1. Otherwise it
    /// returns the largest first tuple element, whatever that element is named at the call site.
    /// </summary>
    private static double MaxOrDefault(IList<(double y, double depth)> data, double fallback = 1D)
    {
        if (data.Count <= 0) return fallback;
        return data.Max(x => x.y);
    }

    /// <summary>
    /// Adds the Y axis to the chart but returns the series without adding it, because the caller
    /// adds all series in one batch. Min works out to -10% of the raw maximum: a raw 300 gives a
    /// padded 330 and a minimum of 330 × (-0.1 / 1.1) = -30.
    /// </summary>
    private IChartSeries CreateChartPane(IList<ChartDoubleData> dataRetriever, ChartMultipaneViewModel chartViewModel, string titleWithUnit, PaneViewModel pane, double paddedMaxVal)
    {
        var minVal = paddedMaxVal * (minFactorValue / marginValue);

        pane.Title = titleWithUnit;
        var yAxis = new AxisViewModel(new AxisModel
        {
            Min = minVal,
            Max = paddedMaxVal,
            axisOptionsModel = new AxisOptionsModel
            {
                Title = titleWithUnit,
                Interlaced = false,
                GridLinesVisible = true,
                GridLinesMinorVisible = true,
                Alignment = AxisAlignment.Near,
            }
        });

        yAxis.axisOptions.TitleFont.FontSize = 10;

        chartViewModel.yAxisSource.Add(yAxis);

        var seriesOptionsVM = new XYSeriesOptionsViewModel(new XYSeriesOptions())
        {
            Color = Color.Blue,
            SeriesName = string.Format(titleWithUnit, chartViewModel.seriesDataSource.Count + 1),
        };
        var newSeries = new ChartSeries(SeriesType.StepLine, seriesOptionsVM)
        {
            Pane = pane,
            secondaryYAxis = yAxis
        };

        // The doubled braces leave literal {V} and {A} tokens in the pattern for the chart to
        // fill; the argument is depth because the data points are built as (Depth, value).
        newSeries.CrosshairLabelPattern = $"{titleWithUnit}: {{V}}\nDepth ({units?.length?.Unit}): {{A}}";

        newSeries.SetData("Argument", "Value", dataRetriever);

        // Each series' options are registered with the shared chart options so they can be edited
        // alongside the others.
        chartOptions.SeriesOptions.Add(seriesOptionsVM);
        return newSeries;
    }

    /// <summary>Creates a further step-line series on the given pane using the shared Y axis.</summary>
    private IChartSeries CreateStepLineOnPane(
        IList<ChartDoubleData> data,
        PaneViewModel pane,
        IAxis yAxis,
        Color color,
        string crosshairLabel)
    {
        var seriesOptionsVM = new XYSeriesOptionsViewModel(new XYSeriesOptions())
        {
            Color = color,
            SeriesName = crosshairLabel,
        };
        var newSeries = new ChartSeries(SeriesType.StepLine, seriesOptionsVM)
        {
            Pane = pane,
            secondaryYAxis = yAxis
        };
        newSeries.CrosshairLabelPattern = $"{crosshairLabel}: {{V}}\nDepth ({units?.length?.Unit}): {{A}}";
        newSeries.SetData("Argument", "Value", data.Cast<object>().ToList());
        chartOptions.SeriesOptions.Add(seriesOptionsVM);
        return newSeries;
    }

    /// <summary>
    /// Recomputes a range from a raw maximum: with rawMax 600, Max is 660 and Min is 600 × (-0.1 /
    /// 1.1) ≈ -54.5.
    /// </summary>
    private static void ApplyPaneYRange(AxisViewModel yAxis, double rawMax)
    {
        var minFactor = minFactorValue / marginValue;
        double paneMaxScaled = rawMax * marginValue;
        yAxis.Min = rawMax * minFactor;
        yAxis.Max = paneMaxScaled;
    }

    /// <summary>
    /// Returns false for an empty list as well as for a list of only zeros.
    /// </summary>
    private static bool HasNonZeroValue(IList<(double value, double depth)> data)
    {
        return data.Any(p => p.value != 0d);
    }

    /// <summary>
    /// These static fields are shared by every instance; changing them alters the axis ranges of
    /// all later rebuilds.
    /// </summary>
    public static double marginValue = 1.1;
    public static double minFactorValue = -0.1;
}

/// <summary>
/// Produces random chart data whose arguments step evenly from zero by an increment derived from
/// the soil thickness.
/// </summary>
public class TempJunkDataGenerator : IRetrieveChartData
{
    private double maxVal;
    private ISoilLayersRetriever soilLayersRetriever;

    public TempJunkDataGenerator(double maxVal, ISoilLayersRetriever soilLayersRetriever)
    {
        this.maxVal = maxVal;
        this.soilLayersRetriever = soilLayersRetriever;
    }

    /// <summary>
    /// Ten percent of the soil thickness, but never below 1; a thickness of 30 gives 3, and a
    /// thickness of 5 gives 1.
    /// </summary>
    public double junkIncrement => Math.Max(soilLayersRetriever.TotalSoilThickness * 0.1, 1);

    /// <summary>
    /// A new Random is created on every call and handed back through the out parameter, so GetData
    /// draws its values from the same generator.
    /// </summary>
    private IList<double> GetJunkData(out Random r)
    {
        var inc = junkIncrement;
        r = new Random();
        // The count is truncated from maxVal / inc + inc; maxVal 100 and inc 3 give (int)36.33 =
        // 36 points, at 0, 3, ... 105.
        return Enumerable.Range(0, (int)(maxVal / inc + inc)).Select(i => i * inc).ToList();
    }

    public IList<ChartDoubleData> GetData()
    {
        var xAxisData = GetJunkData(out var r);
        var count = xAxisData.Count;
        var result = new List<ChartDoubleData>(count);
        for (int i = 0; i < count; i++)
        {
            // Each value is drawn uniformly from 0 up to, but not including, maxVal.
            result.Add(new ChartDoubleData(xAxisData[i], r.NextDouble() * maxVal));
        }
        return result;
    }
}
