/*
 * Runs an OK/Cancel dialog for fitting a soil layer's dynamic curves. It holds a reference-curve
 * calculator and a fitting-procedure calculator, and charts their data as curve lines, with the
 * layer's own data when the profile is not a mean profile. Both constructors follow the same
 * order: recompute the layer's shear modulus, set up the calculators, rebuild point-model
 * dynamics, then build the chart from a curve list that reads those calculators.
 * Reference-calculator changes flow back into the layer and into standard-deviation curves, which
 * UpdateSTDevBound appends to the chart. Okay writes fitted values into the layer and
 * SaveReferenceData writes reference points; both raise OnSaved and close.
 */
using CommonCode;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.Charting;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;


namespace DeepSoilProject.ViewModels
{
    public partial class CurveFittingUCVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
    {
        public static Color TOP_REFERENCE_CURVE_COLOR = Color.Orange;
        public static Color MIDDLE_REFERENCE_CURVE_COLOR = Color.DeepPink;
        public static Color BOTTOM_REFERENCE_CURVE_COLOR = Color.Purple;
        public static Color CURRENT_CURVE_COLOR = Color.Green;
        public static Color FIT_CURVE_COLOR = Color.Blue;
        public static Color RANDOMIZED_CURVE_COLOR = Color.Orange;
        public static Color STDEV_CURVE_COLOR = Color.DeepPink;
        /// <summary>
        /// A transparent colour hides a curve without removing it, so the positions of the curve
        /// lines in the list stay fixed.
        /// </summary>
        private static Color DISABLED_COLOR = Color.Transparent;
        /// <summary>
        /// GetReferenceCurveChartSeries treats each curve line as owning this many consecutive
        /// chart series, starting at its list index times this value.
        /// </summary>
        private static int CURVE_SERIES_NUMBER = 3;

        /// <summary>
        /// The three Show flags set the first colours in InitCurveList; after that they only
        /// recolour lines through the generated changed hooks, and only on a mean profile.
        /// </summary>
        [ObservableProperty]
        private bool showTopReferenceCurve = false;
        [ObservableProperty]
        private bool showMiddleReferenceCurve = true;
        [ObservableProperty]
        private bool showBottomReferenceCurve = false;

        private int position;
        /// <summary>
        /// This is the latest bound given to UpdateSTDevBound, read by InitRandomizedDynamicCurves
        /// whenever the boundary curves are recomputed.
        /// </summary>
        private double stdevBound;
        /// <summary>
        /// This stays null until UpdateSTDevBound first builds the boundary curves, and it marks
        /// whether the three extra lines were appended.
        /// </summary>
        private CurveLineVM randomizedCurveLine;
        private CurveLineVM stDevUpLine, stDevDownLine;

        /// <summary>
        /// Normal profile constructor
        /// </summary>
        /// <param name="soilLayer"></param>
        /// <param name="position"></param>
        /// <param name="unitProvider"></param>
        /// <param name="defaultFactory"></param>
        public CurveFittingUCVM(ISoilLayer soilLayer, int position, IProvideUnits unitProvider, DefaultFactory defaultFactory, bool meanProfile = false)
        {
            // The shear modulus is set before anything else reads the layer, because
            // UpdateDynamicsForPointsModel multiplies by it to get strength.
            this.soilLayer = soilLayer;
            //make sure rockwoll has correct shear modulus when opening the dialog (otherwise suspension curves will show 0 strength)
            //the unit weight in the layer should be correct once we click okay
            soilLayer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(soilLayer.ShearWaveVelocity, soilLayer.UnitWeight, unitProvider.Gravity);
            this.unitProvider = unitProvider;
            this.position = position;
            this.defaultFactory = defaultFactory;
            this.Title = DefaultTitle + soilLayer.Name;
            isMeanProfile = meanProfile;
            ReferenceCurveCalculator = new ReferenceCurveCalculatorUCVM(soilLayer, defaultFactory, unitProvider);
            ReferenceCurveCalculator.PropertyChanged += ReferenceCurveCalculator_PropertyChanged;
            // Create the initial FittingProcedureCalculatorUCVM using the reference curve’s grid.
            // The reference curve's data is stored in ReferenceCurveCalculator.ReferenceCurveGridVM.Property.
            var refTemp = ReferenceCurveCalculator.ReferenceCurveGridVM?.Property as ReferenceCurveVM;
            // If the reference grid is missing or its Property is not a ReferenceCurveVM, fitting
            // starts from the factory's default ReferenceCurve.
            FittingProcedureCalculator = new FittingProcedureCalculatorUCVM(
                soilLayer,
                refTemp ?? new ReferenceCurveVM(defaultFactory.GetDefault<ReferenceCurve>()),
                unitProvider,
                defaultFactory);
            // The point-model dynamics are rebuilt before the chart is created from the layer.
            UpdateDynamicsForPointsModel();
            // InitCurveList needs both calculators assigned, because its curve lines use them as
            // data providers.
            SoilDynamicsChart = new SoilDynamicsChartVM(InitCurveList(meanProfile), soilLayer, unitProvider);
            OkayCommand = new RelayCommand(OnOkay);
            CancelCommand = new RelayCommand(OnCancel);
        }

