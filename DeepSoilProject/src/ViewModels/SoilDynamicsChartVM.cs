/*
 * Draws soil dynamics curves on three stacked panes: G/Gmax, damping ratio and shear strength,
 * each plotted against shear strain on a shared logarithmic x axis. The constructor sets up the
 * panes, y axes, fitting ranges, menu items, messenger handlers and a unit-change handler, and
 * subscribes to each curve's data provider. After that it calls BuildAllSeries, which clears the
 * chart and rebuilds every series from the curves, sets y-axis limits and, for linear soil layers,
 * adds one shaded area per pane. The area points are read from the FittingRange bounds when
 * BuildAllSeries runs, so bounds set by UpdateFittingRange appear only after the next rebuild.
 * SoilDynamicsChartDoubleDataGenerator turns dynamics records into chart points by property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil.ViewModels;
using DeepSoilFile;
using EngineeringUnits;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels;

public partial class SoilDynamicsChartVM : DeepSoilChartViewModel
{  
    private static int XAXIS_FONT_SIZE = 15;
    private static Color FITTING_RANGE_COLOR = Color.Gray;
    private static Color DISABLED_COLOR = Color.Transparent;

    /// <summary>
    /// The x axis is logarithmic, so its lower limit must be above zero. MIN_XAXIS is also used in
    /// place of a zero fitting limit.
    /// </summary>
    private const double MIN_XAXIS = 0.0001;
    private const double MAX_XAXIS = 10;
    private const double MIN_YAXIS = 0;
    private const double MAX_YAXIS = 1;
    /// <summary>
    /// These margins are fractions of the largest plotted value and pad the strength and damping
    /// axes below and above the data.
    /// </summary>
    private const double MIN_MARGIN = 0.01;
    private const double MAX_MARGIN = 0.2;
    private const double MIN_RANGE_VAL = 0.0001;
    /// <summary>
    /// This amount is added to an axis maximum so that the top edge of a fitting area sits above
    /// the visible range. For example, a G/Gmax axis maximum of 1.01 gives an area height of 6.01.
    /// </summary>
    private const double RANGE_FACTOR = 5;
    /// <summary>
    /// These are the curves currently drawn. Each curve's DataProvider has Curve_PropertyChanged
    /// attached while it is in this list.
    /// </summary>
    public IList<CurveLineVM> soilCurves { get; set; } = new ObservableCollection<CurveLineVM>();

    /// <summary>
    /// Subscribing to each provider here means that any later data change rebuilds the whole chart.
    /// </summary>
    public SoilDynamicsChartVM(IList<CurveLineVM> curveList, ISoilLayer layer, IProvideUnits unitProvider)
    {
        foreach (CurveLineVM curveSource in curveList)
        {
            soilCurves.Add(curveSource);
            curveSource.DataProvider.PropertyChanged += Curve_PropertyChanged;
        }

        this.unitProvider = unitProvider;
        this.layer = layer;

        XYChartOptions chartOptions = new XYChartOptions() { ShowLegend = true, ChartTitle = "Soil Dynamics" };

        MultipaneChartOptionsViewModel chartOptionsVM = new MultipaneChartOptionsViewModel(chartOptions);
         SoilLayerMultipaneChartVM multipaneChartVM = new SoilLayerMultipaneChartVM(chartOptionsVM); 

        chartOptionsVM.XAxisVM.axisOptions.Title = "Shear Strain (%)";
        chartOptionsVM.XAxisVM.Min = MIN_XAXIS;
        chartOptionsVM.XAxisVM.Max = MAX_XAXIS;
        chartOptionsVM.TitleFontOptions.FontSize = XAXIS_FONT_SIZE;
        chartOptionsVM.XAxisVM.axisOptions.Logarithmic = true;

        // Only the strength pane shows the x axis; the two panes above it share that axis.
        ggmaxPane = new PaneViewModel() { Title = "G/Gmax (-)", ShowYAxis = true, ShowXAxis = false };
        dampingPane = new PaneViewModel() { Title = "Damping Ratio (%)", ShowYAxis = true, ShowXAxis = false };
        strengthPane = new PaneViewModel() { Title = "Shear Strength", ShowYAxis = true, ShowXAxis = true };

        multipaneChartVM.panesSource.Add(ggmaxPane);
        multipaneChartVM.panesSource.Add(dampingPane);
        multipaneChartVM.panesSource.Add(strengthPane);


        // The strength title carries a unit string, which OnUnitsUpdated rewrites when the units
        // change. The other two titles have no units.
        yAxisStrength = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Shear Strength", unitProvider.shear_strength), Interlaced = true, GridLinesVisible = true } });
        yAxisDamping = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel() { Title = "Damping Ratio (%)", Interlaced = true, GridLinesVisible = true } });
        yAxisGgmax = new AxisViewModel(new AxisModel { axisOptionsModel = new AxisOptionsModel() { Title = "G/Gmax (-)", Interlaced = true, GridLinesVisible = true } });

        multipaneChartVM.yAxisSource.Add(yAxisStrength);
        multipaneChartVM.yAxisSource.Add(yAxisDamping);
        multipaneChartVM.yAxisSource.Add(yAxisGgmax);

        // The ranges start with all bounds at zero until UpdateFittingRange sets them.
        StrengthRange = new FittingRange(strengthPane, yAxisStrength);
        DampingRange = new FittingRange(dampingPane, yAxisDamping);
        GgmaxRange = new FittingRange(ggmaxPane, yAxisGgmax);

        chartOptionsVM.UpdateAxisOptionsList(multipaneChartVM.xAxisSource.Select(x => x.axisOptions).ToList(), multipaneChartVM.yAxisSource.Select(x => x.axisOptions).ToList());

        chartViewModel = multipaneChartVM;

        // BuildAllSeries reads the panes, axes, ranges and layer, so it must run after all of them
        // are assigned above.
        BuildAllSeries();

        List<IChart> charts = [chartViewModel];

        ChartProperties = new(charts);
        // The Excel export and the two toggle menu items are added only when the chart is a
        // CopyableMultipaneChartVM whose menu is a List.
        if (chartViewModel is CopyableMultipaneChartVM copyable)
        {
            copyable.ExportChartToExcelCommand = ExportChartToExcelCommand;
            if (copyable.MenuCommands is List<ICommandAction> copyableMenuCommands)
            {
                copyableMenuCommands.Add(new MenuSeparatorAction());
                copyableMenuCommands.Add(new MenuCommandCheckedAction("Show fitting range", String.Empty, () => ShowFittingRange, v => ShowFittingRange = v));
                copyableMenuCommands.Add(new MenuCommandCheckedAction("Show STDEV boundary", String.Empty, () => ShowSTDEV, v => ShowSTDEV = v));
            }
        }

        // These handlers are registered with this object as the recipient, so they keep the
        // tooltip and properties mode of this chart in step with app-wide messages.
        WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) => { ChartTooltipModeChangedMessageResponse(chartViewModel, m); });
        WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) => { ChartPropertiesModeChangedMessageResponse(chartViewModel, m); });
        
        SyncChartTooltipMode(chartViewModel);

        unitProvider.OnUnitsUpdated += OnUnitsUpdated;
    }

    private void OnUnitsUpdated()
    {
        yAxisStrength.axisOptions.Title = unitProvider.addUnitString("Shear Strength", unitProvider.shear_strength);
    }
     
    /// <summary>
    /// Any named property change other than IsEnabled triggers a full rebuild, because the
    /// strength, damping and G/Gmax series all come from the same dynamics data.
    /// </summary>
    public void Curve_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        //IsEnabled property fires before dynamics is updated
        if (String.IsNullOrWhiteSpace(e.PropertyName) || (e.PropertyName == nameof(SoilLayerVM.IsEnabled))) return;
         
        BuildAllSeries();
    }

    /// <summary>
    /// This method does not rebuild the series itself. A rebuild happens only through the ShowSTDEV
    /// setter below, and the generated setter calls its change handler only when the value actually
    /// changes, that is, when it was false.
    /// </summary>
    public void UpdateData(IList<CurveLineVM> curveList, ISoilLayer layer) {

        // All bounds drop to zero, so a rebuild before UpdateFittingRange draws the areas with
        // both points at (0,0).
        ResetFittingRange();

        foreach (CurveLineVM cl in curveList)
        {
            // The handler is removed before it is added again in the loop below, so a curve that
            // is passed in again keeps a single subscription.
            cl.DataProvider.PropertyChanged -= Curve_PropertyChanged;
        }

        soilCurves.Clear();
        foreach (CurveLineVM curveSource in curveList)
        {
            soilCurves.Add(curveSource);
            curveSource.DataProvider.PropertyChanged += Curve_PropertyChanged;
        }
        this.layer = layer;
        ShowFittingRange = true;
        ShowSTDEV = true;
    }

    /// <summary>
    /// The crosshair label combines the series name, the y quantity and the base class's value
    /// placeholder. NumData records the number of points passed in.
    /// </summary>
    public static ChartSeries CreateSeries(SeriesType type, string xName, string yName, IList<ChartDoubleData> data, string argName, string valName, IChartPane chartPane,IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
    {
        ChartSeries result = new ChartSeries(type, seriesOptions)
        {
            Pane = chartPane,
            secondaryYAxis = yAxis,
            CrosshairLabelPattern = $"{seriesOptions.SeriesName}-{yName}: {VAL_STR}"
        };
         
        result.SetData(argName, valName, data);
        result.NumData = data.Count;

        return result;
    }

    /// <summary>
    /// The line style is kept in extraData. The color is applied only when the display options are
    /// an XYSeriesOptionsViewModel.
    /// </summary>
    public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, Color color, LineStyle? style = null)
    {
        chartViewModel.seriesDataSource.Add(series);
        series.extraData =  style;    
        if (series.displayOptions is XYSeriesOptionsViewModel optionsViewModel) optionsViewModel.Color = color;
    }

     
    /// <summary>
    /// The method clears all series and series options and then creates three series per curve.
    /// Curves with null dynamics data are skipped. It also tracks the largest strength and damping
    /// values seen, for use in the axis limits.
    /// </summary>
    public void BuildAllSeries()
    {
        var seriesSource = chartViewModel.seriesDataSource;
        var options = chartViewModel.Options;

        seriesSource.Clear();
        options.clearSeriesOptions();

        string ARG_NAME = "Shear Strain (%)";

        double maxStrength = 0, maxDamping = 0;  

        foreach (CurveLineVM soilCurve in soilCurves)
        {
            IList<ISoilDynamics> dynamicsData = soilCurve.DataProvider.GetDynamicsData();
            if (dynamicsData == null) continue;
            IList<ChartDoubleData> strengthData = new SoilDynamicsChartDoubleDataGenerator(dynamicsData, "Strain", "Strength").GetData();
            // Only the strength series can appear in the legend, and only when its provider is not
            // StandardDeviationDynamics. This gives one legend entry per ordinary curve.
            ChartSeries strainStrength = CreateSeries(SeriesType.Line, ARG_NAME, "Shear Strength", strengthData, "Argument", "Value", strengthPane, yAxisStrength, new(new XYSeriesOptions()) { SeriesName = soilCurve.Name, ShowInLegend = !(soilCurve.DataProvider is StandardDeviationDynamics) });
            AddSeries(strainStrength, chartViewModel, soilCurve.Color, soilCurve.LineStyle);
            chartViewModel.Options.addSeriesOptions(strainStrength.displayOptions);

            IList<ChartDoubleData> dampingData = new SoilDynamicsChartDoubleDataGenerator(dynamicsData, "Strain", "Damping").GetData();
            ChartSeries strainDamping = CreateSeries(SeriesType.Line, ARG_NAME, "Damping Ratio (%)", dampingData, "Argument", "Value", dampingPane, yAxisDamping, new(new XYSeriesOptions()) { SeriesName = soilCurve.Name, ShowInLegend = false });
            AddSeries(strainDamping, chartViewModel, soilCurve.Color, soilCurve.LineStyle);
            chartViewModel.Options.addSeriesOptions(strainDamping.displayOptions);

            IList<ChartDoubleData> ggmaxData = new SoilDynamicsChartDoubleDataGenerator(dynamicsData, "Strain", "Ggmax").GetData();
            ChartSeries strainGgmax = CreateSeries(SeriesType.Line, ARG_NAME, "G/Gmax (-)", ggmaxData, "Argument", "Value", ggmaxPane, yAxisGgmax, new(new XYSeriesOptions()) { SeriesName = soilCurve.Name, ShowInLegend = false });
            AddSeries(strainGgmax, chartViewModel, soilCurve.Color, soilCurve.LineStyle);
            chartViewModel.Options.addSeriesOptions(strainGgmax.displayOptions);

            // The guard is needed because Max throws on an empty sequence.
            if (dynamicsData.Any())
            {
                maxStrength = Math.Max(maxStrength, dynamicsData.Max(x => x.Strength));
                maxDamping = Math.Max(maxDamping, dynamicsData.Max(x => x.Damping));
            }
        }

        if (soilCurves.Any())
        {
            // A dashed red target-strength line is drawn only when more than one curve has data,
            // the layer is not a mean profile, the model is Linear and the layer's ShearStrength
            // is nonzero.
            if (soilCurves.Where(x => x.DataProvider.GetDynamicsData()?.Any() == true).Count() > 1
                && layer is not MeanProfileSoilLayerVM
                && layer.soilModel == eSoilModel.Linear
                && layer.ShearStrength != 0)
            {
                var strengthTargetData = new List<ChartDoubleData>() { new ChartDoubleData(MIN_XAXIS, layer.ShearStrength), new ChartDoubleData(MAX_XAXIS, layer.ShearStrength) };
                ChartSeries strengthTargetSeries = CreateSeries(SeriesType.Line, ARG_NAME, "Shear Strength", strengthTargetData, "Argument", "Value", strengthPane, yAxisStrength, new(new XYSeriesOptions()) { SeriesName = "Target strength", ShowInLegend = false });
                AddSeries(strengthTargetSeries, chartViewModel, Color.Red, LineStyle.DashThick);
                // Including the target in maxStrength keeps the line inside the strength axis.
                maxStrength = Math.Max(maxStrength, layer.ShearStrength);
            }
        }

        // For example, a maxStrength of 50 gives an axis from -0.5 to max(1, 60) = 60. With no
        // data, both damping and strength run from 0 to 1.
        yAxisStrength.Min = MIN_YAXIS - maxStrength * MIN_MARGIN;
        yAxisStrength.Max = Math.Max(MAX_YAXIS, maxStrength + maxStrength * MAX_MARGIN);

        yAxisDamping.Min = MIN_YAXIS - maxDamping * MIN_MARGIN;  
        yAxisDamping.Max = Math.Max(MAX_YAXIS, maxDamping + maxDamping * MAX_MARGIN);

        // G/Gmax is normalized, so its axis is fixed at -0.01 to 1.01 whatever the data.
        yAxisGgmax.Min = MIN_YAXIS - MAX_MARGIN / 20;
        yAxisGgmax.Max = MAX_YAXIS + MAX_MARGIN / 20;

        // build fitting ranges
        if (layer.soilModel != eSoilModel.Linear)
        {
            return;
        }

        // Each area is a two-point series from (X1,Y1) to (X2,Y2) on its pane and axis. A hidden
        // range is drawn with a transparent color instead of being left out, and the series is
        // stored so it can be recolored later.
        foreach (var fittingRange in new List<FittingRange>() { GgmaxRange, DampingRange, StrengthRange })
        {
            var fittingPaneData = new List<ChartDoubleData>() { new ChartDoubleData(fittingRange.X1, fittingRange.Y1), new ChartDoubleData(fittingRange.X2, fittingRange.Y2) };
            var area = CreateSeries(SeriesType.Area, string.Empty, string.Empty, fittingPaneData, "Argument", "Value", fittingRange.Pane, fittingRange.YAxis,new(new XYSeriesOptions() { ShowInLegend = false, CrosshairEnabled = false }));
            AddSeries(area, chartViewModel, ShowFittingRange ? FITTING_RANGE_COLOR : DISABLED_COLOR);
            fittingRange.Series = area;
        }
    }

    /// <summary>
    /// The x bounds come from the fit limits. A minimum of 0 is replaced by MIN_XAXIS because a log
    /// axis cannot show zero. The strength range uses the modulus limits, the same as G/Gmax.
    /// </summary>
    public void UpdateFittingRange(FitLimitsVM fittingLimits)
    {
        GgmaxRange.X1 = fittingLimits.modulusMin == 0 ? MIN_XAXIS : fittingLimits.modulusMin;
        GgmaxRange.X2 = fittingLimits.modulusMax;
        // The axis maximum is nullable, and a null maximum counts as 0 here. Adding RANGE_FACTOR
        // makes the area fill the pane from the axis floor upward.
        GgmaxRange.Y1 = yAxisGgmax.Max.GetValueOrDefault() + RANGE_FACTOR;
        GgmaxRange.Y2 = yAxisGgmax.Max.GetValueOrDefault() + RANGE_FACTOR;

        DampingRange.X1 = fittingLimits.dampMin == 0 ? MIN_XAXIS : fittingLimits.dampMin;
        DampingRange.X2 = fittingLimits.dampMax;
        DampingRange.Y1 = yAxisDamping.Max.GetValueOrDefault() + RANGE_FACTOR;
        DampingRange.Y2 = yAxisDamping.Max.GetValueOrDefault() + RANGE_FACTOR;

        StrengthRange.X1 = fittingLimits.modulusMin == 0 ? MIN_XAXIS : fittingLimits.modulusMin;
        StrengthRange.X2 = fittingLimits.modulusMax;
        // Taking the larger of the layer strength and the axis maximum keeps the area above the
        // target-strength line.
        StrengthRange.Y1 = Math.Max(layer.ShearStrength, yAxisStrength.Max.GetValueOrDefault()) + RANGE_FACTOR;
        StrengthRange.Y2 = Math.Max(layer.ShearStrength, yAxisStrength.Max.GetValueOrDefault()) + RANGE_FACTOR;
    }

    public void ResetFittingRange()
    {
        StrengthRange.Reset();
        DampingRange.Reset();
        GgmaxRange.Reset();
    }

    public FittingRange StrengthRange { get; set; }
    public FittingRange DampingRange { get; set; }
    public FittingRange GgmaxRange { get; set; }

    /// <summary>
    /// A true value here tells the base class that this chart uses several panes.
    /// </summary>
    public override bool isMultipane => true;

    IAxis yAxisStrength {get;}
    IAxis yAxisDamping { get; }
    IAxis yAxisGgmax { get; }

    IChartPane strengthPane { get; }
    IChartPane dampingPane { get; }
    IChartPane ggmaxPane { get; }

    IProvideUnits unitProvider { get; }
    ISoilLayer layer { get; set; }
    
    /// <summary>
    /// The toolkit generates a ShowFittingRange property with a change hook. The same happens for
    /// ShowSTDEV and ChartProperties below.
    /// </summary>
    [ObservableProperty]
    bool showFittingRange = true;

    [ObservableProperty]
    bool showSTDEV = true;

    [ObservableProperty]
    private ChartPropertiesDialogUCVM chartProperties;

    /// <summary>
    /// Only the colors of the existing area series change here, with no rebuild. Ranges whose
    /// Series was never set are skipped.
    /// </summary>
    partial void OnShowFittingRangeChanged(bool value)
    {
        foreach(var fittingRange in new List<FittingRange>() { GgmaxRange, DampingRange, StrengthRange })
        {
            if (fittingRange.Series != null) ChangeSeriesColor(fittingRange.Series, value ? FITTING_RANGE_COLOR : DISABLED_COLOR);
        }
    }

    /// <summary>
    /// Only randomized and standard-deviation curves are recolored, and hidden ones become
    /// transparent. A rebuild is needed because AddSeries copies each curve's Color into its series
    /// only when the series is created.
    /// </summary>
    partial void OnShowSTDEVChanged(bool value)
    {
        foreach (CurveLineVM soilCurve in soilCurves)
        {
            if (soilCurve.DataProvider is RandomizedDynamicCurveVM) { soilCurve.Color = value ? CurveFittingUCVM.RANDOMIZED_CURVE_COLOR : DISABLED_COLOR;   }
            if (soilCurve.DataProvider is StandardDeviationDynamics) { soilCurve.Color = value ? CurveFittingUCVM.STDEV_CURVE_COLOR : DISABLED_COLOR;  }
        }

        BuildAllSeries();
    }
}

/// <summary>
/// The generator builds chart points from dynamics records. The argument and value are read by
/// property name through reflection.
/// </summary>
public class SoilDynamicsChartDoubleDataGenerator : IRetrieveChartData
{
    private IList<ChartDoubleData> data;

    public SoilDynamicsChartDoubleDataGenerator(IList<ISoilDynamics> dynamicData, string argumentName, string valueName)
    {
        // If either name is not a property of ISoilDynamics, the result stays an empty list.
        var argPropertyInfo = typeof(ISoilDynamics).GetProperty(argumentName);
        var valPropertyInfo = typeof(ISoilDynamics).GetProperty(valueName);
        data = new List<ChartDoubleData>();
        if (argPropertyInfo != null && valPropertyInfo != null)
        {
            // A null value becomes 0. The unboxing cast to double requires both properties to be
            // of type double.
            data = dynamicData.Select(x => new ChartDoubleData((double)(argPropertyInfo.GetValue(x) ?? 0), (double)(valPropertyInfo.GetValue(x) ?? 0))).ToList();
        }
    }

    public IList<ChartDoubleData> GetData()
    {
        return data;
    }
}

/// <summary>
/// The class holds one pane's fitting-area bounds in chart coordinates, together with the pane and
/// y axis the area is drawn on. BuildAllSeries sets Series to the area it creates.
/// </summary>
public class FittingRange(IChartPane Pane, IAxis YAxis)
{
    public double X1 { get; set; }
    public double Y1 { get; set; }
    public double X2 { get; set; }  
    public double Y2 { get; set; }  
    public IChartPane Pane { get; set; } = Pane;
    public IAxis YAxis { get; set; } = YAxis;
    public IChartSeries Series { get; set; }

    public void Reset() { X2 = Y2 = X1 = Y1 = 0; }
}
