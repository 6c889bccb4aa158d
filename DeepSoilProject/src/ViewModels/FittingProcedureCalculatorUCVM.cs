/*
 * Drives the curve-fitting panel for one soil layer. It lists the fitting procedures allowed for
 * the layer's soil model under the project's hysteretic formulation. The Fit command runs
 * CurveFitting. For GQ_H layers that first opens the fitting-limits dialog without waiting, and
 * the dialog's OK calls back into SaveLimits and CurveFitting(false). Otherwise
 * FittingProcedureCalculator.Fit runs, either as a modeless long action or synchronously when no
 * long-action handler is available. The result is tagged with a reduction-factor formulation and
 * stored as FittingProcedureVM, and the result and dynamics grids are then rebuilt from it.
 * GetFittedSoilLayerData and GetDynamicsData read the fitted layer and its grid data back out.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DeepSoilProject.ViewModels
{
    public partial class FittingProcedureCalculatorUCVM : ObservableObject, ISoilDynamicsProvider
    {
        /// <summary>
        /// Serves as the value of DataGridMinWidth.
        /// </summary>
        public static double DATA_GRID_WIDTH = 260.0;

        const string NO_PROCEDURE_ERROR_TITLE = "No fitting procedure";
        const string NO_PROCEDURE_ERROR_MESSAGE = "Please select a fitting procedure";

        /// <summary>
        /// The generated observable properties are replaced wholesale by RebuildDataGrids after
        /// each fit.
        /// </summary>
        [ObservableProperty] GeneratingDataGridUCVM fittingProcedureGridVM;
        [ObservableProperty] SoilDynamicsDataVM dynamicsDataGridVM;
        /// <summary>
        /// Both null and None count as "no procedure", and CurveFitting refuses to fit in either
        /// case.
        /// </summary>
        [ObservableProperty] public eFittingProcedureModel? selectedProcedureProfile;
        /// <summary>
        /// The latest fit result. It is null until a fit succeeds and is reset to null when fitting
        /// is attempted with no procedure selected.
        /// </summary>
        public FittingProcedureVM FittingProcedureVM;

        /// <summary>
        /// The limits last confirmed with OK in the limits dialog. It is null until then, and
        /// afterwards it is handed back to each new dialog.
        /// </summary>
        public FitLimitsVM fitLimitsVM;

        ISoilLayer soilLayer { get; }
        IProvideUnits unitProvider { get; }
        DefaultFactory defaultFactory { get; }
        IReferenceCurve referenceCurveVM { get; set; }
        public double DataGridMinWidth => DATA_GRID_WIDTH;

        /// <summary>
        /// FittingProcedureVM is still null at this point, so the RebuildDataGrids call creates no
        /// grids, and both grid view models stay null until the first fit.
        /// </summary>
        public FittingProcedureCalculatorUCVM(ISoilLayer soilLayer, IReferenceCurve referenceCurveVM, IProvideUnits unitProvider, DefaultFactory defaultFactory)
        {
            this.soilLayer = soilLayer;
            this.referenceCurveVM = referenceCurveVM;
            this.unitProvider = unitProvider;
            this.defaultFactory = defaultFactory;

            RebuildDataGrids();

            FittingProcedureProfiles = GenerateFittingProcedureList(soilLayer);
        }

        /// <summary>
        /// The field is read into a local once, and both grids are rebuilt from that local. Any
        /// edits made in the previous grids are dropped.
        /// </summary>
        void RebuildDataGrids()
        {
            var fittingProcedureVM = FittingProcedureVM;
            if (fittingProcedureVM is not null)
            {
                // Asks the messenger for a property generator for the fitted view model, which the
                // result grid uses to build its rows.
                var fittingProcedurePropertyGenerator = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(fittingProcedureVM)).Response;

                // Create data grid for results
                FittingProcedureGridVM = new GeneratingDataGridUCVM(fittingProcedureVM, fittingProcedurePropertyGenerator);

                // Create dynamics data grid
                DynamicsDataGridVM = new SoilDynamicsDataVM(referenceCurveVM, fittingProcedureVM.model, unitProvider, checkUserDefined: false, fittedData: true);
            }
        }
        /// <summary>
        /// NonMasing allows only MRDF_Derendeli and MRDF_UIUC, and only for MKZ, GQ_H and Yee. Any
        /// other formulation gives MKZ the choices MRF, MRDF and DF, and gives GQ_H and Yee only
        /// MRF. Any other soil model gets an empty list.
        /// </summary>
        public static System.Collections.Generic.IList<DeepSoilFile.eFittingProcedureModel> GenerateFittingProcedureList(ISoilLayer soilLayer)
        {
            var procedures = new System.Collections.Generic.List<DeepSoilFile.eFittingProcedureModel>();

            // The hysteretic formulation comes from the project settings through the messenger, so
            // it is read once, when the list is built.
            HystereticFormulation hystereticFormulation = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response.hystereticFormulation;

            if (hystereticFormulation == HystereticFormulation.NonMasing)
            {
                // Can only use total stress reduction factor formulation with non-Masing hysteretic formulation

                if (soilLayer.soilModel == DeepSoilFile.eSoilModel.MKZ || soilLayer.soilModel == DeepSoilFile.eSoilModel.GQ_H || soilLayer.soilModel == DeepSoilFile.eSoilModel.Yee)
                {
                    procedures.Add(DeepSoilFile.eFittingProcedureModel.MRDF_Derendeli);
                    procedures.Add(DeepSoilFile.eFittingProcedureModel.MRDF_UIUC);
                }
            }
            else
            {
                // Masing hysteretic formulation
                switch (soilLayer.soilModel)
                {
                    case eSoilModel.MKZ:
                        procedures.Add(DeepSoilFile.eFittingProcedureModel.MRF);
                        procedures.Add(DeepSoilFile.eFittingProcedureModel.MRDF);
                        procedures.Add(DeepSoilFile.eFittingProcedureModel.DF);
                        break;

                    case eSoilModel.GQ_H:
                        procedures.Add(DeepSoilFile.eFittingProcedureModel.MRF);
                        break;

                    case eSoilModel.Yee:
                        procedures.Add(DeepSoilFile.eFittingProcedureModel.MRF);
                        break;
                }
            }

            return procedures;
        }

        /// <summary>
        /// Fitting procedures available for the soil layer's model
        /// </summary>
        public IList<eFittingProcedureModel> FittingProcedureProfiles { get; set; }

        /// <summary>
        /// The generated command always asks for the limit check, so GQ_H layers go through the
        /// limits dialog first.
        /// </summary>
        [RelayCommand]
        private void Fit(
            )
        {
            CurveFitting(checkFitLimit: true);
        }

        public void CurveFitting(bool checkFitLimit = true)
        {
            // An error box is shown and the previous fit result is discarded, so
            // GetFittedSoilLayerData falls back to a clone of the original layer.
            if (SelectedProcedureProfile == null || SelectedProcedureProfile == eFittingProcedureModel.None)
            {
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox(NO_PROCEDURE_ERROR_TITLE, NO_PROCEDURE_ERROR_MESSAGE);
                this.FittingProcedureVM = null;
                return;
            }

            // No fitting happens in this branch. The dialog is modeless, so this call returns at
            // once, and the fit only runs if the user presses OK.
            if (this.soilLayer.soilModel == eSoilModel.GQ_H && checkFitLimit)
            {
                IDialogLauncher ui = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
                FittingLimitsUCVM fitLimitUC = new FittingLimitsUCVM(this);

                // Reusing the saved limits opens the dialog with the values confirmed last time
                // rather than defaults.
                if (fitLimitsVM != null)
                {
                    fitLimitUC.SetLimits(fitLimitsVM);
                }
                ui.ShowDialog(fitLimitUC, waitForClose: false);

            }
            else
            {
                ISoilLayer? fitResult = null;
                IBackgroundWorker? bw = null;
                ILongActionHandler? longActionHandler = null;
                try
                {
                    // Any exception from the request is swallowed. The handler then stays null and
                    // the synchronous path is taken.
                    longActionHandler = WeakReferenceMessenger.Default.Send(new LongActionHandlerRequestMessage()).Response;
                }
                catch (Exception) { }

                if (longActionHandler != null)
                {
                    // Does the same tagging and rebuild as the block further down, but runs when
                    // the background work completes.
                    Action<ISoilLayer> onComplete = x =>
                    {
                        fitResult = x;
                        if (fitResult != null)
                        {
                            switch (SelectedProcedureProfile)
                            {
                                case eFittingProcedureModel.MRDF_Derendeli:
                                    fitResult.reductionFactorFormulation = eReductionFactorFormulation.MRDF_Darendeli;
                                    break;
                                case eFittingProcedureModel.MRDF_UIUC:
                                    fitResult.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
                                    break;
                                default:
                                    fitResult.reductionFactorFormulation = eReductionFactorFormulation.None;
                                    break;
                            }
                            FittingProcedureVM = new FittingProcedureVM(fitResult);
                            RebuildDataGrids();
                        }
                    };

                    longActionHandler.SetupLongAction("Curve Fitting", true, true, null);
                    // The first delegate performs the fit with the worker's progress and
                    // cancellation hooks, and the last hands e.Result to onComplete.
                    longActionHandler.DoLongActionModeless(
                            (sender, e) =>
                            {
                                // If sender is not an IBackgroundWorker, progress reports are
                                // dropped and cancellation always reads false.
                                var bw = sender as IBackgroundWorker;
                                var result = FittingProcedureCalculator.Fit(
                                soilLayer,
                                referenceCurveVM,
                                SelectedProcedureProfile!.Value,
                                defaultFactory,
                                unitProvider,
                                progress => bw?.ReportProgress(progress),
                                () => bw?.CancellationPending ?? false
                                );
                                e.Result = result;
                            },
                            null,
                            (sender, e) =>
                            {
                                // A null or non-layer result makes onComplete skip the update, so
                                // the previous fit remains.
                                var result = e.Result as ISoilLayer;
                                // Update curve fittng results
                                onComplete?.Invoke(result);
                            }
                            );

                }
                else
                {
                    // In this path bw is still null, so progress reports are dropped and
                    // cancellation always reads false.
                    fitResult = FittingProcedureCalculator.Fit(
                    soilLayer,
                    referenceCurveVM,
                    SelectedProcedureProfile!.Value,
                    defaultFactory,
                    unitProvider,
                    progress => bw?.ReportProgress(progress),
                    () => bw?.CancellationPending ?? false
                    );
                }

                // Acts on whatever fitResult holds when control reaches here. In the synchronous
                // path that is the return value of Fit.
                if (fitResult is not null)
                {
                    // The two MRDF procedures map to their reduction-factor formulations, and
                    // every other procedure maps to None.
                    switch (SelectedProcedureProfile)
                    {
                        case eFittingProcedureModel.MRDF_Derendeli:
                            fitResult.reductionFactorFormulation = eReductionFactorFormulation.MRDF_Darendeli;
                            break;
                        case eFittingProcedureModel.MRDF_UIUC:
                            fitResult.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
                            break;
                        default:
                            fitResult.reductionFactorFormulation = eReductionFactorFormulation.None;
                            break;
                    }

                    // Update curve fittng results
                    FittingProcedureVM = new FittingProcedureVM(fitResult);
                    RebuildDataGrids();
                }
            }


        }

        /// <summary>
        /// The grid's current dynamics, including any edits, are written into the fitted model
        /// before it is returned. Without a fit, a clone of the original layer is returned instead.
        /// </summary>
        public ISoilLayer GetFittedSoilLayerData()
        {
            if (FittingProcedureVM is not null && DynamicsDataGridVM is not null)
            {
                FittingProcedureVM.model.soilLayerDynamics = DynamicsDataGridVM.GetDynamicsData();
                return FittingProcedureVM.model;
            }
            return soilLayer.Clone();
        }
        /// <summary>
        /// Returns an empty list rather than null when no fit has built the dynamics grid.
        /// </summary>
        public IList<ISoilDynamics> GetDynamicsData()
        {
            if (DynamicsDataGridVM is not null)
            {
                return DynamicsDataGridVM.GetDynamicsData();
            }
            return new List<ISoilDynamics>();
        }
        /// <summary>
        /// Stores the reference itself. The next dialog edits this same object through SetLimits.
        /// </summary>
        public void SaveLimits(FitLimitsVM limits)
        {
            this.fitLimitsVM = limits;
        }
    }
}