        /// <summary>
        /// Multi-profile constructor
        /// </summary>
        /// <param name="soilLayer"></param>
        /// <param name="position"></param>
        /// <param name="unitProvider"></param>
        /// <param name="referenceCurveCalculator"></param>
        /// <param name="fittingProcedureCalculator"></param>
        /// <param name="defaultFactory"></param>
        public CurveFittingUCVM(DefaultFactory defaultFactory, ISoilLayer soilLayer, int position, IProvideUnits unitProvider, ReferenceCurveCalculatorUCVM referenceCurveCalculator, FittingProcedureCalculatorUCVM fittingProcedureCalculator, bool meanProfile = false)
        {
            this.soilLayer = soilLayer;
            //make sure rockwoll has correct shear modulus when opening the dialog (otherwise suspension curves will show 0 strength)
            //the unit weight in the layer should be correct once we click okay
            soilLayer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(soilLayer.ShearWaveVelocity, soilLayer.UnitWeight,
                unitProvider.Gravity);
            this.unitProvider = unitProvider;
            this.position = position;
            this.defaultFactory = defaultFactory;
            this.Title = DefaultTitle + soilLayer.Name;
            isMeanProfile = meanProfile;
            // Both calculators come from the caller instead of being built here, so fitting starts
            // from whatever reference curve the caller gave it.
            ReferenceCurveCalculator = referenceCurveCalculator;
            FittingProcedureCalculator = fittingProcedureCalculator;
            // Only Unsubscribe removes this handler, and it is attached only to the instance
            // assigned in a constructor.
            ReferenceCurveCalculator.PropertyChanged += ReferenceCurveCalculator_PropertyChanged;
            //set suspension tables up
            UpdateDynamicsForPointsModel();
            //setup chart
            SoilDynamicsChart = new SoilDynamicsChartVM(InitCurveList(meanProfile), soilLayer, unitProvider);
            //dialog
            OkayCommand = new RelayCommand(OnOkay);
            CancelCommand = new RelayCommand(OnCancel);
        }

