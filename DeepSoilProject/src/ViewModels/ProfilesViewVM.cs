/*
 * Backs the profile editing view: a list of profile view models, a current selection, and a
 * layer-thickness editor that is rebuilt whenever the selection changes. Add, clone, delete and
 * rename commands change the list and move the selection. SaveInitialState snapshots the profile
 * models so hasChangeOccured can compare them later. ValidateAndSave broadcasts the changed
 * models, and other instances rebuild their lists from that message. A small generator turns
 * seismic records into chart points by reading two named properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;
using DeepSoilFile;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Builds the chart points once, in the constructor, by looking up the argument and value
    /// properties on ISeismicData by name; GetData returns that same list.
    /// </summary>
    public class SeismicChartDoubleDataGenerator : IRetrieveChartData
    {
        IList<ChartDoubleData> data;

        public SeismicChartDoubleDataGenerator(IList<ISeismicData> dynamicData, string argumentName, string valueName)
        {
            var argPropertyInfo = typeof(ISeismicData).GetProperty(argumentName);
            var valPropertyInfo = typeof(ISeismicData).GetProperty(valueName);
            data = new List<ChartDoubleData>();
            if (argPropertyInfo != null && valPropertyInfo != null)
            {
                // A missing property name leaves the list empty; a null property value becomes 0,
                // and any other value must be a boxed double for the unboxing cast to succeed.
                data = dynamicData.Select(x => new ChartDoubleData(
                                        (double)(argPropertyInfo.GetValue(x) ?? 0d), (double)(valPropertyInfo.GetValue(x) ?? 0d))).ToList();
            }
        }

        public IList<ChartDoubleData> GetData()
        {
            return data;
        }
    }

    public partial class ProfilesViewVM : ViewVM
    {
        protected DefaultFactory defaultFactory;

        public ProfilesViewVM(IList<IProfile> soilProfiles, IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator, DefaultFactory defaultFactory)
        {
            this.projectSettings = projectSettings;
            this.units = units;
            this.soilLayerCreator = soilLayerCreator;
            // The given profiles go into an observable collection, so adding or removing profiles
            // here notifies bound views.
            this.soilProfiles = new ObservableCollection<IProfile>(soilProfiles);
            this.defaultFactory = defaultFactory;

            // Initialize SelectedSoilProfile
            selectedSoilProfile = soilProfiles.First();

            // The thickness editor needs the selected profile, so it can only be built after the
            // selection is set, and First above needs at least one profile.
            soilLayersThicknessUCVM = new SoilLayersThicknessUCVM(selectedSoilProfile, selectedSoilProfile.soilLayers, selectedSoilProfile.bedrockLayer, units, projectSettings, soilLayerCreator);
            // The registrations use this view model as the recipient, so project settings and
            // profile changes sent anywhere reach these handlers.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
            {
                OnProjectSettingsChangedMessage();
            });
            WeakReferenceMessenger.Default.Register<ProfilesChangedMessage>(this, (r, m) =>
            {
                OnProfilesChangedMessage(m);
            });
        }

        private void OnProjectSettingsChangedMessage()
        {
            //Bind all properties again. Here empty string is send to bind all of them. 
            OnPropertyChanged(String.Empty);
            // Rebinding properties alone does not refresh the layer grids, so they are rebuilt
            // explicitly.
            this.SoilLayersThicknessUCVM.RebuildDataGrids();
        }

        protected void RebuildProfiles(IList<Profile> profiles)
        {
            // A project always keeps a profile, so an empty list leaves the profiles as they are.
            if (profiles.Count == 0)
                return;
            soilProfiles.Clear();
            foreach (Profile profile in profiles)
                soilProfiles.Add(new ProfileVM(profile, null));
            // The old selection is dropped even if it still exists.
            SelectedSoilProfile = soilProfiles.First(); // Change selected profile to first one.
        }

        /// <summary>
        /// Rebuilds the profiles.
        /// </summary>
        /// <param name="m">The message.</param>
        protected virtual void OnProfilesChangedMessage(ProfilesChangedMessage m)
        {
            // ValidateAndSave sends this same message with this instance as sender, so without
            // this check the sender would rebuild its own list.
            if (m.sender == this)
            {
                // Don't respond to self messages.
                return;
            }
            RebuildProfiles(m.Value);
        }

        #region Change Tracking

        /// <summary>
        /// Gets the type of the view.
        /// </summary>
        /// <value>
        /// The type of the view.
        /// </value>
        public override ViewState viewType => ViewState.Profile;

        /// <summary>
        /// Saves the initial state. (Captures any desired exit scenario switch states)
        /// </summary>
        public override void SaveInitialState()
        {
            // CopyProfile is tried first; if it throws for any reason, each profile is copied with
            // the Profile copy constructor instead.
            try
            {
                var newList = new List<Profile>();
                newList.AddRange(GetProfileModels().Select(DeepSoilFile.SerializeHelper.CopyProfile));
                originalProfiles =  newList;
            }
            catch
            {
                var newList = new List<Profile>();
                newList.AddRange(GetProfileModels().Select(x => new Profile(x)));
                originalProfiles = newList;
            }
        }

        /// <summary>
        /// The original profiles
        /// </summary>
        IList<Profile> originalProfiles { get; set; }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current view has had any changes in material to be saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [a change has occured in the view]; otherwise, <c>false</c>.
        /// </value>
        public override bool hasChangeOccured
        {
            get
            {
                // Before any snapshot exists there is nothing to compare, so no change is
                // reported.
                if (originalProfiles == null)
                    return false;
                var currentProfiles = GetProfileModels();
                // Profiles are compared by position, so reordering the same profiles also counts
                // as a change.
                if (originalProfiles.Count != currentProfiles.Count)
                    return true;
                for (int i = 0; i < originalProfiles.Count; i++)
                {
                    if (!DeepSoilFile.SerializeHelper.AreProfilesEqual(originalProfiles[i], currentProfiles[i]))
                        return true;
                }
                return false;
            }
        }

        public override bool ValidateAndSave()
        {
            if (hasChangeOccured)
            {
                // The current models go out with this instance as sender; other listeners rebuild,
                // this one ignores its own message.
                WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(GetProfileModels(), this));
            }
            return true;
        }

        #endregion Change Tracking

        protected IProjectSettings projectSettings { get; }
        protected IProvideUnits units { get; }
        protected ISoilLayerCreator soilLayerCreator { get; }

        public virtual bool MultipleProfiles => projectSettings.multipleProfiles;

        IProfile selectedSoilProfile { get; set; }
        public IProfile SelectedSoilProfile
        {
            get { return selectedSoilProfile; }
            set
            {
                // Null and re-selecting the current profile are ignored, so the editor is not
                // rebuilt without need.
                if (value != null && selectedSoilProfile != value)
                {
                    selectedSoilProfile = value;
                    SoilLayersThicknessUCVM?.Unsubscribe(); //Unsubscribe lessens memory leaks
                    SoilLayersThicknessUCVM = new SoilLayersThicknessUCVM(selectedSoilProfile, selectedSoilProfile.soilLayers, selectedSoilProfile.bedrockLayer, units, projectSettings, soilLayerCreator);
                    OnPropertyChanged("SelectedSoilProfile");
                }
            }
        }

        /// <summary>
        /// The toolkit generates the SoilLayersThicknessUCVM property with change notification, so
        /// replacing the editor in the selection setter updates the view.
        /// </summary>
        [ObservableProperty]
        private SoilLayersThicknessUCVM soilLayersThicknessUCVM;

        public IList<IProfile> soilProfiles { get; }

        /// <summary>
        /// Each profile first pushes its edited layers into its model, so the returned models
        /// reflect the current edits.
        /// </summary>
        public IList<Profile> GetProfileModels()
        {
           foreach(var prof in soilProfiles)
            {
                prof.soilLayersToModel();
            }
            // Every item must be a ProfileVM, because Cast throws on any other type.
            return (soilProfiles.Cast<ProfileVM>()).Select(x => x.model).ToList();
        }

        /// <summary>
        /// The toolkit generates addProfileCommand from this method; CreatProfileCommands uses it.
        /// </summary>
        [RelayCommand]
        private void addProfile()
        {
            var prof = new ProfileVM(defaultFactory.GetDefault<Profile>(), null);
            // The name comes from the count, so with three profiles the new one is named Profile
            // 4.
            prof.Name = String.Format("Profile {0}", soilProfiles.Count + 1);
            soilProfiles.Add(prof);
            SelectedSoilProfile = prof; // Set the selected profile to the new one
        }

        [RelayCommand]
        private void deleteProfile()
        {
            // The last remaining profile cannot be deleted, so the list and the selection are
            // never empty.
            if (soilProfiles.Count == 1)
                return;
            // The selection moves to the previous profile. With [A,B,C] and B selected, the index
            // goes from 1 to 0, B is removed and A is selected. With A selected, the index -1 is
            // clamped to 0, which selects B.
            int selected = soilProfiles.IndexOf(selectedSoilProfile);
            selected--; // Decrement selected Profile
            soilProfiles.Remove(selectedSoilProfile);
            selected = Math.Min(selected, soilProfiles.Count - 1); //max value is count-1
            selected = Math.Max(selected, 0); //min value is 0
                                              //Switch to previous profile
            SelectedSoilProfile = soilProfiles[selected];
        }

        [RelayCommand]
        private void editProfile()
        {
            // The rename dialog starts with the current name, and the name changes only if the
            // dialog reports a positive result.
            var vm = new global::DeepSoil.ViewModels.RenameProfileDialogViewModel(selectedSoilProfile.Name);
            WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowDialog(vm, true, false);
            if (vm.DialogResult)
            {
                selectedSoilProfile.Name = vm.NewProfileName;
            }
        }

        [RelayCommand]
        private void cloneProfile()
        {
            // The copy is built from the selected profile, named by count as in addProfile, and
            // becomes the new selection.
            var prof = new ProfileVM(SelectedSoilProfile);
            prof.Name = String.Format("Profile {0}", soilProfiles.Count + 1);
            soilProfiles.Add(prof);
            SelectedSoilProfile = prof; // Set the selected profile to the new one
        }


        /// <summary>
        /// A new list of menu actions is created on every read.
        /// </summary>
        public IList<ICommandAction> CreatProfileCommands
        {
            get
            {
                return new List<ICommandAction>()
                {
                    new MenuCommandAction( "Add a new profile", string.Empty, (addProfileCommand)),
                    new MenuCommandAction( "Create copy of current profile", string.Empty, cloneProfileCommand),
                };
            }
        }
    }
}
