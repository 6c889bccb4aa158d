/*
 * Loads one soil profile's analysis results from disk and feeds them to eight result tab view
 * models. Results come from per-motion result databases, FEM result files, deconvolution output
 * files or convergence files. Messenger notifications about analysis start, completion, failure,
 * cancellation and clearing set the AnyResults, ResultsAvailable, ResultsError and CheckForResults
 * flags, then call NotifyAll. NotifyAll runs UpdateData, which rebuilds the motion and layer
 * lists, loads results through GetProfileResults when a reload is due, and hands the provider to
 * every tab. Selection and colour changes on layers and motions go through UpdateLayers and
 * UpdateMotions. The suppressRebuild flag batches these changes, and each rebuild of the visible
 * tab is debounced through BuildSeriesActiveChart.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels.Motions;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;


namespace DeepSoilProject.ViewModels
{
    public partial class ResultsViewVM : ViewVM, IHaveActiveChartViewModel, IHaveChartViewModels
    {
        /// <summary>
        /// These indexes are the keys of chartViewModelsLookup and are compared with
        /// SelectedResultTabIndex. SetupChartLookup ties each one to exactly one tab view model, so
        /// a new tab needs both a constant here and an entry there.
        /// </summary>
        private const int TIME_HISTORY_TAB_INDEX = 0;
        private const int STRESS_STRAIN_TAB_INDEX = 1;
        private const int SPECTRAL_TAB_INDEX = 2;
        private const int PROFILE_TAB_INDEX = 3;
        private const int MOBILIZED_STRESS_TAB_INDEX = 4;
        private const int DISPLACEMENT_ANIMATION_INDEX = 5;
        private const int RESPONSE_SPECTRA_TAB_INDEX = 6;
        private const int CONVERGENCE_TAB_INDEX = 7;
        /// <summary>
        /// Backing fields for the tab properties below. The constructor fills them,
        /// SetupChartLookup copies them into chartViewModelsLookup, and the property setters do not
        /// refresh that lookup.
        /// </summary>
        private ResponseSpectraSummaryViewVM? responseSpectraSummary;
        private CheckConvergenceViewVM? checkConvergence;
        private TimeHistoryPlotsViewVM? timeHistoryPlots;
        private SpectralPlotsViewVM? spectralPlots;
        private ShearStrainPlotsViewVM? shearStrainPlots;
        private ProfilePlotsResultViewVM? profilePlots;
        private MobilizedStressViewVM? mobilizedStress;
        private DisplacementAnimationViewVM? displacementAnimation;
        /// <summary>
        /// Raw tab index; the property below rebuilds the chart only when this changes.
        /// </summary>
        int selectedResultTabIndex;
        /// <summary>
        /// Holds the results of the selected profile; its setter calls Cleanup on the previous
        /// results before they are replaced.
        /// </summary>
        IProfileResults? activeResults;
        /// <summary>
        /// Decides whether UpdateData reads results from disk again. It is set true when the user
        /// picks a new profile or an analysis completes, and false after a load attempt or when
        /// results are cleared.
        /// </summary>
        private bool CheckForResults { get; set; } = true;

        /// <summary>
        /// Maps each tab index to its chart view model; activeChartViewModel, zoom, copy, tooltip
        /// and unit handling all go through this table.
        /// </summary>
        private Dictionary<int, DeepSoilChartViewModel> chartViewModelsLookup = new Dictionary<int, DeepSoilChartViewModel>();

        /// <summary>
        /// Generated ResultsAvailable property; any change also raises change events for the
        /// message, visibility and ResultsAvailableNoErrors properties that are computed from it.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(resultsUnavailableMessage)),
            NotifyPropertyChangedFor(nameof(isCheckConvergenceVisible)),
            NotifyPropertyChangedFor(nameof(isNotDeconvolution)),
            NotifyPropertyChangedFor(nameof(ResultsAvailableNoErrors))] bool resultsAvailable;
        /// <summary>
        /// Generated ResultsError property; it overrides ResultsAvailable in
        /// resultsUnavailableMessage.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(resultsUnavailableMessage)),
            NotifyPropertyChangedFor(nameof(isCheckConvergenceVisible)),
            NotifyPropertyChangedFor(nameof(isNotDeconvolution)),
            NotifyPropertyChangedFor(nameof(ResultsAvailableNoErrors))] bool resultsError;


        /// <summary>
        /// Exactly one of these two flags stays true; the partial change hooks below enforce it.
        /// </summary>
        [ObservableProperty] bool isMotionColormode = true;
        [ObservableProperty] bool isBlendColormode = false;

        /// <summary>
        /// While true, the selection and colour handlers return without rebuilding charts. Other
        /// objects can read it through SuppressResultChartsMessage. Each batch update sets it,
        /// changes many items, clears it and then rebuilds once.
        /// </summary>
        bool suppressRebuild = false;

        /// <summary>
        /// True while a debounced chart build is running on the background task.
        /// </summary>
        [ObservableProperty]
        public bool chartLoading = false;

        /// <summary>
        /// Cancels the previous pending build whenever BuildSeriesActiveChart is called again. With
        /// a 500 ms delay, three calls within half a second leave only the last one to reach
        /// BuildAllSeries.
        /// </summary>
        private CancellationTokenSource? _cts;
        private const int buildSeriesDelay = 500;
        private Task? buildChartTask;

        /// <summary>
        /// Snapshot of selectable layers with event handlers attached; UpdateLayerList replaces it.
        /// The lower-case layerList property builds new objects on every read.
        /// </summary>
        public ObservableCollection<ISelectableLayer> LayerList { get; private set; } = new ObservableCollection<ISelectableLayer>();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="projectSettings"></param>
        /// <param name="units"></param>
        /// <param name="profilesProvider"></param>
        /// <param name="motionProvider"></param>
        /// <param name="profileResultDirectoryProvider"></param>
        public ResultsViewVM(IProjectSettings projectSettings, IProvideUnits units, IProfilesProvider profilesProvider, IMotionProvider motionProvider, IProfileResultDirectoryProvider profileResultDirectoryProvider)
        {
            // Lets other components ask whether a batch selection change is in progress, so they
            // can skip their own chart rebuilds meanwhile.
            WeakReferenceMessenger.Default.Register<SuppressResultChartsMessage>(this, (r, m) =>
            {
                m.Reply(suppressRebuild);
            });

            // Dependencies must be stored before UpdateMotionList runs, because it reads
            // projectSettings and motionProvider.
            this.projectSettings = projectSettings;
            this.units = units;
            this.profilesProvider = profilesProvider;
            // Null when the provider is not a Project; IsAnalysisMessageForThisProject then
            // accepts only messages without a source project.
            this.ownerProject = profilesProvider as Project;
            this.motionProvider = motionProvider;
            this.profileResultDirectoryProvider = profileResultDirectoryProvider;
            // The motion list has to exist before the tab view models are built, since each one
            // receives motionList.
            this.UpdateMotionList();
            
            // Setting the profile builds a placeholder ActiveResults and calls UpdateData.
            // AnyResults is still false here, so UpdateData returns at once and nothing touches
            // the tab view models that are not built yet.
            this.SelectedSoilProfile = this.soilProfiles.FirstOrDefault(); // Starts showing first soil profile by default.
            // Results viewmodels
            this.responseSpectraSummary = new ResponseSpectraSummaryViewVM(motionProvider.motionList, units, this.layerList ?? new List<ISelectableLayer>());
            
            // Response Vizualization viewmodels
            this.timeHistoryPlots = new TimeHistoryPlotsViewVM(this.motionList, units, layerList ?? new List<ISelectableLayer>());
            // Convergence gets only the equivalent-linear motions chosen by GetELMotions. The
            // response spectra summary above receives the provider's full motion list rather than
            // the deduplicated motionList.
            this.checkConvergence = new CheckConvergenceViewVM(this.motionCheckConvergenceList, units, profilesProvider.activeProfile.soilLayers, projectSettings);
            this.spectralPlots = new SpectralPlotsViewVM(this.motionList, units, layerList ?? new List<ISelectableLayer>());
            this.shearStrainPlots = new ShearStrainPlotsViewVM(this.motionList, units, layerList ?? new List<ISelectableLayer>(), projectSettings);
            this.profilePlots = new ProfilePlotsResultViewVM(this.motionList, units, profilesProvider.activeProfile.soilLayers, projectSettings);
            this.mobilizedStress = new MobilizedStressViewVM(this.motionList, units, profilesProvider.activeProfile.soilLayers, projectSettings);

            this.DatabaseResultReader = new DatabaseResultReader();
            this.FEMResultReader = new FEMResultReader();
            // When displacement animation is off, the animation view model starts with an empty
            // motion list so it has nothing to animate.
            this.displacementAnimation = new DisplacementAnimationViewVM(this.EnableDisplacementAnimation ? this.motionList : new List<IMotion>(), units, profilesProvider.activeProfile.soilLayers, projectSettings, null, motionProvider.motionList);
            

            // Adds this handler to the units delegate chain so unit changes clear and rebuild the
            // charts.
            this.units.OnUnitsUpdated = this.units.OnUnitsUpdated + this.OnUnitsUpdated;
            this.ChangeToMotionColorMode = new RelayCommand(this.OnChangeToMotionColorMode);
            this.ChangeToBlendColorMode = new RelayCommand(this.OnChangeToBlendColorMode);
            // The lookup has to be filled after every tab view model is created; built earlier, it
            // would store nulls.
            SetupChartLookup(); // Lookup tables based on the current tab
            // Message handlers from here on drive the results lifecycle; each one ends in
            // NotifyAll or a flag change.
            WeakReferenceMessenger.Default.Register<ResultsClearedMessage>(this, (r, m) => OnResultsClearedMessage());
            WeakReferenceMessenger.Default.Register<LoadResultsFailedMessage>(this, (r, m) => OnLoadResultsFailedMessage());
            WeakReferenceMessenger.Default.Register<AnalysisStartedMessage>(this, (r, m) => OnAnalysisStartedMessage(m));
            WeakReferenceMessenger.Default.Register<AnalysisComputedMessage>(this, (r, m) => OnAnalysisComputedMessage(m));
            WeakReferenceMessenger.Default.Register<AnalysisFailedMessage>(this, (r, m) => OnAnalysisFailedMessage(m));
            WeakReferenceMessenger.Default.Register<AnalysisCancelledMessage>(this, (r, m) => OnAnalysisCancelledMessage(m));
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (_, _) => OnProjectSettingsChangedMessage());
            // The flags are set with suppressRebuild raised, so the colour commands return early
            // if they fire during this update. Without that, a command would send
            // ColorModeChangedMessage again and loop back into this handler.
            WeakReferenceMessenger.Default.Register<ColorModeChangedMessage>(this, (r, m) =>
            {
                suppressRebuild = true;
                if (m.Value == eColorMode.MotionColor) IsMotionColormode = true;
                else IsBlendColormode = true;
                suppressRebuild = false;
            });
            // Passes a tooltip mode change to every chart inside every tab, including tabs that
            // are not visible.
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                foreach (DeepSoilChartViewModel chart in chartViewModelsLookup.Values)
                {
                    foreach (LORRAVIA.Charting.ChartViewModel vm in chart.getChartViewModels())
                    {
                        DeepSoilChartViewModel.ChartTooltipModeChangedMessageResponse(vm, m);
                    }
                }

            });
        }

        /// <summary>
        /// Runs in the constructor and after each results load in UpdateData. Replacing a tab view
        /// model through its property reaches the lookup only on the next call.
        /// </summary>
        private void SetupChartLookup()
        {
            chartViewModelsLookup.Clear();
            chartViewModelsLookup[TIME_HISTORY_TAB_INDEX] = timeHistoryPlots; // Time
            chartViewModelsLookup[STRESS_STRAIN_TAB_INDEX] = shearStrainPlots; // Stress-Strain
            chartViewModelsLookup[SPECTRAL_TAB_INDEX] = spectralPlots; // Spectral
            chartViewModelsLookup[PROFILE_TAB_INDEX] = profilePlots; // Profile
            chartViewModelsLookup[MOBILIZED_STRESS_TAB_INDEX] = mobilizedStress; // Mobilized stress
            chartViewModelsLookup[DISPLACEMENT_ANIMATION_INDEX] = displacementAnimation; // Displacement animation
            chartViewModelsLookup[RESPONSE_SPECTRA_TAB_INDEX] = responseSpectraSummary; // Response spectra summary
            chartViewModelsLookup[CONVERGENCE_TAB_INDEX] = checkConvergence; // Check convergence;
        }
        #region ViewVM implementation
        /// <summary>
        /// Identifies this view model as the results view for the surrounding view switching.
        /// </summary>
        public override ViewState viewType => ViewState.Results;

        public override void SaveInitialState()
        {
            // This view doesn't have user input fields that need change tracking
        }

        public override bool ValidateAndSave()
        {
            // Results view is always valid - it just displays computed results
            return true;
        }

        public override bool hasChangeOccured => false; // No persistent settings to track        

        #region Menu

        /// <summary>
        /// Always reports a multi-pane layout.
        /// </summary>
        public bool isMultipane => true;

    
        /// <summary>
        /// Works on the visible tab only and does nothing when the index has no entry. Tabs that
        /// manage several charts zoom all of them; other tabs zoom their single chart through its
        /// ZoomAll delegate, if one is set.
        /// </summary>
        public void ZoomAllCharts()
        {
            if (chartViewModelsLookup.TryGetValue(SelectedResultTabIndex, out var x))
            {
                var charts = x as IHaveChartViewModels;
                // Condition check to be safe because some dvms don't implement IHaveChartViewModels (Check Convergence, Displacement, Mobilized Stress)
                if (charts != null)
                {
                    charts.ZoomAllCharts();
                }
                else
                {
                    // DVM that doesn't implement IHaveChartViewModels - ZoomAll the managed Chart's VM
                    x.chartViewModel?.ZoomAll?.Invoke();
                }
            }
        }

        /// <summary>
        /// Follows the same dispatch as ZoomAllCharts. On the single-chart path the clipboard
        /// message is sent even when the stream is null, because there is no chart or no image
        /// delegate.
        /// </summary>
        public void CopyChartImages()
        {
            if (chartViewModelsLookup.TryGetValue(SelectedResultTabIndex, out var x))
            {
                var charts = x as IHaveChartViewModels;
                // Condition check to be safe because some dvms don't implement IHaveChartViewModels (Check Convergence, Displacement, Mobilized Stress)
                if (charts != null)
                {
                    charts.CopyChartImages();
                }
                else
                {
                    // Dvm that doesn't implement IHaveChartViewModels - copy the managed Chart's VM
                    MemoryStream? stream = x.chartViewModel?.ChartToImageMemoryStream?.Invoke();
                    WeakReferenceMessenger.Default.Send(new ImageStreamToClipboardMessage(stream));
                }
            }
        }

        #endregion Menu
        #endregion

        #region Dependencies

        /// <summary>
        /// Injected services kept for the object's lifetime and read on each load.
        /// </summary>
        IProjectSettings projectSettings { get; }
        IProvideUnits units { get; }
        IProfilesProvider profilesProvider { get; }
        Project? ownerProject { get; }
        IMotionProvider motionProvider { get; }
        IProfileResultDirectoryProvider profileResultDirectoryProvider { get; }
        #endregion

        #region Derived Properties and obsevable copy of dependency properties
        #region Check Convergence
        /// <summary>
        /// Read from settings on each access; it becomes true once any analysis is
        /// equivalent-linear.
        /// </summary>
        public bool isCheckConvergenceVisible => projectSettings.hasAnyEquivalentLinearAnalysis;
        #endregion

        #region Deconvolution not available
        /// <summary>
        /// False when bedrock output deconvolution is enabled.
        /// </summary>
        public bool isNotDeconvolution => !projectSettings.bedrockOutputDeconvolution;

        #endregion

        #region Show Results Unavailable
        /// <summary>
        /// An error takes precedence. ResultsError true always gives the error text; otherwise
        /// ResultsAvailable false gives the prompt to compute, and ResultsAvailable true gives an
        /// empty string.
        /// </summary>
        public string resultsUnavailableMessage
            =>  ResultsError == false
                ? (ResultsAvailable == false
                    ? "Results not available, please run compute"
                    : string.Empty)
                : "Error loading results, please try re-recomputing";

        #endregion

        #region Response Spectra Summary
        /// <summary>
        /// Each tab property setter raises a change notification only; chartViewModelsLookup keeps
        /// the old instance until SetupChartLookup runs.
        /// </summary>
        public ResponseSpectraSummaryViewVM? ResponseSpectraSummary
        {
            get => responseSpectraSummary;
            set { this.responseSpectraSummary = value; OnPropertyChanged(); }
        }
        #endregion

        #region Check Convergence
        public CheckConvergenceViewVM? CheckConvergence
        {
            get => checkConvergence;
            set { this.checkConvergence = value; OnPropertyChanged(); }
        }
        #endregion

        #region Response Visualization
        public TimeHistoryPlotsViewVM? TimeHistoryPlots
        {
            get => timeHistoryPlots;
            set { this.timeHistoryPlots = value; OnPropertyChanged(); }
        }
        public SpectralPlotsViewVM? SpectralPlots
        {
            get => spectralPlots;
            set { this.spectralPlots = value; OnPropertyChanged(); }
        }
        public ShearStrainPlotsViewVM? ShearStrainPlots
        {
            get => shearStrainPlots;
            set { this.shearStrainPlots = value; OnPropertyChanged(); }
        }
        public ProfilePlotsResultViewVM? ProfilePlots
        {
            get => profilePlots;
            set { this.profilePlots = value; OnPropertyChanged(); }
        }
        public MobilizedStressViewVM? MobilizedStress
        {
            get => mobilizedStress;
            set { this.mobilizedStress = value; OnPropertyChanged(); }
        }
        public DisplacementAnimationViewVM? DisplacementAnimation
        {
            get => displacementAnimation;
            set { this.displacementAnimation = value; OnPropertyChanged(); }
        }
        public IList<ICommandAction> MenuResultCommands { get; private set; } = null!;
        #endregion
        #endregion

        /// <summary>
        /// Read live from settings, so UpdateData sees a toggle right away and moves the user off
        /// the animation tab if needed.
        /// </summary>
        public bool EnableDisplacementAnimation => projectSettings.displacementAnimation;
        public bool MultipleProfiles => projectSettings.multipleProfiles;

        /// <summary>
        /// Only real changes are handled. A rebuild starts only when the new index has a chart view
        /// model in the lookup.
        /// </summary>
        public int SelectedResultTabIndex
        {
            get => selectedResultTabIndex;
            set
            {
                if (value != this.selectedResultTabIndex)
                {
                    this.selectedResultTabIndex = value;
                    OnPropertyChanged();
                    if (activeChartViewModel != null)
                    {
                        BuildSeriesActiveChart();
                    }
                }
            }
        }
        IProfile? selectedSoilProfile { get; set; }
        /// <summary>
        /// Null or the same profile is ignored. A new profile gets a placeholder ActiveResults with
        /// no results, forces a reload with CheckForResults and runs UpdateData, which reloads only
        /// when AnyResults is set.
        /// </summary>
        public IProfile? SelectedSoilProfile { get => selectedSoilProfile; set
            {
                if(value != null && value != selectedSoilProfile)
                {
                    this.selectedSoilProfile = value;
                    OnPropertyChanged();
                    ActiveResults = new ProfileResultsVM(value, null);
                    CheckForResults = true; // Reexamine results every time user selects new profile
                    UpdateData();
                }
            }
        }
        /// <summary>
        /// Not public; UpdateData, EnsureLayersLoaded and layerList read it as the current results.
        /// </summary>
        IProfileResults? ActiveResults
        {
            get => activeResults;
            set
            {
                // The old results are cleaned up before the new ones take their place, so no tab
                // should keep using the old provider after this assignment.
                if (activeResults != null)
                {
                    activeResults.results?.Cleanup(); // Regardless the ActiveResults are invalid at this point so we clean out
                }
                this.activeResults = value;
                OnPropertyChanged();
                // layerList is derived from ActiveResults, so it is announced as changed too.
                OnPropertyChanged(nameof(layerList));
                OnPropertyChanged(nameof(ResultsError));
            }
        }
        /// <summary>
        /// The command only broadcasts the mode. This instance is registered for that message too,
        /// so its own flags change when the message comes back, not here.
        /// </summary>
        public void OnChangeToMotionColorMode()
        {
            if (suppressRebuild) return;
            WeakReferenceMessenger.Default.Send(new ColorModeChangedMessage(eColorMode.MotionColor));
        }
        public void OnChangeToBlendColorMode()
        {
            if (suppressRebuild) return;
            WeakReferenceMessenger.Default.Send(new ColorModeChangedMessage(eColorMode.BlendColor));
        }

        /// <summary>
        /// Turning motion mode on switches blend off. Turning it off while blend is also off forces
        /// it back on, so the user cannot clear both flags.
        /// </summary>
        partial void OnIsMotionColormodeChanged(bool value)
        {
            if (value) IsBlendColormode = false;
            if (!IsMotionColormode && !IsBlendColormode) IsMotionColormode = true;
        }

        /// <summary>
        /// Mirror of the motion hook. If both flags would end up false, blend is set back to true.
        /// </summary>
        partial void OnIsBlendColormodeChanged(bool value)
        {
            if (value) IsMotionColormode = false;
            if (!IsMotionColormode && !IsBlendColormode) IsBlendColormode = true;
        }

        /// <summary>
        /// Shared readers that the load methods below use for every motion.
        /// </summary>
        public DatabaseResultReader DatabaseResultReader { get; }
        public FEMResultReader FEMResultReader { get;}
        /// <summary>
        /// Gates UpdateData. Nothing is loaded or refreshed until a completed or partly cancelled
        /// analysis sets it.
        /// </summary>
        bool AnyResults { get; set; } = false;


        /// <summary>
        /// Helper method to check if results are available
        /// </summary>
        public bool ResultsAvailableNoErrors => ResultsAvailable && !ResultsError;
        public ICommand ChangeToMotionColorMode { get; private set; }
        public ICommand ChangeToBlendColorMode { get; private set; }

        #region Soil Layer List Control
        /// <summary>
        /// Returns a fresh copy of the provider's profile list on each read.
        /// </summary>
        public IList<IProfile> soilProfiles => new List<IProfile>(this.profilesProvider.profileList);

        /// <summary>
        /// Display name of the extra bedrock entry appended to the layer list.
        /// </summary>
        public static readonly string bedrockLayerName = "Top of rock";

        /// <summary>
        /// Builds new SelectableLayerVM objects on every read, with no event handlers attached.
        /// Only layers marked for output are included, in profile order, and a bedrock entry may
        /// follow as the last item, which LoadDeconvolutionData depends on.
        /// </summary>
        public IList<ISelectableLayer> layerList
        {
            get
            {
                // Create layer visibility selection
                var retval = ActiveResults == null ? new List<ISelectableLayer>() : new List<ISelectableLayer>(ActiveResults.profile.soilLayers
                    .Where(x => x.wantResultOutput).Select(x => new SelectableLayerVM(x)));
                // Append bedrock result as a separate item in the checkbox list - need to be able to select it
                if (ActiveResults != null && projectSettings != null && SelectedSoilProfile != null)
                {
                    // The bedrock item is added only when deconvolution output is enabled and
                    // either the profile's bedrock layer is deconvolved or output is not limited
                    // to the surface.
                    if (projectSettings.bedrockOutputDeconvolution && (SelectedSoilProfile.bedrockLayer.Deconvolution ||
                        projectSettings.layerOutputSetting != eLayerOutputSetting.SURFACE_ONLY))
                    {
                        // Appended after all soil layers. The deconvolution loader treats the last
                        // entry as bedrock.
                        retval.Add(new SelectableLayerVM(ActiveResults.profile.bedrockLayer, bedrockLayerName));
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Without suppressRebuild, setting each flag would fire OnLayerPropertyChanged once per
        /// layer. With it, ten layers cause one UpdateLayers call instead of ten.
        /// </summary>
        [RelayCommand]
        void selectAllLayers()
        {
            suppressRebuild = true;
            foreach (var layer in LayerList)
            {
                layer.IsSelected = true;
            }
            suppressRebuild = false; //allow rebuild to actually do something
            UpdateLayers();
        }

        /// <summary>
        /// Same batching as selectAllLayers, clearing every flag before one refresh.
        /// </summary>
        [RelayCommand]
        void deselectAllLayers()
        {
            suppressRebuild = true;
            foreach (var layer in LayerList)
            {
                layer.IsSelected = false;
            }
            suppressRebuild = false; //allow rebuild to actually do something
            UpdateLayers();
        }
        /// <summary>
        /// Pushes the layer snapshot to the layer-driven tabs and loads data for newly selected
        /// layers that have none. The visible chart is then rebuilt unless it is one of the four
        /// tabs that do not depend on layer selection.
        /// </summary>
        private void UpdateLayers()
        {
            responseSpectraSummary?.updateLayers(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>());
            SpectralPlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>());
            TimeHistoryPlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>());
            ShearStrainPlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            EnsureLayersLoaded(LayerList?.Where(l => l.IsSelected) ?? Enumerable.Empty<ISelectableLayer>());
            if (activeChartViewModel != checkConvergence && activeChartViewModel != displacementAnimation
                && activeChartViewModel != mobilizedStress && activeChartViewModel != profilePlots)
            {
                BuildSeriesActiveChart(); // Update the active chart
            }
        }
        /// <summary>
        /// Motion selection affects the profile and mobilized stress tabs. It does not rebuild the
        /// convergence, animation or spectra summary tabs.
        /// </summary>
        private void UpdateMotions()
        {
            ProfilePlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            MobilizedStress?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            if (activeChartViewModel != checkConvergence && activeChartViewModel != displacementAnimation
                && activeChartViewModel != ResponseSpectraSummary)
            {
                BuildSeriesActiveChart(); // Update the active chart
            }
        }
        /// <summary>
        /// Attached to each layer in LayerList by UpdateLayerList. Batch updates switch it off
        /// through suppressRebuild.
        /// </summary>
        private void OnLayerPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (suppressRebuild) return;
            // Both spellings are accepted, so a property named "isSelected" also matches the
            // motion check below and runs UpdateMotions as well.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "isSelected")
            {
                UpdateLayers();
            }
            if (e.PropertyName == nameof(MotionVM.isSelected))
            {
                UpdateMotions();
            }
            // A colour change on a selected layer recolours series only in blend mode. Each
            // affected motion gets its series updated in the time history, stress-strain and
            // spectral tabs.
            if (e.PropertyName == nameof(SelectableLayerVM.Color))
            {
                if (sender is SelectableLayerVM sl && sl.IsSelected)
                {
                    // Asks the registered colour mode owner for the current mode; this class does
                    // not store the authoritative value itself.
                    var colorMode = WeakReferenceMessenger.Default.Send(new SelectedColorModeRequestMessage()).Response;
                    if (colorMode != eColorMode.BlendColor) return;
                    // Uses the layer's own motions when it has any, otherwise every listed motion;
                    // each item must be a MotionVM.
                    foreach (MotionVM motion in sl.Motion.Any() ? sl.Motion : motionList)
                    {
                        UpdateMotionSeriesColorFromChart(timeHistoryPlots, sl, motion);
                        UpdateMotionSeriesColorFromChart(shearStrainPlots, sl, motion);
                        UpdateMotionSeriesColorFromChart(spectralPlots, sl, motion);
                    }
                }
            }
        }
        #endregion Soil layer control

        #region Motion List Control

        /// <summary>
        /// Display items are plain motions, horizontal pairs or triplets, so each type's selection
        /// flag is set. One UpdateMotions call follows once suppressRebuild is cleared.
        /// </summary>
        [RelayCommand]
        void selectAllMotions()
        {
            suppressRebuild = true;
            foreach (var item in MotionDisplayList)
            {
                if (item is IMotion motion)
                    motion.isSelected = true;
                if (item is HorizontalMotionPairVM pair)
                    pair.IsSelected = true;
                if (item is MotionTripletVM triplet)
                    triplet.IsSelected = true;
            }
            suppressRebuild = false; //allow rebuild to actually do something
            UpdateMotions();
        }

        /// <summary>
        /// Clears every display item under suppressRebuild, then refreshes once.
        /// </summary>
        [RelayCommand]
        void deselectAllMotions()
        {
            suppressRebuild = true;
            foreach (var item in MotionDisplayList)
            {
                if (item is IMotion motion)
                    motion.isSelected = false;
                if (item is HorizontalMotionPairVM pair)
                    pair.IsSelected = false;
                if (item is MotionTripletVM triplet)
                    triplet.IsSelected = false;
            }
            suppressRebuild = false; //allow rebuild to actually do something
            UpdateMotions();
        }

        /// <summary>
        /// Replaced wholesale by UpdateMotionList and exposed read-only through motionList.
        /// </summary>
        public IList<IMotion> _motionList = new List<IMotion>();

        /// <summary>
        /// For Results viewmodel.
        /// The motion readers will take files readers, which does not necessarily mirror the order of IMotion. We keep track of order here.
        /// </summary>
        public IList<IMotion> motionList => _motionList;

        /// <summary>
        /// Display list for results motion selection.
        /// Groups bidirectional input motions into HorizontalMotionPairVM items.
        /// </summary>
        public BatchObservableCollection<object> MotionDisplayList { get; } = new();

        /// <summary>
        /// Rebuilds the deduplicated motion list, rewires change handlers and regenerates the
        /// grouped display list. Calling it again is harmless because handlers come off the old
        /// motions first.
        /// </summary>
        private void UpdateMotionList()
        {
            // Handlers must be detached before the list is replaced; otherwise the old motions
            // would keep triggering rebuilds.
            foreach (var m in motionList)
            {
                m.PropertyChanged -= Motion_PropertyChanged;
            }
            // Keeps the first motion for each (Name, Folder) pair. For example, two entries both
            // named A in folder F leave one A in the list.
            _motionList = motionProvider.motionList
                .GroupBy(m => (m.Name, m.Folder))
                .Select(g => g.First())
                .ToList();
            bool isFEM = projectSettings.solverType == SolverType.FiniteElementMethod;
            bool isBidirectional = projectSettings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional;
            bool isTriDirectional = projectSettings.inputMotionConfiguration == InputMotionConfiguration.Triirectional;
            // Key is the H1 file name of a selected set. For a pair the value is the motion
            // matching H2; for a triplet it is a tuple of the H2 match and the V match.
            Dictionary<string, object> setMap = new Dictionary<string, object>();
            // Pairs are grouped only for the finite element solver in bidirectional mode, and only
            // pairs marked selected count.
            if (isFEM && isBidirectional)
            {
                foreach (var pair in motionProvider.MotionPairs.Where(x => x.IsSelected))
                {
                    // Matched by file name against the deduplicated list; a pair whose H2 file is
                    // not listed is left out of the map.
                    var match = _motionList.FirstOrDefault(x => x.FileName == pair.MotionH2.FileName);
                    if (match != null)
                    {
                        setMap[pair.MotionH1.FileName] = match;
                    }
                }
            }
            if (isFEM && isTriDirectional)
            {
                foreach (var triplet in motionProvider.MotionTriplets.Where(x => x.IsSelected))
                {
                    var match = _motionList.FirstOrDefault(x => x.FileName == triplet.MotionH2.FileName);
                    var matchTriplet = _motionList.FirstOrDefault(x => x.FileName == triplet.MotionV.FileName);
                    // A triplet is recorded only when both its H2 and V files are found.
                    if (match != null && matchTriplet != null)
                        setMap[triplet.MotionH1.FileName] = (match, matchTriplet);
                }
            }
            // Handlers are attached to the new list after the change notification, so every
            // current motion reports selection and colour changes.
            OnPropertyChanged(nameof(motionList));
            foreach (var m in motionList)
            { 
                m.PropertyChanged += Motion_PropertyChanged;
            }
            // Needs setMap to tell which motions are partners inside a set.
            UpdateMotionDisplayList(isFEM, isBidirectional, isTriDirectional, setMap);
            OnPropertyChanged(nameof(MotionDisplayList));
        }

        /// <summary>
        /// Builds the checkbox list. A set's H1 motion stands for the whole set and its partner
        /// motions are hidden. For example, with motions H1a, H2a and an equivalent-linear
        /// complementary C in bidirectional finite element mode, the result is [pair(H1a, H2a), C].
        /// </summary>
        private void UpdateMotionDisplayList(bool isFEM, bool isBidirectional, bool isTriDirectional, Dictionary<string, object> setMap)
        {
            // Complementary motions are gathered in these lists and added after all standard
            // entries: nonlinear first, then equivalent-linear.
            MotionDisplayList.Clear();
            List<object> elInput = new List<object>();
            List<object> nlInput = new List<object>();
            foreach (var motion in _motionList)
            {
                // If motion already added, skip. 
                if (motion.Type == eMotionVMType.Standard && setMap.Any(x => x.Value is IMotion m && m.FileName == motion.FileName))
                {
                    // This motion is the partner in a pair, so it appears only inside that pair's
                    // entry.
                    continue;
                }
                // Tuple values come from triplets; the motion is skipped when it is either the H2
                // or the V partner.
                if (motion.Type == eMotionVMType.Standard && setMap.Any(x => x.Value is ITuple t
                                                                       && t.Length == 2
                                                                       && t[0] is IMotion firstMotionTriplet
                                                                       && t[1] is IMotion secondMotionTriplet
                                                                       && (firstMotionTriplet.FileName == motion.FileName || secondMotionTriplet.FileName == motion.FileName)))
                {
                    continue;
                }
                // For a pair's H1 motion, the partner is looked up under the pair's H1 file name.
                if (isFEM && isBidirectional && motion.Type == eMotionVMType.Standard)
                {
                    // Look for corresponding paired motion
                    var pair = motionProvider.GetMotionPair(motion);
                    if (pair != null)
                    {
                        // A motion that belongs to a pair without a map entry, for example because
                        // the pair is unselected, is left out of the list entirely.
                        if (!setMap.TryGetValue(pair.MotionH1.FileName, out var pairEntry) || pairEntry is not IMotion verticalMotion) continue;
                        MotionDisplayList.Add(new HorizontalMotionPairVM(new HorizontalMotionPair(pair.Name, motion, verticalMotion)) { IsSelected = true });
                        continue;
                    }
                }
                // Triplets are handled like pairs, but the entry must be a two-motion tuple.
                if (isFEM && isTriDirectional && motion.Type == eMotionVMType.Standard)
                {
                    var triplet = motionProvider.GetMotionTriplet(motion);
                    if (triplet != null)
                    {
                        // The positional pattern splits the stored tuple into its two partner
                        // motions; any other shape drops the motion.
                        if (!setMap.TryGetValue(triplet.MotionH1.FileName, out var tripletEntry) || tripletEntry is not (IMotion orthoMotion, IMotion verticalMotion)) continue;
                        MotionDisplayList.Add(new MotionTripletVM(new MotionTriplet(triplet.Name, motion, orthoMotion, verticalMotion)) { IsSelected = true });
                        continue;
                    }
                }
                // Standard motions are listed singly only when the configuration is neither bi-
                // nor tri-directional. Otherwise a standard motion appears only as part of a set.
                if (!isBidirectional && !isTriDirectional && motion.Type == eMotionVMType.Standard)
                {
                    MotionDisplayList.Add(motion); // Plain input motions, non-FEM, can be singly selected
                }
                else if (motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress)
                {
                    nlInput.Add(motion); // Should only be non-linear complementary motion
                }
                else if (motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
                {
                    elInput.Add(motion); // Equivalent-linear complementary motions
                }
            }
            // Refresh motion data options
            MotionDisplayList.AddRange(nlInput);
            // Equivalent-linear complementary motions end the list.
            MotionDisplayList.AddRange(elInput);
        }
        /// <summary>
        /// Runs for every motion in motionList. Selection changes rebuild the visible chart, and
        /// colour changes of a selected motion recolour its series in every tab that draws per
        /// motion.
        /// </summary>
        private void Motion_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (suppressRebuild) return;
            // The "IList" name is also treated as a selection-level change that needs a rebuild.
            if (e.PropertyName == nameof(IMotion.isSelected) || e.PropertyName == "IList")
            {
                BuildSeriesActiveChart();
            }
            // Colour updates are made in place on existing series; nothing is rebuilt.
            if (e.PropertyName == nameof(MotionVM.Color))
            {
                if (sender is MotionVM mvm && mvm.isSelected)
                {
                    foreach (SelectableLayerVM sl in LayerList)
                    {
                        UpdateMotionSeriesColorFromChart(timeHistoryPlots, sl, mvm);
                        UpdateMotionSeriesColorFromChart(shearStrainPlots, sl, mvm);
                        UpdateMotionSeriesColorFromChart(spectralPlots, sl, mvm);
                    }
                    // The mobilized stress and profile tabs colour series by motion only, so they
                    // are updated once rather than once per layer.
                    mobilizedStress.UpdateSeriesColorByMotion(mvm);
                    profilePlots.UpdateSeriesColorByMotion(mvm);
                }
            }
        }
        #endregion Motion list control    

        #region Motion List for Check Convergence
        /// <summary>
        /// Recomputed on every read from the current motionList and settings.
        /// </summary>
        public IList<IMotion> motionCheckConvergenceList => GetELMotions(motionList, projectSettings);
        
        /// <summary>
        /// Primary equivalent-linear analysis returns a copy of every motion. Complementary
        /// equivalent-linear returns only motions of that complementary type. Primary is checked
        /// first, so when both flags are set every motion is returned.
        /// </summary>
        public static IList<IMotion> GetELMotions(IList<IMotion> motionList, IProjectSettings projectSettings)
        {
            // Null inputs give an empty list instead of throwing.
            var motions = motionList;
            if (motions == null || projectSettings == null)
                return new List<IMotion>();

            // Primary Equivalent-Linear: return all motions directly
            if (projectSettings.hasPrimaryEquivalentLinearAnalysis)
            {
                // ToList copies, so callers can change the returned list without affecting the
                // input.
                return motions.ToList();
            }

            // Complementary Equivalent-Linear: filter for deliverable motion types
            if (projectSettings.hasComplementaryEquivalentLinearAnalysis)
            {
                return motions.Where(x =>
                    x.Type == eMotionVMType.Complementary_Equivalent_Linear)
                    .ToList();
            }

            // Neither: return empty list
            return new List<IMotion>();
        }
        #endregion

        /// <summary>
        /// Retrieves the currently active chart view model managed by this instance, if one exists for the selected tab index.
        /// </summary>
        /// <remarks>This property provides access to the active chart view model corresponding to the
        /// currently selected tab, which can be used to interact with or retrieve data from the visible chart. If no
        /// chart is available for the selected tab, the property returns null.</remarks>
        public DeepSoilChartViewModel? activeChartViewModel
        {
            get
            {
                // An index with no entry in the lookup gives null, which callers treat as nothing
                // to rebuild.
                if (chartViewModelsLookup.TryGetValue(this.SelectedResultTabIndex, out var value)) return value;
                return null;
            }
        }

        #region Messages
        /// <summary>
        /// With AnyResults false, the UpdateData called inside NotifyAll returns at its first line,
        /// so the charts keep no reload pending.
        /// </summary>
        private void OnResultsClearedMessage()
        {
            // Coming from UI Dialog - Project reopen
            AnyResults = false;
            ResultsAvailable = false;
            this.ResultsError = false;
            CheckForResults = false; // No actions to take - Also this is the start of UpdateData
            NotifyAll();
        }

        /// <summary>
        /// Also sent by UpdateData when some motions fail to load. This handler then turns
        /// ResultsError on after UpdateData set it off. CheckForResults is already false at that
        /// point, so the nested UpdateData refreshes lists without reading files again.
        /// </summary>
        private void OnLoadResultsFailedMessage()
        {
            this.ResultsAvailable = false;
            this.ResultsError = true;
            this.NotifyAll();
        }

        /// <summary>
        /// A null source counts as a general notice; otherwise the project must be the same
        /// instance as ownerProject.
        /// </summary>
        private bool IsAnalysisMessageForThisProject(Project? sourceProject)
        {
            // If no source project (like ResultsClearedMessage), it's a general clear - always valid
            return sourceProject == null || ownerProject == sourceProject;
        }

        /// <summary>
        /// Clearing AnyResults makes the UpdateData inside NotifyAll return early, so old results
        /// are not reloaded while the analysis runs.
        /// </summary>
        private void OnAnalysisStartedMessage(AnalysisStartedMessage m)
        {
            if (!IsAnalysisMessageForThisProject(m.SourceProject)) return;
            // Coming from UI Dialog - Start computation
            this.AnyResults = false;
            this.ResultsAvailable = false;
            this.ResultsError = false;
            this.NotifyAll();
        }

        /// <summary>
        /// All three flags are set before NotifyAll, so its UpdateData reads every result from disk
        /// again.
        /// </summary>
        private void OnAnalysisComputedMessage(AnalysisComputedMessage m)
        {
            if (!IsAnalysisMessageForThisProject(m.SourceProject)) return;
            // Coming from UI Dialog - Computation complete
            this.AnyResults = true;
            this.ResultsAvailable = true;
            this.CheckForResults = true; // Effectively reset results
            this.NotifyAll();
        }

        /// <summary>
        /// ResultsError is left unchanged; resultsUnavailableMessage shows the compute prompt
        /// unless an earlier load error is still set.
        /// </summary>
        private void OnAnalysisFailedMessage(AnalysisFailedMessage m)
        {
            if (!IsAnalysisMessageForThisProject(m.SourceProject)) return;
            // Coming from UI Dialog - Computation failed
            this.AnyResults = false;
            this.ResultsAvailable = false;
            this.NotifyAll();
        }

        /// <summary>
        /// AnyResults comes from the message, so a cancelled run that produced some results still
        /// lets UpdateData refresh. ResultsAvailable and CheckForResults are kept as they were.
        /// </summary>
        private void OnAnalysisCancelledMessage(AnalysisCancelledMessage m)
        {
            if (!IsAnalysisMessageForThisProject(m.SourceProject)) return;
            // Coming from UI Dialog - Computation cancelled
            this.AnyResults = m?.AnyResults ?? false;
            this.NotifyAll();
        }
        /// <summary>
        /// Re-selects the active profile. The setter ignores an unchanged profile, so a settings
        /// change alone does not start a reload.
        /// </summary>
        private void OnProjectSettingsChangedMessage()
        {
            this.SelectedSoilProfile = this.profilesProvider.activeProfile;
        }
        /// <summary>
        /// Results stay loaded; only the layer snapshot and the chart contents are rebuilt for the
        /// new units.
        /// </summary>
        private void OnUnitsUpdated()
        {
            // The layer snapshot is rebuilt, so layer selections go back to the first layer only.
            this.UpdateLayerList();
            foreach (var chart in chartViewModelsLookup.Values)
            {
                chart.Cleanup(); // Clean everything out associated with unit
            }
            // Animations require regenerate
            if (activeChartViewModel == displacementAnimation)
            {
                displacementAnimation?.GenerateAnimationData();
            }
            // Goes through the debounced path, so several quick unit changes produce one rebuild.
            BuildSeriesActiveChart();
        }
        /// <summary>
        /// Main refresh path. It rebuilds lists, clears the charts, reloads results from disk when
        /// CheckForResults is set, pushes them to every tab, refreshes each tab's lists and starts
        /// a debounced rebuild of the visible chart.
        /// </summary>
        private void UpdateData()
        {
            // Without a completed analysis there is nothing to read, and the lists and charts are
            // left as they are.
            if (!AnyResults) return; // Need results for payload
            // The motion list comes first because the layer list and the loaders below depend on
            // it.
            UpdateMotionList();
            UpdateLayerList();
            // Every chart is cleared whether or not a reload follows.
            foreach (var chart in chartViewModelsLookup.Values)
            {
                chart.Cleanup(); // Clean everything out associated with unit
            }
            // Prepare y data, according to X data
            if (SelectedSoilProfile != null && SelectedSoilProfile != null)
            {
                // Loading needs at least one output layer and a pending reload; otherwise only the
                // lists below are refreshed.
                if (LayerList?.Count > 0 && CheckForResults)
                {
                    // Only the layers selected right now are loaded. After UpdateLayerList that is
                    // just the first layer; EnsureLayersLoaded fetches the rest when the user
                    // selects them.
                    ResultsErrorTracker motionErrorTracker = new ResultsErrorTracker();
                    // Assemble results with ultimate goal in mind
                    // -> Build out chart series by combining x and y axis data
                    IndividualProfileResultsProvider updatedNewResults = GetProfileResults(SelectedSoilProfile, motionList, LayerList, projectSettings, motionProvider, profileResultDirectoryProvider, DatabaseResultReader, this.FEMResultReader, motionErrorTracker, LayerList.Where(l => l.IsSelected).ToList());
                    // The setter cleans up the previous results provider before this one becomes
                    // active.
                    ActiveResults = new ProfileResultsVM(SelectedSoilProfile, updatedNewResults);
                    CheckConvergence?.UpdateResultsProvider(ActiveResults.results); // Update results for this viewmodel
                    ResponseSpectraSummary?.UpdateResultsProvider(ActiveResults.results); // Update results for this viewmodel
                    SpectralPlots?.UpdateResultsProvider(ActiveResults.results);
                    TimeHistoryPlots?.UpdateResultsProvider(ActiveResults.results);
                    ShearStrainPlots?.UpdateResultsProvider(ActiveResults.results);
                    ProfilePlots?.UpdateResultsProvider(ActiveResults.results);
                    MobilizedStress?.UpdateResultsProvider(ActiveResults.results);
                    if (EnableDisplacementAnimation)
                    {
                        DisplacementAnimation?.UpdateResultsProvider(ActiveResults.results);
                    }
                    // Re-registers the tab instances so that tab navigation and rebuilds reach the
                    // view models that now hold the new results.
                    SetupChartLookup(); // Enable tab navigation

                    // A partial failure marks results unavailable and stops further automatic
                    // reloads until the user selects a profile or a new analysis completes.
                    if (motionErrorTracker.HasErrors)
                    {
                        ResultsAvailable = false;
                        ResultsError = false;
                        CheckForResults = false; // Can't fix this at current time, stop checking
                        string unsuccessfulMotionNames = "Some errors occurred while loading motion results:";

                        // The dialog service is obtained by request message and lists each failure
                        // the tracker logged.
                        WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response
                                                       .ShowErrorMessageBox("Failed to load some results", motionErrorTracker.GetSummary(unsuccessfulMotionNames));
                        // This re-enters NotifyAll through OnLoadResultsFailedMessage; with
                        // CheckForResults already false, the nested UpdateData does not reload.
                        WeakReferenceMessenger.Default.Send(new LoadResultsFailedMessage());
                    }
                    else
                    {
                        ResultsAvailable = true;
                        ResultsError = false;
                        CheckForResults = false; // Don't need to check again until the user changes selected results
                    }
                }
            }
            // Always need to update check convergence, even if no results for that particular profile
            CheckConvergence?.UpdateMotions(motionCheckConvergenceList, SelectedSoilProfile?.soilLayers ?? new List<ISoilLayer>()); // Update motions for this viewmodel - SPECIAL CASE: Use solver type-dependent resource
            // These list refreshes run even when nothing was reloaded, so the tabs match the
            // current motions and layers.
            ResponseSpectraSummary?.updateLayers(motionList, LayerList?.ToList() ?? new List<ISelectableLayer>());
            SpectralPlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>());
            ProfilePlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            // The profile and mobilized stress tabs need every soil layer, not just the layers
            // selected for output.
            ProfilePlots.allLayers = SelectedSoilProfile?.soilLayers?.ToList() ?? new List<ISoilLayer>();
            TimeHistoryPlots?.updateList(motionList, LayerList?.ToList() ?? new List<ISelectableLayer>());
            ShearStrainPlots?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            MobilizedStress?.updateList(motionList, LayerList ?? new ObservableCollection<ISelectableLayer>(), projectSettings);
            MobilizedStress.allLayers = SelectedSoilProfile?.soilLayers?.ToList() ?? new List<ISoilLayer>();
            // When animation is disabled and that tab is open, the selection moves back to time
            // histories.
            if (EnableDisplacementAnimation)
            {
                DisplacementAnimation?.UpdateMotions(motionList, SelectedSoilProfile?.soilLayers ?? new List<ISoilLayer>(), projectSettings, motionProvider.motionList);
            }
            else
            {
                // If animations get disabled after we're on that tab, move user back to time histories
                this.SelectedResultTabIndex = this.SelectedResultTabIndex == DISPLACEMENT_ANIMATION_INDEX ? TIME_HISTORY_TAB_INDEX : this.SelectedResultTabIndex;
                // Raised even when the index did not change, so bound views re-read the tab
                // selection.
                this.OnPropertyChanged(nameof(this.SelectedResultTabIndex));
            }
            // Debounced; if other rebuilds come in quickly, only the last one runs.
            BuildSeriesActiveChart();
        }

        /// <summary>
        /// Builds a tab's series synchronously and with no cancellation token, unlike the debounced
        /// path. Tabs other than these four are left alone.
        /// </summary>
        public void EnsureReportSeriesBuilt(DeepSoilChartViewModel? vm)
        {
            // Stress-strain and spectral tabs count a selected layer-motion combination; profile
            // and mobilized stress count any selected motion.
            var shearStrainsAnyDataSelected = SelectableLayerVM.AnyMotionSelected(LayerList);
            var AnyMotionSelected = motionList.Any(x => x.isSelected);
            if (vm == ShearStrainPlots)
            {
                ShearStrainPlots.BuildAllSeries();
                shearStrainPlots.AnyDataSelected = shearStrainsAnyDataSelected;
            }
            if (vm == SpectralPlots)
            {
                SpectralPlots.BuildAllSeries();
                spectralPlots.AnyDataSelected = shearStrainsAnyDataSelected;
            }
            if (vm == ProfilePlots)
            {
                ProfilePlots.BuildAllSeries();
                ProfilePlots.AnyDataSelected = AnyMotionSelected;
            }
            if (vm == MobilizedStress)
            {
                MobilizedStress.BuildAllSeries();
                MobilizedStress.AnyDataSelected = AnyMotionSelected;
            }
        }

        /// <summary>
        /// Looks up BuildAllSeries and AnyDataSelected by reflection on the runtime type, because
        /// the tabs share no interface for them. It then runs the build after a cancellable 500 ms
        /// delay on a background task.
        /// </summary>
        private void BuildSeriesActiveChart()
        {

            if (activeChartViewModel != null)
            {
                // The type is read when the method is called, not when the task runs later.
                var type = activeChartViewModel.GetType();
                var method = type.GetMethod("BuildAllSeries", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                var anydataSelectedProp = type.GetProperty("AnyDataSelected", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

                // Cancelling the previous source makes a build still in its delay throw and skip
                // the work.
                _cts?.Cancel();
                _cts = new CancellationTokenSource();

                buildChartTask = Task.Run(async () =>
                {
                    try
                    {
                        ChartLoading = true;
                        // A cancel during the delay throws TaskCanceledException, which the catch
                        // below turns into ChartLoading false.
                        await Task.Delay(buildSeriesDelay, _cts.Token);
                        _cts.Token.ThrowIfCancellationRequested();
                        // A tab without BuildAllSeries throws here instead of silently drawing
                        // nothing.
                        if (method == null)
                            throw new MissingMethodException(type.FullName, "BuildAllSeries");

                        // The token is passed as the only argument, so BuildAllSeries must take
                        // one CancellationToken parameter.
                        method.Invoke(activeChartViewModel, new object[] { _cts.Token });

                        var shearStrainsAnyDataSelected = SelectableLayerVM.AnyMotionSelected(LayerList);
                        var AnyMotionSelected = motionList.Any(x => x.isSelected);

                        if (anydataSelectedProp != null)
                        {

                            // The profile and mobilized stress tabs report data whenever any
                            // motion is selected; the other tabs need a selected layer-motion
                            // combination.
                            if (activeChartViewModel == ProfilePlots || activeChartViewModel == MobilizedStress)
                            {
                                anydataSelectedProp.SetValue(activeChartViewModel, AnyMotionSelected);
                            }
                            else
                            {
                                anydataSelectedProp.SetValue(activeChartViewModel, shearStrainsAnyDataSelected);
                            }
                        }

                        // Cleared only after a build finishes or is cancelled in the delay.
                        ChartLoading = false;
                    }
                    catch (TaskCanceledException)
                    {
                        ChartLoading = false;
                    }
                }, _cts.Token);
            }
        }
        /// <summary>
        /// Updates colours in place through the layer's map from chart view model to motion ID to
        /// series. In blend mode the data line gets the blended layer-motion colour and the
        /// threshold line the motion colour; in motion mode the two swap. The threshold colour is
        /// stored back into extraData.
        /// </summary>
        public void UpdateMotionSeriesColorFromChart(DeepSoilChartViewModel vm, SelectableLayerVM selectableLayer, MotionVM motion)
        {
            // A layer that never drew series in this chart has nothing to recolour.
            if (!selectableLayer.motionSeriesMap.ContainsKey(vm))
                return;

            // The motion may have no series here, for instance when it was not selected during the
            // last build.
            if (!selectableLayer.motionSeriesMap[vm].TryGetValue(motion.ID, out var seriesList) || seriesList == null)
                return;

            var colorMode = WeakReferenceMessenger.Default.Send(new SelectedColorModeRequestMessage()).Response;
            foreach (var series in seriesList)
            {
                if (series.displayOptions is XYSeriesOptionsViewModel xyOptions)
                {
                    // Only series tagged with a (weight, colour) tuple are recoloured; the weight
                    // is kept and the colour part is replaced.
                    if (series.extraData is (double blendWeight, System.Drawing.Color))
                    {
                        var blendColor = selectableLayer.Layer.Color.Blend(motion.Color, blendWeight);
                        // The blend uses the series' stored weight, so series of one layer and
                        // motion can blend to different shades.
                        var dataLineColor = colorMode == eColorMode.BlendColor ? blendColor : motion.Color;
                        var thresholdLineColor = colorMode == eColorMode.BlendColor ? motion.Color : blendColor;
                        xyOptions.Color = dataLineColor;
                        series.extraData = (blendWeight, thresholdLineColor);
                    }
                }
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Static entry point that builds a fresh provider for one profile and collects load
        /// failures in the tracker instead of throwing. A profile whose bedrock is deconvolved
        /// loads only deconvolution output; any other profile loads database results plus
        /// convergence data.
        /// </summary>
        public static IndividualProfileResultsProvider GetProfileResults(
            IProfile SelectedSoilProfile,
            IList<IMotion> motionList,
            IList<ISelectableLayer> layerList,
            IProjectSettings projectSettings,
            IMotionProvider motionProvider,
            IProfileResultDirectoryProvider profileResultDirectoryProvider,
            DatabaseResultReader databaseResultReader,
            FEMResultReader FEMResultReader,
            ResultsErrorTracker motionErrorTracker,
            IList<ISelectableLayer>? onlySelectedLayerList = null)
        {
            var updatedNewResults = new IndividualProfileResultsProvider();
            // When a subset is given, only those layers are read from the database; otherwise the
            // full list is used.
            var layersToLoad = onlySelectedLayerList ?? layerList;

            // The deconvolution branch always gets the full layer list, because it finds the
            // bedrock entry by position.
            if (SelectedSoilProfile.bedrockLayer.Deconvolution)
            {
                LoadDeconvolutionData(SelectedSoilProfile, motionList, layerList, projectSettings.bedrockOutputDeconvolution, profileResultDirectoryProvider, updatedNewResults, motionErrorTracker);
            }
            else
            {
                // Convergence data is read only for the equivalent-linear motions that
                // GetELMotions selects.
                var motionsCheckConvergence = GetELMotions(motionList, projectSettings);
                // Load database data - this fills out time histories
                LoadDatabaseData(SelectedSoilProfile, motionList, layersToLoad, projectSettings, motionProvider, profileResultDirectoryProvider, databaseResultReader, FEMResultReader, updatedNewResults, motionErrorTracker);
                // Load captured convergence data - this fills out convergence plot data
                LoadCheckConvergenceData(SelectedSoilProfile, motionsCheckConvergence, profileResultDirectoryProvider, updatedNewResults, motionErrorTracker);
            }
            return updatedNewResults;
        }

        /// <summary>
        /// Ensures that all layers listed have loaded time history data.
        /// Loads only missing layers to avoid full reload.
        /// </summary>
        /// <param name="layers">The layers to check and load.</param>
        private void EnsureLayersLoaded(IEnumerable<ISelectableLayer> layers)
        {
            // Does nothing until real results exist; a placeholder ActiveResults with null results
            // fails the pattern and returns.
            if (SelectedSoilProfile is not { } profile ||
                ActiveResults?.results is not IndividualProfileResultsProvider provider)
                return;

            // A layer counts as missing when any motion lacks its time history.
            var layersToLoad = layers
                .Where(layer => !IsLayerDataLoaded(provider, layer))
                .ToList();

            // Returns early when every selected layer is already loaded, so reselecting a layer
            // does no file work.
            if (layersToLoad.Count == 0) return;

            var errorTracker = new ResultsErrorTracker();

            // Deconvolution output is read again for all layers rather than only the missing ones,
            // because the bedrock entry is found by its position in the full list.
            if (SelectedSoilProfile.bedrockLayer.Deconvolution)
            {
                LoadDeconvolutionData(SelectedSoilProfile, motionList, LayerList, projectSettings.bedrockOutputDeconvolution, profileResultDirectoryProvider, provider, errorTracker);
            }
            else
            {
                // Motion-level data was loaded with the first layer, so only per-layer data is
                // fetched here.
                LoadDatabaseData(SelectedSoilProfile, motionList, layersToLoad, projectSettings,
                    motionProvider, profileResultDirectoryProvider, DatabaseResultReader, FEMResultReader,
                    provider, errorTracker, loadMotionLevelData: false);
            }
        }

        /// <summary>
        /// Returns true only when every motion already has time history for this layer.
        /// </summary>
        private bool IsLayerDataLoaded(IndividualProfileResultsProvider provider, ISelectableLayer layer)
        {
            // With no motions there is nothing to load, so every layer counts as loaded.
            if (motionList.Count == 0) return true;
            foreach (var motion in motionList)
            {
                if (!provider.TryGetTimeHistoryData(motion, layer, out _))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces LayerList with fresh layer objects from layerList and attaches
        /// OnLayerPropertyChanged to each. The old objects first lose their handler and series
        /// maps, so they stop triggering rebuilds.
        /// </summary>
        private void UpdateLayerList()
        {
            if (layerList != null)
            {
                // Remove event handlers and cleanup references
                foreach (SelectableLayerVM layer in LayerList)
                {
                    // The loop casts each item to SelectableLayerVM, the only type layerList
                    // creates.
                    layer.PropertyChanged -= OnLayerPropertyChanged;
                    layer.motionSeriesMap.Clear();
                    layer.previouslySelectedMotionIds.Clear();
                }

                // Assign and set up new layers
                LayerList = new ObservableCollection<ISelectableLayer>(
                    layerList.Select(layer =>
                    {
                        layer.PropertyChanged += OnLayerPropertyChanged;
                        return layer;
                    })
                );

                // Set first layer selected by default without triggering chart rebuild
                if (LayerList.Count > 0)
                {
                    // Selecting the first layer by default under suppressRebuild avoids a rebuild
                    // before results are pushed to the tabs.
                    suppressRebuild = true;
                    LayerList[0].IsSelected = true;
                    suppressRebuild = false;
                }
            }
            OnPropertyChanged(nameof(layerList));
        }
        /// <summary>
        /// Refreshes every bound summary property, runs UpdateData and then re-applies the current
        /// colour mode. The command broadcasts ColorModeChangedMessage, which sets this instance's
        /// flags again through its own handler.
        /// </summary>
        private void NotifyAll()
        {
            OnPropertyChanged(nameof(soilProfiles));
            OnPropertyChanged(nameof(SelectedSoilProfile));
            OnPropertyChanged(nameof(MultipleProfiles));
            OnPropertyChanged(nameof(motionList));
            OnPropertyChanged(nameof(layerList));
            OnPropertyChanged(nameof(EnableDisplacementAnimation));
            OnPropertyChanged(nameof(ResultsError));
            OnPropertyChanged(nameof(resultsUnavailableMessage));
            // UpdateData runs after the notifications, so the views see the new flags before the
            // charts are rebuilt.
            UpdateData();

            // Re-apply the currently selected color mode
            var mode = WeakReferenceMessenger.Default.Send(new SelectedColorModeRequestMessage());
            // The reply is the mode held by whichever object answers
            // SelectedColorModeRequestMessage.
            if (mode != null)
            {
                if (mode == eColorMode.MotionColor) ChangeToMotionColorMode.Execute(this);
                else ChangeToBlendColorMode.Execute(this);
            }

        }
        /// <summary>
        /// Returns one chart per tab, in the order the tabs were added to the lookup.
        /// </summary>
        public IList<ChartViewModel> getChartViewModels()
        {
            return chartViewModelsLookup.Values.Select(x => x.chartViewModel).ToList();
        }
        #endregion
        #region Data Loading Functions
        /// <summary>
        /// Reads results for each motion in turn. Standard motions under the finite element solver
        /// come from the FEM reader; every other motion comes from its result database. Each read
        /// step has its own try, so one failing data set is logged and the rest still load.
        /// </summary>
        private static void LoadDatabaseData(IProfile profile, IList<IMotion> motions, IList<ISelectableLayer> layers, IProjectSettings projectSettings, IMotionProvider motionProvider, IProfileResultDirectoryProvider profileResultDirectoryProvider, DatabaseResultReader DatabaseResultReader, FEMResultReader FEMResultReader, IndividualProfileResultsProvider updatedNewResults, ResultsErrorTracker? motionErrorTracker = null, bool loadMotionLevelData = true)
        {
            // Settings are read once, outside the motion loop.
            bool generateExcessPWP = projectSettings.generateExcessPWP;
            bool displacementAnimation = projectSettings.displacementAnimation;
            bool isFEM = projectSettings.solverType == SolverType.FiniteElementMethod;
            
            foreach (var motion in motions)
            {
                try
                {
                    if (motion == null)
                        throw new ArgumentNullException(nameof(motion));
                    // Complementary motions have different records in the results, maps to 'target' motion.
                    bool isComplementary = motion.Type == eMotionVMType.Complementary_Equivalent_Linear;
                    // Complementary nonlinear motions read their own database path, while
                    // complementary equivalent-linear motions read the database of their source
                    // motion.
                    bool isNonlinear = motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress;
                    // Excess pore pressure is read only for standard motions, and only when the
                    // project generates it.
                    bool isExcessPWPAllowed = generateExcessPWP && !isComplementary && !isNonlinear;
                    // The FEM reader handles every layer and the motion-level data for these
                    // motions itself; loadMotionLevelData is passed on to it.
                    if (isFEM && !isNonlinear && !isComplementary)
                    {
                        var filepath = profileResultDirectoryProvider.GetFEMResultDatabaseFilePath(profile, motion);
                        try
                        {
                            FEMResultReader.LoadResults(filepath, updatedNewResults, motionProvider, profile, motion, layers, isExcessPWPAllowed, projectSettings.inputMotionConfiguration.enumValue, displacementAnimation, loadMotionLevelData);
                        }
                        catch
                        {
                            motionErrorTracker?.Log(profile.Name, motion.Name, "FEM results failed");
                        }
                        // The database path below is skipped for FEM motions.
                        continue;
                    }
                    // One connection per motion, disposed when the block ends, including when
                    // continue leaves early.
                    using (var connection = DatabaseConnectionFactory.CreateConnection(isComplementary ? profileResultDirectoryProvider.GetComplementaryResultDatabasePath(profile, motion.SourceMotion) : profileResultDirectoryProvider.GetResultDatabaseFilePath(profile, motion)))
                    {
                        // Load time history, response spectra and Fourier amplitude spectra data for each layer
                        foreach (var layer in layers)
                        {
                            // A bedrock entry has no database record, so its data is computed from
                            // the deconvolved top-of-rock acceleration file.
                            if (layer.Layer is IBedrockLayer) // Layer output needs special treatment for bedrock previously computed by deconvolution
                            {
                                try
                                {
                                    // A complementary motion uses its source motion's bedrock
                                    // file.
                                    var motionParent = isComplementary ? motion.SourceMotion : motion;
                                    var motionFilePath = profileResultDirectoryProvider.GetDeconvolutionBedrockMotionFilePath(profile, motionParent);
                                    // The missing-file case is logged with its path, and the load
                                    // goes on with the next layer.
                                    if (!File.Exists(motionFilePath))
                                    {
                                        throw new FileNotFoundException($"Top-of-rock motion file not found: {motionFilePath}");
                                    }
                                    var accelData = DeconvolutionResultReader.ReadMotionAccelerationTimeHistoryData(motionFilePath);
                                    SetTopOfRockData(motion, layer, accelData, updatedNewResults);
                                }
                                catch (Exception ex)
                                {
                                    motionErrorTracker?.Log(profile.Name, motion.Name, $"Top-of-rock results failed to load: {ex.Message}");
                                }
                            }
                            else // Regular ol layer output
                            {
                                // The database is indexed by 1-based layer number, so layer 3 in
                                // the profile is read with index 3.
                                int layerIndex = layer.Layer.Index1Based; // Map to the database index so it returns the correct layer
                                try
                                {
                                    // Time history, response spectra and Fourier spectra each have
                                    // their own try, so one missing table does not drop the other
                                    // two.
                                    var timeHistoryData = DatabaseResultReader.ReadTimeHistoryData(connection, layerIndex, isExcessPWPAllowed);                        
                                    updatedNewResults.SetData(motion, layer, timeHistoryData);
                                }
                                catch
                                {
                                    motionErrorTracker?.Log(profile.Name, motion.Name, "Time history data failed on some layers");
                                }
                                try
                                {
                                    var responseSpectraData = DatabaseResultReader.ReadResponseSpectraData(connection, layerIndex);
                                    updatedNewResults.SetData(motion, layer, responseSpectraData);
                                }
                                catch
                                {
                                    motionErrorTracker?.Log(profile.Name, motion.Name, "Response spectra data failed on some layers");
                                }
                                try
                                {
                                    var FASData = DatabaseResultReader.ReadFourierAmplitudeSpectraData(connection, layerIndex);
                                    updatedNewResults.SetData(motion, layer, FASData);
                                }
                                catch
                                {
                                    motionErrorTracker?.Log(profile.Name, motion.Name, "Fourier amplitude spectra data failed on some layers");
                                }
                            }
                        }
                        // Skips profile, stress and displacement data when only missing layers are
                        // being filled in; the connection is still disposed.
                        if (!loadMotionLevelData) continue;
                        // Load profile data
                        try
                        {
                            var profileData = DatabaseResultReader.ReadProfileData(connection, isExcessPWPAllowed);
                            updatedNewResults.SetData(motion, profileData);
                        }
                        catch
                        {
                            motionErrorTracker?.Log(profile.Name, motion.Name, "Profile data failed");
                        }
                        // Manage mobilized stress data
                        try
                        {
                            var stressData = DatabaseResultReader.ReadStressData(connection);
                            // Raw stress rows are turned into a step-wise profile over the
                            // profile's soil layers before storing.
                            var mobilizedStressProfileData = SoilLayerHelpers.CreateStepMobilizedStressProfile(profile.soilLayers, stressData);
                            updatedNewResults.SetMobilizedStressData(motion, mobilizedStressProfileData);
                        }
                        catch
                        {
                            motionErrorTracker?.Log(profile.Name, motion.Name, "Mobilized stress data failed");
                        }
                        // Displacement data is read only when animation is enabled, sized by the
                        // profile's soil layer count.
                        if (displacementAnimation)
                        {
                            try
                            {
                                var displacementData = DatabaseResultReader.ReadRealTimeDisplacementData(connection, profile.soilLayers.Count);
                                updatedNewResults.SetData(motion, displacementData);
                            }
                            catch
                            {
                                motionErrorTracker?.Log(profile.Name, motion.Name, "Real time displacement data failed");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Catches failures that escape the inner steps, such as opening the database;
                    // the motion is logged and the loop moves on.
                    motionErrorTracker?.Log(profile.Name, motion.Name, "Could not open result database");
                }
            }
        }

        /// <summary>
        /// Per motion, checks the non-convergence ID file, then reads and stores strain convergence
        /// data. Each failure becomes an InvalidOperationException whose message is logged, so one
        /// bad motion does not stop the others.
        /// </summary>
        private static void LoadCheckConvergenceData(IProfile profile, IList<IMotion> motionsCheckConvergence, IProfileResultDirectoryProvider profileResultDirectoryProvider, IndividualProfileResultsProvider updatedNewResults, ResultsErrorTracker? motionErrorTracker = null)
        {
            // Paths are built from each motion's SourceMotion, so complementary motions read their
            // source motion's files.
            foreach (var motion in motionsCheckConvergence)
            {
                try
                {
                    // Check for non-convergence
                    string nonConvergencePath;
                    try
                    {
                        // A failure to build the path is turned into a generic message.
                        nonConvergencePath = profileResultDirectoryProvider.GetStrainNonConvergenceIdFilePath(profile, motion.SourceMotion);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException("Convergence data failed");
                    }
                    // If the file has any IDs, the motion is logged as non-converged and its
                    // convergence data is not read.
                    if (File.Exists(nonConvergencePath))
                    {
                        var nonConvergenceIds = ConvergenceResultReader.ReadStrainNonConvergenceIdData(nonConvergencePath);
                        if (nonConvergenceIds.Any())
                        {
                            throw new InvalidOperationException("Non-convergence data detected: Please review model input");
                        }
                    }
                    // Read strain convergence data - also needed to account for non-convergence
                    List<List<double>> convergenceData = new List<List<double>>();
                    try
                    {
                        // The data is stored before the validity check below, so an empty read is
                        // still kept for the motion.
                        convergenceData = ConvergenceResultReader.ReadStrainConvergenceData(profileResultDirectoryProvider.GetStrainConvergenceFilePath(profile, motion.SourceMotion)); // Read results as is from .dat
                        updatedNewResults.SetStrainConvergenceData(motion, convergenceData);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException("Convergence data failed");
                    }
                    // Check for end of analysis metadata
                    if (!convergenceData.Any() || convergenceData.All(row => !row.Any()))
                    {
                        // Read data with no rows, or with only empty rows, is logged as invalid.
                        throw new InvalidOperationException("Convergence data read, but invalid");
                    }
                }
                catch (Exception ex)
                {
                    motionErrorTracker?.Log(profile.Name, motion.Name, ex.Message);
                }
            }
        }
        /// <summary>
        /// Reads deconvolution output for each motion. Layers read per-layer acceleration and
        /// transfer-function files by their 1-based index. When bedrock output is enabled, the last
        /// list entry is read from the bedrock files. For example, [L1, L2, Top of rock] reads L1
        /// and L2 as layers and the last entry as bedrock.
        /// </summary>
        private static void LoadDeconvolutionData(IProfile profile, IList<IMotion> motions, IList<ISelectableLayer> layers, bool bedrockOutputDeconvolution, IProfileResultDirectoryProvider profileResultDirectoryProvider, IndividualProfileResultsProvider updatedNewResults, ResultsErrorTracker? motionErrorTracker = null)
        {
            // Try to read data from each motion processed
            foreach (var motion in motions)
            {
                try
                {
                    if (motion == null)
                        throw new ArgumentNullException(nameof(motion));
                    // Handle layers
                    if (layers == null || layers.Count == 0)
                        continue;
                    // An empty or null layer list skips the motion without logging anything.
                    IList<ISelectableLayer> nonBedrockLayers;
                    // Without bedrock output every entry is a soil layer.
                    if (!bedrockOutputDeconvolution)
                    {
                        nonBedrockLayers = layers; // all layers are non-bedrock
                    }
                    else
                    {
                        // The last entry is held back for the bedrock files; this matches
                        // layerList, which appends the bedrock entry after the soil layers.
                        var trimmed = layers.Take(layers.Count - 1).ToList();
                        nonBedrockLayers = trimmed;
                    }
                    // Null when bedrock output is off, so the bedrock block below is skipped.
                    var maybeBedrockLayer = bedrockOutputDeconvolution ? layers.Last() : null;
                    // Each layer has its own try, so a missing file for one layer does not stop
                    // the rest.
                    foreach (var layer in nonBedrockLayers) // These records are treated as layers
                    {
                        try
                        {
                            var accelData = DeconvolutionResultReader.ReadMotionAccelerationTimeHistoryData(
                                profileResultDirectoryProvider.GetDeconvolutionLayerMotionFilePath(profile, motion, layer.Layer.Index1Based)
                            );
                            var TFData = DeconvolutionResultReader.ReadFourierAmplitudeSpectraTransferFunctionData(
                                profileResultDirectoryProvider.GetDeconvolutionLayerFASTransferFunctionFilePath(profile, motion, layer.Layer.Index1Based)
                            );
                            SetDeconvolutionData(profile, motion, layer, accelData, TFData, updatedNewResults);
                        }
                        catch
                        {
                            motionErrorTracker?.Log(profile.Name, motion.Name, "Deconvolution results failed to load on some layers");
                        }
                    }
                    // Now handle bedrock layer separately if needed
                    if (maybeBedrockLayer != null)
                    {
                        try
                        {
                            // If the last entry is not bedrock, this is logged as a bedrock load
                            // failure and that entry gets no data.
                            if (maybeBedrockLayer.Layer is not IBedrockLayer)
                                throw new InvalidOperationException("Expected bedrock as last layer");
                            var accelData = DeconvolutionResultReader.ReadMotionAccelerationTimeHistoryData(
                                profileResultDirectoryProvider.GetDeconvolutionBedrockMotionFilePath(profile, motion)
                            );
                            var transferFunctionData = DeconvolutionResultReader.ReadFourierAmplitudeSpectraTransferFunctionData(
                                profileResultDirectoryProvider.GetDeconvolutionBedrockFASTransferFunctionFilePath(profile, motion)
                            );
                            SetDeconvolutionData(profile, motion, maybeBedrockLayer, accelData, transferFunctionData, updatedNewResults);
                        } catch
                        {
                            motionErrorTracker?.Log(profile.Name, motion.Name, "Deconvolution results failed to load on bedrock layer");
                        }

                    }
                }
                catch
                {
                    motionErrorTracker?.Log(profile.Name, motion.Name, "Could not start loading deconvolution data");
                }
            }
        }
        /// <summary>
        /// Computes a bedrock layer's time history, Fourier spectrum and response spectrum from an
        /// acceleration record alone. Strain, stress and pore pressure do not exist in this record
        /// and are set to zero.
        /// </summary>
        private static void SetTopOfRockData(IMotion motion, ISelectableLayer layer, MotionFileData accelData, IndividualProfileResultsProvider updatedNewResults)
        {
            // The arrays are shared by the three calculations below.
            var accelerations = accelData.Accels.ToArray();
            var times = accelData.Times.ToArray();

            // Time history
            var groundSeismicData = EarthquakeDataGenerator.GenerateSeismicTimeSeries(accelerations, times, accelData.NumPoints, accelData.TimeStep, motion.unitProvider.Gravity);
            // Each generated sample becomes one time history row with its acceleration, velocity,
            // displacement and Arias intensity.
            var groundTimeHistoryData = groundSeismicData.Select(sd =>
                new TimeHistoryData(
                    time: sd.Time,
                    accel: sd.Acceleration,
                    vel: sd.Velocity,
                    disp: sd.Displacement,
                    arias: sd.AriasIntensity,
                    strain: 0.0,
                    stress: 0.0,
                    pwp: 0.0,
                    effectiveVerticalStress: 0.0
                )).ToList();
            updatedNewResults.SetData(motion, layer, groundTimeHistoryData);

            // Fourier amplitude
            List<(double Frequency, double FourierAmplitude)> groundFourierAmplitudeFrequencyData = new();
            // Fills the list with (frequency, amplitude) pairs for the acceleration record.
            FourierSpectrumHelpers.CalculateFourierAmplitudeSpectrum(
                accelerations,
                accelData.NumPoints,
                accelData.TimeStep,
                groundFourierAmplitudeFrequencyData
            );
            // Normalize to original boundary motion
            var refData = motion.fourierAmplitudeFrequencyData.ToList();
            // Ratios are computed only when the new spectrum and the motion's own input spectrum
            // have the same number of points. Otherwise every ratio stays 0.
            bool canNormalize = refData.Count == groundFourierAmplitudeFrequencyData.Count;

            var groundFasData = new List<FourierAmplitudeSpectraData>(groundFourierAmplitudeFrequencyData.Count);
            for (int i = 0; i < groundFourierAmplitudeFrequencyData.Count; i++)
            {
                var (frequency, amplitude) = groundFourierAmplitudeFrequencyData[i];
                // Amplitude 0.4 against a reference of 0.2 gives a ratio of 2.0; a zero reference
                // gives 0 instead of dividing by zero.
                double fasRatio = 0.0;
                if (canNormalize)
                {
                    double refAmp = refData[i].Item2;
                    fasRatio = refAmp != 0.0 ? amplitude / refAmp : 0.0;
                }
                groundFasData.Add(new FourierAmplitudeSpectraData(frequency, amplitude, fasRatio));
            }
            updatedNewResults.SetData(motion, layer, groundFasData);

            // Response spectra
            var SpectraAmplitudeData = new List<(double period, double spectralAcceleration)>();
            // The response spectrum uses the default damping from DSHelper and fills a list of
            // (period, spectral acceleration) pairs.
            MotionHelpers.Rs(
                accelerations,
                accelData.NumPoints,
                accelData.TimeStep,
                DSHelper.defaultDamping,
                SpectraAmplitudeData
            );
            // A period of 0.5 gives an inverse period of 2.0; a zero period becomes positive
            // infinity instead of dividing by zero.
            var groundSpectraData = SpectraAmplitudeData.Select(x =>
                new ResponseSpectraData(
                    period: x.period,
                    inversePeriod: x.period != 0.0 ? 1.0 / x.period : double.PositiveInfinity, // Convert period to natural frequency
                    rs: x.spectralAcceleration
                )).ToList();
            updatedNewResults.SetData(motion, layer, groundSpectraData);
        }
        /// <summary>
        /// Same derivation as SetTopOfRockData, except the Fourier ratio comes from the transfer
        /// function file. The two spectra must have the same number of points. A mismatch throws
        /// after the time history is stored, leaving that layer with time history but no Fourier or
        /// response spectra, and LoadDeconvolutionData logs it.
        /// </summary>
        private static void SetDeconvolutionData(IProfile profile, IMotion motion, ISelectableLayer layer, MotionFileData accelData, IList<FASTransferFunctionData> TFData, IndividualProfileResultsProvider updatedNewResults)
        {
            // Set the acceleration data directly from what we got out of layer1.out
            var accelerations = accelData.Accels.ToArray();
            var times = accelData.Times.ToArray();

            // Time history
            var groundSeismicData = EarthquakeDataGenerator.GenerateSeismicTimeSeries(accelerations, times, accelData.NumPoints, accelData.TimeStep, motion.unitProvider.Gravity);
            var groundTimeHistoryData = groundSeismicData.Select(sd =>
                new TimeHistoryData(
                    time: sd.Time,
                    accel: sd.Acceleration,
                    vel: sd.Velocity,
                    disp: sd.Displacement,
                    arias: sd.AriasIntensity,
                    strain: 0.0,
                    stress: 0.0,
                    pwp: 0.0,
                    effectiveVerticalStress: 0.0
                )).ToList();
            updatedNewResults.SetData(motion, layer, groundTimeHistoryData);

            // Fourier amplitude
            List<(double Frequency, double FourierAmplitude)> groundFourierAmplitudeFrequencyData = new();
            FourierSpectrumHelpers.CalculateFourierAmplitudeSpectrum(
                accelerations,
                accelData.NumPoints,
                accelData.TimeStep,
                groundFourierAmplitudeFrequencyData
            );
            // This (groundFourierAmplitudeFrequencyData) SHOULD be 1:1 correspondence with TFData (FourierAmplitudeSpectraTransferFunctionData)
            if (TFData.Count != groundFourierAmplitudeFrequencyData.Count)
                throw new InvalidOperationException("Mismatch in number of points between read and calculated Fourier spectrum data");
            // Points are paired by index: the computed frequency and amplitude at i go with the
            // transfer-function ratio at i.
            var groundFasData = new List<FourierAmplitudeSpectraData>();
            for (int i = 0; i < TFData.Count; i++)
            {
                var (frequency, amplitude) = groundFourierAmplitudeFrequencyData[i];
                // Taken as read from the file; no ratio is recomputed here.
                var deconvolutionFasRatio = TFData[i].FASRatio;

                groundFasData.Add(new FourierAmplitudeSpectraData(
                    frequency: frequency,
                    fas: amplitude,
                    fasRatio: deconvolutionFasRatio
                ));
            }
            updatedNewResults.SetData(motion, layer, groundFasData);

            // Response spectra
            var SpectraAmplitudeData = new List<(double period, double spectralAcceleration)>();
            // Same response spectrum calculation and default damping as the top-of-rock case.
            MotionHelpers.Rs(
                accelerations,
                accelData.NumPoints,
                accelData.TimeStep,
                DSHelper.defaultDamping,
                SpectraAmplitudeData
            );
            // Period to inverse period as in SetTopOfRockData, with a zero period becoming
            // positive infinity.
            var groundSpectraData = SpectraAmplitudeData.Select(x =>
                new ResponseSpectraData(
                    period: x.period,
                    inversePeriod: x.period != 0.0 ? 1.0 / x.period : double.PositiveInfinity, // Convert period to natural frequency
                    rs: x.spectralAcceleration
                )).ToList();
            updatedNewResults.SetData(motion, layer, groundSpectraData);
        }
        
        #endregion

    }
}