        /// <summary>
        /// Inits the curve line list
        /// </summary>
        /// <returns></returns>
        private IList<CurveLineVM> InitCurveList(bool meanProfile = false)
        {
            // A mean profile gets reference curves at the middle, top and bottom effective stress.
            // The middle one is read from the calculator itself and the other two through
            // MeanReferenceCurveProvider. Lines switched off start out transparent.
            if (meanProfile)
            {
                MeanReferenceCurveProvider topReferenceCurve = new MeanReferenceCurveProvider(soilLayer, ReferenceCurveCalculator, eEffectiveStressLocation.Top, unitProvider);
                MeanReferenceCurveProvider bottomReferenceCurve = new MeanReferenceCurveProvider(soilLayer, ReferenceCurveCalculator, eEffectiveStressLocation.Bottom, unitProvider);
                List<CurveLineVM> curveLines = new List<CurveLineVM>
                {
                    new CurveLineVM("Reference curve at middle", ShowMiddleReferenceCurve ? MIDDLE_REFERENCE_CURVE_COLOR : DISABLED_COLOR, ReferenceCurveCalculator),
                    new CurveLineVM("Reference curve at top", ShowTopReferenceCurve ? TOP_REFERENCE_CURVE_COLOR : DISABLED_COLOR, topReferenceCurve),
                    new CurveLineVM("Reference curve at bottom",ShowBottomReferenceCurve ? BOTTOM_REFERENCE_CURVE_COLOR : DISABLED_COLOR, bottomReferenceCurve),
                };
                return curveLines;
            }
            else
            {
                // A normal profile gets the layer's current curve, the reference curve and the fit
                // curve, in this order. The list index fixes which chart series belong to each
                // line.
                List<CurveLineVM> curveLines = new List<CurveLineVM>
                {
                    new CurveLineVM("Current Curve", CURRENT_CURVE_COLOR, soilLayer),
                    new CurveLineVM("Reference Curve", MIDDLE_REFERENCE_CURVE_COLOR, ReferenceCurveCalculator),
                    new CurveLineVM("Fit Curve", FIT_CURVE_COLOR, FittingProcedureCalculator)
                };
                return curveLines;
            }
        }

        partial void OnShowTopReferenceCurveChanged(bool value)
        {
            UpdateReferenceCurveColor(eEffectiveStressLocation.Top, value ? TOP_REFERENCE_CURVE_COLOR : DISABLED_COLOR);
        }

        partial void OnShowMiddleReferenceCurveChanged(bool value)
        {
            UpdateReferenceCurveColor(eEffectiveStressLocation.Middle, value ? MIDDLE_REFERENCE_CURVE_COLOR : DISABLED_COLOR);
        }

        partial void OnShowBottomReferenceCurveChanged(bool value)
        {
            UpdateReferenceCurveColor(eEffectiveStressLocation.Bottom, value ? BOTTOM_REFERENCE_CURVE_COLOR : DISABLED_COLOR);
        }

        /// <summary>
        /// Recolours a mean profile reference curve and its chart series
        /// </summary>
        private void UpdateReferenceCurveColor(eEffectiveStressLocation location, Color color)
        {
            // A normal profile has no top or bottom lines, and GetCurveLine would still find its
            // single reference curve as the middle one, so the guard stops the toggles from
            // recolouring it.
            if (!isMeanProfile)
            {
                return;
            }
            CurveLineVM curveLine = GetCurveLine(location);
            if (curveLine == null)
            {
                return;
            }
            // The line's colour and each of its built chart series are set separately.
            curveLine.Color = color;
            foreach (IChartSeries series in GetReferenceCurveChartSeries(curveLine))
            {
                DeepSoilChartViewModel.ChangeSeriesColor(series, color);
            }
        }

        /// <summary>
        /// Every line currently in the chart's curve list is detached, including the
        /// standard-deviation lines appended later.
        /// </summary>
        public void Unsubscribe()
        {
            ReferenceCurveCalculator.PropertyChanged -= ReferenceCurveCalculator_PropertyChanged;
            ReferenceCurveCalculator.Unsubscribe();
            foreach (CurveLineVM curve in SoilDynamicsChart.soilCurves)
            {
                curve.DataProvider.PropertyChanged -= SoilDynamicsChart.Curve_PropertyChanged;
            }
        }

