/*
 * Dialog view model that estimates kappa for one motion and plots the result. It has two modes.
 * With bounding frequencies, the user enters start and end frequencies and kappa and y-intercept
 * are computed. Otherwise the user enters kappa and y-intercept and the frequencies are computed.
 * Each text box parses into a nullable double and re-evaluates UpdateCommand. OnUpdate hands the
 * values to an EstimateKappaVM, rejects any result equal to ErrorValue, writes the computed values
 * back into the text boxes and refreshes the shared chart.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using DeepSoilProject.ViewModels;
using System;
using EngineeringUnits;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject
{
    public partial class EstimateKappaUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        private const string errorTitle = "No point found";
        private const string errorMessage = "There are no points within the specificed range";
        private const string errorMessageBounding = "Invalid bounding frquencies";

        /// <summary>
        /// Error value showed in the Kappa and Y-Intercept
        /// </summary>
        public const double ErrorValue = double.MaxValue;
        public const double minFreq = 0.0;
        public const double maxFreq = 100.0;

        [ObservableProperty]
        private bool isConstantSelected;

        private MotionVM motion;
        private IProvideUnits unitProvider;
        private EstimateKappaVM kappa;
        private bool _isShowSmoothed = false;
        public EstimateKappaUCVM(MotionVM motion, IProvideUnits unitProvider)
        {
            this.motion = motion;
            this.unitProvider = unitProvider;

            _isShowSmoothed = false;
            kappa = new EstimateKappaVM(motion);
            KappaChart = new EstimateKappaChartVM(motion, unitProvider, kappa);

            UpdateCommand = new RelayCommand(OnUpdate, UpdateCanUpdate);
        }

        private void OnUpdate()
        {
            // An empty or unparsable field reaches the calculation as ErrorValue (double.MaxValue)
            // instead of null.
            double kappaInput = KappaInput ?? ErrorValue;
            double yInterceptInput = YInterceptInput ?? ErrorValue;
            double startFreqInput = StartFreqInput ?? ErrorValue;
            double endFreqInput = EndFreqInput ?? ErrorValue;

            // Check if entered parameters are within the frequency range of the motion
            if (!String.IsNullOrEmpty(KappaInputStr) && !String.IsNullOrEmpty(YInterceptInputStr) && String.IsNullOrEmpty(StartFreqInputStr) && String.IsNullOrEmpty(EndFreqInputStr))
            {
                // When only kappa and y-intercept are filled in, the whole 0 to 100 range is used.
                // For example, kappa 0.04 with blank frequencies is evaluated over 0 to 100.
                startFreqInput = minFreq;
                endFreqInput = maxFreq;
            }

            // In bounding mode an end frequency at or above maxFreq is refused before any
            // calculation. For example, an end of 100 shows the bounding-frequency error and
            // leaves everything unchanged.
            if (!String.IsNullOrEmpty(StartFreqInputStr) && !String.IsNullOrEmpty(EndFreqInputStr) && IsBoundingFrequenciesSelected && endFreqInput >= maxFreq)
            {
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox(errorTitle, errorMessageBounding);
                return;
            }

            // The mode flag tells the estimator which pair of inputs is given and which pair it
            // must compute.
            kappa.UpdateKappaData(kappaInput, yInterceptInput, startFreqInput, endFreqInput, IsBoundingFrequenciesSelected);

            if (IsBoundingFrequenciesSelected)
            {
                // A result still equal to ErrorValue is treated as "no points in range". The
                // method returns before touching the inputs, the chart or the amplitudes.
                if (kappa.Kappa == ErrorValue || kappa.YIntercept == ErrorValue || kappa.StartAmplitude == ErrorValue || kappa.EndAmplitude == ErrorValue)
                {
                    WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox(errorTitle, errorMessage);
                    return;
                }

                // Setting the string properties afterwards reparses them through their change
                // handlers, so KappaInput and YInterceptInput end up holding the round-tripped
                // ToString values.
                KappaInput = kappa.Kappa;
                YInterceptInput = kappa.YIntercept;

                KappaInputStr = kappa.Kappa.ToString();
                YInterceptInputStr = kappa.YIntercept.ToString();

                KappaChart.UpdateData(kappa, IsShowSmoothed);
            }
            else if (!IsBoundingFrequenciesSelected)
            {
                if (kappa.Kappa == ErrorValue || kappa.YIntercept == ErrorValue || kappa.StartAmplitude == ErrorValue || kappa.EndAmplitude == ErrorValue)
                {
                    WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox(errorTitle, errorMessage);
                    return;
                }

                // In this mode the computed frequency range is written back into the frequency
                // fields, the mirror of the branch above.
                StartFreqInput = kappa.StartFrequency;
                EndFreqInput = kappa.EndFrequency;

                StartFreqInputStr = kappa.StartFrequency.ToString();
                EndFreqInputStr = kappa.EndFrequency.ToString();

                KappaChart.UpdateData(kappa, IsShowSmoothed);
            }

            // The amplitudes are updated only after a successful calculation in either mode.
            StartAmp = kappa.StartAmplitude;
            EndAmp = kappa.EndAmplitude;
        }
        /// <summary>
        /// Enablement depends on the active mode: only the pair of fields that mode needs must
        /// parse. The string checks also keep the command disabled at start, when the numeric
        /// fields hold their non-null initial values.
        /// </summary>
        private bool UpdateCanUpdate()
        {
            if (IsBoundingFrequenciesSelected)
            {
                CanUpdate = StartFreqInput != null
                    && EndFreqInput != null
                    && StartFreqInputStr != null
                    && EndFreqInputStr != null;
            }
            else
            {
                CanUpdate = KappaInput != null
                    && YInterceptInput != null
                    && KappaInputStr != null
                    && YInterceptInputStr != null;
            }

            return CanUpdate;
        }
        private void OnCancel()
        {
            Close();
        }

        public override string DefaultTitle => "Estimate Kappa";

        public EstimateKappaChartVM KappaChart { set; get; }

        public IRelayCommand UpdateCommand { private set; get; }

        public bool isResizable => true;

        public double DialogWidth => 1000;
        public double DialogHeight => 800;

        /// <summary>
        /// Toggling smoothing redraws the chart from the current estimator state without
        /// recomputing kappa.
        /// </summary>
        public bool IsShowSmoothed
        {
            get => _isShowSmoothed;
            set
            {
                if (_isShowSmoothed != value)
                {
                    _isShowSmoothed = value;
                    OnPropertyChanged(nameof(IsShowSmoothed));
                    KappaChart.UpdateData(kappa, value);
                }
            }
        }

        public string KappaLabel { get => "Kappa:"; }
        public string YInterceptLabel { get => "Y-intercept:"; }
        /// <summary>
        /// Amplitude and frequency labels get their unit text from the unit provider, so they
        /// follow the active unit system.
        /// </summary>
        public string StartAmpLabel { get => unitProvider.addUnitString("Start amplitude", unitProvider.AmplitudeString, true); }
        public string EndAmpLabel { get => unitProvider.addUnitString("End amplitude", unitProvider.AmplitudeString, true); }
        public string StartFreqLabel { get => unitProvider.addUnitString("Start frequency", unitProvider.frequency, true); }
        public string EndFreqLabel { get => unitProvider.addUnitString("End frequency", unitProvider.frequency, true); }

        [ObservableProperty]
        private double? startAmp;

        [ObservableProperty]
        private double? endAmp;

        [ObservableProperty]
        private bool isBoundingFrequenciesSelected = true;

        [ObservableProperty]
        private string? startFreqInputStr;

        /// <summary>
        /// Text that fails to parse sets the numeric value to null, which disables UpdateCommand
        /// until valid text is entered. The three handlers below follow the same pattern.
        /// </summary>
        partial void OnStartFreqInputStrChanged(string? value)
        {
            StartFreqInput = double.TryParse(value, out var num)
                ? num
                : (double?)null;
            UpdateCommand.NotifyCanExecuteChanged();
        }

        [ObservableProperty]
        private string? endFreqInputStr;

        partial void OnEndFreqInputStrChanged(string? value)
        {
            EndFreqInput = double.TryParse(value, out var num)
                ? num
                : (double?)null;
            UpdateCommand.NotifyCanExecuteChanged();
        }

        [ObservableProperty]
        private string? kappaInputStr;

        partial void OnKappaInputStrChanged(string? value)
        {
            KappaInput = double.TryParse(value, out var num)
                ? num
                : (double?)null;
            UpdateCommand.NotifyCanExecuteChanged();
        }

        [ObservableProperty]
        private string? yInterceptInputStr;

        partial void OnYInterceptInputStrChanged(string? value)
        {
            YInterceptInput = double.TryParse(value, out var num)
                ? num
                : (double?)null;
            UpdateCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// The numeric inputs start at -ErrorValue instead of null.
        /// </summary>
        [ObservableProperty]
        private double? startFreqInput = -ErrorValue;

        [ObservableProperty]
        private double? endFreqInput = -ErrorValue;

        [ObservableProperty]
        private double? kappaInput = -ErrorValue;

        [ObservableProperty]
        private double? yInterceptInput = -ErrorValue;

        [ObservableProperty]
        private bool canUpdate;
        /// <summary>
        /// Turning bounding mode on clears constant mode, and the handler below does the reverse.
        /// Turning either flag off does not switch the other on.
        /// </summary>
        partial void OnIsBoundingFrequenciesSelectedChanged(bool value)
        {
            if (value)
            {
                IsConstantSelected = false;
            }
            UpdateCommand.NotifyCanExecuteChanged();
        }

        partial void OnIsConstantSelectedChanged(bool value)
        {
            if (value)
            {
                IsBoundingFrequenciesSelected = false;
            }
            UpdateCommand.NotifyCanExecuteChanged();
        }
    }
}
