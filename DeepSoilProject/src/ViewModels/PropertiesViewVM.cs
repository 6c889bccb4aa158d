using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class PropertiesViewVM : ViewVM
    {
        /// <summary>
        /// Check state of opened document with profiles
        /// </summary>
        [ObservableProperty()]
        bool showGenerateProfileMessage = false;

        /// <summary>
        /// Index of the tab control related to the Material Profile tabs views
        /// </summary>
        const int PROFILE_PLOTS_INDEX = 1;

        /// <summary>
        /// Selected tab of the UI
        /// </summary>
        int selectedTabIndex = 0;

        /// <summary>
        /// View model containing the data for the currently selected soil profile
        /// </summary>
        [ObservableProperty()]
        SoilLayerUCVM? activeSoilLayerUCVM;

        string errorMessage = string.Empty;

        /// <summary>
        /// Construct a view model of the <see cref="PropertiesView"/> based on a <see cref="IViewModel"/> interface
        /// that can provide the given list of <see cref="IProfile"/>s that come from <see cref="ProfileVM"/>
        /// </summary>
        public PropertiesViewVM(IList<IProfile> soilProfiles, IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator, DefaultFactory defaultFactory)
        {
            this.projectSettings = projectSettings;
            this.units = units;
            this.soilLayerCreator = soilLayerCreator;
            this.defaultFactory = defaultFactory;

            this.soilProfiles = new ObservableCollection<IProfile>(soilProfiles);

            // The list passed in must hold at least one profile, since First throws on an empty
            // sequence and the first profile becomes the initial selection.
            selectedSoilProfile = soilProfiles.First();
            activeSoilLayerUCVM = new SoilLayerUCVM(selectedSoilProfile.soilLayers, selectedSoilProfile.bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory);
            ShowGenerateProfileMessage = this.projectSettings.automaticProfileGeneration && !projectSettings.profileGenerationSettings.HasBeenGenerated;
            // Handlers are registered with the weak messenger, so this instance stays collectable
            // without explicit unregistration.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) => OnProjectSettingsChangedMessage());
            WeakReferenceMessenger.Default.Register<ProfilesChangedMessage>(this, (r, m) => OnProfilesChangedMessage(m));
            WeakReferenceMessenger.Default.Register<AutomaticProfileGeneratorMessage>(this, (r, m) => OnAutomaticProfileGeneratorMessage(m));
            // Re-applying the stored index when this view becomes the active document reruns the
            // setter, rebuilding grids and re-sending the chart tab message for the current tab.
            WeakReferenceMessenger.Default.Register<ActiveDocumentViewChangedMessage>(this, (r, m) => { if (m.Value?.ContentViewModel == this) SelectedTabIndex = this.selectedTabIndex;  });
        }
        DefaultFactory defaultFactory { get; }

        private void OnAutomaticProfileGeneratorMessage(AutomaticProfileGeneratorMessage m)
        {
            // The generation prompt stays visible only while automatic generation is enabled and
            // the message reports that profiles are not generated.
            ShowGenerateProfileMessage = projectSettings.automaticProfileGeneration && m.Value == false;
            if (ActiveSoilLayerUCVM != null)
            {
                if (ActiveSoilLayerUCVM.SelectedSoilLayer is ISoilLayer soilLayer)
                    ActiveSoilLayerUCVM.GenerateCurveFitting(soilLayer);
            }
        }

        private void OnProjectSettingsChangedMessage()
        {
            ShowGenerateProfileMessage = projectSettings.automaticProfileGeneration;
            // An empty property name raises change notification for every bound property, since
            // any setting may affect what is shown.
            base.OnPropertyChanged(string.Empty);  // Refresh UI due to change in view model
            ActiveSoilLayerUCVM.RebuildDataGrids();
        }

        private void OnProfilesChangedMessage(ProfilesChangedMessage m)
        {
            // Ignores its own broadcast, otherwise saving would clear and rebuild the list it just
            // sent.
            if (m.sender == this)
                return;
            // A project always keeps a profile, so an empty list leaves the profiles as they are.
            if (m.Value.Count == 0)
                return;
            soilProfiles.Clear();
            // Every item in the message is cast to Profile, and each is wrapped in a new
            // ProfileVM, so earlier view models are dropped.
            foreach (Profile profile in m.Value)
                soilProfiles.Add(new ProfileVM(profile));

            this.SelectedSoilProfile = this.soilProfiles.First();
        }

        public override ViewState viewType => ViewState.Properties;

        /// <summary>
        /// Snapshots the profiles so hasChangeOccured can compare against them later.
        /// </summary>
        public override void SaveInitialState()
        {
            try
            {
                List<Profile> profiles = [];
                // Deep copies are needed because the models stay live and would otherwise change
                // together with the snapshot.
                profiles.AddRange(this.GetProfileModels().Select(SerializeHelper.CopyProfile));
                originalProfiles = profiles;
            }
            catch
            {
                List<Profile> profiles = [];
                // When the serialized copy fails, the copy constructor is used instead.
                profiles.AddRange(this.GetProfileModels().Select(x => new Profile(x)));
                originalProfiles = profiles;
            }
        }
        IList<Profile>? originalProfiles { get; set; }


        public override bool hasChangeOccured
        {
            get
            {
                // Before any snapshot exists, nothing counts as changed.
                if (originalProfiles == null)
                    return false;

                var profiles = this.GetProfileModels();
                // A different profile count is a change without comparing contents.
                if (originalProfiles != null && profiles != null && originalProfiles.Count != profiles.Count)
                    return true;

                for (int i = 0; i < originalProfiles?.Count; i++)
                {
                    // Pairs where either side is null are skipped rather than counted as a change.
                    if (originalProfiles[i] != null && profiles?[i] != null)
                    {
                        if (!SerializeHelper.AreProfilesEqual(originalProfiles[i], profiles[i]))
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the error message that should be displayed when <see cref="hasChangeOccured"/> is true.
        /// Empty string if there are no errors. 
        /// </summary>
        public override string GetErrorMessage()
        {
            return errorMessage;
        }

        /// <summary>
        /// Sends the changed soil profiles and validates the soil layers of the active profile.
        /// Any discrepancies are noted in an error message shown in the View
        /// </summary>
        public override bool ValidateAndSave()
        {
            // Profiles are broadcast only when they differ from the snapshot, but the active
            // profile's layers are validated either way.
            if (this.hasChangeOccured)
                WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(GetProfileModels(), this));

            // Validation runs on the layers without the bedrock; the out parameter fills
            // errorMessage, which GetErrorMessage returns.
            return SoilLayerHelpers.ValidateSoilLayers(this.ActiveSoilLayerUCVM.soilLayersNoBedrock, units, out errorMessage);
        }
        IProjectSettings projectSettings { get; }
        IProvideUnits units { get; }

        ISoilLayerCreator soilLayerCreator { get; }

        /// <summary>
        /// Gets the state of the project
        /// </summary>
        public bool MultipleProfiles => projectSettings.multipleProfiles;

        IProfile selectedSoilProfile { get; set; }

        /// <summary>
        /// Property for observable collection
        /// </summary>
        public IProfile SelectedSoilProfile
        {
            get => selectedSoilProfile;
            set
            {
                // Null is ignored so a cleared selection in the UI keeps the current profile.
                if (value != null)
                {
                    // The old layer view model is unsubscribed before being replaced, so it stops
                    // reacting to events for a profile that is no longer shown.
                    ActiveSoilLayerUCVM?.Unsubscribe();
                    selectedSoilProfile = value;
                    ActiveSoilLayerUCVM = new SoilLayerUCVM(selectedSoilProfile.soilLayers, selectedSoilProfile.bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory);
                    base.OnPropertyChanged(nameof(SelectedSoilProfile));
                }
            }
        }

        /// <summary>
        /// Gets an observable collection of soil profile view models
        /// </summary>
        public IList<IProfile> soilProfiles { get; }

        /// <summary>
        /// Gets a list of soil profile <see cref="Profile"/> models from the view models in <see cref="soilProfiles"/>
        /// </summary>
        public IList<Profile> GetProfileModels()
        {
            // Pushes view-model layer edits into each model before the models are read.
            foreach (var soilProfile in this.soilProfiles)
                (soilProfile as ProfileVM)?.soilLayersToModel();

            // Cast throws if any entry is not a ProfileVM.
            return soilProfiles.Cast<ProfileVM>().Select(x => x.model).ToList();
        }

        public int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                selectedTabIndex = value;

                // Grids are refreshed before the null check, which is why the conditional calls
                // are used here.
                ActiveSoilLayerUCVM?.RebuildDataGrids();
                ActiveSoilLayerUCVM?.tableViewUCVM?.RefreshGrid();

                if (ActiveSoilLayerUCVM == null)
                    return;
                // Tabs up to and including the profile plots tab route chart commands to the soil
                // layer chart; later tabs route them to the layer view model itself.
                if (selectedTabIndex <= PROFILE_PLOTS_INDEX)
                {
                    WeakReferenceMessenger.Default.Send(new ChartTabItemChangedMessage(ActiveSoilLayerUCVM.profilePlotsUCVM.soilLayerChartUCVM)); //<---- to handle the Undo/Redo shortcuts that we made Application Level

                    // Cannot use binding for series data since they are model objects,
                    // so update here.
                    if (selectedTabIndex == PROFILE_PLOTS_INDEX)
                        if (ActiveSoilLayerUCVM is not null)
                            ActiveSoilLayerUCVM.profilePlotsUCVM.UpdateProfilePlotData(ActiveSoilLayerUCVM, units);
                }
                else
                {
                    WeakReferenceMessenger.Default.Send(new ChartTabItemChangedMessage(ActiveSoilLayerUCVM));
                }
            }
        }

        /// <summary>
        /// Adds a new default profile to <see cref="soilProfiles"/>
        /// </summary>
        [RelayCommand]
        void addProfile()
        {
            Profile p = defaultFactory.GetDefault<Profile>();
            // The name follows the new count, e.g. with 3 profiles it becomes "Profile 4"; after
            // deletions this can repeat an existing name.
            p.Name = $"Profile {soilProfiles.Count + 1}";
            ProfileVM viewModel = new ProfileVM(p);
            soilProfiles.Add(viewModel);
            SelectedSoilProfile = viewModel;
        }

        /// <summary>
        /// Delete selected profile from from <see cref="soilProfiles"/>
        /// </summary>
        [RelayCommand]
        void deleteProfile()
        {
            // Always keep at least one profile in the list.
            if (soilProfiles.Count == 1)
                return; // Always keep at least one profile in the list

            // Selection moves to the profile before the deleted one; deleting the first gives -1,
            // which the clamp below turns into 0.
            int index = soilProfiles.IndexOf(selectedSoilProfile) - 1;
            soilProfiles.Remove(selectedSoilProfile);

            // Sanity check making sure the index is right
            index = Math.Min(index, soilProfiles.Count - 1);
            index = Math.Max(index, 0);

            SelectedSoilProfile = soilProfiles[index];
        }

        /// <summary>
        /// Edits the name of the selected soil profile
        /// </summary>
        [RelayCommand]
        void editProfile()
        {
            var window = new global::DeepSoil.ViewModels.RenameProfileDialogViewModel(selectedSoilProfile.Name);
            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowDialog(window);
            // The name changes only if the dialog was confirmed.
            if (window.DialogResult)
                SelectedSoilProfile.Name = window.NewProfileName;
        }

        /// <summary>
        /// Adds a copy of the selected profile to <see cref="soilProfiles"/>
        /// </summary>
        [RelayCommand]
        void cloneProfile()
        {
            // Copy selected profile
            ProfileVM viewModel = new(SelectedSoilProfile);
            // The copy gets a count-based name instead of the source name, following the same rule
            // as adding a profile.
            viewModel.Name = $"Profile {soilProfiles.Count + 1}";
            soilProfiles.Add(viewModel);
            SelectedSoilProfile = viewModel;
        }

        /// <summary>
        /// Gets the creat profile commands used by <see cref="DeepSoil.MainWindow"/> to turn into a context menu
        /// </summary>
        public IList<ICommandAction> CreatProfileCommands => new List<ICommandAction>()
        {
            new MenuCommandAction("Add a new profile", string.Empty, addProfileCommand),
            new MenuCommandAction("Create copy of current profile", string.Empty, cloneProfileCommand),
        };
    }
}
