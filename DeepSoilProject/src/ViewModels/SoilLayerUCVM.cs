/*
 * Drives an editor for a layered soil profile: it holds the ordered soil layers plus one bedrock
 * layer, draws them as a stacked bar chart with a water-table line, and builds property grids,
 * curve-fitting views and profile plots for the selected layer. Edits reach it through
 * PropertyChanged handlers on the selected layer and on grid wrapper objects. These handlers
 * either patch chart series in place or rebuild the chart, and they refresh the total thickness,
 * natural period, effective stress and shear modulus. Each successful add, insert, remove or
 * append renumbers the layers, rebuilds the chart and then moves the selection, and the
 * SelectedSoilLayer setter moves handlers to the newly selected layer and regenerates grids and
 * fitting views. Water-table flags on the layers set both the isBelowGroundwater states and the
 * depth of the chart line, and a project-settings message redraws units, chart, plots and fitting.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil.ViewModels;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using MathNet.Numerics.LinearAlgebra;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using QuasaLia;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Windows;
using static DeepSoilProject.Helpers.SoilLayerHelpers;

namespace DeepSoilProject.ViewModels
{
    public partial class SoilLayerUCVM : DeepSoilChartViewModel, ISoilLayersRetriever
    {
        /// <summary>
        /// Factory handed to the reference-curve, fitting-procedure and curve-fitting view models
        /// each time GenerateCurveFitting builds them.
        /// </summary>
        protected DefaultFactory defaultDataFactory;

        #region Event for layers changed

        /// <summary>
        /// This event is for parent container subscribing to changes in the soil layers
        /// </summary>
        public Action<object> layerThicknessUpdated { get; set; }

        /// <summary>
        /// Raised with this instance after the number of layers changes, from the rebuild path used
        /// by add, insert, remove, append and copy.
        /// </summary>
        public Action<object> layersChanged { get; set; }

        #endregion

        public bool CanSelectSeries { get; set; } = true;

        #region Constants

        /// <summary>
        /// Horizontal chart line marking the water table. Its Value is a depth set by
        /// DetermineWaterTableHeight, and its visibility follows the applyWaterTable setting.
        /// </summary>
        public ConstantLineVM waterTableLineVM { get; set; } = new ConstantLineVM() { Color=Color.Blue, Label = "Water table"};

        #endregion



        /// <summary>
        /// Wires the editor in a fixed order: the layer list is made non-empty and renumbered, then
        /// the first layer is selected, then the chart, plot and table view models are built, and
        /// only then are curve fitting, grids and the chart generated, because those read the
        /// selection and the chart view model.
        /// </summary>
        public SoilLayerUCVM(IList<ISoilLayer> soilLayers, IBedrockLayer bedrockLayer, IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator,
            DefaultFactory defaultDataFactory)
        {
            this.units = units;
            this.bedrockLayer = bedrockLayer;
            this.projectSettings = projectSettings;
            this.soilLayerCreator = soilLayerCreator;
            this.defaultDataFactory = defaultDataFactory;

            internalSoilLayers = soilLayers;

            // An empty profile gets one default layer flagged as carrying the water table, so
            // First() below and the water-table logic always have a layer to use.
            if (internalSoilLayers.Count == 0)
            {
                var layer = soilLayerCreator.CreateNewSoilLayer(internalSoilLayers, profile);
                layer.waterTableAtTop = true;
                internalSoilLayers.Add(layer);
            }
            // Only an observable list can report inserts and removes made by other code; a plain
            // list relies on this class's own add and remove methods to raise these notifications.
            if (internalSoilLayers is INotifyCollectionChanged obs)
            {
                obs.CollectionChanged += (_, _) =>
                {
                    OnPropertyChanged(nameof(soilLayers));
                    OnPropertyChanged(nameof(waterTableLayers));
                };            
            }

            SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

            // Selection starts on the top layer. The stress and metrics handler is attached here
            // directly, because the SelectedSoilLayer setter would skip its hookup for the initial
            // value.
            selectedSoilLayer = internalSoilLayers.First();
            selectedSoilLayer.PropertyChanged += LayerPropertyChanged_UpdateEffectiveStressAndMetrics;

            // Index 0 is used because the selection is the first layer; the stress is taken at the
            // middle of that layer.
            if (selectedSoilLayer is ISoilLayer selected)
                selected.EffectiveVerticalStress = SoilLayerHelpers.CalculateEffectiveStress(internalSoilLayers, 0, eEffectiveStressLocation.Middle, units);

            #region Options

            layersChartOptionsVM = new XYChartOptionsViewModel(new XYChartOptions())
            {
                ChartTitleVisible=false,
                ChartTitle = "Layers",
                };

            layersChartOptionsVM.CrosshairLabelMode = ChartOptions.eCrosshairLabelMode.ShowCommonForAllSeries;

            // Reversing the Y axis makes depth grow downward, so the top layer is drawn at the top
            // of the stacked bars.
            layersChartOptionsVM.YAxisVM.axisOptions.Reverse = true;

            layersChartOptionsVM.XAxisVM.axisOptions.TickmarksVisible = false;
            layersChartOptionsVM.XAxisVM.axisOptions.TickmarksMinorVisible = false;
            layersChartOptionsVM.XAxisVM.axisOptions.GridLinesVisible = false;
            layersChartOptionsVM.XAxisVM.axisOptions.GridLinesMinorVisible = false;

            layersChartOptionsVM.YTitle = units.addUnitString("Depth", units.length);

            chartViewModel = new SoilLayerMultipaneChartVM(layersChartOptionsVM);

            // The line must exist in the chart's constant lines before any rebuild sets its depth,
            // and it is shown only when the project applies a water table.
            waterTableLineVM.IsVisible = projectSettings.applyWaterTable;
            EnsureWaterTableInConstantLines();

            profilePlotsUCVM = new ProfilePlotsUCVM(this, units, projectSettings);
            tableViewUCVM = new SoilTableViewUCVM(this, units);

            #endregion

            #region subscriptions

            // RebuildSoilLayersChart(false) raises layerThicknessUpdated with this instance, and
            // OnLayerThicknessUpdated ignores that sender, so this subscription only reacts to
            // thickness changes reported by other code.
            layerThicknessUpdated += OnLayerThicknessUpdated;

            if (selectedSoilLayer is ISoilLayer fitLayer)
                GenerateCurveFitting(fitLayer);

            RebuildDataGrids();

            RebuildSoilLayersChart();

            // The multipane chart's Excel export button is bound to this class's generated export
            // command.
            if (chartViewModel is SoilLayerMultipaneChartVM mp)
                mp.ExportChartToExcelCommand = ExportChartToExcelCommand;

            #endregion

            // The messenger holds the registration weakly, so it does not on its own keep this
            // view model alive.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) => OnProjectSettingsChangedMessage());
        }

        /// <summary>
        /// Adds the water-table line once. The Contains check stops duplicates, and a chart that is
        /// not a SoilLayerMultipaneChartVM gets no line at all.
        /// </summary>
        private void EnsureWaterTableInConstantLines()
        {
            if (chartViewModel is not SoilLayerMultipaneChartVM mp)
                return;

            if (!mp.constantLinesSource.Contains(waterTableLineVM))
                mp.constantLinesSource.Add(waterTableLineVM);
        }

        #region Sub-user controls

        /// <summary>
        /// Tears down the child view models in addition to the base subscriptions, including the
        /// layer chart nested inside the profile plots.
        /// </summary>
        public override void Unsubscribe()
        {
            base.Unsubscribe();

            profilePlotsUCVM?.Unsubscribe();
            profilePlotsUCVM?.soilLayerChartUCVM.Unsubscribe();
            tableViewUCVM?.Unsubscribe();
        }

        #endregion

        /// <summary>
        /// Pore-pressure inputs apply only in nonlinear analysis with excess pore pressure
        /// generation, and then only for the lumped mass solver or when dissipation is enabled.
        /// </summary>
        public bool IsPWPVisible => projectSettings.analysisMode == AnalysisMode.Nonlinear && projectSettings.generateExcessPWP && (projectSettings.solverType == SolverType.LumpedMassModel || projectSettings.enableDissipation);
        public bool IsFEMVisible => projectSettings.solverType == SolverType.FiniteElementMethod;

        /// <summary>
        /// Units or analysis options may have changed, so the depth title, chart, profile plots and
        /// fitting views are rebuilt. The final empty property name tells bindings that every
        /// property may have changed.
        /// </summary>
        private void OnProjectSettingsChangedMessage()
        {
            layersChartOptionsVM.YTitle = units.addUnitString("Depth", units.length);

            RebuildSoilLayersChart();
            profilePlotsUCVM.UpdateProfilePlotData(this, units);

            if (selectedSoilLayer is ISoilLayer fitLayer)
                GenerateCurveFitting(fitLayer);
            else
            {
                ReferenceCurveCalculatorUCVM = null;
                FittingProcedureCalculatorUCVM = null;
            }

            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// The sender check breaks the loop: a rebuild started here raises layerThicknessUpdated
        /// with this as sender, and that call returns at once.
        /// </summary>
        private void OnLayerThicknessUpdated(object sender)
        {
            if (sender == this)
                return;

            RebuildSoilLayersChart(false);
        }

        /// <summary>
        /// numLayersChanged picks which event is raised. True announces a structural change through
        /// layersChanged and reapplies the water-table states; false only announces a thickness
        /// change.
        /// </summary>
        private void RebuildSoilLayersChart(bool numLayersChanged = true)
        {
            // soilLayers is read here, and its getter also resizes the bedrock before the bars are
            // built.
            RebuildSoilLayersChart(chartViewModel, soilLayers, units);

            OnPropertyChanged(nameof(TotalSoilThickness));
            UpdateProfileNaturalPeriod();
            OnPropertyChanged(nameof(waterTableLayer));
            DetermineWaterTableHeight(waterTableLineVM, internalSoilLayers);

            if (numLayersChanged)
            {
                layersChanged?.Invoke(this);

                // After a structural change the flagged layer's states are reapplied so layers
                // shifted above or below it get correct isBelowGroundwater flags; if the flagged
                // layer was removed, the top layer takes the water table through the
                // waterTableLayer setter.
                if (waterTableLayer is not null)                    
                    UpdateWaterStates(waterTableLayer, true);
                else
                {
                    waterTableLayer = internalSoilLayers.First();
                    OnPropertyChanged(nameof(waterTableLayer));
                }
            }
            else
            {
                layerThicknessUpdated?.Invoke(this);
            }
        }

        private ISoilLayerCreator soilLayerCreator { get; }

        /// <summary>
        /// Patches the chart in place instead of rebuilding it. A SoilLayerVM sender gets its bar's
        /// name, color and thickness rewritten, and the bedrock bar is resized in both branches. It
        /// returns true for a SoilLayerVM or BedrockLayerVM sender even when no matching series is
        /// found, and false for any other sender, such as a grid wrapper, so the caller then does a
        /// full rebuild.
        /// </summary>
        public static bool TryUpdateSoilLayerSeries(ChartViewModel chartViewModel, object sender, double totalThickness)
        {
            if (sender is SoilLayerVM sl)
            {
                // Each bar series carries its layer in extraData, which is how a sender is matched
                // to its bar.
                var s = chartViewModel.seriesDataSource.FirstOrDefault(x => x is ChartSeries cs && cs.extraData == sl);

                if (s is ChartSeries cs)
                {
                    var i = chartViewModel.seriesDataSource.IndexOf(cs);
                    ChartData data = new(sl.Title, sl.Thickness);
                    cs.SeriesName = sl.Name;
                    if (cs.displayOptions is XYSeriesOptionsViewModel xyso) xyso.Color = sl.Color;
                    cs.SetData("Argument", "Value", new List<ChartData>() { data });
                    // Writing the series back into the same slot lets a collection that reports
                    // item replacements tell the chart to redraw it.
                    chartViewModel.seriesDataSource[i] = cs;
                }
                var bedrockSeries = chartViewModel.seriesDataSource.FirstOrDefault(item => item.extraData is BedrockLayerVM) as ChartSeries;
                var bedrockIndex = chartViewModel.seriesDataSource.IndexOf(bedrockSeries);

                if (bedrockSeries is not null && bedrockIndex != -1 && bedrockSeries.extraData is BedrockLayerVM br)
                {
                    // The bedrock bar is drawn at one tenth of the total soil thickness, the same
                    // rule the soilLayers getter applies. For 20 of soil, the bar is 2.
                    ChartData data = new(br.Title, totalThickness * 0.1);
                    bedrockSeries.SeriesName = br.Name;
                    if (bedrockSeries.displayOptions is XYSeriesOptionsViewModel xyso) xyso.Color = br.Color;
                    bedrockSeries.SetData("Argument", "Value", new List<ChartData>() { data });

                    chartViewModel.seriesDataSource[bedrockIndex] = bedrockSeries;
                }
                return true;
            }
            if (sender is BedrockLayerVM)
            {
                var bedrockSeries = chartViewModel.seriesDataSource.FirstOrDefault(item => item.extraData is BedrockLayerVM) as ChartSeries;
                var bedrockIndex = chartViewModel.seriesDataSource.IndexOf(bedrockSeries);

                if (bedrockSeries is not null && bedrockIndex != -1 && bedrockSeries.extraData is BedrockLayerVM br)
                {
                    ChartData data = new(br.Title, totalThickness * 0.1);
                    bedrockSeries.SeriesName = br.Name;
                    if (bedrockSeries.displayOptions is XYSeriesOptionsViewModel xyso) xyso.Color = br.Color;
                    bedrockSeries.SetData("Argument", "Value", new List<ChartData>() { data });

                    chartViewModel.seriesDataSource[bedrockIndex] = bedrockSeries;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the whole chart from scratch: one single-point stacked bar per layer, in list
        /// order so bedrock (last in soilLayers) sits at the bottom, plus a line series for the
        /// water-table layer. The line series is added before the bars, and the bars are added in
        /// one batch.
        /// </summary>
        public static void RebuildSoilLayersChart(ChartViewModel chartViewModel, IList<ILayer> soilLayers, IProvideUnits units)
        {
            chartViewModel.seriesDataSource.Clear();

            var chartSeriesItems = new List<IChartSeries>();

            var crosshairLabelPatternSoil = "{S}: Thickness = {V} " + units.length.Unit.ToString();

            // Water table
            ISoilLayer? waterTableLayer = null;

            // Iterate through all the data series and add them
            foreach (var item in soilLayers)
            {
                // Bedrock's crosshair label shows only the series name; soil layers also show
                // their thickness with the length unit.
                var crosshairlabelPattern = item is IBedrockLayer ? "{S}" : crosshairLabelPatternSoil;
                ChartSeries barSeries = new(seriesType: SeriesType.StackedBar,
                                                 seriesDisplayOptions: new XYSeriesOptionsViewModel(new()
                                                 {
                                                     SeriesName = item.Name,
                                                     Color = item.Color,
                                                     ShowLabels = true
                                                 }))
                {
                    // extraData links the series back to its layer. Selection through
                    // selectedSoilLayerSeries and in-place patching both depend on it.
                    extraData = item,
                    CrosshairLabelPattern = crosshairlabelPattern,
                };

                ChartData data = new(item.Title, item.Thickness);

                barSeries.SetData("Argument", "Value", new List<ChartData>() { data });
                chartSeriesItems.Add(barSeries);

                // Later layers overwrite earlier ones, so if several layers are flagged, the line
                // uses the lowest flagged layer.
                if (item is ISoilLayer st && st.waterTableAtTop)
                    waterTableLayer = st;
            }

            if (waterTableLayer is not null)
            {
                ChartSeries lineSeries = new(seriesType: SeriesType.Line,
                                            seriesDisplayOptions: new XYSeriesOptionsViewModel(new()
                                            {
                                                SeriesName = "Water table",
                                                Color = Color.Blue,
                                            }));

                // This line series binds to the layer's Title and Thickness properties directly
                // instead of building ChartData points.
                lineSeries.SetData("Title", "Thickness", new List<ILayer>() { waterTableLayer });

                chartViewModel.seriesDataSource.Add(lineSeries);
            }

            // Plot
            if (chartSeriesItems.Any())
            {
                // The bars are added only through AddRange, which requires the series collection
                // to be a BatchObservableCollection.
                if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> doc)
                {
                    doc.AddRange(chartSeriesItems);
                };
            }
        }

        #region Properties

        private IProjectSettings projectSettings { get; }

        public ILayer bedrockLayer { get; }
        public IList<ISoilLayer> internalSoilLayers { get; }

        /// <summary>
        /// This property is used by external classes for getting a list of all our (top to bottom) layers, including bedrock layer.
        /// </summary>
        public IList<ILayer> soilLayers
        {
            get
            {
                // Reading this property has a side effect: it sets the bedrock thickness to 10% of
                // the total soil thickness, so 15 of soil gives bedrock 1.5.
                bedrockLayer.Thickness = TotalSoilThickness * 0.1;

                var count = internalSoilLayers.Count;
                // The list is sized to count + 1 up front and filled through its backing span;
                // soil layers keep their top-to-bottom order, and bedrock takes the last slot. A
                // new list is returned on each read.
                var result = new List<ILayer>(1 + count);
                CollectionsMarshal.SetCount(result, 1 + count);
                var resultSpan = CollectionsMarshal.AsSpan(result);
                var i = 0;
                foreach (var item in internalSoilLayers)
                {
                    resultSpan[i] = item;
                    i++;
                }
                resultSpan[i] = bedrockLayer;
                return result;
            }
        }

        /// <summary>
        /// A new list copy on each read, holding only the soil layers with no bedrock, used as the
        /// choices for the water-table layer.
        /// </summary>
        public IList<ILayer> waterTableLayers => internalSoilLayers.ToList<ILayer>();

        public IList<ISoilLayer> soilLayersNoBedrock => internalSoilLayers;

        /// <summary>
        /// The single element test needs a real, non-mean-profile soil layer under nonlinear
        /// analysis with the lumped mass solver.
        /// </summary>
        public virtual bool EnableSingleElementTest => selectedSoilLayer is ISoilLayer && selectedSoilLayer is not IMeanProfileSoilLayer && projectSettings.analysisMode == AnalysisMode.Nonlinear && projectSettings.solverType == SolverType.LumpedMassModel;
        /// <summary>
        /// Curve fitting and reference curves are offered only for a soil layer whose model is not
        /// the discrete Points model, and not in linear analysis.
        /// </summary>
        public virtual bool EnableCurveFitting => selectedSoilLayer is ISoilLayer sl && sl.soilModel != eSoilModel.Points && projectSettings.analysisMode != AnalysisMode.Linear;
        public virtual bool EnableReferenceCurve => selectedSoilLayer is ISoilLayer sl && sl.soilModel != eSoilModel.Points && projectSettings.analysisMode != AnalysisMode.Linear;
        public bool IsPointsModel => selectedSoilLayer is ISoilLayer sl && sl.soilModel == eSoilModel.Points;
        /// <summary>
        /// Copying properties needs a selected soil layer and at least one other layer to copy to.
        /// </summary>
        public virtual bool EnableCopyLayerProperties => internalSoilLayers.Count > 1 && selectedSoilLayer is ISoilLayer;

        public bool IsShowPlotOption => selectedSoilLayer is ISoilLayer && !IsPointsModel && !(selectedSoilLayer is IMeanProfileSoilLayer);

        /// <summary>
        /// Sums the soil layers only; bedrock thickness is excluded.
        /// </summary>
        public double TotalSoilThickness => internalSoilLayers.Sum(layer => layer.Thickness);
        public double BedrockThickness => bedrockLayer.Thickness;

        public string totalProfileDepthLabel => string.Format("Total profile depth ({0}):", units.length);

        /// <summary>
        /// The reciprocal of the natural period, with a zero period mapped to zero frequency to
        /// avoid dividing by zero.
        /// </summary>
        public double NaturalFrequency
        {
            get
            {
                if (NaturalPeriod == 0)
                    return 0.0;

                return 1 / NaturalPeriod;
            }
        }

        public string naturalFrequencyLabel => string.Format("Profile natural frequency ({0}):", units.frequency);

        public double NaturalPeriod
        {
            get => naturalPeriod;
            // Raises NaturalFrequency too, because it is derived from this value.
            set
            {
                if (naturalPeriod != value)
                {
                    naturalPeriod = value;
                    OnPropertyChanged(nameof(NaturalPeriod));
                    OnPropertyChanged(nameof(NaturalFrequency));
                }
            }
        }

        public string naturalPeriodLabel => string.Format("Profile natural period ({0}):", units.TimeString);
        
        private double naturalPeriod = 0.0;

        /// <summary>
        /// Uses the quarter-wavelength sum of 4·H/Vs over the layers, skipping any with zero shear
        /// wave velocity. For layers 10 thick at 200 and 20 thick at 400, the period is 0.2 + 0.2 =
        /// 0.4, which gives a frequency of 2.5.
        /// </summary>
        protected void UpdateProfileNaturalPeriod()
        {
            NaturalPeriod = internalSoilLayers.Where(x => x.ShearWaveVelocity != 0.0d).Sum(x => 4 * x.Thickness / x.ShearWaveVelocity);
        }

        /// <summary>
        /// Maps between chart bars and layers through each series' extraData. The getter finds the
        /// bar of the selected layer. The setter looks the series up in soilLayers, which includes
        /// bedrock, and selects the match; null or unmatched series are ignored.
        /// </summary>
        public IChartSeries selectedSoilLayerSeries
        {
            get 
            {
                return
                    chartViewModel.seriesDataSource.
                    Where(x => x.extraData == selectedSoilLayer)
                    .FirstOrDefault();
            }
            set
            {
                if (value is not null)
                {
                    var matchedSoilLayer = soilLayers.Where(x => x == value.extraData).FirstOrDefault();
                    if (matchedSoilLayer is not null)
                    {
                        SelectedSoilLayer = matchedSoilLayer;
                    }
                }
            }
        }

        /// <summary>
        /// The setter ignores null and the current value. Otherwise it moves the stress and metrics
        /// handler from the old layer to the new one before anything else runs, rebuilds the
        /// fitting views, raises every dependent property, and rebuilds the grids last.
        /// </summary>
        public ILayer SelectedSoilLayer
        {
            get => selectedSoilLayer;
            set
            {
                if (value is not null && value != selectedSoilLayer)
                {
                    selectedSoilLayer.PropertyChanged -= LayerPropertyChanged_UpdateEffectiveStressAndMetrics;
                    selectedSoilLayer.IsSelected = false;
                    selectedSoilLayer = value;
                    selectedSoilLayer.PropertyChanged += LayerPropertyChanged_UpdateEffectiveStressAndMetrics;

                    // Only soil layers have fitting views; for bedrock both calculators are
                    // cleared so no stale curves are shown.
                    if (selectedSoilLayer is ISoilLayer sl)
                        GenerateCurveFitting(sl);
                    else
                    {
                        ReferenceCurveCalculatorUCVM = null;
                        FittingProcedureCalculatorUCVM = null;
                    }

                    OnPropertyChanged(nameof(SelectedSoilLayer));
                    OnPropertyChanged(nameof(SelectedLayerName));
                    OnPropertyChanged(nameof(selectedSoilLayerSeries));
                    OnPropertyChanged(nameof(EnableSingleElementTest));
                    OnPropertyChanged(nameof(EnableCopyLayerProperties));
                    OnPropertyChanged(nameof(EnableReferenceCurve));
                    OnPropertyChanged(nameof(EnableCurveFitting));
                    OnPropertyChanged(nameof(FitResultAvailable));
                    OnPropertyChanged(nameof(IsPointsModel));
                    OnPropertyChanged(nameof(isBedrock));
                    OnPropertyChanged(nameof(isBedrockOrMeanProfile));
                    OnPropertyChanged(nameof(currentLayerName));
                    OnPropertyChanged(nameof(IsShowPlotOption));
                    
                    // IsSelected is set after the handler is attached, so if the layer reports
                    // this change, the handler recomputes effective stress and shear modulus for
                    // the newly selected layer.
                    selectedSoilLayer.IsSelected = true;

                    SelectedSoilLayerChanged?.Invoke();

                    RebuildDataGrids();
                }
            }
        }

        /// <summary>
        /// Maps each changed property to what depends on it. Thickness and unit weight change the
        /// effective stress; unit weight and shear wave velocity change the shear modulus;
        /// thickness and velocity change the natural period; IsSelected refreshes stress and
        /// modulus.
        /// </summary>
        private void LayerPropertyChanged_UpdateEffectiveStressAndMetrics(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISoilLayer.Thickness) ||
                e.PropertyName == nameof(ISoilLayer.UnitWeight) ||
                e.PropertyName == nameof(ISoilLayer.IsSelected))
                UpdateEffectiveStress();

            if (e.PropertyName == nameof(ISoilLayer.UnitWeight) ||
                e.PropertyName == nameof(ISoilLayer.ShearWaveVelocity) ||
                e.PropertyName == nameof(ISoilLayer.IsSelected))
                UpdateShearModulus();            

            if (e.PropertyName == nameof(ISoilLayer.Thickness) ||
                e.PropertyName == nameof(ISoilLayer.ShearWaveVelocity))
                UpdateProfileNaturalPeriod();
        }

        /// <summary>
        /// Works only on the selected soil layer and only while it is still in the list. It then
        /// pokes the grid rows that show effective stress so they re-read the new value.
        /// </summary>
        private void UpdateEffectiveStress()
        {
            if (SelectedSoilLayer is null || SelectedSoilLayer is not ISoilLayer selected)
                return;

            var index = internalSoilLayers.IndexOf(selected);

            if (index == -1)
                return;

            selected.EffectiveVerticalStress = SoilLayerHelpers.CalculateEffectiveStress(internalSoilLayers, index, eEffectiveStressLocation.Middle, units);

            if (SoilPropsDataGridVM is not null && SoilPropsDataGridVM.DataGridItems is not null)
            {
                // The displayed row is found by the property's DisplayPropertyAttribute text,
                // because grid rows are matched by display name and not by property name.
                var displayProp = typeof(SoilLayerVM).GetProperty(nameof(SoilLayerVM.EffectiveVerticalStress))?.GetCustomAttribute<DisplayPropertyAttribute>();

                if (displayProp is not null)
                {
                    var displayString = displayProp.displayString;
                    SoilPropsDataGridVM.DataGridItems.FirstOrDefault(item => item.PropertyName.Contains(displayString ?? string.Empty))?.NotifyChange();
                }
            }
            if (BasicPropsDataGridVM is not null && BasicPropsDataGridVM.DataGridItems is not null)
            {
                var displayProp = typeof(BasicSoilLayerVM).GetProperty(nameof(BasicSoilLayerVM.EffectiveVerticalStress))?.GetCustomAttribute<DisplayPropertyAttribute>();

                if (displayProp is not null)
                {
                    var displayString = displayProp.displayString;
                    BasicPropsDataGridVM.DataGridItems.FirstOrDefault(item => item.PropertyName.Contains(displayString ?? string.Empty))?.NotifyChange();
                }
            }
        }

        /// <summary>
        /// Recomputed from the selected layer's own shear wave velocity and unit weight plus the
        /// unit system's gravity; layers no longer in the list are skipped.
        /// </summary>
        private void UpdateShearModulus()
        {
            if (SelectedSoilLayer is null || SelectedSoilLayer is not ISoilLayer selected) return;

            var index = internalSoilLayers.IndexOf(selected);

            if (index == -1)
                return;

            selected.ShearModulus = SoilLayerHelpers.CalculateShearModulus(selected.ShearWaveVelocity, selected.UnitWeight, units.Gravity);
        }

        /// <summary>
        /// Raised once per selection change, after IsSelected is set and before the grids are
        /// rebuilt.
        /// </summary>
        public Action? SelectedSoilLayerChanged { get; set; }

        /// <summary>
        /// Reads and writes the selected layer's Name directly, so renaming here renames the layer.
        /// </summary>
        public string SelectedLayerName
        {
            get => selectedSoilLayer.Name;
            set
            {
                selectedSoilLayer.Name = value;
            }
        }
        ILayer selectedSoilLayer;

        XYChartOptionsViewModel layersChartOptionsVM { get; }
        protected IProvideUnits units { get; }

        #endregion

        #region Soil layer buttons

        /// <summary>
        /// Builds a name one past the current count, so three layers give "Layer 4".
        /// </summary>
        private static string GetName(IList<ISoilLayer> soilLayers) =>
            string.Format("Layer {0}", soilLayers.Count + 1);

        public ISoilLayer GetNewSoilLayer(IList<ISoilLayer> soilLayers) => soilLayerCreator.CreateNewSoilLayer(soilLayers, profile);

        /// <summary>
        /// The profile new layers are created for; the mean-profile editor gives the mean profile.
        /// </summary>
        protected virtual IProfile? profile => null;

        [RelayCommand]
        void addLayerAfter()
        {
            // When bedrock is selected, the cast yields null and nothing is inserted.
            InsertLayerAfter(selectedSoilLayer as ISoilLayer);
        }

        /// <summary>
        /// Inserts a new layer directly below the given one and selects it. A layer not in the list
        /// has IndexOf -1, so the index becomes 0, fails the index &gt; 0 test, and the method
        /// returns null.
        /// </summary>
        public ISoilLayer InsertLayerAfter(ISoilLayer? soilLayer)
        {
            if (soilLayer is null) return null;

            var selectedIndex = internalSoilLayers.IndexOf(soilLayer);

            var index = selectedIndex + 1;
            if (index > 0 && index <= internalSoilLayers.Count)
            {
                var layer = GetNewSoilLayer(internalSoilLayers);
                internalSoilLayers.Insert(index, layer);

                SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

                RebuildSoilLayersChart();

                SelectedSoilLayer = layer;
                return layer;
            }
            return null;
        }

        [RelayCommand]
        void addLayerBefore()
        {
            // Bedrock can be passed here, unlike with addLayerAfter, because this method accepts
            // any ILayer.
            InsertLayerBefore(selectedSoilLayer);
        }

        /// <summary>
        /// Inserts a new layer above the given one and selects it. For bedrock, the new layer is
        /// appended as the deepest soil layer. A soil layer that is not in the list also sends the
        /// new layer to the end.
        /// </summary>
        public ISoilLayer InsertLayerBefore(ILayer? layer)
        {
            if (layer is IBedrockLayer)
            {
                var newLayer = GetNewSoilLayer(internalSoilLayers);
                internalSoilLayers.Add(newLayer);
                SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

                RebuildSoilLayersChart();
                
                SelectedSoilLayer = newLayer;
                return newLayer;
            }
            else if (layer is ISoilLayer soilLayer)
            {
                var selectedIndex = internalSoilLayers.IndexOf(soilLayer);
                if (selectedIndex < 0)
                    selectedIndex = internalSoilLayers.Count;
                if (selectedIndex >= 0 && selectedIndex <= internalSoilLayers.Count)
                {
                    var newLayer = GetNewSoilLayer(internalSoilLayers);
                    internalSoilLayers.Insert(selectedIndex, newLayer);

                    SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

                    RebuildSoilLayersChart();
                    
                    SelectedSoilLayer = newLayer;
                    return newLayer;
                }
            }
            return null;
        }

        [RelayCommand]
        void removeLayer()
        {
            RemoveLayer(selectedSoilLayer as ISoilLayer);
        }

        /// <summary>
        /// Refuses to remove the last remaining layer, a null layer, or a layer whose canRemove is
        /// false. After removal, selection moves to the layer that was above the removed one,
        /// clamped to the list. Removing index 0 selects the new top layer; removing index 3 of 4
        /// selects index 2.
        /// </summary>
        public ISoilLayer? RemoveLayer(ISoilLayer soilLayer)
        {
            if (internalSoilLayers.Count==1 || (soilLayer is not null && !soilLayer.canRemove) || soilLayer == null)
                return null;

            // The index is taken before Remove, while the layer is still in the list.
            var nextIndex = internalSoilLayers.IndexOf(soilLayer) - 1;            

            internalSoilLayers.Remove(soilLayer);            

            nextIndex = Math.Min(nextIndex, internalSoilLayers.Count-1);
            nextIndex= Math.Max(nextIndex, 0);

            SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

            RebuildSoilLayersChart();

            SelectedSoilLayer = internalSoilLayers[nextIndex];
            return internalSoilLayers[nextIndex];
        }

        [RelayCommand]
        void appendLayers() => AppendLayers();


        /// <summary>
        /// Asks the dialog launcher, obtained through a messenger request, for a modal row-count
        /// dialog. On OK it appends that many default layers below the existing ones, then
        /// renumbers and rebuilds once for the whole batch.
        /// </summary>
        public bool AppendLayers()
        {
            var vm = new RowsToAppendUCVM();
            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.
                ShowDialog(vm, true);

            if (vm.DialogResult)
            {
                for (int i = 0; i < vm.NumberOfRows; i++)
                {
                    var layer = GetNewSoilLayer(internalSoilLayers);
                    internalSoilLayers.Add(layer);
                }

                SoilLayersThicknessUCVM.UpdateSoilIndices(internalSoilLayers);

                RebuildSoilLayersChart();
                
                SelectedSoilLayer = SelectedSoilLayer;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposes the public layer operations as delegates through the interface, so other code
        /// can add or remove layers through the same path as the buttons.
        /// </summary>
        Func<ILayer, ISoilLayer>? ISoilLayersRetriever.InsertLayerBefore => InsertLayerBefore;

        Func<ISoilLayer, ISoilLayer>? ISoilLayersRetriever.InsertLayerAfter => InsertLayerAfter;

        Func<ISoilLayer, ISoilLayer?>? ISoilLayersRetriever.RemoveLayer => RemoveLayer;

        Func<bool> ISoilLayersRetriever.AppendLayers => AppendLayers;

        #endregion

        #region Plot button

        /// <summary>
        /// Regenerates the selected layer's dynamic curve points from its model. An error message
        /// aborts with a dialog, and any point with a NaN in strain, modulus ratio, damping or
        /// strength is dropped before the layer's dynamics list is replaced and the chart redrawn.
        /// </summary>
        [RelayCommand]
        void PlotCurve()
        {
            if (selectedSoilLayer is not ISoilLayer sl)
                return;

            var selectedIndex = internalSoilLayers.IndexOf(sl);            

            var list = GenerateAllPoints(internalSoilLayers, selectedIndex, units, out string error);

            if (!string.IsNullOrWhiteSpace(error))
            {
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.
                    ShowErrorMessageBox("Error", error);

                return;
            }

            if (list is null || !list.Any()) return;

            sl.soilLayerDynamics = list
                .Where(x =>
                !double.IsNaN(x.StrainPercent) &&
                !double.IsNaN(x.GGmax) &&
                !double.IsNaN(x.DampingPercent) &&
                !double.IsNaN(x.Strength)
                ).Select(x => new SoilLayerDynamicsVM(new SoilLayerDynamics(x.StrainPercent, x.GGmax, x.DampingPercent, x.Strength))).ToList<ISoilDynamics>();

            SoilDynamicsChartVM?.BuildAllSeries();
        }
        #endregion

        #region Single element test button

        [RelayCommand]
        void singleElementTest()
        {
            if (selectedSoilLayer is not SoilLayerVM a)
                return;

            IDialogLauncher vmLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            // The test receives the layer's 1-based number, so the top layer is passed as 1.
            SingleElementTestUCVM vm = new SingleElementTestUCVM(a, internalSoilLayers.IndexOf(a)+1, units, (IBedrockLayer)bedrockLayer);

            vmLauncher.ShowDialog(vm, true);
        }

        #endregion

        #region copy layer properties button

        /// <summary>
        /// Opens the copy dialog for the selected soil layer. Saves rebuild the grids only while
        /// the dialog is open, because the handler is detached afterwards. The chart is rebuilt in
        /// case other layers were changed.
        /// </summary>
        [RelayCommand]
        void copyProperties()
        {
            if (selectedSoilLayer is not SoilLayerVM sl)
                return;

            IDialogLauncher vmLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            CopyLayerPropertiesUCVM vm = new CopyLayerPropertiesUCVM(sl, internalSoilLayers);
            vm.OnSaved += RebuildGrids_OnPropertyChanged;

            vmLauncher.ShowDialog(vm, true);
            RebuildSoilLayersChart();

            vm.OnSaved -= RebuildGrids_OnPropertyChanged;

            OnPropertyChanged(nameof(selectedSoilLayerSeries));            
        }

        protected void RebuildGrids_OnPropertyChanged(object? sender, EventArgs e)
        {
            RebuildDataGrids();
        }
        #endregion

        #region copy to clipboard button

        [RelayCommand]
        void copySoilLayersImage()
        {
            // If the chart has no image callback, a null stream is sent.
            var imgStream = chartViewModel.ChartToImageMemoryStream?.Invoke();

            WeakReferenceMessenger.Default.Send(new ImageStreamToClipboardMessage(imgStream));
        }

        #endregion

        #region Grid

        /// <summary>
        /// Mean-profile layers are treated like bedrock here for the purpose of hiding parts of the
        /// grid.
        /// </summary>
        public virtual bool isBedrockOrMeanProfile => selectedSoilLayer is IBedrockLayer || selectedSoilLayer is IMeanProfileSoilLayer;
        public bool isBedrock => selectedSoilLayer is IBedrockLayer;
        public string currentLayerName => string.Format("{0} properties", selectedSoilLayer?.Name);

        [ObservableProperty]
        GeneratingDataGridUCVM? basicPropsDataGridVM;

        [ObservableProperty]
        GeneratingDataGridUCVM? soilModelDataGridVM;

        [ObservableProperty]
        GeneratingDataGridUCVM? pWPDataGridVM;

        [ObservableProperty]
        GeneratingDataGridUCVM? soilPropsDataGridVM;

        [ObservableProperty]
        GeneratingDataGridUCVM? volumetricResponseDataGridVM;

        [ObservableProperty]
        GeneratingDataGridUCVM? pressureDependenceDataGridVM;


        /// <summary>
        /// The object shown in the soil properties grid: the selected layer itself, or a bedrock
        /// wrapper. soilLayer_PropertyChanged stays subscribed to it until the next read of
        /// soilLayerBasicPropVM.
        /// </summary>
        IQuasaLia? soilLayerBasicPropVM_ = null;

        // Wrappers built by the last grid rebuild, kept so their handlers can be detached when
        // they are replaced.
        private INotifyPropertyChanged? basicLayerWrapper_ = null;
        private readonly List<INotifyPropertyChanged> gridWrappers_ = new();

        /// <summary>
        /// Reading this property re-subscribes: it detaches soilLayer_PropertyChanged from the
        /// previous object, picks a new one, and attaches the handler to it. For bedrock, a new
        /// BedrockPropVM is created on each read, so callers should read it once.
        /// </summary>
        protected IQuasaLia? soilLayerBasicPropVM
        {
            get
            {
                Unsubscribe(soilLayerBasicPropVM_ as ObservableObject);
                if (selectedSoilLayer is IBedrockLayer bedrock)
                    soilLayerBasicPropVM_ = new BedrockPropVM(bedrock, this);
                else if (selectedSoilLayer is IQuasaLia lorravia)
                    soilLayerBasicPropVM_ = lorravia;
                else
                    soilLayerBasicPropVM_ = null;

                Subscribe(soilLayerBasicPropVM_ as ObservableObject);
                return soilLayerBasicPropVM_;
            }
        }

        /// <summary>
        /// Rebuilds the property grids for the selected layer. For a soil layer, each grid gets a
        /// new wrapper around the layer model, and handlers on old wrappers and old grids are
        /// detached first so replaced objects stop raising events here. For bedrock, only the soil
        /// properties grid is rebuilt. When there is no wrapped object, nothing changes.
        /// </summary>
        public virtual void RebuildDataGrids()
        {

            var lorraviaProp = soilLayerBasicPropVM;

            var soilVM = selectedSoilLayer as SoilLayerVM;

            if (lorraviaProp is not null && soilVM is not null)
            {

                if (SoilPropsDataGridVM is not null)
                    SoilPropsDataGridVM.launchDialogAction -= subDialogLaunch;

                // Each grid's row generator is requested through the messenger with the object it
                // will display.
                SoilPropsDataGridVM = new(lorraviaProp, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(lorraviaProp)).Response);
                SoilPropsDataGridVM.launchDialogAction += subDialogLaunch;


                // The basic wrapper reports to the stress and metrics handler, and the other
                // wrappers report to soilLayer_PropertyChanged; both sets are detached before new
                // wrappers are built.
                if (basicLayerWrapper_ is not null)
                    basicLayerWrapper_.PropertyChanged -= LayerPropertyChanged_UpdateEffectiveStressAndMetrics;
                foreach (var wrapper in gridWrappers_)
                    wrapper.PropertyChanged -= soilLayer_PropertyChanged;
                gridWrappers_.Clear();

                // The FEM solver gets wrappers with FEM-specific fields for the basic and soil
                // model grids.
                var BasicLayer = IsFEMVisible ? new BasicFEMSoilLayerVM(soilVM.model) : new BasicSoilLayerVM(soilVM.model);

                if (BasicPropsDataGridVM is not null)
                    BasicPropsDataGridVM.launchDialogAction -= subDialogLaunch;

                BasicPropsDataGridVM = new(BasicLayer, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(BasicLayer)).Response);
                // Handlers on wrappers from earlier rebuilds are detached above, so replaced
                // wrappers no longer raise events here.
                BasicLayer.PropertyChanged += LayerPropertyChanged_UpdateEffectiveStressAndMetrics;
                basicLayerWrapper_ = BasicLayer;


                BasicPropsDataGridVM.launchDialogAction += subDialogLaunch;

                var soilModelLayer = IsFEMVisible ? new FEMSoilModelLayerVM(soilVM.model) : new SoilModelLayerVM(soilVM.model);

                if (SoilModelDataGridVM is not null)
                    SoilModelDataGridVM.launchDialogAction -= subDialogLaunch;

                SoilModelDataGridVM = new(soilModelLayer, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(soilModelLayer)).Response);
                soilModelLayer.PropertyChanged += soilLayer_PropertyChanged;
                gridWrappers_.Add(soilModelLayer);


                SoilModelDataGridVM.launchDialogAction += subDialogLaunch;


                // The volumetric pore-pressure wrapper is used only with the FEM solver when pore
                // pressure applies and dissipation is enabled; otherwise the standard
                // pore-pressure wrapper is used.
                var pwp = IsFEMVisible && IsPWPVisible && projectSettings.enableDissipation ? new SoilVolumetricPWPLayerVM(soilVM.model) : new SoilPWPLayerVM(soilVM.model);

                if (PWPDataGridVM is not null)
                    PWPDataGridVM.launchDialogAction -= subDialogLaunch;

                PWPDataGridVM = new(pwp, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(pwp)).Response);
                pwp.PropertyChanged += soilLayer_PropertyChanged;
                gridWrappers_.Add(pwp);


                PWPDataGridVM.launchDialogAction += subDialogLaunch;

                // The volumetric and pressure-dependence grids are rebuilt without a dialog launch
                // handler.
                var volumetric = new SoilVolumetricResponseLayerVM(soilVM.model);
                VolumetricResponseDataGridVM = new(volumetric, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(volumetric)).Response);
                volumetric.PropertyChanged += soilLayer_PropertyChanged;
                gridWrappers_.Add(volumetric);

                var porePressureDependence = new SoilPressureDependenceLayerVM(soilVM.model);
                PressureDependenceDataGridVM = new(porePressureDependence, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(porePressureDependence)).Response);
                porePressureDependence.PropertyChanged += soilLayer_PropertyChanged;
                gridWrappers_.Add(porePressureDependence);
            }
            else if (lorraviaProp is not null && selectedSoilLayer is BedrockLayerVM)
            {
                if (SoilPropsDataGridVM is not null)
                    SoilPropsDataGridVM.launchDialogAction -= subDialogLaunch;

                SoilPropsDataGridVM = new(lorraviaProp, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(lorraviaProp)).Response);
                SoilPropsDataGridVM.launchDialogAction += subDialogLaunch;

                if (BasicPropsDataGridVM is not null)
                    BasicPropsDataGridVM.launchDialogAction -= subDialogLaunch;


                // For bedrock, the other grids keep their last contents but are cut off from the
                // dialog launcher.
                if (SoilModelDataGridVM is not null)
                    SoilModelDataGridVM.launchDialogAction -= subDialogLaunch;

                if (PWPDataGridVM is not null)
                    PWPDataGridVM.launchDialogAction -= subDialogLaunch;
            }

        }

        /// <summary>
        /// Rebuilds only the basic grid, used when the soil model changes and the basic fields
        /// follow it. The null check reads soilLayerBasicPropVM, which also re-subscribes the soil
        /// properties object.
        /// </summary>
        private void RebuildBasicPropsDataGrid()
        {
            if (soilLayerBasicPropVM is null) return;

            var soilVM = selectedSoilLayer as SoilLayerVM;
            if (soilVM is null) return;

            var basicProp = IsFEMVisible ? new BasicFEMSoilLayerVM(soilVM.model) : new BasicSoilLayerVM(soilVM.model);

            if (basicLayerWrapper_ is not null)
                basicLayerWrapper_.PropertyChanged -= LayerPropertyChanged_UpdateEffectiveStressAndMetrics;

            if (BasicPropsDataGridVM is not null)
                BasicPropsDataGridVM.launchDialogAction -= subDialogLaunch;

            BasicPropsDataGridVM = new(basicProp, WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(basicProp)).Response);
            basicProp.PropertyChanged += LayerPropertyChanged_UpdateEffectiveStressAndMetrics;
            basicLayerWrapper_ = basicProp;
            BasicPropsDataGridVM.launchDialogAction += subDialogLaunch;
        }

        /// <summary>
        /// Handles only the DiscretePoints field of a soil layer. The dialog edits copied points,
        /// and the layer is updated only on OK; after that, the curve fitting and chart are
        /// refreshed if fitting exists.
        /// </summary>
        void subDialogLaunch(PropertyInfo pi, IQuasaLia lorraviaProp, object? obj)
        {            
            if (lorraviaProp is SoilLayerVM sl && pi.Name == "DiscretePoints")
            {
                IDialogLauncher vmLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

                var vm = new global::DeepSoil.ViewModels.DiscretePointsUCVM(sl.DiscretePoints.Select(x=> new DeepSoilFile.DiscretePoint() { Strain = x.Strain, Damping = x.Damping, Ggmax = x.Ggmax }).ToList());
                vmLauncher.ShowDialog(vm, true);

                if (vm.DialogResult)
                {
                    sl.DiscretePoints = vm.Points.ToList();
                    if (CurveFittingUCVM is not null)
                    {
                        CurveFittingUCVM.UpdateDynamicsForPointsModel();
                        SoilDynamicsChartVM?.BuildAllSeries();
                    }
                }
            }
        }

        private void Subscribe(ObservableObject? observableObject)
        {
            if (observableObject is not null)
                observableObject.PropertyChanged += soilLayer_PropertyChanged;
        }

        private void Unsubscribe(ObservableObject? observableObject)
        {
            if (observableObject is not null)
                observableObject.PropertyChanged -= soilLayer_PropertyChanged;
        }

        /// <summary>
        /// Handles changes from the soil properties object and from the grid wrappers. Thickness,
        /// color and name changes update the chart, a soil model change rebuilds the basic grid and
        /// its dependent flags, and model or pore-pressure choices refresh the selected layer's
        /// enabled states.
        /// </summary>
        private void soilLayer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISoilLayer.Thickness) || e.PropertyName == nameof(ISoilLayer.Color) || e.PropertyName == nameof(ISoilLayer.Name))
            {
                // When the series can be patched in place, only the totals, the period and the
                // water-table binding and line are refreshed. Otherwise the whole chart is rebuilt.
                if (TryUpdateSoilLayerSeries(chartViewModel, sender, TotalSoilThickness))
                {
                    OnPropertyChanged(nameof(TotalSoilThickness));
                    UpdateProfileNaturalPeriod();
                    OnPropertyChanged(nameof(waterTableLayer));
                    DetermineWaterTableHeight(waterTableLineVM, internalSoilLayers);
                }
                else
                    RebuildSoilLayersChart(false);

                OnPropertyChanged(nameof(selectedSoilLayerSeries));
            }
            // The basic fields depend on the soil model, so only the basic grid is rebuilt instead
            // of all grids.
            if (e.PropertyName == nameof(SoilLayerVM.soilModel))
            {
                RebuildBasicPropsDataGrid();
                OnPropertyChanged(nameof(EnableSingleElementTest));
                OnPropertyChanged(nameof(EnableCurveFitting));
                OnPropertyChanged(nameof(IsPointsModel));
                OnPropertyChanged(nameof(EnableCopyLayerProperties));
                OnPropertyChanged(nameof(IsShowPlotOption));
            }

            if (e.PropertyName == nameof(ISoilLayer.Name))
            {
                OnPropertyChanged(nameof(SelectedLayerName));
                OnPropertyChanged(nameof(selectedSoilLayerSeries));
            }

            if (sender is not null && SelectedSoilLayer is SoilLayerVM sl)
            {
                if (sender is SoilModelLayerVM)
                {
                    // Changing the soil model or the reduction factor formulation can switch other
                    // fields on or off, so the layer is asked to re-raise its enabled states.
                    if (e.PropertyName == nameof(SoilModelLayerVM.soilModel) || e.PropertyName == nameof(SoilModelLayerVM.reductionFactorFormulation))
                        sl.RaiseIsEnabled();
                }
                if(sender is SoilPWPLayerVM)
                {
                    if (e.PropertyName == nameof(SoilPWPLayerVM.pwpModel))
                        sl.RaiseIsEnabled();

                }
            }
        }

        #endregion

        #region Reference Curve / Fitting Procedure Calculators / Curve Fitting

        /// <summary>
        /// False while no curve fitting view exists.
        /// </summary>
        public bool FitResultAvailable => CurveFittingUCVM?.FitResultAvailable ?? false;

        /// <summary>
        /// Applies the current fit through the fitting view's OK command and then redraws the
        /// dynamics chart.
        /// </summary>
        [RelayCommand]
        void SaveFit()
        {
            if (CurveFittingUCVM is null)
                return;
            CurveFittingUCVM.OkayCommand.Execute(null);
            SoilDynamicsChartVM?.BuildAllSeries();
        }

        [ObservableProperty]
        CurveFittingUCVM? curveFittingUCVM;

        [ObservableProperty]
        ReferenceCurveCalculatorUCVM? referenceCurveCalculatorUCVM;

        [ObservableProperty]
        FittingProcedureCalculatorUCVM? fittingProcedureCalculatorUCVM;

        [ObservableProperty]
        public SoilDynamicsChartVM? soilDynamicsChartVM;

        /// <summary>
        /// Builds the fitting views for a layer in dependency order: the reference curve first,
        /// because the fitting procedure is seeded with its curve data, then the combined
        /// curve-fitting view with the layer's 1-based number. Old views have their handlers
        /// detached before being replaced.
        /// </summary>
        public virtual void GenerateCurveFitting(ISoilLayer soilLayer)
        {
            ReferenceCurveCalculatorUCVM = new ReferenceCurveCalculatorUCVM(soilLayer, defaultDataFactory, units);

            if (FittingProcedureCalculatorUCVM is not null)
                FittingProcedureCalculatorUCVM.PropertyChanged -= OnFit;
            FittingProcedureCalculatorUCVM = new FittingProcedureCalculatorUCVM(soilLayer, ReferenceCurveCalculatorUCVM.GetCurveData(), units, defaultDataFactory);
            FittingProcedureCalculatorUCVM.PropertyChanged += OnFit;

            if (CurveFittingUCVM is not null)
            {
                CurveFittingUCVM.OnSaved -= RebuildGrids_OnPropertyChanged;

                CurveFittingUCVM.Unsubscribe();
            }
            CurveFittingUCVM = new CurveFittingUCVM(defaultDataFactory, soilLayer, internalSoilLayers.IndexOf(soilLayer) + 1, units, ReferenceCurveCalculatorUCVM, FittingProcedureCalculatorUCVM);

            // When dynamic-curve randomization is on, the reference curve is stored on the layer
            // and the sigma bound from the settings is applied.
            if (projectSettings.profileGenerationSettings is not null && projectSettings.profileGenerationSettings.DynamicCurveRandomization)
            {
                soilLayer.ReferenceCurve = ReferenceCurveCalculatorUCVM.GetCurveData();
                CurveFittingUCVM.UpdateSTDevBound(projectSettings.profileGenerationSettings.DynamicCurveRand_SigmaBound);
            }

            // The dynamics chart is created once from the first fitting view and reused
            // afterwards, with its data swapped. Its shared properties dialog covers both the
            // layers chart and the dynamics chart.
            if (SoilDynamicsChartVM is null)
            {
                SoilDynamicsChartVM = CurveFittingUCVM.SoilDynamicsChart;
                SoilDynamicsChartVM.ChartProperties = new global::DeepSoil.ViewModels.ChartPropertiesDialogUCVM([chartViewModel, SoilDynamicsChartVM.chartViewModel]);
            }
            else
            {
                SoilDynamicsChartVM.UpdateData(CurveFittingUCVM.SoilDynamicsChart.soilCurves, soilLayer);
                SoilDynamicsChartVM.BuildAllSeries();
            }
            CurveFittingUCVM.OnSaved += RebuildGrids_OnPropertyChanged;
        }

        /// <summary>
        /// Reacts to fitting procedure changes. A new dynamics grid redraws the chart, and the GQ_H
        /// model shows its fitting range from the fit limits while every other model has the range
        /// reset.
        /// </summary>
        protected void OnFit(object? sender, PropertyChangedEventArgs e)
        {
            if (CurveFittingUCVM is null || FittingProcedureCalculatorUCVM is null)
                return;

            OnPropertyChanged(nameof(FitResultAvailable));
            if (e.PropertyName == "DynamicsDataGridVM")
            {
                if(SelectedSoilLayer is ISoilLayer sl)
                {
                    if(sl.soilModel == eSoilModel.GQ_H)
                    {
                        if(FittingProcedureCalculatorUCVM.fitLimitsVM is FitLimitsVM fitLimits)
                            SoilDynamicsChartVM?.UpdateFittingRange(fitLimits);
                    }
                    else
                        SoilDynamicsChartVM?.ResetFittingRange();

                    SoilDynamicsChartVM?.BuildAllSeries();
                }
            }
        }
        #endregion

        #region water table buttons

        /// <summary>
        /// Stored in the project settings. Each toggle shows or hides the line, ensures some layer
        /// holds the water table, and reapplies states so the isBelowGroundwater flags follow the
        /// new setting.
        /// </summary>
        public bool applyWaterTable
        {
            get => projectSettings.applyWaterTable;
            set
            {
                projectSettings.applyWaterTable = value;
                OnPropertyChanged(nameof(applyWaterTable));

                waterTableLineVM.IsVisible = value;

                // water table should always apply to a layer except if no layer present
                if (waterTableLayer is null)
                {
                    waterTableLayer = internalSoilLayers.First();
                    OnPropertyChanged(nameof(waterTableLayer));
                }                

                // Reapplied on each toggle so the isBelowGroundwater flags take on the new setting
                // while waterTableAtTop stays put; the line is hidden while the table is off.
                UpdateWaterStates(waterTableLayer, true);
            }
        }

        /// <summary>
        /// The layer carrying the water table is the first layer with waterTableAtTop set. The
        /// setter moves the flags to the given layer and recomputes the line depth; null only
        /// zeroes the line before that recomputation.
        /// </summary>
        public ISoilLayer? waterTableLayer
        {
            get
            {
                return internalSoilLayers.FirstOrDefault(x=>x is not null && x.waterTableAtTop);
            }
            set
            {
                if(value is not null)                
                    UpdateWaterStates(value, true);                
                else
                    waterTableLineVM.Value = 0;

                DetermineWaterTableHeight(waterTableLineVM, internalSoilLayers);
            }
        }
        
        /// <summary>
        /// Clears both flags on every other layer, then marks layers strictly below the chosen one
        /// as below groundwater when both the argument and applyWaterTable are true. With four
        /// layers and the water table on index 1, layers 2 and 3 are marked below, layer 1 gets
        /// both flags, and layer 0 gets neither.
        /// </summary>
        private void UpdateWaterStates(ISoilLayer value, bool isBelowGroundwater)
        {
            if (value is null) return;

            var valueIndex = internalSoilLayers.IndexOf(value);

            for (int i = 0; i < internalSoilLayers.Count; i++)
            {
                var layer = internalSoilLayers[i];

                if (layer == value)
                    continue;

                if (layer is not null)
                {
                    var sl = layer as ISoilLayer;

                    sl.waterTableAtTop = false;
                    sl.isBelowGroundwater = false;

                    // soil layers that below groundwater table (exclusive)
                    if (i > valueIndex)
                        layer.isBelowGroundwater = isBelowGroundwater && applyWaterTable;                    
                }
            }

            value.waterTableAtTop = isBelowGroundwater;
            // waterTableAtTop follows the argument alone, so the chosen layer keeps the flag even
            // when the water table is switched off.
            value.isBelowGroundwater = isBelowGroundwater && applyWaterTable;

            // Effective stress of the selected layer is recomputed after the flags are set.
            UpdateEffectiveStress();
        }

        /// <summary>
        /// Places the line at the summed thickness of all layers above the first flagged layer. For
        /// thicknesses 5, 3 and 4 with the third flagged, the depth is 8. With no flagged layer,
        /// the value is null.
        /// </summary>
        public static void DetermineWaterTableHeight(ConstantLineVM waterTableLineVM, IList<ISoilLayer> soilLayers)
        {
            double depth = 0;
            bool lineSet = false;
            foreach (var layer in soilLayers)
            {
                if (layer.waterTableAtTop)
                {
                    waterTableLineVM.Value = depth;
                    lineSet = true;
                    break;
                }
                depth += layer.Thickness;
            }

            if (!lineSet)
                waterTableLineVM.Value = null;
        }

        #endregion

        #region SoilTableChartUserControl

        /// <summary>
        /// Built in the constructor with this instance as its source of layers.
        /// </summary>
        public ProfilePlotsUCVM profilePlotsUCVM { get; }
        public SoilTableViewUCVM tableViewUCVM { get; protected set; }
        #endregion
    }
}
