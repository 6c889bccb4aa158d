/*
 * Presents the project's computation settings as bindable properties for a resizable dialog. Each
 * setting property reads the IProjectSettings model directly and writes back through SetProperty
 * with a callback, so the model stays the only store. Radio-button booleans and dialog-item
 * wrappers map onto the enum settings and raise extra notifications for the properties that depend
 * on them. The class subscribes to its own PropertyChanged so that flexible step control combined
 * with zero-padded interpolation forces the max strain increment to zero. Two commands get a
 * dialog launcher through the messenger and open layer or depth selection dialogs that share the
 * same model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public partial class ComputeOptionsVM : DialogViewModelBase, IResizableDialogViewModel
    {
        /// <summary>
        /// Every setting property reads and writes this instance, and the layer and depth selection
        /// dialogs receive it too, so their edits land in the same settings.
        /// </summary>
        private IProjectSettings model;//Project Settings
        private IProvideUnits units;//Project Units
        /// <summary>
        /// Supplies the active profile's bedrock layer, whose Deconvolution flag gates bedrock
        /// output deconvolution, and is passed on to both selection dialogs.
        /// </summary>
        private IProfilesProvider profilesProvider;
        /// <summary>
        /// Fixed sizing for IResizableDialogViewModel: resizing is on and the dialog opens at 475
        /// by 375.
        /// </summary>
        public Boolean isResizable => true;
        public double DialogWidth => 475;
        public double DialogHeight => 375;

        /// <summary>
        /// The toolkit source generator turns this field into a public ActiveSoilLayerUCVM property
        /// that raises change notification.
        /// </summary>
        [ObservableProperty]
        private SoilLayerUCVM? activeSoilLayerUCVM;

        public override String DefaultTitle
        {
            get { return "Compute Options"; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="profilesProvider"></param>
        /// <param name="projectSettings"></param>
        /// <param name="units"></param>
        public ComputeOptionsVM(IProfilesProvider profilesProvider, IProjectSettings projectSettings, IProvideUnits units)
        {
            model = projectSettings;
            this.units = units;
            this.profilesProvider = profilesProvider;
            // When settings change elsewhere, raising PropertyChanged with an empty name tells
            // bindings that all properties changed, so every bound value re-reads the model.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(
                this, (r, m) =>
                        {
                            OnPropertyChanged(string.Empty);
                        });
            // This subscription runs the consistency rules after each setter's notification,
            // including changes made by nested setters such as isFlexible or isTimeZero.
            PropertyChanged += OnProjectSettings_PropertyChanged;

            //Sets bedrock deconvolution output settings to false when the project is first loaded
            //Only occurs if the layer output setting is for all layers
            if (projectSettings.layerOutputSetting == eLayerOutputSetting.ALL_LAYERS)
            {
                // On load with all-layers output and bedrock deconvolution off, the stored flag is
                // cleared; the setter's callback also ANDs with BedrockOutputDeconvolutionEnabled,
                // which is false in exactly this case.
                if (!profilesProvider.activeProfile.bedrockLayer.Deconvolution)
                {
                    bedrockOutputDeconvolution = false;
                }
            }
        }

        /// <summary>
        /// Reacts to this object's own notifications, so it sees only names raised by its own
        /// setters or by explicit OnPropertyChanged calls.
        /// </summary>
        private void OnProjectSettings_PropertyChanged(Object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //If step control is flexible and time history interpolation is Zero, the max strain increment must be set to 0
            if (e.PropertyName == nameof(stepControl) || e.PropertyName == nameof(timeHistoryInterpolationMethod))
            {
                // Example: with interpolation at ZERO_PADDED, choosing FLEXIBLE raises
                // stepControl; this sets maxStrainIncrement to 0, whose notification re-enters the
                // handler and raises ZeroMaxStrainInc before the full refresh below.
                if(stepControl == eStepControl.FLEXIBLE && timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.ZERO_PADDED)
                {
                    maxStrainIncrement = 0;
                    // Full refresh so the radio pairs, ZeroMaxStrainInc and every other binding
                    // pick up the forced zero.
                    OnPropertyChanged(string.Empty);
                }
            }

            if (e.PropertyName == nameof(maxStrainIncrement))
            {
                OnPropertyChanged(nameof(ZeroMaxStrainInc));
            }
        }

        public Int32 numIterations
        {
            get { return model.numIterations; }
            set
            {
                // SetProperty compares the old and new values, and only when they differ runs the
                // callback on the model and raises notification under the given name.
                SetProperty(model.numIterations, value, model,
                    (m, v) => m.numIterations = v, nameof(numIterations));
            }
        }
        public Double effShearStrainRatio
        {
            get { return model.effShearStrainRatio; }
            set
            {
                SetProperty(model.effShearStrainRatio, value, model,
                    (m, v) => m.effShearStrainRatio = v, nameof(effShearStrainRatio));
            }
        }
        public eComplexShearModulusFormulation complexShearModulusFormulation
        {
            get { return model.complexShearModulusFormulation; }
            set
            {
                SetProperty(model.complexShearModulusFormulation, value, model,
                    (m, v) => m.complexShearModulusFormulation = v, nameof(complexShearModulusFormulation));
            }
        }
        /// <summary>
        /// Builds a fresh list on each read; the items come from the wrapper type's List().
        /// </summary>
        public IList<shearModulusFormulationDialogVM> shearModulusList => shearModulusFormulationDialogVM.List().ToList();
        public shearModulusFormulationDialogVM shearModulusVM
        {
            // The wrapper is looked up from the current enum value each time, so the selection
            // always reflects the model.
            get => shearModulusFormulationDialogVM.shearModulusFormulationDialogVMFromModel(complexShearModulusFormulation);
            set
            {
                // A null value, such as a combo box clearing its selection, is ignored and the
                // model keeps its formulation.
                if (value != null)
                {
                    complexShearModulusFormulation = value.model;
                    OnPropertyChanged(nameof(shearModulusVM));
                    OnPropertyChanged(nameof(FormulaString));
                }
            }
        }
        /// <summary>
        /// Only the shearModulusVM setter raises this name; a direct write to
        /// complexShearModulusFormulation notifies that name alone.
        /// </summary>
        public String? FormulaString => shearModulusVM?.formula;
        public IList<integrationSchemeDialogVM> integrationSchemeList => integrationSchemeDialogVM.List().ToList();
        public integrationSchemeDialogVM integrationSchemeVM
        {
            get => integrationSchemeDialogVM.integrationSchemeDialogVMFromModel(integrationScheme);
            set
            {
                if (value != null)
                {
                    // Writing through integrationScheme keeps the model update and its
                    // notification in one place.
                    integrationScheme = value.model;
                    OnPropertyChanged(nameof(integrationSchemeVM));
                    OnPropertyChanged(nameof(IntegrationFormulaString));
                }
            }
        }
        public String? IntegrationFormulaString => integrationSchemeVM?.formula;
        public IList<timeHistoryInterpolationMethodDialogVM> timeHistoryInterpolationList => timeHistoryInterpolationMethodDialogVM.List().ToList();
        public timeHistoryInterpolationMethodDialogVM timeHistoryInterpolationVM
        {
            // Selecting an item routes through timeHistoryInterpolationMethod, so the max strain
            // increment rule in the handler also applies to choices made from the list.
            get => timeHistoryInterpolationMethodDialogVM.timeHistoryInterpolationMethodDialogVMFromModel(timeHistoryInterpolationMethod);
            set
            {
                if (value != null)
                {
                    timeHistoryInterpolationMethod = value.model;
                    OnPropertyChanged(nameof(timeHistoryInterpolationVM));
                }
            }
        }

        // FEM-specific settings.
        public Boolean isTimeDomainFEMEnabled =>
            model.solverType == SolverType.FiniteElementMethod && model.solutionType == SolutionType.TimeDomain;
        /// <summary>
        /// Label shown for this setting; the value is stored in the model's femCflFactor.
        /// </summary>
        [DisplayProperty("Timestep reduction factor")]
        public Double femCflFactor
        {
            get => model.femCflFactor;
            set => SetProperty(model.femCflFactor, value, model,
                (m, v) => m.femCflFactor = v, nameof(femCflFactor));
        }

        public eStepControl stepControl
        {
            get { return model.stepControl; }
            set
            {
                SetProperty(model.stepControl, value, model,
                    (m, v) => m.stepControl = v, nameof(stepControl));
            }
        }

        /// <summary>
        /// Enabled for a frequency-domain solution, or for equivalent-linear settings when the
        /// analysis mode is nonlinear.
        /// </summary>
        public Boolean isFrequencyDomainEnabled => model.solutionType == SolutionType.FrequencyDomain ||
            (model.equivalentLinear && model.analysisMode == AnalysisMode.Nonlinear);
        public Boolean isTimeDomainEnabled => model.solutionType == SolutionType.TimeDomain;
        /// <summary>
        /// Returns whether the out is variable (true) or fixed (false)
        /// Setting to true sets the step control to Flexible
        ///     Setting to false does nothing
        /// </summary>
        public Boolean isFlexible
        {
            get { return stepControl == eStepControl.FLEXIBLE; }
            set
            {
                // Only a true value acts: when a radio button is unchecked, the sibling's setter
                // has already done the work, so false is ignored.
                if (value)
                {
                    stepControl = eStepControl.FLEXIBLE;
                    // These are raised after stepControl is written, so bindings read the new step
                    // control; the handler may already have zeroed the max strain increment by
                    // then.
                    OnPropertyChanged(nameof(isFlexible));
                    OnPropertyChanged(nameof(isFixed));
                    OnPropertyChanged(nameof(isFlexibleEnabled));
                }
            }
        }
        /// <summary>
        /// True only when step control is flexible and the solution type is time domain.
        /// </summary>
        public Boolean isFlexibleEnabled => isFlexible && isTimeDomainEnabled;
        /// <summary>
        /// Returns whether the out is fixed (true) or variable (false)
        /// Setting to true sets the step control to Fixed
        ///     Setting to false does nothing
        /// </summary>
        public Boolean isFixed
        {
            get { return stepControl == eStepControl.FIXED; }
            set
            {
                // isFlexibleEnabled is raised with the radio pair, as in isFlexible.
                if (value)
                {
                    // This write raises stepControl, but the zeroing rule in the handler needs
                    // FLEXIBLE, so choosing fixed leaves maxStrainIncrement as it is.
                    stepControl = eStepControl.FIXED;
                    OnPropertyChanged(nameof(isFlexible));
                    OnPropertyChanged(nameof(isFixed));
                    OnPropertyChanged(nameof(isFlexibleEnabled));
                }
            }
        }
        public eIntegrationScheme integrationScheme
        {
            get { return model.integrationScheme; }
            set
            {
                SetProperty(model.integrationScheme, value, model,
                    (m, v) => m.integrationScheme = v, nameof(integrationScheme));
            }
        }
        /// <summary>
        /// Returns whether the integration scheme is implicit (true) or explicit (false)
        /// Setting to true sets the integration scheme to Implicit
        ///     Setting to false does nothing
        /// </summary>
        public Boolean isImplicit
        {
            // IMPLICIT_NEWMARK and EXPLICIT_HEUN back the isImplicit and isExplicit radio pair;
            // any other scheme value would leave both false.
            get { return integrationScheme == eIntegrationScheme.IMPLICIT_NEWMARK; }
            set
            {
                if (value)
                {
                    // Both halves of the pair are raised so the unchecked button updates too.
                    integrationScheme = eIntegrationScheme.IMPLICIT_NEWMARK;
                    OnPropertyChanged(nameof(isImplicit));
                    OnPropertyChanged(nameof(isExplicit));
                }
            }
        }
        /// <summary>
        /// Returns whether the integration scheme is explicit (true) or implicit (false)
        /// Setting to true sets the integration scheme to Explicit
        ///     Setting to false does nothing
        /// </summary>
        public Boolean isExplicit
        {
            get { return integrationScheme == eIntegrationScheme.EXPLICIT_HEUN; }
            set
            {
                if (value)
                {
                    integrationScheme = eIntegrationScheme.EXPLICIT_HEUN;
                    OnPropertyChanged(nameof(isImplicit));
                    OnPropertyChanged(nameof(isExplicit));
                }
            }
        }
        public eTimeHistoryInterpolationMethod timeHistoryInterpolationMethod
        {
            get { return model.timeHistoryInterpolationMethod; }
            set
            {
                SetProperty(model.timeHistoryInterpolationMethod, value, model,
                    (m, v) => m.timeHistoryInterpolationMethod = v, nameof(timeHistoryInterpolationMethod));
            }
        }
        /// <summary>
        /// Returns whether the time history interpolation is set to linear (true) or zero (false)
        /// </summary>
        public Boolean isTimeLinear
        {
            // Switching back to LINEAR does not restore a max strain increment that was zeroed
            // earlier.
            get { return timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.LINEAR; }
            set
            {
                if (value)
                {
                    timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.LINEAR;
                    OnPropertyChanged(nameof(isTimeLinear));
                    OnPropertyChanged(nameof(isTimeZero));
                }
            }
        }
        /// <summary>
        /// Returns whether the time history interpolation is set to Zero (true) or linear (false)
        /// </summary> 
        public Boolean isTimeZero
        {
            get { return timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.ZERO_PADDED; }
            set
            {
                if (value)
                {
                    // With FLEXIBLE step control, this write makes the handler set
                    // maxStrainIncrement to 0.
                    timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.ZERO_PADDED;
                    OnPropertyChanged(nameof(isTimeLinear));
                    OnPropertyChanged(nameof(isTimeZero));
                }
            }
        }

        public eLayerOutputSetting layerOutputSetting
        {
            get { return model.layerOutputSetting; }
            set
            {
                // The model is written first so that BedrockOutputDeconvolutionEnabled below reads
                // the new output setting.
                SetProperty(model.layerOutputSetting, value, model, 
                    (m, v) => m.layerOutputSetting = v, nameof(layerOutputSetting));
                // Example: switching to ALL_LAYERS while the bedrock layer has Deconvolution off
                // makes the condition false, so the stored bedrock deconvolution flag is cleared.
                if (!BedrockOutputDeconvolutionEnabled)
                {
                    bedrockOutputDeconvolution = false;
                }
                //Did not use the call within setProperty so the change to deconv was not separated from the change to layerOutputSetting
                OnPropertyChanged(nameof(isSpecificDepth));
                // Dependent flags are raised here, after both model writes, so bindings see a
                // consistent output setting and deconvolution flag.
                OnPropertyChanged(nameof(isSpecificLayers));
                OnPropertyChanged(nameof(BedrockOutputDeconvolutionEnabled));
            }
        }
        /// <summary>
        /// A new list is built on each read, the same as the other option lists.
        /// </summary>
        public IList<LayerOutputSettingDialogVM> layerOutputList => LayerOutputSettingDialogVM.List().ToList();
        public LayerOutputSettingDialogVM layerOutputVM
        {
            // Maps the stored enum to its wrapper on each read; the null check in the setter
            // ignores a cleared selection.
            get => LayerOutputSettingDialogVM.LayerOutputSettingDialogVMFromModel(layerOutputSetting);
            set
            {
                if (value != null)
                {
                    layerOutputSetting = value.model;
                    OnPropertyChanged(nameof(layerOutputVM));
                }
            }
        }
        /// <summary>
        /// Together with isSpecificDepth, these decide which of the two define commands apply; both
        /// are re-raised by the layerOutputSetting setter.
        /// </summary>
        public Boolean isSpecificLayers => layerOutputSetting == eLayerOutputSetting.SPECIFIC_LAYERS;
        public Boolean isSpecificDepth => layerOutputSetting == eLayerOutputSetting.SPECIFIC_DEPTH;
        [RelayCommand]
        private void defineLayersSettings()
        {
            // The launcher is requested through the messenger; the toolkit's Response throws if no
            // recipient replied to the request.
            var getDialog = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage());
            var dialog = getDialog.Response;
            // The selection dialog receives the same settings instance, so the layers it selects
            // are written straight into the project settings.
            var vm = new SelectLayersUCVM(profilesProvider, model);
            dialog.ShowDialog(vm, true, false);
        }
        [RelayCommand]
        private void defineDepthsSettings()
        {
            var getDialog = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage());
            var dialog = getDialog.Response;
            // Depth entry also needs the project units, unlike layer selection.
            var vm = new DefineDepthsUCVM(profilesProvider, units, model);
            dialog.ShowDialog(vm, true, false);
        }
        public Double maxStrainIncrement
        {
            get { return model.maxStrainIncrement; }
            set
            {
                SetProperty(model.maxStrainIncrement, value, model,
                    (m, v) => m.maxStrainIncrement = v, nameof(maxStrainIncrement));
            }
        }
        /// <summary>
        /// Exact comparison with zero; it is re-raised from the handler whenever maxStrainIncrement
        /// changes, including the forced zero.
        /// </summary>
        public Boolean ZeroMaxStrainInc => maxStrainIncrement == 0;

        public Int32 numSubIncrements
        {
            get { return model.numSubIncrements; }
            set
            {
                SetProperty(model.numSubIncrements, value, model,
                    (m, v) => m.numSubIncrements = v, nameof(numSubIncrements));
            }
        }

        /// <summary>
        /// Conditions for enabling bedrock output deconvolution.
        /// May update with future functionality, basically,
        /// if deconvolution is enabled in the bedrock layer,
        /// and specific layers or depth is selected as the 
        /// output setting, bedrock output deconvolution
        /// is enabled
        /// </summary>
        public Boolean BedrockOutputDeconvolutionEnabled => model.layerOutputSetting != eLayerOutputSetting.ALL_LAYERS 
            || profilesProvider.activeProfile.bedrockLayer.Deconvolution;
        /// <summary>
        /// Bedrock output deconvolution date from the model.
        /// If LayerOutputSetting is set to AllLayers and deconvolution is disabled
        /// the bedrock output shall not be included
        /// </summary>
        public Boolean bedrockOutputDeconvolution
        {
            // Reads the stored flag, which the setter keeps false whenever deconvolution is not
            // enabled.
            get { return model.bedrockOutputDeconvolution; }
            set
            {
                // SetProperty compares against the requested value, but the callback stores it
                // ANDed with BedrockOutputDeconvolutionEnabled; e.g. requesting true while that is
                // false still raises notification, and the getter then reads false back.
                SetProperty(model.bedrockOutputDeconvolution, value, model,
                    (m, v) => m.bedrockOutputDeconvolution = BedrockOutputDeconvolutionEnabled & v, nameof(bedrockOutputDeconvolution));
            }
        }
        public Boolean displacementAnimation
        {
            get { return model.displacementAnimation; }
            set
            {
                // Stored in the model like the other settings; the warning text below goes with
                // this option.
                SetProperty(model.displacementAnimation, value, model,
                    (m, v) => m.displacementAnimation = v, nameof(displacementAnimation));
            }
        }
        /// <summary>
        /// Fixed text about analysis speed, shown with the displacement animation option.
        /// </summary>
        public String? animationWarning => "Warning: Generating the displacement animation will slow down the speed of analysis";
    }
}
