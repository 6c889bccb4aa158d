/*
 * A wizard page view model for choosing the motions to scale, either by hand from a local folder
 * tree or automatically from a ground-motion database. In manual mode, BrowseInputFolder loads
 * motions into the collection owned by the frequency-domain preview and pairs the horizontal
 * components. It also hooks the first component of each pair so that the preview and
 * AnyMotionsSelected follow the user's ticks. In automatic mode, SelectedDatabase decides which
 * client, login view model and record selection parameters are built, and each database's
 * parameters are kept in a map across switches. CanNext gates the step, and OnGoForward hands the
 * chosen pairs and options to two delegate callbacks, authenticating first in automatic mode and
 * possibly cancelling the step.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Clients;
using DevExpress.Mvvm;
using MathNet.Numerics;
using LORRAVIA.CommonCode;
using QuasaLia;
using System.ComponentModel;
using System.IO;
using SelectionParams = DeepSoilProject.RecordSelection.SelectionParams;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class MotionScalingInputSelectionVM : ObservableObject, IWizardPageBase, ISupportWizardNextCommand
    {
        /// <summary>
        /// IsAutomatic is true only for Automatic, and CanNext checks a different set of conditions
        /// for each of the two values.
        /// </summary>
        public enum eSelectionMethod
        {
            [System.ComponentModel.Description("Manual record selection")] Manual,
            [System.ComponentModel.Description("Automatic record selection")] Automatic
        }
        /// <summary>
        /// Changing the method also raises change notification for IsAutomatic; CanNext is not in
        /// the notified list.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsAutomatic))]
        private eSelectionMethod selectedMethod;

        private IDeepsoilPreferences preferences;


        /// <summary>
        /// Observable copy of the preference directory list; its first entry becomes the default
        /// output folder.
        /// </summary>
        [ObservableProperty] private System.Collections.ObjectModel.ObservableCollection<string> motionDirectories;

        [ObservableProperty] private string outputFolderPath;
        [ObservableProperty] private string inputFolderPath;
        [ObservableProperty] private bool anyMotionsSelected;
        private IProvideUnits unitProvider;

        public MotionScalingInputSelectionVM(IDeepsoilPreferences preferences, IProvideUnits unitProvider)
        {
            this.preferences = preferences;
            this.unitProvider = unitProvider;
            // When preferences is null, or its list is null, the collection starts empty,
            // OutputFolderPath becomes empty and CanNext stays false until a folder is added.
            MotionDirectories = new System.Collections.ObjectModel.ObservableCollection<string>(preferences?.motionDirectories ?? new List<string>());
            OutputFolderPath = MotionDirectories.FirstOrDefault() ?? string.Empty;
            MotionPairs = new List<HorizontalMotionPairVM>();

            // The preview starts with no motions, and its motions list is what Motions returns, so
            // loading an input folder fills the plot's own collection.
            FrequencyDomainPlots = new FrequencyDomainPlotsVM(new List<IMotion>(), unitProvider);
            // The preview drops the default empty pane and axis; series panes are added as motions
            // are selected.
            if (FrequencyDomainPlots.chartViewModel is LORRAVIA.Charting.IMultiPaneChart multiPaneChart)
            {
                multiPaneChart.panesSource.Remove(multiPaneChart.panesSource.First());
                multiPaneChart.yAxisSource.Remove(multiPaneChart.yAxisSource.First());
            }
            FrequencyDomainPlots.UnregisterMessages();

            Databases = Enum.GetValues<eGroundMotionDatabase>().ToList();
            // The map must exist before CreateDatabaseClient runs, because that method reads it to
            // restore saved parameters.
            selectionParamsMap = new Dictionary<eGroundMotionDatabase, SelectionParams>();
            DatabaseSearchParameterSelection = new DatabaseSearchParameterSelectionVM();
            // SelectedDatabase starts at its default value, so the change hook does not run for it.
            CreateDatabaseClient();
            DatabaseSearchParameterSelection.SelectedDatabase = DatabaseClient;
            LoginVM = new DatabaseLoginVM(DatabaseClient);
        }


        public string Description
        {
            get
            {
                return "Select input motions to scale";
            }
        }
        public string Header
        {
            get
            {
                return "Input selection";
            }
        }
        public bool CanBack
        {
            get
            {
                return true;
            }
        }

        public bool CanCancel
        {
            get
            {
                return true;
            }
        }

        public bool CanFinish
        {
            get
            {
                return false;
            }
        }
        public bool CanNext
        {
            get
            {
                // Next needs a non-blank output folder plus the readiness rule of the current
                // mode.
                return !string.IsNullOrWhiteSpace(this.OutputFolderPath) && (CanNextManual || CanNextAutomatic);
            }
        }

        public bool ShowBack
        {
            get
            {
                return true;
            }
        }

        public bool ShowCancel
        {
            get
            {
                return true;
            }
        }

        public bool ShowFinish
        {
            get
            {
                return false;
            }
        }

        public bool ShowNext
        {
            get
            {
                return true;
            }
        }
        public bool CanGoForward { get { return this.CanNext; } }
        public object GoToPage { get; set; }

        private bool CanNextManual
        {
            get
            {
                // Manual mode is ready once an input folder has been picked and at least one pair
                // wrapper is ticked.
                return !IsAutomatic && !string.IsNullOrWhiteSpace(this.InputFolderPath) && this.MotionPairs.Any(x => x.IsSelected);
            }
        }

        private bool CanNextAutomatic
        {
            get
            {
                // Automatic mode is ready once a client exists and the filter view model reports
                // filters for the selected database.
                return IsAutomatic && DatabaseClient != null && DatabaseSearchParameterSelection.FiltersVM.HasFilters(this.SelectedDatabase);
            }
        }

        public bool IsAutomatic
        {
            get
            {
                return SelectedMethod == eSelectionMethod.Automatic;
            }
        }

        public List<eSelectionMethod> SelectionMethods
        {
            get
            {
                // A fresh list of both enum values is built on every read.
                return System.Enum.GetValues(typeof(eSelectionMethod)).Cast<eSelectionMethod>().ToList();
            }
        }


        [RelayCommand]
        void BrowseOutputFolder()
        {
            // The dialog launcher is obtained through a messenger request, so a registered
            // recipient has to answer it.
            var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
            if(dialogLauncher.ShowPickFolderDialog(out string folderPath))
            {
                if(!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    // A new folder is added to both the preference list and the observable copy
                    // and becomes the output folder, then it is saved through SaveOptionsMessage
                    // and SavePreferences; a folder already in the list shows an error instead.
                    if (preferences != null && !preferences.motionDirectories.Contains(folderPath))
                    {
                        preferences.motionDirectories.Add(folderPath);
                        MotionDirectories.Add(folderPath);
                        this.OutputFolderPath = folderPath;
                        // Raised by hand because setting OutputFolderPath does not notify CanNext.
                        OnPropertyChanged("CanNext");
                        IOptionDirectoryProvider optionDirectoryProvider = new OptionDirectoryProvider(preferences);
                        WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(optionDirectoryProvider));
                        preferences?.SavePreferences();
                    }
                    else
                    {
                        dialogLauncher.ShowErrorMessageBox("Folder Already Added", "This folder is already in the motion directory list.");
                    }
                }
            }
        }

        [RelayCommand]
        void BrowseInputFolder()
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
            if(dialogLauncher.ShowPickFolderDialog(out string folderPath))
            {
                if(!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    InputFolderPath = folderPath;
                    // Scans the chosen folder and every subfolder at any depth; a folder with a
                    // subfolder A that holds B yields three directories.
                    var directoryList = new List<string>([folderPath]);
                    directoryList.AddRange(Directory.EnumerateDirectories(folderPath, "*", SearchOption.AllDirectories));
                    MotionProvider motionProvider = new MotionProvider(unitProvider, new OptionDirectoryProvider(directoryList));
                    // Order matters: the old pairs are unhooked while MotionPairs still holds
                    // them, and only then are the motions cleared, the pairs rebuilt and the new
                    // pairs hooked. Any other order would leave stale handlers on the old motion
                    // view models.
                    ResetChart();
                    UnregisterBuildEvent();
                    this.Motions.Clear();
                    // Uses the batch add when the preview's collection supports it, otherwise adds
                    // the motions one at a time.
                    if (this.Motions is BatchObservableCollection<IMotion> motions)
                    {
                        motions.AddRange(motionProvider.motionList);
                    }
                    else
                    {
                        foreach (var motion in motionProvider.motionList)
                            this.Motions.Add(motion);
                    }
                    UpdateMotionPairs();
                    RegisterBuildEvent();
                }
            }
        }
        public IList<HorizontalMotionPairVM> MotionPairs { get; set; }
        public void UpdateMotionPairs()
        {
            // Replaces the list with new wrapper objects, so any event hooks on the old pairs must
            // be removed before this call and added again afterwards, as BrowseInputFolder does.
            var pairs = HorizontalMotionPair.GenerateMotionPairs(this.Motions);
            MotionPairs = pairs.Select(x => new HorizontalMotionPairVM(x)).ToList();
            OnPropertyChanged(nameof(MotionPairs));
        }
        [RelayCommand]
        void SelectAll()
        {
            if (MotionPairs == null || MotionPairs.Count == 0)
                return;
            // Ticks every pair inside a suppressed build so the preview is not rebuilt once per
            // pair, then sets the flag directly.
            FrequencyDomainPlots.RunWithSuppressedBuild(() =>
            {
                foreach (var pair in MotionPairs)
                {
                    pair.IsSelected = true;
                }
            });
            AnyMotionsSelected = true;
        }
        [RelayCommand]
        void DeselectAll()
        {
            if (MotionPairs == null || MotionPairs.Count == 0)
                return;
            // Same pattern as SelectAll, clearing every tick and the flag.
            FrequencyDomainPlots.RunWithSuppressedBuild(() =>
            {
                foreach (var pair in MotionPairs)
                {
                    pair.IsSelected = false;
                }
            });
            AnyMotionsSelected = false;
        }
        public FrequencyDomainPlotsVM FrequencyDomainPlots { get; }
        public IList<IMotion> Motions { get { return FrequencyDomainPlots.motions; } }
        void ResetChart()
        {
            // Clears the preview and the selection flag before a new folder is loaded.
            FrequencyDomainPlots.Cleanup();
            AnyMotionsSelected = false;
        }
        void RegisterBuildEvent()
        {
            foreach (var pair in MotionPairs)
            {
                // Only the first horizontal component of each pair is hooked, and only when it is
                // a MotionVM, so selection changes are tracked through that component.
                if (pair.pair.h1 is MotionVM mvm)
                {
                    mvm.PropertyChanged += FrequencyDomainPlots.Motion_PropertyChanged;
                    mvm.PropertyChanged += AnyMotionSelected_PropertyChanged;
                }
            }
        }
        void UnregisterBuildEvent()
        {
            foreach (var pair in MotionPairs)
            {
                if (pair.pair.h1 is MotionVM mvm)
                {
                    mvm.PropertyChanged -= FrequencyDomainPlots.Motion_PropertyChanged;
                    mvm.PropertyChanged -= AnyMotionSelected_PropertyChanged;
                }
            }
        }

        private void AnyMotionSelected_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Ignores every property except isSelected. A motion turning on sets the flag at once;
            // a motion turning off rescans all motions, because another one may still be selected.
            if (e.PropertyName != nameof(IMotion.isSelected))
                return;
            var motion = sender as IMotion;
            if (motion != null && motion.isSelected)
            {
                AnyMotionsSelected = true;
            }
            else
            {
                AnyMotionsSelected = Motions.Any(x => x.isSelected);
            }
        }

        [ObservableProperty]
        eGroundMotionDatabase selectedDatabase;
        [ObservableProperty]
        DatabaseLoginVM loginVM;
        public IList<eGroundMotionDatabase> Databases { get; set; }
        public IGroundMotionDatabaseClient DatabaseClient { get; private set; }
        /// <summary>
        /// Parameters saved per database, so switching away from a database and back restores the
        /// user's edits.
        /// </summary>
        Dictionary<eGroundMotionDatabase, SelectionParams> selectionParamsMap;

        partial void OnSelectedDatabaseChanged(eGroundMotionDatabase oldValue, eGroundMotionDatabase newValue)
        {
            // When the value is unchanged, nothing is saved or rebuilt.
            if (oldValue == newValue)
                return;
            // Saves the parameters of the database being left before CreateDatabaseClient replaces
            // RecordSelectionParameters.
            selectionParamsMap[oldValue] = this.RecordSelectionParameters.GetSelectionParams();
            CreateDatabaseClient();
            DatabaseSearchParameterSelection.SelectedDatabase = DatabaseClient;
            LoginVM = new DatabaseLoginVM(DatabaseClient);
            // An empty property name tells bindings that every property may have changed.
            OnPropertyChanged(string.Empty);
        }
        void CreateDatabaseClient()
        {
            // An enum value with no case here leaves the previous client in place.
            switch(this.SelectedDatabase)
            {
                case eGroundMotionDatabase.Gmdatabase:
                    DatabaseClient = new GMDBClient();
                    break;
                case eGroundMotionDatabase.Cesmd:
                    DatabaseClient = new CESMDClient();
                    break;
                case eGroundMotionDatabase.fdsn:
                    DatabaseClient = new FDSNClient();
                    break;
            }
            // Going Gmdatabase to Cesmd to Gmdatabase finds the Gmdatabase entry saved on the
            // first switch; a database never visited starts from new default parameters.
            RecordSelectionParameters= new RecordSelectionParametersVM(selectionParamsMap.ContainsKey(this.SelectedDatabase) ? selectionParamsMap[this.SelectedDatabase] : new SelectionParams(this.SelectedDatabase));
            RebuildParamsGrid();
            this.OnPropertyChanged(string.Empty);
        }
        public DatabaseSearchParameterSelectionVM DatabaseSearchParameterSelection { get; set; }
        public RecordSelectionParametersVM RecordSelectionParameters { get; set; }

        [ObservableProperty]
        GeneratingDataGridUCVM selectionParamsGridVM;
        void RebuildParamsGrid()
        {
            var rsp = RecordSelectionParameters;
            if (rsp != null)
            {
                // Asks a messenger recipient for a generator for these parameters, then wraps both
                // in a new grid view model.
                var generator = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(rsp)).Response;
                this.SelectionParamsGridVM = new GeneratingDataGridUCVM(rsp, generator);
            }
        }
        /// <summary>
        /// Set by the owner of the page and invoked only from OnGoForward; either may be null.
        /// </summary>
        public Action<IList<HorizontalMotionPair>> UpdateInputMotionPairs;
        public Action<RecordSelectionOptions> UpdateSelectionParmeters;
        public void OnGoForward(CancelEventArgs e)
        {
            // Automatic mode sends an empty list, and manual mode sends the underlying pairs of
            // the ticked wrappers.
            UpdateInputMotionPairs?.Invoke(IsAutomatic ? new List<HorizontalMotionPair>() : MotionPairs.Where(x => x.IsSelected).Select(x => x.pair).ToList());
            if (IsAutomatic)
            {
                UpdateAccessToken(e);
            }
            else
            {
                // Manual mode clears any access token held by the client.
                DatabaseClient.UpdateAccessToken(string.Empty);
            }
            // Manual mode passes null; automatic mode bundles the client, the filters and the
            // current selection parameters.
            UpdateSelectionParmeters?.Invoke(IsAutomatic ? new RecordSelectionOptions(DatabaseClient, DatabaseSearchParameterSelection.FiltersVM, RecordSelectionParameters.GetSelectionParams()) : null);
        }
        void UpdateAccessToken(CancelEventArgs e)
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
            // Checks run in order: username, then password, then authentication. Each failure sets
            // e.Cancel so the wizard stays on this page, and the first two also show a message.
            if(string.IsNullOrEmpty(LoginVM.Username) && LoginVM.UsernameRequired)
            {
                dialogLauncher.ShowErrorMessageBox(this.SelectedDatabase.ToString(), "Please enter a username.");
                e.Cancel = true;
                return;
            }
            if (string.IsNullOrEmpty(LoginVM.Password) && LoginVM.PasswordRequired)
            {
                dialogLauncher.ShowErrorMessageBox(this.SelectedDatabase.ToString(), "Please enter a password.");
                e.Cancel = true;
                return;
            }
            string accessToken = string.Empty;
            try
            {
                // Blocks until the client's asynchronous authentication finishes; any exception is
                // shown and cancels the step.
                accessToken = Task.Run(() => DatabaseClient.AuthenticateAsync(LoginVM.Username, LoginVM.Password)).Result;
            }
            catch(Exception exception)
            {
                dialogLauncher.ShowErrorMessageBox("Error", exception.Message);
                e.Cancel = true;
                return;
            }
            // A blank token is accepted only when the client's access method is None; otherwise
            // the step is cancelled without a message.
            if (string.IsNullOrWhiteSpace(accessToken) && DatabaseClient.AccessMethod != eDatabaseAccessMethod.None)
            {
                e.Cancel = true;
                return;
            }
            // The login preference is saved and the token handed to the client only after
            // authentication succeeds.
            LoginVM.SaveLoginPreference();
            DatabaseClient.UpdateAccessToken(accessToken);
        }

    }
}