        /// <summary>
        /// When fitting is enabled, the layer's reference curve is replaced and the boundary curves
        /// are refreshed. In every case the UI re-reads both flags and the save command's
        /// can-execute state.
        /// </summary>
        private void ReferenceCurveCalculator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FittingProcedureEnabled)
            {
                //update the soillayer reference curve. The only time the fitting procedure is enabled is if we have no standard EPRI curve
                soilLayer.ReferenceCurve = ReferenceCurveCalculator.GetCurveData();
                //update the randomized dynamics for the stdev
                UpdateSTDevCurves();
            }
            OnPropertyChanged(nameof(FittingProcedureEnabled));
            OnPropertyChanged(nameof(ReferencePointsAvailable));
            SaveReferenceDataCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Saves the reference curve data via the DoPointModel option
        /// </summary>
        [RelayCommand(CanExecute = nameof(ReferencePointsAvailable))]
        private void SaveReferenceData()
        {
            // On a layer that is not a point model the command does nothing and the dialog stays
            // open.
            if (soilLayer.soilModel != eSoilModel.Points)
            {
                return;
            }

            // The dialog launcher may be null; then errors are not shown, but the dialog still
            // closes.
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            IReferenceCurve curveData = ReferenceCurveCalculator.GetCurveData();
            // With null or empty reference dynamics the dialog closes without assigning anything
            // and without raising OnSaved.
            if (curveData.curveDynamics == null || !curveData.curveDynamics.Any())
            {
                if (dialogLauncher != null)
                { 
                    dialogLauncher.ShowErrorMessageBox("Error", "No reference points available");
                }
                Close();
                return;
            }
            try
            {
                //get reference curve
                soilLayer.ReferenceCurve = curveData;
                //update soil layer dynamics
                if (soilLayer.ReferenceCurve.curveDynamics.Any())
                {
                    // Only a SoilLayerVM receives discrete points; other layer types get just the
                    // reference curve, and OnSaved is still raised.
                    if (soilLayer is SoilLayerVM sl)
                    {
                        // Strain, Ggmax and damping are copied for each reference point. Strength
                        // is not copied, since UpdateDynamicsForPointsModel derives it again from
                        // these values.
                        sl.DiscretePoints = soilLayer.ReferenceCurve.curveDynamics.Select(x => new DiscretePoint
                        {
                            Strain = x.Strain,
                            Ggmax = x.Ggmax,
                            Damping = x.Damping
                        }).ToList();
                    }
                }
                OnSaved?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // The dialog closes whether the copy succeeded or threw.
                if (dialogLauncher != null)
                {
                    dialogLauncher.ShowErrorMessageBox("Error", "Unable to copy the data due to an error:\n" + ex.Message);
                }
            }
            Close();
        }

        private void OnOkay()
        {
            // The fitted layer supplies every property except unit weight, shear-wave velocity,
            // effective stress and the reference curve. Those four are overwritten from the
            // dialog's layer and calculator before everything is copied back.
            ISoilLayer fittedSoilLayer = FittingProcedureCalculator.GetFittedSoilLayerData();
            //this is a local copy so we don't disturb other fitting procedures, save the fitted values
            fittedSoilLayer.UnitWeight = soilLayer.UnitWeight;
            fittedSoilLayer.ShearWaveVelocity = soilLayer.ShearWaveVelocity;
            fittedSoilLayer.EffectiveVerticalStress = soilLayer.EffectiveVerticalStress;
            fittedSoilLayer.ReferenceCurve = ReferenceCurveCalculator.GetCurveData();
            //update the source layer
            soilLayer.CopyProperties(fittedSoilLayer);
            OnSaved?.Invoke(this, EventArgs.Empty);
            Close();
        }

        private void OnCancel()
        {
            Close();
        }


        /// <summary>
        /// This applies only to a point-model SoilLayerVM and replaces its dynamics list with one
        /// record per discrete point. Strength is strain × 0.01 × Ggmax × shear modulus; for
        /// example, strain 0.1, Ggmax 0.8 and modulus 50000 give 40.
        /// </summary>
        public void UpdateDynamicsForPointsModel()
        {
            if (soilLayer.soilModel == eSoilModel.Points)
            {
                if (soilLayer is SoilLayerVM sl)
                {
                    List<ISoilDynamics> list = new List<ISoilDynamics>();
                    list.AddRange(sl.DiscretePoints.Select(x => new SoilDynamicsRecord
                    {
                        Strain = x.Strain,
                        Ggmax = x.Ggmax,
                        Damping = x.Damping,
                        Strength = x.Strain * 0.01 * x.Ggmax * soilLayer.ShearModulus
                    }));
                    IList<ISoilDynamics> curve = list;
                    soilLayer.soilLayerDynamics = curve;
                }
            }
        }

