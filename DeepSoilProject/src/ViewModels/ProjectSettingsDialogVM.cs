/*
 * Presents a project's analysis settings in a dialog and keeps the combinations of choices
 * consistent. Nearly every property reads from and writes to the shared IProjectSettings model
 * through SetProperty. Setters cascade: changing the solver type can force the solution type, soil
 * model, analysis mode, total-stress flag and permeability. Changing the analysis mode picks the
 * solution domain and a compatible soil model, and soilModelDialog writes through to
 * defaultSoilModel. Derived flags drive control enabling and radio buttons, so each setter
 * re-raises the dependent names by hand, and tab-affecting changes broadcast
 * WorkFlowTabVisibilityUpdated. A ProjectSettingsChangedMessage refreshes every binding, and any
 * other property change refreshes AnalysisTagString.
 */
using System.Collections.Generic;
using System.Linq;
using LORRAVIA.CommonCode;
using CommonCode;
using EngineeringUnits;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DeepSoilFile;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;

namespace DeepSoilProject.ViewModels
{
    public partial class ProjectSettingsDialogVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
    {
        #region Member Variables

        /// <summary>
        /// Units provider passed in by the caller; selectedUnits and UnitGroupLabel read its
        /// isMetric flag, and selectedUnits writes it, so the choice lands on that shared object
        /// rather than on this view model.
        /// </summary>
        private IProvideUnits units;
        /// <summary>
        /// Fallback soil model used only by the analysisMode setter when the current soil model
        /// does not suit the newly chosen mode.
        /// </summary>
        private soilModelDialogVM DEFAULT_SOIL_MODEL = soilModelDialogVM.GQ_H;

        #endregion

        #region Units Section

        /// <summary>
        /// The two unit collections offered for selection; selectedUnits returns these same static
        /// instances, so its setter can compare the chosen item against metricUnits directly.
        /// </summary>
        public IList<UnitsCollection> unitOptions { get; } = new List<UnitsCollection>
        {
            DeepSoilUnitsVM.metricUnits,
            DeepSoilUnitsVM.imperialUnits
        };

        #endregion

        /// <summary>
        /// The model must be assigned before anything else because almost every getter reads it.
        /// The messenger registration raises a change with an empty name, which tells bindings that
        /// all properties changed; that event also passes through the handler below, which
        /// re-raises AnalysisTagString. The closing equivalent-linear correction goes through the
        /// equivalentLinear setter, so it writes to the model and raises notifications.
        /// </summary>
        public ProjectSettingsDialogVM(IProjectSettings projectSettings, IProvideUnits units)
        {
            this.showHelpButton = true;
            this.units = units;
            this.model = projectSettings;

            // Register messenger to listen for ProjectSettingsChangedMessage
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
            {
                // Notify that all properties may have changed when project settings are updated
                // This includes AnalysisTagString which is a computed property
                OnPropertyChanged(string.Empty);
            });

            // Subscribe to property changes for the AnalysisTagString property
            this.PropertyChanged += ProjectSettingsDialogVM_PropertyChanged;

            // Conditional Logic For Analysis Mode
            if( isFEM && !nonlinearTotalStress && equivalentLinear )
            {
                // Equivalent linear is turned off if it is FEM and not nonlinear total stress. Occasionally the backend will not turn off the equivalent linear flag, so turn it off here.
                equivalentLinear = false;
            }
        }

