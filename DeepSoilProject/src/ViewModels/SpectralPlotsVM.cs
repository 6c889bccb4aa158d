/*
 * Builds and maintains a two-pane spectral chart for one or more ground motions: the top pane
 * plots Fourier amplitude against a reversed frequency axis, and the bottom pane plots spectral
 * acceleration against a logarithmic period axis. BuildAllSeries clears and recreates every
 * series. It appends eight per motion to chartViewModel.seriesDataSource and, when pair data is
 * loaded, five more for the geometric mean, EAS and RotD curves. The Show* properties hide or
 * restore whole groups through ToggleSeries, which parks a hidden series' points in extraData.
 * Generated property-change hooks replace single series in place by their slot in
 * seriesDataSource, so they depend on the order in which BuildAllSeries appends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EngineeringUnits;

using LORRAVIA.Charting;

using static DeepSoilProject.Helpers.MotionPairHelpers;
using static DeepSoilProject.Helpers.FourierSpectrumHelpers;

using MathNet.Numerics.Statistics;

using DeepSoilProject.Helpers;
using static MathNet.Numerics.Statistics.Statistics;

namespace DeepSoilProject.ViewModels;

public partial class SpectralPlotsVM : DeepSoilChartViewModel
{
	/// <summary>
	/// Shared bounds of the period axis and the secondary frequency axis; the two axes only line up
	/// while these stay reciprocal, as explained where the frequency axis is built.
	/// </summary>
	private const double MIN_XAXIS = 0.01;
	private const double MAX_XAXIS = 100.0;

	/// <summary>
	/// Copied into a new list on construction and in UpdateMotions; BuildAllSeries makes one group
	/// of eight series per entry, in list order.
	/// </summary>
	private IList<MotionVM> motions;
	
	/// <summary>
	/// Base colours per series kind. They are not const because the motion-pair constructor
	/// overwrites several of them before any series is built, and each per-motion series blends its
	/// colour with white by a factor that depends on the motion's position.
	/// </summary>
	private Color SMOOTHED_FAS_LOG_TRIANGLE_COLOR = Color.Red;
	private Color SMOOTHED_FAS_RECTANGULAR_COLOR = Color.Yellow;
	private Color FREQUENCY_DOMAIN_COLOR = Color.Blue;
	private Color TIME_DOMAIN_DUHAMEL_INTEGRAL_COLOR = Color.Orange;
	private Color TIME_DOMAIN_DUHAMEL_INTEGRAL_CORRECTION_COLOR = Color.Orange;
	private Color TIME_DOMAIN_NEWMARK_BETA_COLOR = Color.Green;
	private Color TIME_DOMAIN_NEWMARK_BETA_CORRECTION_COLOR = Color.Green;
	private Color GEOMEAN_COLOR = Color.Brown;
	private Color EAS_COLOR = Color.DeepPink;
	private Color ROTD_COLOR = Color.Purple;
	/// <summary>
	/// Passed as the third argument to FasSmoothRectangular when the rectangular smoothed FAS is
	/// first built.
	/// </summary>
	private const int smooth_fas_rect_index = 1;
	/// <summary>
	/// Slots in seriesDataSource for a two-motion pair. BuildAllSeries appends 8 series per motion,
	/// so the motions fill slots 0 to 15. BuildMotionPairSeries then appends the geometric mean at
	/// 16, EAS at 17 and RotD0, RotD50 and RotD100 at 18 to 20.
	/// </summary>
	private const int eas_index = 17;
	private const int geomean_index = 16;

	/// <summary>
	/// One list per series kind, each holding that kind's series across all motions, while the
	/// pair-level lists hold at most one; the Show* properties toggle each list as a group.
	/// </summary>
	private List<ChartSeries> smoothFASRectangularList;
	private List<ChartSeries> smoothFASLogTriangleList;
	private List<ChartSeries> frequencyDomainSeriesList;
	private List<ChartSeries> timeDomainDuhamelIntegralSeriesList;
	private List<ChartSeries> timeDomainDuhamelIntegralCorrectionSeriesList;
	private List<ChartSeries> timeDomainNewmarkBetaSeriesList;
	private List<ChartSeries> timeDomainNewmarkBetaCorrectionSeriesList;
	private List<ChartSeries> GeoMeanSeriesList;
	private List<ChartSeries> EASSeriesList;
	private List<ChartSeries> RoTD0SeriesList;
	private List<ChartSeries> RoTD50SeriesList;
	private List<ChartSeries> RoTD100SeriesList;

	public IList<MotionVM> CurrentMotions => motions;

	/// <summary>
	/// Each Show* getter reports the legend flag of the first series in its list and returns false
	/// when the list is empty; the setter applies the value to every series in the list.
	/// </summary>
	public bool ShowFrequencyDomain
	{
		get => frequencyDomainSeriesList.Any() && frequencyDomainSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(frequencyDomainSeriesList, value);
	}

	public bool ShowDuhamelIntegral
	{
		get => timeDomainDuhamelIntegralSeriesList.Any() && timeDomainDuhamelIntegralSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(timeDomainDuhamelIntegralSeriesList, value);
	}

	public bool ShowDuhamelIntegralTimestepCorrection
	{
		get => timeDomainDuhamelIntegralCorrectionSeriesList.Any() && timeDomainDuhamelIntegralCorrectionSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(timeDomainDuhamelIntegralCorrectionSeriesList, value);
	}

	public bool ShowNewmarkBeta
	{
		get => timeDomainNewmarkBetaSeriesList.Any() && timeDomainNewmarkBetaSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(timeDomainNewmarkBetaSeriesList, value);
	}

	public bool ShowNewmarkBetaTimestepCorrection
	{
		get => timeDomainNewmarkBetaCorrectionSeriesList.Any() && timeDomainNewmarkBetaCorrectionSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(timeDomainNewmarkBetaCorrectionSeriesList, value);
	}

	public bool ShowSmoothedAmplitudeRectangular
	{
		get => smoothFASRectangularList.Any() && smoothFASRectangularList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(smoothFASRectangularList, value);
	}

	public bool ShowSmoothedAmplitudeLogTriangle
	{
		get => smoothFASLogTriangleList.Any() && smoothFASLogTriangleList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(smoothFASLogTriangleList, value);

	}
	/// <summary>
	/// Hiding moves a series' points out of dataSource into extraData and clears its legend flag,
	/// and showing copies extraData back in. Hiding a series whose dataSource is already empty
	/// leaves extraData untouched, so a second hide does not lose the saved points. Showing a
	/// series that was never hidden only sets the legend flag. Afterwards PropertyChanged is raised
	/// with an empty name, which signals that all properties changed.
	/// </summary>
	private void ToggleSeries(List<ChartSeries> seriesList, bool show)
	{
		int count = 0;
		foreach (var series in seriesList)
		{
			// reload from extraData, or clear dataSource
			if (show && series.extraData is IList<ChartDoubleData> extraData)
			{
					// Cleared first so that showing an already visible series does not duplicate
					// its points. extraData is kept, so it can be reloaded again, but points are
					// restored only when dataSource is a BatchObservableCollection.
					series.dataSource?.Clear();
					if (series.dataSource is BatchObservableCollection<ChartDoubleData> data) data.AddRange(extraData);
			}
			else if (!show)
			{
				if (series.dataSource?.Count > 0)
				{
					// save the data to extraData, clear dataSource
					if (series.dataSource is BatchObservableCollection<ChartDoubleData> boc)
					{
						// ToList takes a copy before Clear empties the collection, so the saved
						// points survive.
						series.extraData = boc.ToList();
						boc.Clear();
					}
					else
					{
						series.extraData = series.dataSource.Cast<ChartDoubleData>().ToList();
						series.dataSource.Clear();
					}
				}
			}

			series.displayOptions.ShowInLegend = show;
			count++;
		}
		// need to redraw
		OnPropertyChanged(string.Empty);
	}

	/// <summary>
	/// Get-only; only the motion-pair constructor sets it to true.
	/// </summary>
	public bool ShowPairOptions { get; } = false;

	public bool ShowGeoMean
	{
		get => GeoMeanSeriesList.Any() && GeoMeanSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(GeoMeanSeriesList, value);
	}

	public bool ShowEAS
	{
		get => EASSeriesList.Any() && EASSeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(EASSeriesList, value);
	}

	public bool ShowRoTD0
	{
		get => RoTD0SeriesList.Any() && RoTD0SeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(RoTD0SeriesList, value);
	}

	public bool ShowRoTD50
	{
		get => RoTD50SeriesList.Any() && RoTD50SeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(RoTD50SeriesList, value);
	}

	public bool ShowRoTD100
	{
		get => RoTD100SeriesList.Any() && RoTD100SeriesList.First().displayOptions.ShowInLegend;
		set => ToggleSeries(RoTD100SeriesList, value);
	}

	/// <summary>
	/// Wraps the single motion in a one-element list and builds all series immediately.
	/// </summary>
	public SpectralPlotsVM(MotionVM motion, IProvideUnits unitProvider)
		: this([motion], unitProvider)
	{
		
	}

	/// <summary>
	/// Builds the chart without series first, then overrides colours and loads the pair's geometric
	/// mean, EAS and RotD data, and only then calls BuildAllSeries. Building earlier would use the
	/// default colours and find EAS and GeoMean empty, so no pair series would be added.
	/// </summary>
	public SpectralPlotsVM(HorizontalMotionPairVM pair, IProvideUnits unitProvider)
		: this([pair.MotionH1, pair.MotionH2], unitProvider, false)
	{
		FREQUENCY_DOMAIN_COLOR = Color.Blue;
		TIME_DOMAIN_DUHAMEL_INTEGRAL_COLOR = Color.ForestGreen;
		TIME_DOMAIN_DUHAMEL_INTEGRAL_CORRECTION_COLOR = Color.LightGreen;
		TIME_DOMAIN_NEWMARK_BETA_COLOR = Color.DarkRed;
		TIME_DOMAIN_NEWMARK_BETA_CORRECTION_COLOR = Color.Violet;

		// Assignable only inside a constructor because the property is get-only; the explicit
		// notification updates anything already bound to it.
		ShowPairOptions = true;
		OnPropertyChanged(nameof(ShowPairOptions));

		UpdateMotionPairData(pair);

		BuildAllSeries();
	}

	/// <summary>
	/// Pair-level curves as (x, y) tuples. They stay empty for single motions, which keeps
	/// BuildAllSeries from adding pair series.
	/// </summary>
	public IList<(double, double)> GeoMean { get; set; } = [];
	public IList<(double, double)> EAS { get; set; } = [];
	public IList<(double, double)> RotD0 { get; set; } = [];
	public IList<(double, double)> RotD50 { get; set; } = [];
	public IList<(double, double)> RotD100 { get; set; } = [];

	// need to keep track of these so all the series can be updated
	private Dictionary<SpectralPlotOptions, IList<(double, double)>> GeoMeanMap = [];

	/// <summary>
	/// The toolkit generates the AmplitudeWindowWidth property and calls
	/// OnAmplitudeWindowWidthChanged when the value changes; the next two fields follow the same
	/// pattern.
	/// </summary>
	[ObservableProperty]
	private double amplitudeWindowWidth = 0.05;

	[ObservableProperty]
	private double eASBandwidth = 188.5;

	/// <summary>
	/// Selects which entry of GeoMeanMap is plotted as the geometric mean.
	/// </summary>
	[ObservableProperty]
	private SpectralPlotOptions selectedSpectralOption = SpectralPlotOptions.FrequencyDomain;

	private IAxis yAxisAmplitude;
	private IAxis yAxisAcceleration;
	private IAxis xAxisFrequency;

	/// <summary>
	/// Series type used for the timestep-corrected Duhamel and Newmark curves, which sets them
	/// apart from the uncorrected solid lines.
	/// </summary>
	public static SeriesType DashLine = new("Dashed Line");

	private IChartPane amplitudePane;
	private IChartPane accelerationPane;

	private IProvideUnits unitProvider;

	public override bool isMultipane => true;
	/// <summary>
	/// Sets up the shared chart model: the axes, two panes and empty series lists. It then builds
	/// the series unless buildSeries is false. The lists must exist before BuildAllSeries runs,
	/// because it clears and fills them.
	/// </summary>
	public SpectralPlotsVM(IReadOnlyList<MotionVM> motions, IProvideUnits unitProvider, bool buildSeries = true)
	{
		this.motions = motions.ToList();
		this.unitProvider = unitProvider;

		var options = new XYChartOptions()
		{
			ShowLegend = true,
			ChartTitle = "",
		};

		var viewModel = new MultipaneChartOptionsViewModel(options);

		var spectraVM = new CopyableMultipaneChartVM(viewModel);
		// The primary x axis is period, logarithmic, from MIN_XAXIS to MAX_XAXIS.
		viewModel.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Period", unitProvider.TimeString);
		viewModel.MinX = MIN_XAXIS;
		viewModel.MaxX = MAX_XAXIS;
		viewModel.XAxisVM.axisOptions.Logarithmic = true;
		viewModel.ShowOnlyInFocusedPane = true;

		// Secondary frequency axis over the same range, reversed and drawn on the far side.
		// Frequency is 1/period, and 0.01 to 100 is symmetric in log space about 1. Reversing the
		// axis therefore places each frequency over its matching period: frequency 10 sits above
		// period 0.1. Changing only one bound breaks that alignment.
		xAxisFrequency = new AxisViewModel(new()
		{
			Min = MIN_XAXIS,
			Max = MAX_XAXIS,
			axisOptionsModel = new()
			{
				Title = unitProvider.addUnitString("Frequency", unitProvider.frequency),
				Logarithmic = true,
				Interlaced = false,
				GridLinesVisible = false,
				Reverse = true,
				Alignment = AxisAlignment.Far,
				TitleFont = new() { FontSize = 10 }
			}
		});

		spectraVM.xAxisSource.Add(xAxisFrequency);

		// Top pane for Fourier amplitude; only the bottom pane shows the x axis, so the period
		// axis appears once.
		amplitudePane = new PaneViewModel()
		{
			Title = "Fourier Amplitude",
			ShowYAxis = true
		};
		accelerationPane = new PaneViewModel()
		{
			Title = "5% Damped Spectral Acceleration",
			ShowYAxis = true,
			ShowXAxis = true
		};

		spectraVM.panesSource.Add(amplitudePane);
		spectraVM.panesSource.Add(accelerationPane);

		// The amplitude axis is logarithmic and the acceleration axis is linear; BuildAllSeries
		// sets the Min and Max of both.
		yAxisAmplitude = new AxisViewModel(new()
		{
			axisOptionsModel = new()
			{
				Title = unitProvider.addUnitString("Fourier Amplitude", unitProvider.AmplitudeString),
				Logarithmic = true,
				Interlaced = true,
				GridLinesVisible = true,
				TitleFont = new() { FontSize = 14 }
			}
		});
		yAxisAcceleration = new AxisViewModel(new()
		{
			axisOptionsModel = new()
			{
				Title = unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration),
				Interlaced = true,
				GridLinesVisible = true,
				TitleFont = new() { FontSize = 14 }
			}
		});

		spectraVM.yAxisSource.Add(yAxisAmplitude);
		spectraVM.yAxisSource.Add(yAxisAcceleration);

		smoothFASRectangularList = new List<ChartSeries>(motions.Count);
		smoothFASLogTriangleList = new List<ChartSeries>(motions.Count);
		frequencyDomainSeriesList = new List<ChartSeries>(motions.Count);
		timeDomainDuhamelIntegralSeriesList = new List<ChartSeries>(motions.Count);
		timeDomainDuhamelIntegralCorrectionSeriesList = new List<ChartSeries>(motions.Count);
		timeDomainNewmarkBetaSeriesList = new List<ChartSeries>(motions.Count);
		timeDomainNewmarkBetaCorrectionSeriesList = new List<ChartSeries>(motions.Count);
		GeoMeanSeriesList = new List<ChartSeries>(1);
		EASSeriesList = new List<ChartSeries>(1);
		RoTD0SeriesList = new List<ChartSeries>(1);
		RoTD50SeriesList = new List<ChartSeries>(1);
		RoTD100SeriesList = new List<ChartSeries>(1);

		// Passes the options of every x and y axis added above to the options view model.
		viewModel.UpdateAxisOptionsList(spectraVM.xAxisSource.Select(x => x.axisOptions).ToList(),
																		spectraVM.yAxisSource.Select(x => x.axisOptions).ToList());
		// Must be assigned before BuildAllSeries, which writes into
		// chartViewModel.seriesDataSource.
		this.chartViewModel = spectraVM;

		if (buildSeries)
		{
			BuildAllSeries();
		}

		// Connects ExportChartToExcelCommand to the chart's export action.
		if (spectraVM is CopyableMultipaneChartVM copyableChart)
			copyableChart.ExportChartToExcelCommand = ExportChartToExcelCommand;
	}

	/// <summary>
	/// The options a geometric mean can be selected for; a new list is built on each read.
	/// </summary>
	public List<SpectralPlotOptions> GeoMeanSpectralOptions
		=> [
			SpectralPlotOptions.FrequencyDomain,
			SpectralPlotOptions.Duhamel,
			SpectralPlotOptions.DuhamelCorr,
			SpectralPlotOptions.Newmark,
			SpectralPlotOptions.NewmarkCorr
		];

	/// <summary>
	/// Recomputes the rectangular smoothed FAS with the new window width and swaps each motion's
	/// series in place. Slots follow the layout from BuildAllSeries: the rectangular series is the
	/// second of eight per motion, so index starts at 1 and steps by 8, giving slots 1 and 9 for a
	/// pair. All new series share one options object, and setting ShowSmoothedAmplitudeRectangular
	/// makes them visible.
	/// </summary>
	partial void OnAmplitudeWindowWidthChanged(double value)
	{
		// Old series are dropped from the group list only; their chart slots are overwritten
		// below.
		smoothFASRectangularList.Clear();

		XYSeriesOptionsViewModel smoothedFasRectOptions = new(new())
		{
			SeriesName = "Rectangular Smoothed FAS",
			ShowInLegend = true
		};

		var separation = 8;
		int index = 1;
		foreach (var motion in motions)
		{
			var smoothedFAS = FasSmoothRectangular(motion, value, 1);
			// Pairs each frequency with the smoothed value at the same position, so the smoothed
			// array must be at least as long as the frequency data.
			var records = motion.fourierAmplitudeFrequencyData.Select((f, index) => new ChartDoubleData(f.Item1, smoothedFAS[index])).ToList();

			var series = CreateSeries(
				SeriesType.Line,
				motion.Name,
				"Frequency",
				"Rectangular Smoothed FAS",
				records,
				"Argument",
				"Value",
				amplitudePane,
				yAxisAmplitude,
				smoothedFasRectOptions,
				xAxis: xAxisFrequency);
			// Replaces an existing slot, so BuildAllSeries must already have run for the current
			// motions.
			chartViewModel.seriesDataSource[index] = series;
			// The colour is set on the shared options after the series exists, as AddSeries does
			// in BuildAllSeries.
			smoothedFasRectOptions.Color = SMOOTHED_FAS_RECTANGULAR_COLOR;

			smoothFASRectangularList.Add(series);
			index += separation;
		}

		ShowSmoothedAmplitudeRectangular = true;
	}

	/// <summary>
	/// Recomputes the effective amplitude spectrum with the new bandwidth from the first horizontal
	/// pair formed from the current motions, then replaces the EAS series at eas_index. Nothing
	/// changes when no pair can be formed.
	/// </summary>
	partial void OnEASBandwidthChanged(double value)
	{
		var pair = HorizontalMotionPair.GenerateMotionPairs(motions.ToList<IMotion>()).FirstOrDefault();
		if (pair is null)
			return;

		EASSeriesList.Clear();
		EAS.Clear();

		XYSeriesOptionsViewModel optionsEAS = new(new())
		{
			SeriesName = "Effective Amplitude Spectrum",
			ShowInLegend = true
		};

		// Reads EASBandwidth, which already holds value; the last argument is two less than the
		// processor count.
		EAS = ComputeSmoothedEAS(pair, EASBandwidth, Environment.ProcessorCount - 2);
		var seriesEAS = CreateSeries(
			SeriesType.Line,
			"Effective Amplitude Spectrum",
			"Frequency",
			string.Empty,
			GenerateTimeDomainRecords(EAS),
			"Argument",
			"Value",
			amplitudePane,
			yAxisAmplitude,
			optionsEAS,
			xAxisFrequency);

		// Skips the slot swap when the chart holds fewer series than eas_index.
		if (chartViewModel.seriesDataSource.Count < eas_index)
			return;

		// set new series
		chartViewModel.seriesDataSource[eas_index] = seriesEAS;
		optionsEAS.Color = EAS_COLOR;
		EASSeriesList.Add(seriesEAS);
		ShowEAS = true;
	}

	/// <summary>
	/// Swaps the geometric-mean series at geomean_index for the curve stored under the newly
	/// selected option. Options missing from GeoMeanMap are ignored. The swap is also skipped when
	/// that slot does not exist, as with a single motion's 8 series.
	/// </summary>
	partial void OnSelectedSpectralOptionChanged(SpectralPlotOptions value)
	{
		if (!GeoMeanMap.ContainsKey(value))
			return;

		GeoMeanSeriesList.Clear();

		// Copies the stored list so later changes to GeoMean do not alter the map's entry.
		GeoMean = [.. GeoMeanMap[value]];
		XYSeriesOptionsViewModel optionsGM = new(new())
		{
			SeriesName = "Geometric mean",
			ShowInLegend = true
		};
		var seriesGM = CreateSeries(
			SeriesType.Line,
			"Geometric mean",
			"Period",
			string.Empty,
			GenerateTimeDomainRecords(GeoMean),
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			optionsGM);

		if (chartViewModel.seriesDataSource.Count <= geomean_index)
			return;
		
		// set new series
		chartViewModel.seriesDataSource[geomean_index] = seriesGM;
		optionsGM.Color = GEOMEAN_COLOR;
		GeoMeanSeriesList.Add(seriesGM);
		ShowGeoMean = true;
	}

	/// <summary>
	/// Builds a series bound to the given pane and axes. Its points are copied into a new
	/// BatchObservableCollection, so ToggleSeries can clear and refill it without touching the
	/// caller's list. When no options are passed, a fresh set named after the series is used. The
	/// series is not added to any chart; AddSeries does that.
	/// </summary>
	public static ChartSeries CreateSeries(
		SeriesType type,
		string seriesName,
		string xName,
		string yName,
		IList<ChartDoubleData> data,
		string argName,
		string valName,
		IChartPane chartPane,
		IAxis yAxis,
		XYSeriesOptionsViewModel seriesOptions = null,
		IAxis xAxis = null)
	{
		seriesOptions ??= new XYSeriesOptionsViewModel(new())
		{
			SeriesName = seriesName,
		};

		ChartSeries series = new(type, seriesOptions)
		{
			Pane = chartPane,
			secondaryYAxis = yAxis,
			secondaryXAxis = xAxis,
			CrosshairLabelPattern = $"{seriesName} {yName}: {VAL_STR}"
		};

		// add data
		BatchObservableCollection<ChartDoubleData> chartData = new();
		chartData.AddRange(data);
		series.SetData(argName, valName, chartData);
		series.NumData = data.Count;

		return series;
	}

	/// <summary>
	/// Appends the series, so its slot equals the series count before the call; the colour is
	/// applied only to XY series options.
	/// </summary>
	public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, Color color)
	{
		// add all series to data source
		chartViewModel.seriesDataSource.Add(series);

		if (series.displayOptions is XYSeriesOptionsViewModel options)
			options.Color = color;
	}

	/// <summary>
	/// Replaces the motion list and rebuilds every series; pair data loaded earlier by
	/// UpdateMotionPairData is kept and plotted again if present.
	/// </summary>
	public void UpdateMotions(IReadOnlyList<MotionVM> motions)
	{
		this.motions = motions.ToList();
		
		// clear all series
		BuildAllSeries();
	}

	/// <summary>
	/// Loads pair-level curves without rebuilding; BuildAllSeries plots them later. GeoMeanMap must
	/// contain the selected option, since the dictionary indexer throws otherwise. RotD curves are
	/// replaced only when periods exist, and Zip stops at the shorter of the periods and the
	/// values.
	/// </summary>
	public void UpdateMotionPairData(HorizontalMotionPairVM pair)
	{
		GeoMeanMap = pair.GeoMeanMap;
		GeoMean = [.. GeoMeanMap[SelectedSpectralOption]];
		EAS = [ .. pair.EAS ];
		if (pair.RotDResult is { Periods.Count: > 0 })
		{
			RotD0 = pair.RotDResult.Periods.Zip(pair.RotDResult.RotD0).ToList();
			RotD50 = pair.RotDResult.Periods.Zip(pair.RotDResult.RotD50).ToList();
			RotD100 = pair.RotDResult.Periods.Zip(pair.RotDResult.RotD100).ToList();
		}
	}

	/// <summary>
	/// Clears every series, series option and group list, then rebuilds. For each motion it
	/// appends, in order: Fourier amplitude, rectangular and log-triangle smoothed FAS, spectral
	/// acceleration, Duhamel, corrected Duhamel, Newmark and corrected Newmark. The change hooks
	/// rely on these eight slots. Pair series follow only when EAS and GeoMean are both non-empty.
	/// </summary>
	public void BuildAllSeries()
	{
		// clear all the series
		chartViewModel.seriesDataSource.Clear();
		chartViewModel.Options.clearSeriesOptions();
		smoothFASRectangularList.Clear();
		smoothFASLogTriangleList.Clear();
		frequencyDomainSeriesList.Clear();
		timeDomainDuhamelIntegralSeriesList.Clear();
		timeDomainDuhamelIntegralCorrectionSeriesList.Clear();
		timeDomainNewmarkBetaSeriesList.Clear();
		timeDomainNewmarkBetaCorrectionSeriesList.Clear();
		GeoMeanSeriesList.Clear();
		EASSeriesList.Clear();
		RoTD0SeriesList.Clear();
		RoTD50SeriesList.Clear();
		RoTD100SeriesList.Clear();

		// Bounds start at the opposite extremes so the first value found replaces them; with no
		// motions and no pair data they are written to the axes unchanged.
		double minAmp, minAcc, maxAmp, maxAcc;
		minAmp = minAcc = double.MaxValue;
		maxAmp = maxAcc = double.MinValue;
		int count = 0;
		// now rebuild all the series
		foreach (var motion in motions)
		{
			#region Create Series Options
			// note: the charting package keeps a list of series options per
			// spectra, such that each specific motion has to create a new
			// option for each series

			var optionsAmplitude = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Fourier Amplitude",
				ShowInLegend = true,
			};
			var optionsAcceleration = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Spectral Acceleration",
				ShowInLegend = true,
			};
			var smoothedFasRectOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Rectangular Smoothed FAS",
				ShowInLegend = true
			};
			var smoothedFasTriOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Log-Triangle Smoothed FAS",
				ShowInLegend = true
			};
			var duhamelOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Duhamel Integral",
				ShowInLegend = true
			};
			var duhamelCorrOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Duhamel Integral (with timestep correction)",
				ShowInLegend = true
			};
			var newmarkOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Newmark Beta Method",
				ShowInLegend = true
			};
			var newmarkCorrOptions = new XYSeriesOptionsViewModel(new())
			{
				SeriesName = motion.Name + " - Newmark Beta Method (with timestep correction)",
				ShowInLegend = true
			};
			#endregion

			#region Build Frequency Domain Series
			var freqDomainRecords = GenerateTimeDomainRecords(motion.fourierAmplitudeFrequencyData);

			var seriesAmplitude = CreateSeries(
				SeriesType.Line,
				motion.Name,
				"Frequency",
				"Fourier Amplitude",
				freqDomainRecords,
				"Argument",
				"Value",
				amplitudePane,
				yAxisAmplitude,
				optionsAmplitude,
				xAxisFrequency
			);

			// The blend factor is (motion count minus position) divided by motion count: with two
			// motions it is 1.0 for the first and 0.5 for the second. This amplitude series joins
			// no group list, so no Show* property toggles it.
			AddSeries(seriesAmplitude, chartViewModel, FREQUENCY_DOMAIN_COLOR.Blend(Color.White, (motions.Count - count) * 1.0 / motions.Count));
			// Appends the two smoothed FAS series right after the amplitude series, filling slots
			// 1 and 2 of this motion's eight.
			BuildSmoothedFourierAmplitudeSeries(motion, smoothedFasRectOptions, smoothedFasTriOptions, count);

			// Min and Max throw on an empty sequence, so each motion needs at least one Fourier
			// amplitude point and one spectral acceleration point.
			minAmp = Math.Min(minAmp, motion.fourierAmplitudeFrequencyData.Min(x => x.Item2));
			maxAmp = Math.Max(maxAmp, motion.fourierAmplitudeFrequencyData.Max(x => x.Item2));

			#endregion

			#region Build Spectral Acceleration Series
			var spectralData = GenerateTimeDomainRecords(motion.spectralAccelerationPeriodData);

			var seriesAcceleration = CreateSeries(
				SeriesType.Line,
				motion.Name,
				"Period",
				"Frequency Domain",
				spectralData,
				"Argument",
				"Value",
				accelerationPane,
				yAxisAcceleration,
				optionsAcceleration);
			
			AddSeries(seriesAcceleration, chartViewModel, FREQUENCY_DOMAIN_COLOR.Blend(Color.White, (motions.Count - count) * 1.0 / motions.Count));
			// Only the spectral acceleration series joins the frequency-domain group; setting
			// ShowFrequencyDomain to true on each pass keeps that group visible.
			frequencyDomainSeriesList.Add(seriesAcceleration);
			ShowFrequencyDomain = true;
			#endregion

			#region Specral Plot Options

			// Appends the Duhamel pair and then the Newmark pair, completing slots 4 to 7 of this
			// motion.
			BuildDuhamelIntegralSeries(motion, duhamelOptions, duhamelCorrOptions, count);
			BuildNewmarkBetaSeries(motion, newmarkOptions, newmarkCorrOptions, count);

			chartViewModel.Options.addSeriesOptions(optionsAmplitude);
			chartViewModel.Options.addSeriesOptions(optionsAcceleration);
			chartViewModel.Options.addSeriesOptions(smoothedFasRectOptions);
			chartViewModel.Options.addSeriesOptions(smoothedFasTriOptions);
			chartViewModel.Options.addSeriesOptions(duhamelOptions);
			chartViewModel.Options.addSeriesOptions(duhamelCorrOptions);
			chartViewModel.Options.addSeriesOptions(newmarkOptions);
			chartViewModel.Options.addSeriesOptions(newmarkCorrOptions);
			#endregion
			count++;

			minAcc = Math.Min(minAcc, motion.spectralAccelerationPeriodData.Min(x => x.Item2));
			maxAcc = Math.Max(maxAcc, motion.spectralAccelerationPeriodData.Max(x => x.Item2));
		}

		// geometric mean and EAS
		if (EAS.Count > 0 && GeoMean.Count > 0)
		{
			// Appended after all motions, so with two motions these series take slots 16 to 20;
			// the RotD data does not enter the axis bounds.
			BuildMotionPairSeries();
			minAmp = Math.Min(minAmp, EAS.Min(x => x.Item2));
			maxAmp = Math.Max(maxAmp, EAS.Max(x => x.Item2));
			minAcc = Math.Min(minAcc, GeoMean.Min(x => x.Item2));
			maxAcc = Math.Max(maxAcc, GeoMean.Max(x => x.Item2));
		}

		// Only the raw amplitude, spectral acceleration, EAS and geometric-mean values set these
		// ranges; smoothed, Duhamel, Newmark and RotD values do not.
		yAxisAmplitude.Min = minAmp;
		yAxisAmplitude.Max = maxAmp;
		yAxisAcceleration.Min = minAcc;
		yAxisAcceleration.Max = maxAcc;
	}

	/// <summary>
	/// Computes both smoothed spectra in parallel and appends them as the rectangular series and
	/// then the log-triangle series, both starting hidden. Each task writes only its own captured
	/// list, and those lists are read only after WaitAll.
	/// </summary>
	private void BuildSmoothedFourierAmplitudeSeries(
		MotionVM motion,
		XYSeriesOptionsViewModel smoothedFasRectOptions,
		XYSeriesOptionsViewModel smoothedFasTriOptions,
		int index)
	{
		var tasks = new List<Task>();
		var fasRectangularRecords = new List<ChartDoubleData>();
		var fasLogTriangleRecords = new List<ChartDoubleData>();

		// smoothed fourier amplitude, rectangular window
		tasks.Add(Task.Run(() =>
		{
			var smoothedRectangularFAS = FasSmoothRectangular(motion, AmplitudeWindowWidth, smooth_fas_rect_index);
			fasRectangularRecords = motion.fourierAmplitudeFrequencyData.Select((value, a) => new ChartDoubleData(value.Item1, smoothedRectangularFAS[a])).ToList();
		}));

		// smoothed fourier amplitude, log-triangle window
		tasks.Add(Task.Run(() =>
		{
			// The log-triangle result is cached on the motion and computed only when empty. The
			// rectangular result is recomputed on every call because it depends on
			// AmplitudeWindowWidth.
			if (!motion.smoothedFASData.Any())
				motion.smoothedFASData = SmoothFourierSpectrum(motion);

			fasLogTriangleRecords = GenerateTimeDomainRecords(motion.smoothedFASData);
		}));

		Task.WaitAll(tasks);

		var seriesSmoothedFasRect = CreateSeries(SeriesType.Line,
			motion.Name,
			"Frequency",
			"Rectangular Smoothed FAS",
			fasRectangularRecords,
			"Argument",
			"Value",
			amplitudePane,
			yAxisAmplitude,
			smoothedFasRectOptions,
			xAxisFrequency);
		AddSeries(seriesSmoothedFasRect, chartViewModel, SMOOTHED_FAS_RECTANGULAR_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		smoothFASRectangularList.Add(seriesSmoothedFasRect);
		// Hides every series in the list so far, moving their points into extraData. Series hidden
		// on earlier calls already have an empty dataSource, so their saved points stay.
		ShowSmoothedAmplitudeRectangular = false;

		var seriesSmoothedFasTri = CreateSeries(SeriesType.Line,
			motion.Name,
			"Frequency",
			"Log-Triangle Smoothed FAS",
			fasLogTriangleRecords,
			"Argument",
			"Value",
			amplitudePane,
			yAxisAmplitude,
			smoothedFasTriOptions,
			xAxisFrequency);
		AddSeries(seriesSmoothedFasTri, chartViewModel, SMOOTHED_FAS_LOG_TRIANGLE_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		smoothFASLogTriangleList.Add(seriesSmoothedFasTri);
		ShowSmoothedAmplitudeLogTriangle = false;

	}


	/// <summary>
	/// Computes the Duhamel response spectrum with and without timestep correction in parallel,
	/// caching each result on the motion when it is empty. It then appends both series; the
	/// corrected one is dashed, and both start hidden.
	/// </summary>
	private void BuildDuhamelIntegralSeries(
		MotionVM motion,
		XYSeriesOptionsViewModel duhamelOptions,
		XYSeriesOptionsViewModel duhamelCorrOptions,
		int index)
	{
		var tasks = new List<Task>();
		var timeDomainDuhamelIntegralRecords = new List<ChartDoubleData>();
		var timeDomainDuhamelIntegralCorretionRecords = new List<ChartDoubleData>();
		
		// duhamel integral
		tasks.Add(Task.Run(() =>
		{
			if (!motion.duhamelData.Any())
			{
				// The fifth argument selects the corrected variant: false here and true in the
				// next task, with all other arguments the same.
				motion.duhamelData = DeepSoilProject.Calculators.DSHelper.RsDuhamel(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DeepSoilProject.Calculators.DSHelper.defaultDamping, false, 1);
			}
			timeDomainDuhamelIntegralRecords = GenerateTimeDomainRecords(motion.duhamelData);
		}));

		// duhamel integral correction
		tasks.Add(Task.Run(() =>
		{
			if (!motion.duhamelCorrectedData.Any())
			{
				
				motion.duhamelCorrectedData = DeepSoilProject.Calculators.DSHelper.RsDuhamel(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DeepSoilProject.Calculators.DSHelper.defaultDamping, true, 1);
			}

			timeDomainDuhamelIntegralCorretionRecords = GenerateTimeDomainRecords(motion.duhamelCorrectedData);
		}));

		Task.WaitAll(tasks);
		var seriesTimeDomainDuhamelIntegral = CreateSeries(
			SeriesType.Line,
			motion.Name,
			"Period",
			"Duhamel Integral",
			timeDomainDuhamelIntegralRecords,
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			duhamelOptions);
		AddSeries(seriesTimeDomainDuhamelIntegral, chartViewModel, TIME_DOMAIN_DUHAMEL_INTEGRAL_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		timeDomainDuhamelIntegralSeriesList.Add(seriesTimeDomainDuhamelIntegral);
		ShowDuhamelIntegral = false;

		var seriesTimeDomainDuhamelIntegralCorrection = CreateSeries(
			DashLine,
			motion.Name,
			"Period",
			$"Duhamel Integral{" (with timestep correction)"}",
			timeDomainDuhamelIntegralCorretionRecords,
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			duhamelCorrOptions);
		AddSeries(seriesTimeDomainDuhamelIntegralCorrection, chartViewModel, TIME_DOMAIN_DUHAMEL_INTEGRAL_CORRECTION_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		timeDomainDuhamelIntegralCorrectionSeriesList.Add(seriesTimeDomainDuhamelIntegralCorrection);
		ShowDuhamelIntegralTimestepCorrection = false;
	}

	/// <summary>
	/// Same flow as BuildDuhamelIntegralSeries, using RsNewmark and the Newmark cache fields on the
	/// motion.
	/// </summary>
	private void BuildNewmarkBetaSeries(
		MotionVM motion,
		XYSeriesOptionsViewModel newmarkOptions,
		XYSeriesOptionsViewModel newmarkCorrOptions,
		int index)
	{
		var tasks = new List<Task>();
		var timeDomainNewmarkBetaRecords = new List<ChartDoubleData>();
		var timeDomainNewmarkBetaCorrectionRecords = new List<ChartDoubleData>();

		// newmark beta method
		tasks.Add(Task.Run(() =>
		{
			if (!motion.newmarkData.Any())
			{
				motion.newmarkData = DeepSoilProject.Calculators.DSHelper.RsNewmark(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DeepSoilProject.Calculators.DSHelper.defaultDamping, false, 1);
			}
			timeDomainNewmarkBetaRecords = GenerateTimeDomainRecords(motion.newmarkData);
		}));

		// newmark beta method with timestep correction
		tasks.Add(Task.Run(() =>
		{
			if (!motion.newmarkCorrectedData.Any())
			{
				motion.newmarkCorrectedData = DeepSoilProject.Calculators.DSHelper.RsNewmark(motion.accelerationData.ToArray(), motion.numPoints, motion.timeStep, DeepSoilProject.Calculators.DSHelper.defaultDamping, true, 1);
			}
			timeDomainNewmarkBetaCorrectionRecords = GenerateTimeDomainRecords(motion.newmarkCorrectedData);
		}));

		Task.WaitAll(tasks);
		var seriesTimeDomainNewmarkBeta = CreateSeries(
			SeriesType.Line,
			motion.Name,
			"Period",
			"Newmark Beta Method",
			timeDomainNewmarkBetaRecords,
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			newmarkOptions);
		AddSeries(seriesTimeDomainNewmarkBeta, chartViewModel, TIME_DOMAIN_NEWMARK_BETA_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		timeDomainNewmarkBetaSeriesList.Add(seriesTimeDomainNewmarkBeta);
		ShowNewmarkBeta = false;

		var seriesTimeDomainNewmarkBetaCorrection = CreateSeries(
			DashLine,
			motion.Name,
			"Period",
			$"Newmark Beta Method{" (with timestep correction)"}",
			timeDomainNewmarkBetaCorrectionRecords,
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			newmarkCorrOptions);
		AddSeries(seriesTimeDomainNewmarkBetaCorrection, chartViewModel, TIME_DOMAIN_NEWMARK_BETA_CORRECTION_COLOR.Blend(Color.White, (motions.Count - index) * 1.0 / motions.Count));
		timeDomainNewmarkBetaCorrectionSeriesList.Add(seriesTimeDomainNewmarkBetaCorrection);
		ShowNewmarkBetaTimestepCorrection = false;
	}

	/// <summary>
	/// Appends five visible pair-level series after all per-motion series: geometric mean, EAS,
	/// RotD0, RotD50 and RotD100. EAS goes to the amplitude pane on the frequency axis and the rest
	/// go to the acceleration pane. The RotD colours blend ROTD_COLOR with white by 1/3, 2/3 and 1.
	/// </summary>
	private void BuildMotionPairSeries()
	{
		XYSeriesOptionsViewModel optionsGM = new(new())
		{
			SeriesName = "Geometric mean",
			ShowInLegend = true
		};
		XYSeriesOptionsViewModel optionsEAS = new(new())
		{
			SeriesName = "Effective Amplitude Spectrum",
			ShowInLegend = true
		};
		XYSeriesOptionsViewModel optionsRotD0 = new(new())
		{
			SeriesName = "0th-Percentile Rotated Response Spectrum",
			ShowInLegend = true
		};
		XYSeriesOptionsViewModel optionsRotD50 = new(new())
		{
			SeriesName = "50th-Percentile (Median) Rotated Response Spectrum",
			ShowInLegend = true
		};
		XYSeriesOptionsViewModel optionsRotD100 = new(new())
		{
			SeriesName = "100th-Percentile (Maximum) Rotated Response Spectrum",
			ShowInLegend = true
		};
		
		var seriesGM = CreateSeries(
			SeriesType.Line,
			"Geometric mean",
			"Period",
			string.Empty,
			GenerateTimeDomainRecords(GeoMean),
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			optionsGM);

		AddSeries(seriesGM, chartViewModel, GEOMEAN_COLOR);
		GeoMeanSeriesList.Add(seriesGM);
		ShowGeoMean = true;
			
		var seriesEAS = CreateSeries(
			SeriesType.Line,
			"Effective Amplitude Spectrum",
			"Frequency",
			string.Empty,
			GenerateTimeDomainRecords(EAS),
			"Argument",
			"Value",
			amplitudePane,
			yAxisAmplitude,
			optionsEAS,
			xAxisFrequency);

		AddSeries(seriesEAS, chartViewModel, EAS_COLOR);
		EASSeriesList.Add(seriesEAS);
		ShowEAS = true;

		var seriesRotD0 = CreateSeries(
			SeriesType.Line,
			"0th-Percentile Rotated Response Spectrum",
			"Period",
			string.Empty,
			GenerateTimeDomainRecords(RotD0),
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			optionsRotD0);

		AddSeries(seriesRotD0, chartViewModel, ROTD_COLOR.Blend(Color.White, 1.0 / 3.0));
		RoTD0SeriesList.Add(seriesRotD0);
		ShowRoTD0 = true;

		var seriesRotD50 = CreateSeries(
			SeriesType.Line,
			"50th-Percentile (Median) Rotated Response Spectrum",
			"Period",
			string.Empty,
			GenerateTimeDomainRecords(RotD50),
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			optionsRotD50);

		AddSeries(seriesRotD50, chartViewModel, ROTD_COLOR.Blend(Color.White, 2.0 / 3.0));
		RoTD50SeriesList.Add(seriesRotD50);
		ShowRoTD50 = true;

		var seriesRotD100 = CreateSeries(
			SeriesType.Line,
			"100th-Percentile (Maximum) Rotated Response Spectrum",
			"Period",
			string.Empty,
			GenerateTimeDomainRecords(RotD100),
			"Argument",
			"Value",
			accelerationPane,
			yAxisAcceleration,
			optionsRotD100);

		AddSeries(seriesRotD100, chartViewModel, ROTD_COLOR.Blend(Color.White, 1));
		RoTD100SeriesList.Add(seriesRotD100);
		ShowRoTD100 = true;
	}

	/// <summary>
	/// Converts (x, y) tuples to chart points in the same order; used for frequency-based and
	/// period-based data alike.
	/// </summary>
	private static List<ChartDoubleData> GenerateTimeDomainRecords(IList<(double, double)> data)
		=> data.Select((value, index) => new ChartDoubleData(value.Item1, value.Item2)).ToList();
}