        public override string DefaultTitle => "Curve Fitting - ";

        /// <summary>
        /// Middle matches the line whose provider is the reference calculator. Top and bottom match
        /// a MeanReferenceCurveProvider with that location. With no match the result is null, for
        /// example top on a normal profile.
        /// </summary>
        public CurveLineVM GetCurveLine(eEffectiveStressLocation location)
        {
            //middle is also is the first case so we can catch the top returning null when it should get the middle
            return SoilDynamicsChart.soilCurves.Where(x =>
            {
                if (location == eEffectiveStressLocation.Middle && x.DataProvider is ReferenceCurveCalculatorUCVM)
                {
                    return true;
                }
                else if (x.DataProvider is MeanReferenceCurveProvider mReferenceCurveProvider)
                {
                    return mReferenceCurveProvider.effectiveStressLocation == location;
                }
                return false;
            }).FirstOrDefault();
        }

        /// <summary>
        /// The curve must be in the chart's curve list. For example, the mean-profile bottom line
        /// at index 2 maps to series 6, 7 and 8.
        /// </summary>
        public IList<IChartSeries> GetReferenceCurveChartSeries(CurveLineVM curve)
        {
            return Enumerable.Range(SoilDynamicsChart.soilCurves.IndexOf(curve) * CURVE_SERIES_NUMBER, CURVE_SERIES_NUMBER)
                .Select(index => SoilDynamicsChart.chartViewModel.seriesDataSource[index]).ToList();
        }

        /// <summary>
        /// The first successful call appends three curve lines; later calls refresh those lines.
        /// </summary>
        public void UpdateSTDevBound(double value)
        {
            // The bound is stored first so that both the refresh path and the creation path use
            // it.
            stdevBound = value;
            if (randomizedCurveLine != null)
            {
                UpdateSTDevCurves();
                return;
            }
            //create our stdev-up and stdev-down curves from the randomized points
            InitRandomizedDynamicCurves(soilLayer, out var stdevup, out var stdevdown);
            // If the boundary curves cannot be built, nothing is appended and randomizedCurveLine
            // stays null, so the next call tries to create them again.
            if (stdevup != null && stdevdown != null)
            {
                // The three new lines are visible only if the chart's ShowSTDEV is on when they
                // are created.
                var showSTDEV = SoilDynamicsChart.ShowSTDEV;
                RandomizedDynamicCurveVM randomDynamicCurve = new RandomizedDynamicCurveVM(soilLayer.ReferenceCurve.RandomizedDynamicCurvePoints);
                randomizedCurveLine = new CurveLineVM("Randomized Curve", showSTDEV ? RANDOMIZED_CURVE_COLOR : DISABLED_COLOR, randomDynamicCurve);
                stDevUpLine = new CurveLineVM("STDEV Up", showSTDEV ? STDEV_CURVE_COLOR : DISABLED_COLOR, stdevup) { LineStyle = LineStyle.Dash };
                stDevDownLine = new CurveLineVM("STDEV Down", showSTDEV ? STDEV_CURVE_COLOR : DISABLED_COLOR, stdevdown) { LineStyle = LineStyle.Dash };
                SoilDynamicsChart.soilCurves.Add(randomizedCurveLine);
                SoilDynamicsChart.soilCurves.Add(stDevUpLine);
                SoilDynamicsChart.soilCurves.Add(stDevDownLine);
            }
        }

        /// <summary>
        /// If the boundaries cannot be computed, the existing lines are left as they are. Otherwise
        /// the randomized curve is updated in place, the two boundary lines get new providers, and
        /// all series are rebuilt. Before the lines exist, only the rebuild runs.
        /// </summary>
        private void UpdateSTDevCurves()
        {
            InitRandomizedDynamicCurves(soilLayer, out var stdevup, out var stdevdown);
            if (stdevup != null && stdevdown != null)
            {
                //update the randomized dynamic curve if it exists
                if (randomizedCurveLine != null)
                {
                    if (randomizedCurveLine.DataProvider is RandomizedDynamicCurveVM randomDynamicCurve)
                    {
                        randomDynamicCurve.UpdatePoints(soilLayer.ReferenceCurve.RandomizedDynamicCurvePoints);
                    }
                }
                //update these curves
                if (stDevUpLine != null)
                {
                    stDevUpLine.DataProvider = stdevup;
                }
                if (stDevDownLine != null)
                {
                    stDevDownLine.DataProvider = stdevdown;
                }
                SoilDynamicsChart.BuildAllSeries();
            }
        }

