/*
 * Backs a motion tab that lists the project's motions, grouped by folder, and plots the selected
 * ones as time histories in a five-pane chart (acceleration, velocity, displacement, Arias
 * intensity, Housner intensity), next to a frequency-domain chart. The local motions list mirrors
 * the motion provider's list and is kept in step by messenger handlers for added, overwritten,
 * deleted and reloaded motions. Selection changes flow into OnMotionSelectionChanged, which waits
 * 500 ms on a background task and then calls BuildAllSeries on the UI dispatcher; BuildAllSeries
 * only adds series for newly selected motions and removes those of deselected ones, tracked by
 * motion ID. Bulk selection changes set the suppress flag so per-motion events are ignored and one
 * rebuild follows. Unsubscribe detaches the handlers that the constructor and RegisterMessages
 * attach.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Concurrent;
using CommonCode;

using LORRAVIA;
using LORRAVIA.CommonCode;
using LORRAVIA.Charting;
using PaneViewModel = LORRAVIA.Charting.PaneViewModel;

using Dallatix.Scripting.RPCSupport;

using DeepSoilProject.Helpers;
using DeepSoil.ViewModels;
using DeepSoilProject.Clients;

namespace DeepSoilProject.ViewModels
{
    public partial class MotionViewVM : ViewVM, IHaveChartViewModels
    {
        /// <summary>
        /// While true, Motion_PropertyChanged ignores every event, so a loop that changes many
        /// selections triggers one OnMotionSelectionChanged afterwards instead of one per motion.
        /// </summary>
        bool suppress = false;

        /// <summary>
        /// Last seen input-motion mode; ApplyInputMotionConfigurationChange compares these with the
        /// current project settings to detect a switch into or out of a mode.
        /// </summary>
        private bool _isBiDirectional;
        private bool _isTriDirectional;

        /// <summary>
        /// Set true when a debounced rebuild starts, and reset at the end of BuildAllSeries to the
        /// frequency-domain chart's own loading flag; the constructor also mirrors that flag
        /// whenever it changes.
        /// </summary>
        [ObservableProperty]
        bool chartLoading = false;
        /// <summary>
        /// Source for the newest pending rebuild; each selection change cancels the previous one,
        /// so only the last change inside the delay window rebuilds the chart.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Debounce delay, in milliseconds, between a selection change and the chart rebuild.
        /// </summary>
        private const int buildSeriesDelay = 500;

        private string errorMessage = string.Empty;
        /// <summary>
        /// IDs of the motions plotted by the last BuildAllSeries call; the next incremental build
        /// removes the series of any ID here that is no longer selected.
        /// </summary>
        private HashSet<Guid> _previouslySelectedMotionIds = new HashSet<Guid>();
        /// <summary>
        /// Maps a motion ID to its five series, one per pane, so a deselected motion's series can
        /// be removed and an already plotted motion is not built again.
        /// </summary>
        private Dictionary<Guid, List<ChartSeries>> _motionSeriesMap = new Dictionary<Guid, List<ChartSeries>>();

        #region Computed Properties
        /// <summary>
        /// Rebuilt from scratch by RegroupMotions each time the motion list changes.
        /// </summary>
        public ObservableCollection<MotionGroup> GroupedMotions { get; } = new();
        /// <summary>
        /// The chartViewModel property reads from and writes through this object.
        /// </summary>
        private MotionChartViewVM motionChartViewVM { get; set; } = new MotionChartViewVM();

        /// <summary>
        /// Every entry gets Motion_PropertyChanged and the unit provider attached when it is added
        /// here.
        /// </summary>
        public IList<IMotion> motions { get; set; } = new ObservableCollection<IMotion>();

        #endregion
        /// <summary>
        /// Order matters: motions is filled before the grid and BuildAllSeries read it, the chart
        /// is set up before BuildAllSeries plots into it, and the current mode is recorded after
        /// RegroupMotions so the first settings change is compared against it.
        /// </summary>
        public MotionViewVM(IMotionProvider motionProvider, IProvideUnits unitProvider, IProjectSettings projectSettings, bool allowAddMotions = false) : base()
        {
            this.unitProvider = unitProvider;
            this.projectSettings = projectSettings;
            // The cast throws InvalidCastException when the given provider is not a
            // MotionProvider.
            this.motionProvider = (MotionProvider)motionProvider;
            this.AllowAddMotions = allowAddMotions;

            //loop through all of the motions.. may have to do this whenever the motions property is updated.
            foreach (IMotion m in motionProvider.motionList)
            {
                // The handler is attached so any isSelected change outside suppressed loops
                // schedules a rebuild.
                this.motions.Add(m);
                m.PropertyChanged += Motion_PropertyChanged;
                m.unitProvider = unitProvider;
            }

            // The grid receives the same list instance that this class adds to and removes from.
            motionPropertiesGridVM = new MotionPropertiesGridVM(motions);

            FrequencyDomainPlots = new FrequencyDomainPlotsVM(motionProvider.motionList, unitProvider, "Frequency-Domain", true, true);
            // Mirrors the frequency-domain chart's loading flag into this view's ChartLoading.
            FrequencyDomainPlots.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(FrequencyDomainPlotsVM.ChartLoading):
                        ChartLoading = FrequencyDomainPlots.ChartLoading;
                        break;
                }
            };

            #region Charting
            #region Grid Plot Stuff and Options
            XYChartOptions chartOptions = new XYChartOptions() { ShowLegend = false, ChartTitle = "Motions", ChartTitleVisible = false };
            MultipaneChartOptionsViewModel chartOptionsViewModel = new MultipaneChartOptionsViewModel(chartOptions);
            var chartViewModel = new CopyableMultipaneChartVM(chartOptionsViewModel);

            chartOptionsViewModel.XAxisVM.axisOptions.Title = this.unitProvider.addUnitString("Time", this.unitProvider.TimeString);
            // Only the pane in focus shows its content in the options view.
            chartOptionsViewModel.ShowOnlyInFocusedPane = true;

            // Each pane title carries the unit string of its quantity; only the Housner pane,
            // added last, sets ShowXAxis.
            accelerationPane = new PaneViewModel() { Title = this.unitProvider.addUnitString("Acceleration", this.unitProvider.acceleration), ShowYAxis = true, };
            velocityPane = new PaneViewModel() { Title = this.unitProvider.addUnitString("Velocity", this.unitProvider.VelocityString), ShowYAxis = true };
            displacementPane = new PaneViewModel() { Title = this.unitProvider.addUnitString("Displacement", this.unitProvider.length), ShowYAxis = true, };
            ariasIntensityPane = new PaneViewModel() { Title = this.unitProvider.addUnitString("Arias Intensity", this.unitProvider.VelocityString), ShowYAxis = true, };
            housnerIntensityPane = new PaneViewModel() { Title = this.unitProvider.addUnitString("Housner Intensity", this.unitProvider.VelocityString), ShowYAxis = true, ShowXAxis = true };

            chartViewModel.panesSource.Add(accelerationPane);
            chartViewModel.panesSource.Add(velocityPane);
            chartViewModel.panesSource.Add(displacementPane);
            chartViewModel.panesSource.Add(ariasIntensityPane);
            chartViewModel.panesSource.Add(housnerIntensityPane);
            // One Y axis per pane; createSeries ties each series to its pane and axis by
            // reference, so the order of yAxisSource need not follow the pane order.
            yAxisAcceleration = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel() { Title = accelerationPane.Title, Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 11 } }
            });
            yAxisDisplacement = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel() { Title = displacementPane.Title, Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 11 } }
            });
            yAxisVelocity = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel() { Title = velocityPane.Title, Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 11 } }
            });
            yAxisAriasIntensity = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel() { Title = ariasIntensityPane.Title, Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 11 } }
            });
            yAxisHousnerIntensity = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel() { Title = housnerIntensityPane.Title, Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 10 } }
            });
            chartViewModel.yAxisSource.Add(yAxisAcceleration);
            chartViewModel.yAxisSource.Add(yAxisDisplacement);
            chartViewModel.yAxisSource.Add(yAxisVelocity);
            chartViewModel.yAxisSource.Add(yAxisAriasIntensity);
            chartViewModel.yAxisSource.Add(yAxisHousnerIntensity);

            // Runs after all axes are added, so the options view model receives the complete X and
            // Y axis option lists.
            chartOptionsViewModel.UpdateAxisOptionsList(chartViewModel.xAxisSource.Select(x => x.axisOptions).ToList(), chartViewModel.yAxisSource.Select(x => x.axisOptions).ToList());

            // Goes through the setter, which forwards to motionChartViewVM.UpdateChart; it must
            // come before BuildAllSeries, which reads chartViewModel.
            this.chartViewModel = chartViewModel;

            #endregion
            // First build is synchronous with no token, plotting whatever motions are already
            // selected.
            BuildAllSeries();
            #endregion

            // Also refreshes the provider's motion pairs and triplets.
            RegroupMotions();
            _isBiDirectional = IsBiDirectional;
            _isTriDirectional = IsTriDirectional;

            this.motionProvider.PropertyChanged += MotionProvider_PropertyChanged;

            // One properties dialog covers both the time-history chart and the frequency-domain
            // chart.
            this.ChartProperties = new ChartPropertiesDialogUCVM(new List<IChart> { this.chartViewModel, this.FrequencyDomainPlots.chartViewModel });
            this.openInputMotionCommand = new RelayCommand(this.OpenInputMotion);
            this.downloadMotionCommand = new RelayCommand(this.OpenDownloadMotion);

            // Also subscribes OnUnitsUpdated to the unit provider, which Unsubscribe removes
            // again.
            this.RegisterMessages();
        }

        public override void Unsubscribe()
        {

            // Releases the frequency-domain view's subscriptions before this view's own.
            FrequencyDomainPlots.Unsubscribe();
            base.Unsubscribe();
            // Handlers are removed from the motions currently in the provider's list.
            foreach (IMotion m in this.motionProvider.motionList)
            {
                m.PropertyChanged -= Motion_PropertyChanged;
            }
            this.motionProvider.PropertyChanged -= MotionProvider_PropertyChanged;
            unitProvider.OnUnitsUpdated -= OnUnitsUpdated;

            WeakReferenceMessenger.Default.Unregister<ProjectSettingsChangedMessage>(this);
        }

        #region Motion mode Properties
        /// <summary>
        /// Both lists come straight from the provider; MotionProvider_PropertyChanged re-raises
        /// their change notifications under these names.
        /// </summary>
        public IList<HorizontalMotionPairVM> MotionPairs => this.motionProvider.MotionPairs;
        public IList<MotionTripletVM> MotionTriplets => this.motionProvider.MotionTriplets;
        /// <summary>
        /// All three mode properties are read live from the project settings, so they change as
        /// soon as the settings do; per-motion mode holds when neither multi-directional mode is
        /// set.
        /// </summary>
        public bool IsBiDirectional => projectSettings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional;
        public bool IsTriDirectional => projectSettings.inputMotionConfiguration == InputMotionConfiguration.Triirectional;
        public bool IsPerMotionSelectionMode => !IsBiDirectional && !IsTriDirectional;

        /// <summary>
        /// Always refreshes the pair and triplet lists, even when the mode is unchanged.
        /// </summary>
        public void OnMotionModeChanged() => this.ApplyInputMotionConfigurationChange(refreshLists: true);

        private void OnProjectSettingsChanged() => this.ApplyInputMotionConfigurationChange(true);



        /// <summary>
        /// Detects a mode switch by comparing the stored flags with the settings. Example: from
        /// per-motion (false, false) to bi-directional (true, false), motions outside any pair are
        /// deselected under suppress, modeChanged is true, pairs and triplets are refreshed, the
        /// three mode properties are raised and one rebuild is scheduled.
        /// </summary>
        private void ApplyInputMotionConfigurationChange(bool refreshLists)
        {
            var currentIsBiDirectional = this.IsBiDirectional;
            var currentIsTriDirectional = this.IsTriDirectional;

            // Only on entering bi-directional mode; staying in it does not deselect again.
            if (currentIsBiDirectional && !_isBiDirectional)
            {
                this.suppress = true;
                this.motionProvider.DeselectMotionsNotInAnyPair();
                this.suppress = false;
            }

            // Same rule for entering tri-directional mode, using triplets.
            if (currentIsTriDirectional && !_isTriDirectional)
            {
                this.suppress = true;
                this.motionProvider.DeselectMotionsNotInAnyTriplet();
                this.suppress = false;
            }

            // Must be computed before the stored flags are overwritten below.
            bool modeChanged = _isBiDirectional != currentIsBiDirectional || _isTriDirectional != currentIsTriDirectional;

            _isBiDirectional = currentIsBiDirectional;
            _isTriDirectional = currentIsTriDirectional;

            if (refreshLists || modeChanged)
            {
                this.motionProvider.UpdateMotionPairs();
                this.motionProvider.UpdateMotionTriplets();
            }

            // With no mode change there is nothing to re-raise and the chart selection is
            // unchanged.
            if (!modeChanged)
            return;
            
            this.OnPropertyChanged(nameof(IsBiDirectional));
            this.OnPropertyChanged(nameof(IsTriDirectional));
            this.OnPropertyChanged(nameof(IsPerMotionSelectionMode));
            // One rebuild covers all deselections made above while suppress was set.
            this.OnMotionSelectionChanged();
        }

        /// <summary>
        /// Re-raises the provider's pair and triplet changes under this view model's property names
        /// so bindings to MotionPairs and MotionTriplets refresh.
        /// </summary>
        private void MotionProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IMotionProvider.MotionPairs):
                    this.OnPropertyChanged(nameof(this.MotionPairs));
                    break;
                case nameof(IMotionProvider.MotionTriplets):
                    this.OnPropertyChanged(nameof(this.MotionTriplets));
                    break;
            }
        }

        /// <summary>
        /// Select-all acts on the unit of the current mode, checking tri-directional before
        /// bi-directional, and falls back to single motions; one rebuild follows the suppressed
        /// loop.
        /// </summary>
        private void OnToggleSelectAllMotions(ToggleSelectAllMotions m)
        {
            suppress = true;
            if (this.IsTriDirectional)
            {
                foreach (var triplet in motionProvider.MotionTriplets)
                    triplet.IsSelected = m.Value;
            }
            else if (this.IsBiDirectional)
            {
                foreach (var pair in motionProvider.MotionPairs)
                    pair.IsSelected = m.Value;
            }
            else
            {
                foreach (IMotion motion in motionProvider.motionList)
                    motion.isSelected = m.Value;
            }
            suppress = false;
            OnMotionSelectionChanged();
        }

        private void OnToggleSelectAllFolderMotions(ToggleSelectAllFolderMotions m)
        {
            suppress = true;
            // Compared with string equality, so folders match only when the directory strings are
            // identical, including case.
            var folder = Path.GetDirectoryName(m.fileName);
            if (this.IsTriDirectional)
            {
                foreach (var triplet in this.motionProvider.MotionTriplets)
                {
                    // Only the h1 motion's folder decides whether a triplet belongs to the folder;
                    // pairs below follow the same rule.
                    if (Path.GetDirectoryName(triplet.triplet.h1.FileName) == folder)
                        triplet.IsSelected = m.Value;
                }
            }
            else if (this.IsBiDirectional)
            {
                foreach (var pair in this.motionProvider.MotionPairs)
                {
                    if (Path.GetDirectoryName(pair.pair.h1.FileName) == folder)
                        pair.IsSelected = m.Value;
                }
            }
            else
            {
                foreach (IMotion motion in this.motionProvider.motionList)
                {
                    if (Path.GetDirectoryName(motion.FileName) == folder)
                        motion.isSelected = m.Value;
                }
            }
            suppress = false;
            OnMotionSelectionChanged();
        }

        #endregion

        /// <summary>
        /// Zoom all charts on this tab
        /// </summary>
        public void ZoomAllCharts()
        {
            // A chart that owns further charts zooms them itself; any other chart calls its
            // ZoomAll delegate when one is set.
            foreach (ChartViewModel chartViewModel in getChartViewModels())
            {
                if (chartViewModel is IHaveChartViewModels haveChartVMList)
                    haveChartVMList.ZoomAllCharts();
                else
                    chartViewModel?.ZoomAll?.Invoke();
            }
        }

        public void CopyChartImages()
        {
            // Copies both the time-history and frequency-domain charts.
            DeepSoilChartViewModel.CopyChartImagesToClipboardStatic(getChartViewModels());
        }

        #region Methods/Functions
        /// <summary>
        /// Retitles the Y axes and recalculates each MotionVM's seismic data in the new units.
        /// </summary>
        private void OnUnitsUpdated()
        {
            yAxisAcceleration.axisOptions.Title = this.unitProvider.addUnitString("Acceleration", this.unitProvider.acceleration);
            yAxisDisplacement.axisOptions.Title = this.unitProvider.addUnitString("Displacement", this.unitProvider.length);
            yAxisVelocity.axisOptions.Title = this.unitProvider.addUnitString("Velocity", this.unitProvider.velocity);
            yAxisAriasIntensity.axisOptions.Title = this.unitProvider.addUnitString("Arias Intensity", this.unitProvider.velocity);
            yAxisHousnerIntensity.axisOptions.Title = this.unitProvider.addUnitString("Housner Intensity", this.unitProvider.velocity);

            foreach (MotionVM m in motions.OfType<MotionVM>())
            {
                m.RecalculateSeismicDataForUnits();
            }

            // A forced rebuild is needed because cached series hold values in the old units, and
            // the incremental path would keep them, since the selected IDs have not changed.
            BuildAllSeries(true);
        }
        #endregion


        #region Properties
        public MotionPropertiesGridVM motionPropertiesGridVM { get; private set; }

        public bool isMultipane => true;

        public ICommand openInputMotionCommand { get; private set; }
        public ICommand downloadMotionCommand { get; private set; }

        /// <summary>
        /// The confirmation box is shown while the arguments to DeleteMotions are evaluated, and
        /// its result decides whether anything is deleted.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanDelete))]
        private void deleteSelectedMotion()
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            // A property cannot be passed by ref, so the provider goes through a local copy and is
            // written back afterwards.
            var provider = motionProvider;
            // Only motions with a file name go forward, and duplicate paths are removed case-insensitively.
            // DeleteMotions then looks the motions up again by file name.
            var motionPathsForDelete = motions.Where(m => m.isSelected).Select(m => m.FileName).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            DeleteMotions(ref provider, motionPathsForDelete, dialogLauncher.ShowOkCancelErrorMessageBox("Delete selected motions", "This action will delete all selected motion files. Are you sure ?"));
            motionProvider = provider;

            // Recomputed because the deleted motions may have been the selected ones.
            CanDelete = this.AnyMotionSelected();
        }

        [RelayCommand()]
        private void motionFolders()
        {
            FileCommands.LaunchPreferences();
        }

        /// <summary>
        /// Always the concrete MotionProvider type, because the constructor casts to it.
        /// </summary>
        public MotionProvider motionProvider { get; private set; }


        public bool AllowAddMotions
        {
            get; set;
        }

        /// <summary>
        /// NotifyCanExecuteChangedFor re-queries deleteSelectedMotionCommand whenever this changes,
        /// so the delete command is enabled only while a motion is selected.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(deleteSelectedMotionCommand))]
        bool canDelete = false;


        /// <summary>
        /// Updated after the debounced rebuild and after a delete message, not at once on each
        /// selection change.
        /// </summary>
        [ObservableProperty]
        bool anyMotionsSelected = false;

        /// <summary>
        /// The tab never reports unsaved changes.
        /// </summary>
        public override bool hasChangeOccured
        {
            get
            {
                return false;
            }
        }

        public override ViewState viewType => ViewState.Motions;
        #endregion

        public override string GetErrorMessage() => this.errorMessage;

        public override void SaveInitialState()
        {
            // Nothing specific to verify
        }

        public override bool ValidateAndSave()
        {
            // No changes specific to this tab to save
            return true;
        }

        /// <summary>
        /// Ignored entirely while suppress is set; both the isSelected change and the "IList" name
        /// lead to the same debounced rebuild.
        /// </summary>
        private void Motion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.suppress)
                return;

            switch (e.PropertyName)
            {
                case nameof(IMotion.isSelected):
                case "IList":
                    this.OnMotionSelectionChanged();
                    break;
            }
        }

        /// <summary>
        /// CanDelete, the broadcast and the grid update happen at once; only the chart rebuild is
        /// delayed. Example: clicks at 0, 200 and 400 ms cancel the first two delays, so a single
        /// build runs at about 900 ms.
        /// </summary>
        private void OnMotionSelectionChanged()
        {
            CanDelete = this.AnyMotionSelected();
            WeakReferenceMessenger.Default.Send(new MotionListSelectedChangedMessage());
            _cts?.Cancel();

            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            // Captured here, because the build must run on the UI thread that owns the chart
            // collections.
            var dispatcher = Application.Current.Dispatcher;

            Task.Run(async () =>
            {
                try
                {
                    ChartLoading = true;
                    //debounce
                    await Task.Delay(buildSeriesDelay, token);
                    token.ThrowIfCancellationRequested();
                    // Invoke blocks the background task until the build finishes; BuildAllSeries
                    // also checks the token between motions.
                    dispatcher.Invoke(() => BuildAllSeries(token: token));

                    // Copied from CanDelete, which already reflects whether any motion is
                    // selected.
                    AnyMotionsSelected = CanDelete;
                }
                catch (TaskCanceledException)
                {
                    // normal when user selects quickly
                }
            }, token);


            motionPropertiesGridVM.UpdateMotions(this.motions);
        }
        #region Messages
        /// <summary>
        /// Only isSelected is checked, so motions of every type count.
        /// </summary>
        private bool AnyMotionSelected() => this.motions.Any(x => x.isSelected);

        /// <summary>
        /// Called once from the constructor; each handler keeps motions, the grid and the folder
        /// groups in step with the provider.
        /// </summary>
        public void RegisterMessages()
        {
            // DeleteMotions has already removed these motions from the provider; removing them
            // here drops them from the selection, so the incremental build removes their series.
            WeakReferenceMessenger.Default.Register<MotionDeleteMessage>(this, (r, m) =>
            {
                if (m.Value != null)
                {
                    foreach(var m1 in m.Value)
                        this.motions.Remove(m1);
                }
                this.BuildAllSeries();
                this.motionPropertiesGridVM.UpdateMotions(this.motions);
                AnyMotionsSelected = AnyMotionSelected();
                this.RegroupMotions();
            });

            // The provider reloads its list with the new options, so handlers are detached from
            // the old motions and attached to the provider's current ones before the list is
            // rebuilt.
            WeakReferenceMessenger.Default.Register<SaveOptionsMessage>(this, (r, m) =>
            {
                motionProvider.updateMotionProvider(m.Value, unitProvider);
                foreach(IMotion m1 in motions)
                {
                    m1.PropertyChanged -= Motion_PropertyChanged;
                }
                motions.Clear();

                foreach (IMotion m1 in motionProvider.motionList)
                {
                    m1.unitProvider = unitProvider;
                    m1.PropertyChanged += Motion_PropertyChanged;
                    motions.Add(m1);
                }

                //update the motion Grid and messages refresh.
                motionPropertiesGridVM.UpdateMotions(this.motions);
                this.RegroupMotions();
                // Tells other views that the motion list was replaced.
                WeakReferenceMessenger.Default.Send(new ChangeMotionListMessage(this.motions));
            });

            // Both chart messages are forwarded to the time-history chart only.
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartTooltipModeChangedMessageResponse(this.chartViewModel, m);
            });

            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartPropertiesModeChangedMessageResponse(this.chartViewModel, m);
            });

            // Removed again in Unsubscribe.
            unitProvider.OnUnitsUpdated += OnUnitsUpdated;

            WeakReferenceMessenger.Default.Register<ToggleSelectAllMotions>(this, (r, m) => OnToggleSelectAllMotions(m));
            WeakReferenceMessenger.Default.Register<ToggleSelectAllFolderMotions>(this, (r, m) => OnToggleSelectAllFolderMotions(m));
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) => this.OnProjectSettingsChanged());

            // A motion with the same file name already in the provider is not added there a second
            // time, but the motion is always added to the local list.
            WeakReferenceMessenger.Default.Register<MotionAddedMessage>(this, (r, m) =>
            {
                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = unitProvider;

                //if the file isn't in the MotionProvider, add it. else, it's already in the motionProvider and just needs to be added to the dataSource.
                if (MotionSaveSyncHelper.FindMotionByFileName(motionProvider.motionList, m.Value.FileName) == null)
                    motionProvider.motionList.Add(m.Value);

                motions.Add(m.Value);
                motionPropertiesGridVM.UpdateMotions(this.motions);
                this.RegroupMotions();
            });

            // Replaces a local motion that has the same file name, adds the new one to the
            // provider when its file name is missing there, and selects it.
            WeakReferenceMessenger.Default.Register<MotionOverWriteMessage>(this, (r, m) =>
            {
                var existingIMotion = MotionSaveSyncHelper.FindMotionByFileName(motions, m.Value.FileName);

                // The old entry is removed only when it is a MotionVM.
                if (existingIMotion is MotionVM motionFromList)
                {
                    motions.Remove(motionFromList);
                }

                if (MotionSaveSyncHelper.FindMotionByFileName(motionProvider.motionList, m.Value.FileName) == null)
                    motionProvider.motionList.Add(m.Value);

                //update the motion and add it to the motion collection.
                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = unitProvider;
                motions.Add(m.Value);

                //Select the added Motion.
                m.Value.isSelected = true;
                motionPropertiesGridVM.UpdateMotions(this.motions);
                this.RegroupMotions();
            });
        }
        #endregion

        /// <summary>
        /// The dialog launcher and preferences are fetched through request messages; the dialog
        /// receives the current input-motion configuration.
        /// </summary>
        private void OpenInputMotion()
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
            var inputMotionVM = new InputMotionUCVM(motionProvider, unitProvider, preferences, projectSettings.inputMotionConfiguration.enumValue);
            dialogLauncher.ShowDialog(inputMotionVM, true, false);
        }

        /// <summary>
        /// Builds a three-page import wizard; events pass the chosen database client and output
        /// folder from one page to the next.
        /// </summary>
        private void OpenDownloadMotion()
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;

            var serviceSelectionVM = new DatabaseServiceSelectionVM(preferences);
            var parameterSelectionVM = new DatabaseSearchParameterSelectionVM();
            var motionSelectionVM = new DatabaseMotionSelectionVM(motionProvider, unitProvider);

            var wizard = new WizardUCVM("Import records from external databases",
                new ObservableCollection<IWizardPageBase> { serviceSelectionVM, parameterSelectionVM, motionSelectionVM })
            {
                DialogWidth = 700,
                DialogHeight = 500
            };

            // When search parameters load, the parameter and motion pages receive the client
            // chosen on the first page, and the motion page also receives its output folder.
            serviceSelectionVM.OnLoadSearchParamters += () =>
            {
                parameterSelectionVM.SelectedDatabase = serviceSelectionVM.DatabaseClient;
                motionSelectionVM.SelectedDatabase = serviceSelectionVM.DatabaseClient;
                motionSelectionVM.OutputFolderPath = serviceSelectionVM.OutputFolderPath;
            };

            // When results load, the motion page queries the database with the chosen client and
            // filters.
            parameterSelectionVM.OnLoadSearchResults += () =>
            {
                motionSelectionVM.RetrieveDataFromDatabase(serviceSelectionVM.DatabaseClient, parameterSelectionVM.FiltersVM);
            };

            dialogLauncher.ShowDialog(wizard, true, false);
            // Runs after ShowDialog returns, so the motion page is cleaned up whether or not
            // anything was imported.
            motionSelectionVM.Cleanup();
        }

        /// <summary>
        /// Delete the motions that are currently selected in the Motion Tab.
        /// The messages will automatically update the charts and the motion list.
        /// </summary>
        public static void DeleteMotions(ref MotionProvider motionProvider, IList<string> motionNames, bool isDeleted)
        {
            // When the user cancelled, nothing is deleted and no message is sent.
            if (isDeleted)
            {
                var host = WeakReferenceMessenger.Default.Send<UserNotifierRequestMessage>().Response;
                // Blank names are dropped, the rest are trimmed and made unique
                // case-insensitively, so " C:\m\a.txt" and "c:\M\A.TXT" resolve once.
                var distinctNames = motionNames.Where(name => !string.IsNullOrWhiteSpace(name)).Select(name => name.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                var deletablePaths = new List<IMotion>();
                var deletedMotions = new List<IMotion>();

                foreach (var name in distinctNames)
                {
                    // A motion whose file name matches is taken first; otherwise the first motion
                    // whose name matches case-insensitively is taken.
                    var motionToDelete = motionProvider.motionList.FirstOrDefault(m => string.Equals(m.FileName, name, StringComparison.OrdinalIgnoreCase))
                        ?? motionProvider.motionList.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

                    // Two names can resolve to the same motion, one by file name and one by Name,
                    // so the motion is added only once.
                    if (motionToDelete != null && !deletablePaths.Contains(motionToDelete))
                        deletablePaths.Add(motionToDelete);
                }

                // Each motion is handled on its own: a failure shows an error, keeps that motion
                // in the list and goes on with the rest.
                foreach (var motion in deletablePaths)
                {
                    try
                    {
                        // A motion whose file is already missing is still removed from the list.
                        if (File.Exists(motion.FileName))
                            File.Delete(motion.FileName);

                        motionProvider.motionList.Remove(motion);
                        deletedMotions.Add(motion);
                    }
                    catch (Exception ex)
                    {
                        var message = $"Failed to delete {motion.FileName}: {ex.Message}";
                        host.RaiseErrorMessage(new MessageBoxInfo(message, "Delete Error", MessageBoxButton.OK, MessageBoxImage.Error), new ScriptingExceptionInfo(Grpc.Core.StatusCode.Internal, message, MessageBoxResult.OK));
                    }
                }

                // The handler registered in RegisterMessages updates the local list and charts
                // from this message.
                if (deletedMotions.Count > 0)
                    WeakReferenceMessenger.Default.Send(new MotionDeleteMessage(deletedMotions));
            }
        }

        #region Chart Utilities

        /// <summary>
        /// Plots every selected MotionVM in SelectionIndex order. A forced rebuild clears all
        /// series, options and tracking first; otherwise only the series of motions deselected
        /// since the last call are removed. Each newly selected motion gets five series, the axis
        /// ranges cover all selected motions, and the new series are added in a single batch at the
        /// end.
        /// </summary>
        public void BuildAllSeries(bool forceRebuild = false, CancellationToken? token = null)
        {
            var motionsToPlot = this.motions.OfType<MotionVM>().Where(m => m.isSelected).OrderBy(m => m.SelectionIndex).ToList();
            var currentMotionIds = motionsToPlot.Select(m => m.ID).ToHashSet();

            string timeLabel;
            double minA, maxA, minD, maxD, minV, maxV, minAaria, maxAaria, minHousner, maxHousner;
            List<IChartSeries> series;
            if (forceRebuild)
            {
                // Clearing the map and the ID set means every selected motion is built again
                // below.
                this.chartViewModel.seriesDataSource.Clear();
                this.chartViewModel.Options.clearSeriesOptions();
                this._motionSeriesMap.Clear();
                this._previouslySelectedMotionIds.Clear();
            }
            else
            {
                // Example: previously {A, B} and now {B, C}: A's five series are removed, B's are
                // kept and C's are built below.
                var motionsToRemove = this._previouslySelectedMotionIds.Except(currentMotionIds).ToList();

                if (this.chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batch)
                {
                    // ResumeNotifications sits in finally, so an exception during removal does not
                    // leave the collection silenced.
                    batch.SuppressNotifications();
                    try
                    {
                        foreach (var id in motionsToRemove)
                        {
                            if (_motionSeriesMap.TryGetValue(id, out var seriesList))
                            {
                                foreach (var series3 in seriesList)
                                    batch.Remove(series3);
                                _motionSeriesMap.Remove(id);
                            }
                        }
                    }
                    finally
                    {
                        batch.ResumeNotifications();
                    }
                }
                else
                {
                    foreach (var id in motionsToRemove)
                    {
                        if (_motionSeriesMap.TryGetValue(id, out var seriesList))
                        {
                            foreach (var series3 in seriesList)
                                this.chartViewModel.seriesDataSource.Remove(series3);
                            _motionSeriesMap.Remove(id);
                        }
                    }
                }

            }

            timeLabel = unitProvider.addUnitString("Time", unitProvider.TimeString);

            // Each range starts at opposite extremes so that the first motion sets it. Example:
            // accelerations in [-0.3, 0.25] and then [-0.1, 0.4] give minA -0.3 and maxA 0.4.
            minA = double.MaxValue; maxA = double.MinValue;
            minD = double.MaxValue; maxD = double.MinValue;
            minV = double.MaxValue; maxV = double.MinValue;
            minAaria = double.MaxValue; maxAaria = double.MinValue;
            minHousner = double.MaxValue; maxHousner = double.MinValue;
            series = new List<IChartSeries>();

            foreach (var m in motionsToPlot)
            {
                // When cancelled with nothing built yet, the method returns without touching the
                // axes or the ID set; once some series exist it stops and commits them, and the
                // unbuilt motions are built on a later call because they are not in the map.
                if (token?.IsCancellationRequested == true)
                {
                    if (series.Any())
                        break;
                    return;
                }

                // Motions already in the map are not built again but still count toward the axis
                // ranges below.
                if (!_motionSeriesMap.ContainsKey(m.ID))
                {
                    // One options object is shared by all five series of the motion and registered
                    // once, so they share a single name and set of options.
                    var seriesOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions())
                    {
                        SeriesName = m.Name
                    };

                    var tempSeries = new List<ChartSeries>();

                    // Splits the seismic data into a time array and a value array for the chosen
                    // quantity.
                    var (accTimes, accVals) = DeepSoilChartViewModel.CreateXyFromSeismic(m.seismicData, d => d.Acceleration);
                    var chartSeries = createSeries(SeriesType.Line, m.Name, timeLabel, "Acceleration",
                                                   accTimes, accVals, accelerationPane, yAxisAcceleration, seriesOptions);
                    // All five series of a motion take that motion's color.
                    DeepSoilChartViewModel.ChangeSeriesColor(chartSeries, m.Color);
                    tempSeries.Add(chartSeries);

                    var (veloTimes, veloVals) = DeepSoilChartViewModel.CreateXyFromSeismic(m.seismicData, d => d.Velocity);
                    chartSeries = createSeries(SeriesType.Line, m.Name, timeLabel, "Velocity",
                                               veloTimes, veloVals, velocityPane, yAxisVelocity, seriesOptions);
                    DeepSoilChartViewModel.ChangeSeriesColor(chartSeries, m.Color);
                    tempSeries.Add(chartSeries);

                    var (dispTimes, dispVals) = DeepSoilChartViewModel.CreateXyFromSeismic(m.seismicData, d => d.Displacement);
                    chartSeries = createSeries(SeriesType.Line, m.Name, timeLabel, "Displacement",
                                               dispTimes, dispVals, displacementPane, yAxisDisplacement, seriesOptions);
                    DeepSoilChartViewModel.ChangeSeriesColor(chartSeries, m.Color);
                    tempSeries.Add(chartSeries);

                    var (ariasTimes, ariasVals) = DeepSoilChartViewModel.CreateXyFromSeismic(m.seismicData, d => d.AriasIntensity);
                    chartSeries = createSeries(SeriesType.Line, m.Name, timeLabel, "Arias Intensity",
                                               ariasTimes, ariasVals, ariasIntensityPane, yAxisAriasIntensity, seriesOptions);
                    DeepSoilChartViewModel.ChangeSeriesColor(chartSeries, m.Color);
                    tempSeries.Add(chartSeries);

                    var (housnerTimes, housnerVals) = DeepSoilChartViewModel.CreateXyFromSeismic(m.seismicData, d => d.HousnerIntensity);
                    chartSeries = createSeries(SeriesType.Line, m.Name, timeLabel, "Housner Intensity",
                                               housnerTimes, housnerVals, housnerIntensityPane, yAxisHousnerIntensity, seriesOptions);
                    DeepSoilChartViewModel.ChangeSeriesColor(chartSeries, m.Color);
                    tempSeries.Add(chartSeries);

                    this.chartViewModel.Options.addSeriesOptions(seriesOptions);
                    _motionSeriesMap[m.ID] = tempSeries;
                    series.AddRange(tempSeries);
                }

                // Ranges are taken from the raw seismic data of every selected motion.
                minA = Math.Min(minA, m.seismicData.Min(x => x.Acceleration));
                maxA = Math.Max(maxA, m.seismicData.Max(x => x.Acceleration));
                minV = Math.Min(minV, m.seismicData.Min(x => x.Velocity));
                maxV = Math.Max(maxV, m.seismicData.Max(x => x.Velocity));
                minD = Math.Min(minD, m.seismicData.Min(x => x.Displacement));
                maxD = Math.Max(maxD, m.seismicData.Max(x => x.Displacement));
                minAaria = Math.Min(minAaria, m.seismicData.Min(x => x.AriasIntensity));
                maxAaria = Math.Max(maxAaria, m.seismicData.Max(x => x.AriasIntensity));
                minHousner = Math.Min(minHousner, m.seismicData.Min(x => x.HousnerIntensity));
                maxHousner = Math.Max(maxHousner, m.seismicData.Max(x => x.HousnerIntensity));
            }

            DeepSoilChartViewModel.UpdateAxisMinMax(yAxisAcceleration, minA, maxA);
            DeepSoilChartViewModel.UpdateAxisMinMax(yAxisDisplacement, minD, maxD);
            DeepSoilChartViewModel.UpdateAxisMinMax(yAxisVelocity, minV, maxV);
            DeepSoilChartViewModel.UpdateAxisMinMax(yAxisAriasIntensity, minAaria, maxAaria);
            DeepSoilChartViewModel.UpdateAxisMinMax(yAxisHousnerIntensity, minHousner, maxHousner);
            // Saved for the next incremental call to compare against.
            _previouslySelectedMotionIds = currentMotionIds;

            // ChartLoading stays true while the frequency-domain chart is still loading.
            ChartLoading = FrequencyDomainPlots.ChartLoading;

            // One AddRange raises a single batch update instead of one per series.
            if(this.chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batch1)
                batch1.AddRange(series);
        }

        /// <summary>
        /// Ties the new series to the given pane and Y axis, labels its crosshair with the quantity
        /// name between the two placeholder strings, and loads the X and Y arrays.
        /// </summary>
        private static ChartSeries createSeries(SeriesType type, string seriesName, string xName, string yName, double[] arguments, double[] values, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
        {
            var series = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{DeepSoilChartViewModel.SERIES_STR} {yName}: {DeepSoilChartViewModel.VAL_STR}"
            };

            series.SetXyData(arguments, values);
            return series;
        }

        /// <summary>
        /// Leaves exactly one motion selected: the one after the first selected motion, wrapping at
        /// the end. Example: with 3 motions and index 2 selected, (2 + 1) % 3 = 0; with none
        /// selected FindIndex gives -1, so index 0 is chosen.
        /// </summary>
        [RelayCommand()]
        private void selectNextMotion()
        {
            if (motions == null || motions.Count == 0) return;

            var list = motions.ToList();
            int selectedIdx = list.FindIndex(m => m.isSelected);
            int nextIdx = (selectedIdx + 1) % list.Count;

            suppress = true;
            foreach (var m in list)
                m.isSelected = false;

            list[nextIdx].isSelected = true;
            suppress = false;

            OnMotionSelectionChanged();
        }

        /// <summary>
        /// Groups motions by Folder in the order each folder first appears; every entry must be a
        /// MotionVM, since Cast throws otherwise.
        /// </summary>
        private void RegroupMotions()
        {
            GroupedMotions.Clear();

            // The query is lazy and is evaluated in the loop below, after the groups have been
            // cleared.
            var groups = motions.GroupBy(m => m.Folder)
                                .Select(g => new MotionGroup
                                {
                                    Folder = g.Key,
                                    Motions = new ObservableCollection<MotionVM>(g.Cast<MotionVM>())
                                });

            foreach (var group in groups)
                GroupedMotions.Add(group);

            // The list may have changed, so the pairs and triplets built from it are refreshed
            // too.
            motionProvider.UpdateMotionPairs();
            motionProvider.UpdateMotionTriplets();
        }

        #endregion


        #region Chart Props and Methods

        /// <summary>
        /// Get-only; the constructor assigns these, and BuildAllSeries and OnUnitsUpdated use them.
        /// </summary>
        IAxis yAxisAcceleration { get; }
        IAxis yAxisDisplacement { get; }
        IAxis yAxisVelocity { get; }
        IAxis yAxisAriasIntensity { get; }
        IAxis yAxisHousnerIntensity { get; }



        IChartPane displacementPane { get; }
        IChartPane velocityPane { get; }
        IChartPane accelerationPane { get; }
        IChartPane ariasIntensityPane { get; }
        IChartPane housnerIntensityPane { get; }

        private IProvideUnits unitProvider { get; }
        private IProjectSettings projectSettings { get; }

        /// <summary>
        /// A null value is ignored, so the current chart is kept.
        /// </summary>
        public ChartViewModel chartViewModel
        {
            get => this.motionChartViewVM.chartViewModel;
            set
            {
                if (value != null)
                    this.motionChartViewVM.UpdateChart(value);
            }
        }

        public ChartViewModel getChartViewModel() => this.chartViewModel;

        /// <summary>
        /// The time-history chart comes first, then the frequency-domain chart.
        /// </summary>
        public IList<ChartViewModel> getChartViewModels() => new List<ChartViewModel> { this.motionChartViewVM.chartViewModel, this.FrequencyDomainPlots.chartViewModel };

        public FrequencyDomainPlotsVM FrequencyDomainPlots { get; set; }

        public ChartPropertiesDialogUCVM ChartProperties { get; set; }
        #endregion
    }
}