        /// <summary>
        /// Re-raises AnalysisTagString after any other property change, because that text is
        /// computed from the whole model. The name check stops the re-raised event from triggering
        /// itself again.
        /// </summary>
        private void ProjectSettingsDialogVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(AnalysisTagString)) // Avoid recursive notifications
            {
                OnPropertyChanged(nameof(AnalysisTagString));
            }
        }

        /// <summary>
        /// The settings object every wrapped property reads and writes; it is the same instance
        /// handed to the analysis tag dialog.
        /// </summary>
        public IProjectSettings model { get; }

        public override string DefaultTitle
        {
            get
            {
                return DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME;
            }
        }

        public bool isResizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fixed initial size of 400 by 300; isResizable returning true lets the user change it
        /// afterwards.
        /// </summary>
        public double DialogWidth
        {
            get
            {
                return 400;
            }
        }

        public double DialogHeight
        {
            get
            {
                return 300;
            }
        }

        /// <summary>
        /// The model is written first, so isFEM already reflects the new solver in the branch
        /// below. The cascade runs on every assignment, even when SetProperty found the value
        /// unchanged, because its return value is not checked.
        /// </summary>
        public SolverType solverType
        {
            get
            {
                return model.solverType;
            }
            set
            {
                SetProperty(model.solverType, value, model, (m, v) => m.solverType = v);
                if (isFEM)
                {
                    // FEM requires a time-domain solution and the I_SOIL model. Equivalent linear
                    // is swapped for nonlinear because analysisModeList offers no
                    // equivalent-linear entry under FEM.
                    solutionType = SolutionType.TimeDomain;
                    soilModelDialog = soilModelDialogVM.I_SOIL;
                    if (analysisMode == AnalysisMode.EquivalentLinear)
                    {
                        analysisMode = AnalysisMode.Nonlinear;
                    }
                    
                    // Goes through the setter, which re-raises equivalentLinearEnabled. A true
                    // value keeps equivalent linear available under FEM.
                    nonlinearTotalStress = true;
                    // Cleared because bottomPermeableEnabled is false under FEM, which would
                    // otherwise leave a stored value the user could not change.
                    bottomProfilePermeable = false;
                }
                else
                {
                    // Runs whatever the analysis mode is. For example, switching to lumped mass
                    // while the mode is Linear stores GQ_H as defaultSoilModel through the
                    // soilModelDialog setter.
                    soilModelDialog = soilModelDialogVM.GQ_H;
                    inputMotionConfiguration = InputMotionConfiguration.UniDirectional;
                }
                
                // These names have no backing storage of their own or were changed indirectly
                // above, so bindings only refresh because they are raised here.
                OnPropertyChanged(nameof(this.solverType));
                OnPropertyChanged(nameof(this.isFEM));
                OnPropertyChanged(nameof(this.generateExcessPWPOrIsFEM));
                OnPropertyChanged(nameof(this.isLumpedMass));
                OnPropertyChanged(nameof(this.soilModels));
                OnPropertyChanged(nameof(this.isSoilModelEnabled));
                OnPropertyChanged(nameof(this.analysisModeList));
                OnPropertyChanged(nameof(this.bottomPermeableEnabled));
                OnPropertyChanged(nameof(this.inputMotionConfiguration));
                OnPropertyChanged(nameof(this.isUniDirectional));
                OnPropertyChanged(nameof(this.isBiDirectional));
                OnPropertyChanged(nameof(this.isTriDirectional));
                OnPropertyChanged(nameof(this.equivalentLinearEnabled));

                WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
            }
        }

        /// <summary>
        /// Derived from solverType on each read; changes are announced by the solverType setter.
        /// </summary>
        public bool isFEM
        {
            get { return this.solverType == SolverType.FiniteElementMethod; }
        }

        /// <summary>
        /// True under FEM even when generateExcessPWP is off, so FEM always behaves as if excess
        /// pore pressure is generated.
        /// </summary>
        public bool generateExcessPWPOrIsFEM
        {
            get
            {
                return this.generateExcessPWP || this.isFEM;
            }
        }

        public bool isLumpedMass
        {
            get { return this.solverType == SolverType.LumpedMassModel; }
        }

        /// <summary>
        /// The soil model can be chosen only for the lumped mass solver outside Linear mode; FEM is
        /// fixed to I_SOIL by soilModelDialog.
        /// </summary>
        public bool isSoilModelEnabled
        {
            get
            {
                return isLumpedMass && isNotLinear;
            }
        }

        /// <summary>
        /// Does not raise the three direction flags itself; the isUniDirectional, isBiDirectional
        /// and isTriDirectional setters and the solverType setter do that.
        /// </summary>
        public InputMotionConfiguration inputMotionConfiguration
        {
            get
            {
                return this.model.inputMotionConfiguration;
            }
            set
            {
                SetProperty(this.model.inputMotionConfiguration, value, this.model, (m, v) => m.inputMotionConfiguration = v);
                WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
            }
        }


        /// <summary>
        /// Trace of the setter: EquivalentLinear selects frequency domain and replaces a Linear
        /// soil model with GQ_H. Nonlinear selects time domain and forces I_SOIL under FEM;
        /// otherwise it replaces Points or Linear with GQ_H. Linear sets the Linear soil model and
        /// leaves the solution type unchanged.
        /// </summary>
        public AnalysisMode analysisMode
        {
            get
            {
                return this.model.analysisMode;
            }
            set
            {
                SetProperty(this.model.analysisMode, value, this.model, (m, v) => m.analysisMode = v);
                // Reads back through the getter, which already returns the new value because
                // SetProperty wrote it into the model.
                if (analysisMode == AnalysisMode.EquivalentLinear)
                {
                    solutionType = SolutionType.FrequencyDomain;
                    if (soilModelDialog == soilModelDialogVM.Linear)
                    {
                        soilModelDialog = DEFAULT_SOIL_MODEL;
                    }
                }
                else if (analysisMode == AnalysisMode.Nonlinear)
                {
                    solutionType = SolutionType.TimeDomain;
                    if (isFEM)
                    {
                        soilModelDialog = soilModelDialogVM.I_SOIL;
                    }
                    else if (soilModelDialog == soilModelDialogVM.Points || soilModelDialog == soilModelDialogVM.Linear)
                    {
                        soilModelDialog = DEFAULT_SOIL_MODEL;
                    }
                }
                else if (analysisMode == AnalysisMode.Linear)
                {
                    soilModelDialog = soilModelDialogVM.Linear;
                }

                OnPropertyChanged(nameof(this.isNotLinear));
                OnPropertyChanged(nameof(this.isSoilModelEnabled));
                OnPropertyChanged(nameof(this.isNonlinear));
                OnPropertyChanged(nameof(this.isNotLinearAndNotDiscretePoints));
                OnPropertyChanged(nameof(this.soilModels));
                OnPropertyChanged(nameof(this.isFrequencyDomainEnabled));
                OnPropertyChanged(nameof(this.isTimeDomainEnabled));
                OnPropertyChanged(nameof(this.topPermeableEnabled));
                OnPropertyChanged(nameof(this.bottomPermeableEnabled));
                OnPropertyChanged(nameof(this.isTimeDomain));
                OnPropertyChanged(nameof(this.isFrequencyDomain));
                WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
            }
        }

        public IList<AnalysisMode> analysisModeList
        {
            get
            {
                // Under FEM the list omits equivalent linear, which matches the mode switch in the
                // solverType setter.
                if (this.isFEM == true)
                {
                    return AnalysisMode.ListNoEL().ToList();
                }

                return EnumViewModel<eAnalysisMode, AnalysisMode>.AllOptions.ToList();
            }
        }

        public IList<SolverType> solverTypeList
        {
            get
            {
                return EnumViewModel<eSolverType, SolverType>.AllOptions.ToList();
            }
        }

        public bool isNotLinear
        {
            get
            {
                return this.analysisMode != AnalysisMode.Linear;
            }
        }

        public bool isNonlinear
        {
            get
            {
                return this.analysisMode == AnalysisMode.Nonlinear;
            }
        }

        public bool isNotLinearAndNotDiscretePoints
        {
            get
            {
                // Depends on both the analysis mode and the stored default soil model, so both the
                // analysisMode setter and the defaultSoilModel setter raise it.
                return this.analysisMode != AnalysisMode.Linear && this.defaultSoilModel != eSoilModel.Points;
            }
        }

        public bool generateExcessPWP
        {
            get
            {
                return this.model.generateExcessPWP;
            }
            set
            {
                // Pore pressure generation is one of the three conditions for the permeability
                // checkboxes, so their enabled states are re-raised after the write.
                SetProperty(this.model.generateExcessPWP, value, this.model, (m, v) => m.generateExcessPWP = v);
                OnPropertyChanged(nameof(this.topPermeableEnabled));
                OnPropertyChanged(nameof(this.bottomPermeableEnabled));
                OnPropertyChanged(nameof(this.generateExcessPWPOrIsFEM));
            }
        }

        public bool enableDissipation
        {
            get
            {
                return this.model.enableDissipation;
            }
            set
            {
                SetProperty(this.model.enableDissipation, value, this.model, (m, v) => m.enableDissipation = v);
                OnPropertyChanged(nameof(this.topPermeableEnabled));
                OnPropertyChanged(nameof(this.bottomPermeableEnabled));
            }
        }

        public bool automaticProfileGeneration
        {
            get
            {
                return this.model.automaticProfileGeneration;
            }
            set
            {
                SetProperty(this.model.automaticProfileGeneration, value, this.model, (m, v) => m.automaticProfileGeneration = v);
                OnPropertyChanged(nameof(this.automaticProfileGeneration));
                WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
            }
        }

        /// <summary>
        /// Requires dissipation, excess pore pressure generation and Nonlinear mode together. For
        /// example, with both flags on but Linear mode selected, the result is false.
        /// </summary>
        public bool topPermeableEnabled
        {
            get
            {
                return this.enableDissipation && this.generateExcessPWP && this.isNonlinear;
            }
        }

        /// <summary>
        /// Adds !isFEM to the top-boundary rule; the solverType setter clears
        /// bottomProfilePermeable when FEM is chosen.
        /// </summary>
        public bool bottomPermeableEnabled
        {
            get
            {
                return this.enableDissipation && this.generateExcessPWP && this.isNonlinear && !this.isFEM;
            }
        }

        public bool topProfilePermeable
        {
            get
            {
                return this.model.topProfilePermeable;
            }
            set
            {
                SetProperty(this.model.topProfilePermeable, value, this.model, (m, v) => m.topProfilePermeable = v);
            }
        }

        public bool bottomProfilePermeable
        {
            get
            {
                return this.model.bottomProfilePermeable;
            }
            set
            {
                SetProperty(this.model.bottomProfilePermeable, value, this.model, (m, v) => m.bottomProfilePermeable = v);
            }
        }
        public bool applyWaterTable
        {
            get
            {
                return this.model.applyWaterTable;
            }
            set
            {
                SetProperty(this.model.applyWaterTable, value, this.model, (m, v) => m.applyWaterTable = v);
            }
        }

        public bool multipleProfiles
        {
            get
            {
                return this.model.multipleProfiles;
            }
            set
            {
                SetProperty(this.model.multipleProfiles, value, this.model, (m, v) => m.multipleProfiles = v);
            }
        }

        /// <summary>
        /// Equivalent linear is blocked only for FEM without nonlinear total stress; every non-FEM
        /// solver allows it.
        /// </summary>
        public bool equivalentLinearEnabled
        {
            get
            { 
                return !isFEM || nonlinearTotalStress;
            }
        }

        public bool equivalentLinear
        {
            get
            {
                return this.model.equivalentLinear;
            }
            set
            {
                // The callback stores false whenever equivalentLinearEnabled is false. For
                // example, under FEM without total stress, with the model at false and value true,
                // SetProperty sees a change but the callback still writes false.
                SetProperty(this.model.equivalentLinear, value, this.model, (m, v) => m.equivalentLinear = equivalentLinearEnabled ? v : false);
            }
        }

        // Use Nonlinear Total stress Method.
        public bool nonlinearTotalStress
        {
            get
            {
                return this.model.nonlinearTotalStress;
            }
            set
            {
                // The model is written first, so the equivalentLinear setter below sees
                // equivalentLinearEnabled already false and stores false.
                SetProperty(this.model.nonlinearTotalStress, value, this.model, (m, v) => m.nonlinearTotalStress = v);
                if( value == false && isFEM)
                {
                    equivalentLinear = false; // Equivalent linear is turned off once Nonlinear total stress is turned off.
                }
                OnPropertyChanged(nameof(this.equivalentLinearEnabled));
            }
        }

        public SolutionType solutionType 
        { 
            get
            {
                return this.model.solutionType;
            }
            set
            {
                // Every solution-type change broadcasts the tab message; the isTimeDomain and
                // isFrequencyDomain setters and the mode cascades all pass through here.
                SetProperty(this.model.solutionType, value, this.model, (m, v) => m.solutionType = v);
                WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
            } 
        }

        /// <summary>
        /// Follows the radio-button pattern: a false assignment is ignored, so only the button
        /// being checked changes the configuration. All three flags are then re-raised so the
        /// others uncheck.
        /// </summary>
        public bool isUniDirectional
        {
            get
            {
                return this.inputMotionConfiguration == InputMotionConfiguration.UniDirectional;
            }
            set
            {
                if(value == true)
                {
                    this.inputMotionConfiguration = InputMotionConfiguration.UniDirectional;
                    OnPropertyChanged(nameof(this.isUniDirectional));
                    OnPropertyChanged(nameof(this.isBiDirectional));
                    OnPropertyChanged(nameof(this.isTriDirectional));
                }
            }
        }

        public bool isBiDirectional
        {
            get
            {
                return this.inputMotionConfiguration == InputMotionConfiguration.BiDirectional;
            }
            set
            {
                if (value == true)
                {
                    this.inputMotionConfiguration = InputMotionConfiguration.BiDirectional;
                    OnPropertyChanged(nameof(this.isBiDirectional));
                    OnPropertyChanged(nameof(this.isUniDirectional));
                    OnPropertyChanged(nameof(this.isTriDirectional));
                }
            }
        }

        public bool isTriDirectional
        {
            get
            {
                return this.inputMotionConfiguration == InputMotionConfiguration.Triirectional;
            }
            set
            {
                if (value == true)
                {
                    this.inputMotionConfiguration = InputMotionConfiguration.Triirectional;
                    OnPropertyChanged(nameof(this.isTriDirectional));
                    OnPropertyChanged(nameof(this.isUniDirectional));
                    OnPropertyChanged(nameof(this.isBiDirectional));
                }
            }
        }

        public bool isFrequencyDomain
        { 
            get 
            {
                return this.solutionType == SolutionType.FrequencyDomain;
            }
            set
            { 
                // Choosing frequency domain also forces the lumped mass solver through its setter,
                // which sets GQ_H and uni-directional input. That branch leaves solutionType
                // untouched, so frequency domain stays selected.
                if (value == true)
                {
                    solutionType = SolutionType.FrequencyDomain;
                    solverType = SolverType.LumpedMassModel;
                    OnPropertyChanged(nameof(this.isFrequencyDomain));
                    OnPropertyChanged(nameof(this.isTimeDomain));
                }
            }
        }

        public bool isTimeDomain
        { 
            get 
            {
                return this.solutionType == SolutionType.TimeDomain;
            }
            set
            { 
                if (value == true)
                {
                    solutionType = SolutionType.TimeDomain;
                    OnPropertyChanged(nameof(this.isFrequencyDomain));
                    OnPropertyChanged(nameof(this.isTimeDomain));
                }
            }
        }

        /// <summary>
        /// Equivalent linear disables the time domain choice, while Nonlinear and Linear leave it
        /// available.
        /// </summary>
        public bool isTimeDomainEnabled
        { 
            get
            {
                return analysisMode != AnalysisMode.EquivalentLinear;
            }
        }

        /// <summary>
        /// Nonlinear disables the frequency domain choice, so Linear is the only mode where both
        /// domains are enabled.
        /// </summary>
        public bool isFrequencyDomainEnabled
        {
            get
            {
                return analysisMode != AnalysisMode.Nonlinear;
            }
        }

        /// <summary>
        /// Captured by the defaultSoilModel setter before the model is written, so it holds the
        /// previous value even when the new value equals it.
        /// </summary>
        public eSoilModel oldSoilModel { get; set; }

        public eSoilModel newSoilModel { get; set; }

        public eSoilModel defaultSoilModel 
        { 
            get
            {
                return this.model.defaultSoilModel;
            }
            set
            {
                oldSoilModel = model.defaultSoilModel;
                newSoilModel = value;
                SetProperty(this.model.defaultSoilModel, value, this.model, (m, v) => m.defaultSoilModel = v);
                OnPropertyChanged(nameof(this.isNotLinearAndNotDiscretePoints));
            }
        }

        /// <summary>
        /// Nonlinear offers every model except Points, nonlinear FEM offers only I_SOIL, and Linear
        /// offers only Linear. Equivalent linear falls through to the full list.
        /// </summary>
        public IList<soilModelDialogVM> soilModels
        {
            get
            {
                if (isNonlinear && !isFEM)
                {
                    return soilModelDialogVM.ListNoPoints().ToList();
                }
                else if (isNonlinear && isFEM)
                {
                    return soilModelDialogVM.ListJustISoil().ToList();
                }
                else if (analysisMode == AnalysisMode.Linear)
                {
                    return soilModelDialogVM.ListJustLinear().ToList();
                }
                else
                {
                    return soilModelDialogVM.List().ToList();
                }
            }
        }

        /// <summary>
        /// Under nonlinear FEM the getter reports I_SOIL whatever defaultSoilModel holds; otherwise
        /// it maps the stored enum to its dialog entry.
        /// </summary>
        public soilModelDialogVM soilModelDialog
        {
            get
            {
                if (isNonlinear && isFEM)
                {
                    return soilModelDialogVM.I_SOIL;
                }
                else return soilModelDialogVM.soilModelDialogVMFromSoilModel(this.defaultSoilModel);
            }
            set
            {
                // A null selection is ignored, so a list refresh that briefly clears the binding
                // does not overwrite the stored model.
                if (value != null)
                { 
                    defaultSoilModel = value.soilModel;
                    OnPropertyChanged(nameof(soilModelDialog));
                }
            }
        }

        public HystereticFormulation hystereticFormulation
        {
            get
            {
                return this.model.hystereticFormulation;
            }
            set
            {
                SetProperty(this.model.hystereticFormulation, value, this.model, (m, v) => m.hystereticFormulation = v);
            }
        }

        /// <summary>
        /// Same radio pattern as the direction flags: only a true assignment changes
        /// hystereticFormulation, and then both flags are re-raised.
        /// </summary>
        public bool isMasing
        {
            get
            {
                return this.hystereticFormulation == HystereticFormulation.Masing;
            }
            set
            {
                if (value == true)
                {
                    this.hystereticFormulation = HystereticFormulation.Masing;
                    OnPropertyChanged(nameof(this.isMasing));
                    OnPropertyChanged(nameof(this.isNonMasing));
                }
            }
        }

        public bool isNonMasing
        {
            get
            {
                return this.hystereticFormulation == HystereticFormulation.NonMasing;
            }
            set
            {
                if (value == true)
                {
                    this.hystereticFormulation = HystereticFormulation.NonMasing;
                    OnPropertyChanged(nameof(this.isMasing));
                    OnPropertyChanged(nameof(this.isNonMasing));
                }
            }
        }

        /// <summary>
        /// Recomputed from the model on each read; the PropertyChanged handler and the messenger
        /// callback keep bindings current.
        /// </summary>
        public string AnalysisTagString
        {
            get { return AnalysisTagUCVM.GetCombinedAnalysisTagString(this.model); }
        }

        /// <summary>
        /// The generated command requests a dialog launcher through the messenger and shows a tag
        /// editor bound to the same model, so edits there change this model directly.
        /// </summary>
        [RelayCommand]
        private void AnalysisTag()
        {
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
            AnalysisTagUCVM viewModel = new(model);
            dialogLauncher.ShowDialog(viewModel, true, false);
        }

        /// <summary>
        /// Any selection other than metricUnits sets isMetric to false, and UnitGroupLabel is
        /// re-raised because it derives from that flag.
        /// </summary>
        public UnitsCollection selectedUnits
        {
            get
            {
                if (units.isMetric == false)
                {
                    return DeepSoilUnitsVM.imperialUnits;
                }
                else
                {
                    return DeepSoilUnitsVM.metricUnits;
                }
            }
            set
            {
                units.isMetric = value == DeepSoilUnitsVM.metricUnits;
                OnPropertyChanged(nameof(this.UnitGroupLabel));
            }
        }

        /// <summary>
        /// Produces five comma-separated values in a fixed order: length, velocity, acceleration,
        /// pressure and unit weight.
        /// </summary>
        public static string GetUnitString(UnitsCollection units)
        {
            string unitString = "{0}, {1}, {2}, {3}, {4}";
            return string.Format(unitString, units.length.Unit.ToString(), units.velocity.Unit.ToString(), units.acceleration.ToString(), units.pressure.Unit.ToString(), units.unit_weight.Unit.ToString());
        }

        public string UnitGroupLabel
        {
            get
            {
                // Chooses the collection from isMetric the same way the selectedUnits getter does,
                // so the label matches the selected option.
                return GetUnitString(units.isMetric ? DeepSoilUnitsVM.metricUnits : DeepSoilUnitsVM.imperialUnits);
            }
        }
    }
}