        /// <summary>
        /// Boundaries are built only when the reference dynamics are non-empty and match the
        /// randomized points in count, for example 20 and 20; 20 against 19 gives null for both.
        /// Item2 and Item4 form the upper curve and Item3 and Item5 the lower one, all sharing the
        /// strains in Item1.
        /// </summary>
        private void InitRandomizedDynamicCurves(ISoilLayer soilLayer, out StandardDeviationDynamics stdevUp, out StandardDeviationDynamics stdevDown)
        {
            if (soilLayer.ReferenceCurve.curveDynamics.Any() && soilLayer.ReferenceCurve.curveDynamics.Count == soilLayer.ReferenceCurve.RandomizedDynamicCurvePoints.Count)
            {
                //calculate the stdev curves
                IList<Tuple<double, double, double, double, double>> randomCurves =
                    SoilLayerHelpers.GenerateSTDEVBoundaryPoints(soilLayer.ReferenceCurve.curveDynamics,
                        soilLayer.ReferenceCurve.RandomizedDynamicCurvePoints, stdevBound);
                if (!randomCurves.Any())
                {
                    stdevUp = null;
                    stdevDown = null;
                    return;
                }
                List<double> strains = randomCurves.Select(x => x.Item1).ToList();
                stdevUp = new StandardDeviationDynamics(strains, randomCurves.Select(x => x.Item2).ToList(), randomCurves.Select(x => x.Item4).ToList());
                stdevDown = new StandardDeviationDynamics(strains, randomCurves.Select(x => x.Item3).ToList(), randomCurves.Select(x => x.Item5).ToList());
            }
            else
            {
                stdevUp = null;
                stdevDown = null;
            }
        }

        /// <summary>
        /// For example, position 3 and a layer named Clay give: Layer 3 - "Clay".
        /// </summary>
        public string SoillayerTitle => $"Layer {position} - \"{soilLayer.Name}\"";

        /// <summary>
        /// This is true when a curve profile other than None is selected and the layer is not a
        /// point model; otherwise it falls back to the calculator's UserDefinedDataValid.
        /// </summary>
        public bool FittingProcedureEnabled => ReferenceCurveCalculator.SelectedCurveProfile is eCurveModel profile && profile != eCurveModel.None && soilLayer.soilModel != eSoilModel.Points ? true : ReferenceCurveCalculator.UserDefinedDataValid;

        public bool FitResultAvailable => FittingProcedureCalculator?.FittingProcedureVM == null ? false : true;

        /// <summary>
        /// This gates SaveReferenceData and is re-announced on every reference-calculator change.
        /// </summary>
        public bool ReferencePointsAvailable => ReferenceCurveCalculator?.DynamicsDataGridVM == null ? false : true;

        public ReferenceCurveCalculatorUCVM ReferenceCurveCalculator { get; set; }
        public FittingProcedureCalculatorUCVM FittingProcedureCalculator { get; set; }
        public SoilDynamicsChartVM SoilDynamicsChart { get; set; }
        private bool isMeanProfile { get; }
        private ISoilLayer soilLayer { get; }
        private IProvideUnits unitProvider { get; }
        private DefaultFactory defaultFactory { get; }

        /// <summary>
        /// OnOkay and SaveReferenceData raise this just before closing; Cancel never does.
        /// </summary>
        public event EventHandler OnSaved;
        /// <summary>
        /// The dialog is resizable and opens at a fixed 1200 by 1000.
        /// </summary>
        public bool isResizable => true;

        public double DialogWidth => 1200;

        public double DialogHeight => 1000;
    }
}
