/*
 * Backs a fixed-size OK/Cancel dialog for editing curve-fitting limits: lower and upper modulus,
 * lower strength, lower and upper damping, and a fixed theta3 value, each paired with an enable
 * flag. Every bound property reads from and writes to a single FitLimitsVM held in the model
 * field, so that object is the only store of the values. Call SetLimits before the dialog is shown
 * to edit an existing limits object instead of the fresh one the constructor creates. On OK the
 * limits go back to the calculator, are applied to the fit model, and a fit is run. Cancel only
 * closes.
 */
using CommunityToolkit.Mvvm.Input;

namespace DeepSoilProject.ViewModels
{
    public class FittingLimitsUCVM : LORRAVIA.CommonCode.DialogViewModelBase, LORRAVIA.CommonCode.IOkCancelDialogViewModel, LORRAVIA.CommonCode.IResizableDialogViewModel
    {
        /// <summary>
        /// An empty title is returned, so the dialog gets no title text from this view model.
        /// </summary>
        public override string DefaultTitle => string.Empty;

        /// <summary>
        /// Resizing is turned off, so the dialog keeps the fixed 400 by 400 size below.
        /// </summary>
        public bool isResizable => false;

        public double DialogWidth => 400;

        public double DialogHeight => 400;

        /// <summary>
        /// Holds the limits being edited. It is replaced as a whole by SetLimits, and every
        /// property getter and setter goes through it.
        /// </summary>
        private FitLimitsVM model;

        /// <summary>
        /// May be null. In that case OK only closes the dialog and nothing is saved or fitted.
        /// </summary>
        private FittingProcedureCalculatorUCVM? fittingProcedureCalculator;

        public FittingLimitsUCVM(
        FittingProcedureCalculatorUCVM? fittingProcedureCalculatorUCVM
        )
        {
            // A fresh limits object means the properties have something to read even if SetLimits
            // is never called.
            model = new FitLimitsVM();
            fittingProcedureCalculator = fittingProcedureCalculatorUCVM;

            OkayCommand = new RelayCommand(OnOkay);
            CancelCommand = new RelayCommand(OnCancel);
        }

        /// <summary>
        /// Swaps the reference without raising change notifications, which is why CurveFitting
        /// calls it before ShowDialog. Edits are then written straight into the passed object, not
        /// a copy.
        /// </summary>
        public void SetLimits(FitLimitsVM limits) => this.model = limits;

        /// <summary>
        /// The order matters here. The limits are stored on the calculator and applied to the fit
        /// model before fitting, so the new fit uses them. Passing false skips the limit check, so
        /// CurveFitting fits directly and does not open this dialog again for a GQ_H layer.
        /// </summary>
        private void OnOkay()
        {
            if (fittingProcedureCalculator is not null)
            {
                fittingProcedureCalculator.SaveLimits(this.model);
                FitLimitsVM.ApplyToFitModel(this.model);
                fittingProcedureCalculator.CurveFitting(false);
            }

            Close();
        }

        private void OnCancel()
        {
            Close();
        }

        public bool EnableModulusMin
        {
            get => model.enableModulusMin;
            // The lambda writes the new value into the model field, and the getter reads it back
            // from there. The same pattern is repeated for every limit below.
            set => SetProperty(model.enableModulusMin, value, model,
           (m, v) => m.enableModulusMin = v);
        }

        public double ModulusMin
        {
            get => model.modulusMin;
            set => SetProperty(model.modulusMin, value, model,
            (m, v) => m.modulusMin = v);
        }

        public bool EnableModulusMax
        {
            get => model.enableModulusMax;
            set => SetProperty(model.enableModulusMax, value, model,
           (m, v) => m.enableModulusMax = v);
        }

        public double ModulusMax
        {
            get => model.modulusMax;
            set => SetProperty(model.modulusMax, value, model,
            (m, v) => m.modulusMax = v);
        }


        public bool EnableStrengthMin
        {
            get => model.enableStrengthMin;
            set => SetProperty(model.enableStrengthMin, value, model,
           (m, v) => m.enableStrengthMin = v);
        }

        public double StrengthMin
        {
            get => model.strengthMin;
            set => SetProperty(model.strengthMin, value, model,
            (m, v) => m.strengthMin = v);
        }

        public bool EnableDampMin
        {
            get => model.enableDampMin;
            set => SetProperty(model.enableDampMin, value, model,
           (m, v) => m.enableDampMin = v);
        }


        public double DampMin
        {
            get => model.dampMin;
            set => SetProperty(model.dampMin, value, model,
            (m, v) => m.dampMin = v);
        }

        public bool EnableDampMax
        {
            get => model.enableDampMax;
            set => SetProperty(model.enableDampMax, value, model,
           (m, v) => m.enableDampMax = v);
        }

        public double DampMax
        {
            get => model.dampMax;
            set => SetProperty(model.dampMax, value, model,
            (m, v) => m.dampMax = v);
        }

        /// <summary>
        /// Works like the other enable flags but is paired with FixTheta3 rather than a min or max
        /// bound.
        /// </summary>
        public bool EnableFixTheta3
        {
            get => model.enableFixTheta3;
            set => SetProperty(model.enableFixTheta3, value, model,
           (m, v) => m.enableFixTheta3 = v);
        }

        public double FixTheta3
        {
            get => model.fixTheta3;
            set => SetProperty(model.fixTheta3, value, model,
            (m, v) => m.fixTheta3 = v);
        }
    }
}
