/*
 * Backs a resizable soil-layer dialog: the user picks one of several soil profiles, and the layer
 * editor is always a SoilLayerUCVM built from the selected profile's soil layers and bedrock
 * layer. Every selection change goes through the SelectedSoilProfile setter, which rebuilds that
 * editor. The add, delete and rename commands work on the dialog's own profile collection and then
 * reselect through the same setter.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil.ViewModels;
using LORRAVIA.CommonCode;
namespace DeepSoilProject.ViewModels
{
    public partial class SoilLayerDialogUCVM : DialogViewModelBase, IOkCancelDialogViewModel, IResizableDialogViewModel 
    {
        private DefaultFactory defaultFactory { get;  }
        public override string DefaultTitle => "Soil Layers";
        private IProfileCreator profileCreator { get; }

        private ISoilLayerCreator soilLayerCreator { get; }

        private IProjectSettings projectSettings { get; }
        private IProvideUnits units { get; }

        public bool MultipleProfiles => projectSettings.multipleProfiles;


        public bool isResizable { get => true; }

        public double DialogWidth { get => 1000d; }

        public double DialogHeight { get => 800d; }

        public SoilLayerDialogUCVM(IList<IProfile> soilProfiles,IProvideUnits units, IProjectSettings projectSettings,
            IProfileCreator profileCreator, ISoilLayerCreator soilLayerCreator, DefaultFactory defaultFactory) : base()
        {
            this.projectSettings = projectSettings;
            this.units = units;
            this.profileCreator =  profileCreator;
            this.soilLayerCreator = soilLayerCreator;
            this.defaultFactory = defaultFactory;
            this.soilProfiles = new ObservableCollection<IProfile>(soilProfiles);
            // First() throws on an empty list, so the dialog needs at least one profile;
            // deleteProfile never removes the last one.
            this.selectedSoilProfile = soilProfiles.First();
            this.activeSoilLayerUCVM = new SoilLayerUCVM(selectedSoilProfile.soilLayers,selectedSoilProfile.bedrockLayer,
                units, projectSettings, soilLayerCreator, defaultFactory);
        }

        private IProfile selectedSoilProfile { get; set; }
        public IProfile SelectedSoilProfile
        {
            get { return selectedSoilProfile; }
            set
            {
                
                // A null assignment is ignored, so the current profile and its layer editor stay
                // in place.
                if (value != null)
                {
                    selectedSoilProfile = value;
                    // This assigns the generated ActiveSoilLayerUCVM property rather than the
                    // field, so views bound to the editor are notified of the new instance.
                    ActiveSoilLayerUCVM = new SoilLayerUCVM(selectedSoilProfile.soilLayers, selectedSoilProfile.bedrockLayer, 
                        units, projectSettings, soilLayerCreator,defaultFactory);
                    OnPropertyChanged();
                }
            }
        }
        public IList<IProfile> soilProfiles { get; }


        /// <summary>
        /// The toolkit generates the public ActiveSoilLayerUCVM property with change notification
        /// from this field.
        /// </summary>
        [ObservableProperty]
        private SoilLayerUCVM activeSoilLayerUCVM;

        [RelayCommand]
        void addProfile()
        {
           
            // The default name numbers from the current count, so with two profiles the new one is
            // "Profile 3".
            var newProfile = profileCreator.CreateNewProfile($"Profile {soilProfiles.Count + 1}");
            soilProfiles.Add(newProfile);
            SelectedSoilProfile = newProfile;
            
        }
        

        [RelayCommand]
        void deleteProfile()
        {
            if (soilProfiles.Count == 1)
            {
                return;
            }

            // Selecting the previous neighbour: with [A,B,C] and C selected, i is 1, C is removed
            // and B is selected; with A selected, i is -1 and is clamped to 0, selecting B.
            var i = soilProfiles.IndexOf(selectedSoilProfile) - 1; //index we want to select after we delete the active profile

            soilProfiles.Remove(selectedSoilProfile);

            i = Math.Min(i, soilProfiles.Count - 1);//ensure we arn't trying to set the index out of bounds
            i = Math.Max(i, 0); //ensure we arn't setting ot a negative index
          
            SelectedSoilProfile = soilProfiles[i];
            
        }


        [RelayCommand]
        void editProfile()
        {
            var vm = new RenameProfileDialogViewModel(selectedSoilProfile.Name);
            // The launcher is the Response to a DialogLauncherRequestMessage sent on the default
            // messenger.
            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowDialog(vm, true, false);

            //assume no changes if the dialog was cancelled
            if (vm.DialogResult) SelectedSoilProfile.Name = vm.NewProfileName;
            
        }
    }
}
