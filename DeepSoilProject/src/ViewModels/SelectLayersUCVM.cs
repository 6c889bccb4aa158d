/*
 * Lets the user pick a soil profile and mark which of its layers should produce result output.
 * Profiles come from the provider, and the active profile is selected at the start. Selecting a
 * profile raises a change notice for the layer list, which is rebuilt from that profile's layers
 * each time it is read. The two commands set or clear the output flag on every layer in the list.
 */
using CommunityToolkit.Mvvm.Input;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class SelectLayersUCVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
    {
        private IProjectSettings projectSettings;

        public override string DefaultTitle => "Select Layers";

        public bool isResizable => true;

        public double DialogWidth => 400;

        public double DialogHeight => 300;
        public SelectLayersUCVM(IProfilesProvider profilesProvider, IProjectSettings projectSettings)
        {
            soilProfiles = profilesProvider.profileList;
            this.projectSettings = projectSettings;
            SelectedSoilProfile = profilesProvider.activeProfile;
        }

        /// <summary>
        /// Read from the project settings on every access, so it follows changes made there.
        /// </summary>
        public bool isMultipleProfiles => projectSettings.multipleProfiles;

        private IProfile selectedSoilProfile { get; set; }

        public IProfile SelectedSoilProfile
        {
            get => selectedSoilProfile;
            set
            {
                // A null selection is ignored, which keeps the last chosen profile, for example
                // when a list control clears its selection.
                if (value != null)
                {
                    selectedSoilProfile = value;
                    OnPropertyChanged(nameof(SelectedSoilProfile));
                    // soilLayers is a computed property, so it needs this notice for the view to
                    // show the new profile's layers.
                    OnPropertyChanged(nameof(soilLayers));
                }
            }
        }

        public IList<IProfile> soilProfiles { get; }

        /// <summary>
        /// Each read builds a new list. Layers that are not SoilLayerVM become null entries through
        /// the as cast, and both commands skip those entries.
        /// </summary>
        public IList<SoilLayerVM> soilLayers => SelectedSoilProfile != null ? SelectedSoilProfile.soilLayers.Select(x => x as SoilLayerVM).ToList() : new List<SoilLayerVM>();

        [RelayCommand]
        private void SelectAll() {
            foreach (SoilLayerVM? soilLayer in soilLayers)
            {
                if (soilLayer != null)
                {
                    soilLayer.wantResultOutput = true;
                }
            }
        }

        [RelayCommand]
        private void DeselectAll() {
            foreach (SoilLayerVM? soilLayer in soilLayers)
            {
                if (soilLayer != null)
                {
                    soilLayer.wantResultOutput = false;
                }
            }
        }
    }
}
