/*
 * Drives the damping settings page. Bool pairs and enum properties edit one shared Damping object,
 * DampingDataGridVM edits its mode/frequency values, and DampingDefinitionChart plots it against
 * the selected motion. Every enum change goes through the private SetProperty, which writes the
 * field, re-raises all derived bools and rebuilds the grid. Motions come from the motion provider
 * and from messenger messages, and FilteredMotions keeps only those with isSelected set. Change
 * detection compares a serialized Damping against the snapshot taken by SaveInitialState, and
 * ValidateAndSave broadcasts a message when they differ.
 */
using CommunityToolkit.Mvvm.Input;
using DeepSoilFile;
using DeepSoilProject.Calculators;
using LORRAVIA.CommonCode;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.ViewModels;
using LORRAVIA.Charting;
using QuasaLia;
using DeepSoilProject.Helpers;
using System.Collections.Generic;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Represents the view model for the damping definition
    /// </summary>
    public partial class DampingDefinitionViewVM : ViewVM, IHaveChartViewModels
    {
        #region private field(s)

        /// <summary>
        /// Snapshot set by SaveInitialState; while it is null, hasChangeOccured reports a change.
        /// </summary>
        private byte[] backup;
        private const string errorTitle = "Missing value";
        private const string errorMessage = "Please input all required mode or frequency values before plotting.";

        private IMotion _selectedMotion;
        /// <summary>
        /// These flags record which chart series have been plotted. Each plot command sets its own
        /// flag from UpdateChart's result and passes the other two unchanged, so earlier plots are
        /// kept.
        /// </summary>
        private bool _hasPlottedTime;
        private bool _hasPlottedFreq;
        private bool _hasPlottedDamping;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitProvider">Unit provider</param>
        /// <param name="motionProvider">Motion provider</param>
        /// <param name="dampingSetting">Damping setting</param>
        /// <param name="projectSettings">Project settings</param>
        /// <param name="deepSoilEngine">Deep Soil Engine</param>
        /// <param name="profile">Profile</param>
        public DampingDefinitionViewVM(IProvideUnits unitProvider, IMotionProvider motionProvider, Damping dampingSetting, ProjectSettings projectSettings, IDeepSoilEngine deepSoilEngine, IProfile profile)
        {
            this.motionProvider = motionProvider;
            this.unitProvider = unitProvider;
            // Motions starts as a copy of the provider's list; later additions in this class come
            // from MotionAddedMessage and MotionOverWriteMessage.
            Motions = new ObservableCollection<IMotion>(motionProvider.motionList);
            foreach (var m in Motions)
            {
                // Each motion is watched so that toggling isSelected refreshes FilteredMotions.
                m.PropertyChanged += Motion_PropertyChanged;
            }
            FilteredMotions = new ObservableCollection<IMotion>(Motions.Where(m => m.isSelected));
            Damping = dampingSetting;
            // Assigned through the field, so no change notification is raised; it is null when no
            // motion is selected.
            _selectedMotion = FilteredMotions.FirstOrDefault();
            // The grid, the calculator and the chart all receive the same Damping instance, so
            // edits in any of them are seen by the others. Damping must therefore be assigned
            // before these lines.
            dampingDataGridVM = new DampingDataGridVM(Damping, profile);
            DampingCalculator = new DampingCalculator(deepSoilEngine, Damping, projectSettings, unitProvider, this._selectedMotion, profile);
            DampingDefinitionChart = new DampingDefinitionVM(_selectedMotion, unitProvider, Damping, DampingCalculator, profile);
            PlotFreqCommand = new RelayCommand(OnPlotFreqCommand);
            PlotTimeCommand = new RelayCommand(OnPlotTimeCommand);
            PlotDampingCurveCommand = new RelayCommand(OnPlotDampingCurveCommand);
            RegisterMessages();
        }

        #endregion

        #region public property(ies)

        public ObservableCollection<IMotion> Motions { get; }

        public ObservableCollection<IMotion> FilteredMotions { get; set; }
        private IMotionProvider motionProvider { get; }

        /// <summary>
        /// Selected motion
        /// </summary>
        public IMotion SelectedMotion
        {
            get => _selectedMotion;
            // Uses the ref-based SetProperty, not the private Damping overload, so choosing a
            // motion does not rebuild the grid.
            set => SetProperty(ref _selectedMotion, value);
        }

        private IProvideUnits unitProvider { get; }

        /// <summary>
        /// Damping object
        /// </summary>
        public Damping Damping { get; set; }

        /// <summary>
        /// Damping definition chart view model
        /// </summary>
        public DampingDefinitionVM DampingDefinitionChart { get; set; }

        public Calculators.DampingCalculator DampingCalculator { get; set; }

        /// <summary>
        /// Indicates the type of the view
        /// </summary>
        public override ViewState viewType => ViewState.DampingDefinition;

        /// <summary>
        /// Gets the data grid view model for damping values.
        /// </summary>
        [ObservableProperty]
        private GeneratingDataGridUCVM dampingPropsDataGridVM;
        public DampingDataGridVM dampingDataGridVM { get; set; }

        public IRelayCommand PlotFreqCommand { get; }

        public IRelayCommand PlotTimeCommand { get; }

        public IRelayCommand PlotDampingCurveCommand { get; }

        // This method is triggered when a property in the ProjectSettingsDialogVM details view is updated.
        //  It is used here for tracking when the damping view should rightfully be in the Rayleigh mode.
        public void ProjectSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to the settings dialog, and only to changes of solverType, analysisMode
            // and solutionType.
            if (!(sender is ProjectSettingsDialogVM viewModel))
                return;

            if (e.PropertyName != "solverType" && e.PropertyName != "analysisMode" && e.PropertyName != "solutionType")
                return;

            // Damping is forced to frequency-independent only for nonlinear FEM. For example,
            // switching to nonlinear FEM while Rayleigh is active sets IsFrequencyIndependent,
            // which updates DampingMatrixType, the chart pane and the grid. Leaving FEM does not
            // switch the damping back.
            IsFEM = viewModel.isNonlinear && viewModel.isFEM;
            if (IsFEM && IsRayleighDamping)
            {
                IsFrequencyIndependent = true;
            }
          
            // IsFEM is a plain auto property, so its change is announced here.
            OnPropertyChanged(nameof(IsFEM));
            OnPropertyChanged(nameof(IsFrequencyIndependent));
        }

        /// <summary>
        /// Checks for changes made to the damping definition view, without using events,
        /// Byte[] arrays may be serialized versions of some system library object, which serialize values only that are important.
        /// The consistency on this serialization can be checked to see the damping definition view has any change(s).
        /// </summary>
        public override bool hasChangeOccured
        {
            get
            {
                // Returns false only when both the current and the saved serialization exist and
                // match byte for byte; a null on either side counts as a change.
                byte[] byteArray = SerializeHelper.SerializeDamping(Damping);
                return !(byteArray != null && backup != null && SerializeHelper.AreBytesEqual(backup, byteArray));
            }
        }

        #endregion

        #region public method(s)

        /// <summary>
        /// Stores a serialized snapshot of the damping settings
        /// </summary>
        public override void SaveInitialState()
        {
            backup = SerializeHelper.SerializeDamping(Damping);
        }
        public override bool ValidateAndSave()
        {
            // Always reports success; the message is sent only when the settings differ from the
            // snapshot.
            if (hasChangeOccured)
                WeakReferenceMessenger.Default.Send(new GeneralSettingsChangedMessage());
            return true;
        }

        private void Motion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IMotion.isSelected))
            {
                UpdateSelectedMotions();
            }
        }
        public void RegisterMessages()
        {
            WeakReferenceMessenger.Default.Register<ProfilesChangedMessage>(this, (r, m) =>
            {
                // The project has replaced its active profile by now; the plots and the
                // recommended frequencies follow it.
                var project = WeakReferenceMessenger.Default.Send<ActiveProjectRequestMessage>().Response;
                // The profile swap applies only when the active project's dampingSettings compares
                // equal to this page's Damping. The chained assignment gives the calculator, the
                // chart and the grid the same profile object.
                if (project?.dampingSettings == Damping)
                    DampingCalculator.profile = DampingDefinitionChart.profile = dampingDataGridVM.profile = project.activeProfile;
            });
            WeakReferenceMessenger.Default.Register<MotionAddedMessage>(this, (r, m) => {
                // A new motion gets the change handler and this page's unit provider before it is
                // added. The filtered list is then refreshed, which also selects the first
                // filtered motion.
                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = unitProvider;
                Motions.Add(m.Value);
                UpdateSelectedMotions(); });

            WeakReferenceMessenger.Default.Register<MotionOverWriteMessage>(this, (r, m)
                =>
            {
                // Removes the motion found by that file name, if there is one, and appends the new
                // motion at the end of Motions.
                var sameFileNameMotion = MotionSaveSyncHelper.FindMotionByFileName(Motions, m.Value.FileName);
                if (sameFileNameMotion != null)
                {
                    Motions.Remove(sameFileNameMotion);
                }
                m.Value.PropertyChanged += Motion_PropertyChanged;
                m.Value.unitProvider = unitProvider;
                Motions.Add(m.Value);
                UpdateSelectedMotions();
            });
        }

        private void UpdateSelectedMotions()
        {
            // Updates FilteredMotions in place instead of replacing it, so bound views keep the
            // same collection. Kept items stay in their positions and new ones are appended: with
            // Motions A, B, C, FilteredMotions [A, C] and B newly selected, the result is [A, C,
            // B], not Motions order.
            var filtered = Motions.Where(m => m.isSelected).ToList();

            foreach (var item in FilteredMotions.Except(filtered).ToList())
            {
                FilteredMotions.Remove(item);
            }
            foreach (var item in filtered.Except(FilteredMotions).ToList())
            {
                FilteredMotions.Add(item);
            }

            // Any change resets the selection to the first filtered motion; when no motion is
            // selected, SelectedMotion keeps its previous value.
            if (FilteredMotions.Any())
            {
                SelectedMotion = FilteredMotions[0];
            }
            OnPropertyChanged(nameof(FilteredMotions));
        }
        private void OnPlotDampingCurveCommand()
        {
            if (!CanPlotCommand())
                return;
            // Copies the grid rows into Damping so the chart plots the values currently shown.
            dampingDataGridVM.UpdateDampingValues();
            // This command passes its own flag as true, while the time and frequency flags keep
            // their current state.
            _hasPlottedDamping = DampingDefinitionChart.UpdateChart(SelectedMotion, Damping, _hasPlottedTime, _hasPlottedFreq, true);
        }
        private void OnPlotFreqCommand()
        {
            if (!CanPlotCommand())
                return;
            dampingDataGridVM.UpdateDampingValues();
            _hasPlottedFreq = DampingDefinitionChart.UpdateChart(SelectedMotion, Damping, _hasPlottedTime, true, _hasPlottedDamping);
        }

        private void OnPlotTimeCommand()
        {
            if (!CanPlotCommand())
                return;
            dampingDataGridVM.UpdateDampingValues();
            _hasPlottedTime = DampingDefinitionChart.UpdateChart(SelectedMotion, Damping, true, _hasPlottedFreq, _hasPlottedDamping);
        }
        private bool CanPlotCommand()
        {
            var res = true;
            // Both branches apply the same test: a NaN among the four values blocks plotting,
            // including values in rows disabled by the mode option. Any other damping type passes.
            if (RayleighDampingType == Damping.eRayleighDampingType.Modes)
            {
                res = !(double.IsNaN(Damping.modeFreq1) ||
                    double.IsNaN(Damping.modeFreq2) ||
                    double.IsNaN(Damping.modeFreq3) ||
                    double.IsNaN(Damping.modeFreq4));
            }
            else if (RayleighDampingType == Damping.eRayleighDampingType.Frequencies)
            {
                res = !(double.IsNaN(Damping.modeFreq1) ||
                    double.IsNaN(Damping.modeFreq2) ||
                    double.IsNaN(Damping.modeFreq3) ||
                    double.IsNaN(Damping.modeFreq4));
            }
            // This runs when a plot command is executed, so the error box opens only when the
            // user tries to plot.
            if (!res)
                WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowErrorMessageBox(errorTitle, errorMessage);
            return res;
        }
        #endregion

        public Damping.eDampingMatrixType DampingMatrixType
        {
            get => Damping.dampingMatrixType;
            set
            {
                // The chart pane is updated after every assignment, even when the value did not
                // change.
                SetProperty(Damping.dampingMatrixType, value, Damping, (d, v) => d.dampingMatrixType = v);
                DampingDefinitionChart.UpdateChartPane(Damping.dampingMatrixType);
            }
        }

        public Damping.eRayleighDampingType RayleighDampingType
        {
            get => Damping.rayleighDampingType;
            set
            {
                // The grid is rebuilt here even when the value is unchanged, so row labels switch
                // between Mode and Frequency. When the value did change, SetProperty has already
                // rebuilt it once.
                SetProperty(Damping.rayleighDampingType, value, Damping, (d, v) => d.rayleighDampingType = v);
                OnPropertyChanged(nameof(HeaderTitle));
                dampingDataGridVM.UpdateDataGrid(Damping);
            }
        }

        public Damping.eMatrixUpdateOption MatrixUpdateOption
        {
            get => Damping.matrixUpdateOption;
            set => SetProperty(Damping.matrixUpdateOption, value, Damping, (d, v) => d.matrixUpdateOption = v);
        }

        public Damping.eModeFrequencyOption ModeFrequencyOption
        {
            get => Damping.modeFrequencyOption;
            set => SetProperty(Damping.modeFrequencyOption, value, Damping, (d, v) => d.modeFrequencyOption = v);
        }

        public bool ShowFrequency
        {
            get => Damping.showFreqDomainSolution;
            set
            {
                SetProperty(Damping.showFreqDomainSolution, value, Damping, (d, v) => d.showFreqDomainSolution = v);
                // Series visibility follows the stored flag, so assigning the same value again
                // still re-applies it to the chart.
                if (!Damping.showFreqDomainSolution)
                {
                    DampingDefinitionChart.HideFreqSeries();
                }
                else
                {
                    DampingDefinitionChart.ShowFreqSeries();
                }
            }
        }

        public bool ShowTime
        {
            get => Damping.showTimeDomainSolution;
            set
            {
                SetProperty(Damping.showTimeDomainSolution, value, Damping, (d, v) => d.showTimeDomainSolution = v);
                if (!Damping.showTimeDomainSolution)
                {
                    DampingDefinitionChart.HideTimeSeries();
                }
                else
                {
                    DampingDefinitionChart.ShowTimeSeries();
                }
                 
            }
        }

        /// <summary>
        /// Each of these bool pairs gives two views of one enum, so setting one to false selects
        /// the other member; for example, IsRayleighDamping = false sets FrequencyIndependent.
        /// Their notifications come from the private SetProperty.
        /// </summary>
        public bool IsFrequencyIndependent
        {
            get => DampingMatrixType == Damping.eDampingMatrixType.FrequencyIndependent;
            set => DampingMatrixType = value ? Damping.eDampingMatrixType.FrequencyIndependent : Damping.eDampingMatrixType.RayleighDamping;
        }

        public bool IsRayleighDamping
        {
            get => DampingMatrixType == Damping.eDampingMatrixType.RayleighDamping;
            set => DampingMatrixType = value ? Damping.eDampingMatrixType.RayleighDamping : Damping.eDampingMatrixType.FrequencyIndependent;
        }

        public bool IsNotUpdateMatrix
        {
            get => MatrixUpdateOption == Damping.eMatrixUpdateOption.DoNotUpdate;
            set => MatrixUpdateOption = value ? Damping.eMatrixUpdateOption.DoNotUpdate : Damping.eMatrixUpdateOption.Update;
        }

        public bool IsUpdateMatrix
        {
            get => MatrixUpdateOption == Damping.eMatrixUpdateOption.Update;
            set => MatrixUpdateOption = value ? Damping.eMatrixUpdateOption.Update : Damping.eMatrixUpdateOption.DoNotUpdate;
        }

        public bool IsModeSelected
        {
            get => RayleighDampingType == Damping.eRayleighDampingType.Modes;
            set => RayleighDampingType = value ? Damping.eRayleighDampingType.Modes : Damping.eRayleighDampingType.Frequencies;
        }

        public bool IsFrequencySelected
        {
            get => RayleighDampingType == Damping.eRayleighDampingType.Frequencies;
            set => RayleighDampingType = value ? Damping.eRayleighDampingType.Frequencies : Damping.eRayleighDampingType.Modes;
        }

        /// <summary>
        /// True only for Rayleigh damping defined by frequencies. SetProperty re-announces it
        /// whenever any damping enum changes.
        /// </summary>
        public bool IsApplyFrequencyButtonEnabled
        {
            get => RayleighDampingType == Damping.eRayleighDampingType.Frequencies && IsRayleighDamping;
        }

        public bool IsFEM { get; set; }

        public string HeaderTitle
        {
            // Follows IsModeSelected; the RayleighDampingType setter raises its change.
            get => IsModeSelected ? "Mode" : "Frequency";
        }

        public bool isMultipane
        {
            // Read from the chart on each get; no change notification is raised for it here.
            get => DampingDefinitionChart.isMultipane; 
        }

        public IList<ChartViewModel> getChartViewModels()
        {
            // Chart access for IHaveChartViewModels is delegated to DampingDefinitionChart.
            return DampingDefinitionChart.getChartViewModels();
        }

        public void ZoomAllCharts()
        {
            DampingDefinitionChart.ZoomAllCharts();
        }

        public void CopyChartImages()
        {
            DampingDefinitionChart.CopyChartImages();
        }

        #region Private method(s)
        /// <summary>
        /// Sets the given property to the new value and raises corresponding property changed.
        /// </summary>
        private void SetProperty<T>(T oldValue, T newValue, Damping damping, Action<Damping, T> setter)
        {
            // Does nothing when the value is unchanged under the default comparer. Otherwise the
            // setter writes first, so the derived bool getters see the new value when their
            // notifications fire, and the grid is then rebuilt from the updated Damping.
            if (!EqualityComparer<T>.Default.Equals(oldValue, newValue))
            {
                setter(damping, newValue);
                OnPropertyChanged(nameof(SetProperty));
                OnPropertyChanged(nameof(IsFrequencyIndependent));
                OnPropertyChanged(nameof(IsRayleighDamping));
                OnPropertyChanged(nameof(IsApplyFrequencyButtonEnabled));
                OnPropertyChanged(nameof(IsFrequencySelected));
                OnPropertyChanged(nameof(IsModeSelected));
                OnPropertyChanged(nameof(IsNotUpdateMatrix));
                OnPropertyChanged(nameof(IsUpdateMatrix));
                dampingDataGridVM.UpdateDataGrid(damping);
            }
        }
        #endregion
    }
}
