/*
 * Backs the mean-profile view. It edits the shared meanProfile through two child view models:
 * SoilLayersThicknessUCVM for the layer stack and MeanProfileSoilLayerUCVM for the selected
 * layer's properties. Events raised by the thickness view model are forwarded to the layer view
 * model. Messenger registrations rebuild both children when the profile is replaced and refresh
 * them when project settings change. Change detection compares a byte snapshot taken in
 * SaveInitialState with a fresh one, and the static CheckMeanProfile validates layers before
 * analysis.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORRAVIA.CommonCode;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public partial class MeanProfileViewVM : ViewVM
    {
        /// <summary>
        /// Layer stack editor; its three events are wired in the constructor and rewired whenever
        /// it is rebuilt.
        /// </summary>
        [ObservableProperty]
        SoilLayersThicknessUCVM _soilLayersThicknessUCVM;

        /// <summary>
        /// Property editor for the selected layer; it is replaced rather than updated when the
        /// layer list changes.
        /// </summary>
        [ObservableProperty]
        MeanProfileSoilLayerUCVM _activeSoilLayerUCVM;

        protected IProjectSettings projectSettings { get; }
        protected IProvideUnits units { get; }
        protected ISoilLayerCreator soilLayerCreator { get; }

        private LORRAVIA.CommonCode.DefaultFactory defaultFactory { get; }

        /// <summary>
        /// Tab index of the layer-properties tab; any other index is treated as the thickness tab
        /// for chart messages.
        /// </summary>
        const int PROPERTIES_TAB_INDEX = 1;
        int selectedTabIndex = 0;

        /// <summary>
        /// Read live from settings, so it only refreshes in the view when a PropertyChanged event
        /// for it or for all properties is raised.
        /// </summary>
        public bool showMeanProfile { get { return projectSettings.automaticProfileGeneration; } }

        public AutoProfileGenerationUCVM profileSettingsVM { get; set; }
        public double MaximumFrequency
        {
            get { return profileSettingsVM.MaximumFrequency; }
            set { profileSettingsVM.MaximumFrequency = value; }
        }

        /// <summary>
        /// Setting the tab rebuilds the active layer grids and then announces which chart is now on
        /// screen.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                ActiveSoilLayerUCVM?.RebuildDataGrids();
                ActiveSoilLayerUCVM?.tableViewUCVM?.RefreshGrid();

                if (ActiveSoilLayerUCVM == null)
                    return;

                // For example, index 1 sends the active layer's dynamics chart, while index 0 or 2
                // sends the thickness chart.
                if (selectedTabIndex == PROPERTIES_TAB_INDEX)
                {
                    WeakReferenceMessenger.Default.Send(new ChartTabItemChangedMessage(ActiveSoilLayerUCVM.SoilDynamicsChartVM));
                  
                }
                else
                {
                    WeakReferenceMessenger.Default.Send(new ChartTabItemChangedMessage(SoilLayersThicknessUCVM));
                }
            }
        }

        /// <summary>
        /// Snapshot from SaveInitialState that hasChangeOccured compares against.
        /// </summary>
        byte[] profileBackup;

        public MeanProfileViewVM(IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator, IProfile meanProfile, LORRAVIA.CommonCode.DefaultFactory defaultFactory)
        {
            this.projectSettings = projectSettings;
            this.units = units;
            this.soilLayerCreator = soilLayerCreator;

            this.meanProfile = meanProfile;

            this.defaultFactory = defaultFactory;

            // This child is built before the messenger registrations, so a settings message
            // handled later always finds it non-null.
            SoilLayersThicknessUCVM = new SoilLayersThicknessUCVM(meanProfile, meanProfile.soilLayers, meanProfile.bedrockLayer, units, projectSettings, soilLayerCreator);
            SoilLayersThicknessUCVM.layersChanged += OnLayersChanged;
            SoilLayersThicknessUCVM.layerThicknessUpdated += OnLayerThicknessUpdated;
            SoilLayersThicknessUCVM.SelectedSoilLayerChanged += OnSelectedLayerChanged;

            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
            {
                OnProjectSettingsChangedMessage();
            });

            WeakReferenceMessenger.Default.Register<MeanProfileChangedMessage>(this, (r, m) =>
            {
                OnMeanProfileChangedMessage(m);
            });

            // Request/reply: any sender of MeanProfileRequestMessage receives this instance's
            // profile.
            WeakReferenceMessenger.Default.Register<MeanProfileRequestMessage>(this, (r, m) =>
            {
                m.Reply(meanProfile);
            });

            var autoProfileSettings = projectSettings.profileGenerationSettings;
            profileSettingsVM = new AutoProfileGenerationUCVM(autoProfileSettings, units);

            // The layer editor is built last and shares the same soilLayers collection as the
            // thickness editor.
            ActiveSoilLayerUCVM = new MeanProfileSoilLayerUCVM(meanProfile.soilLayers, meanProfile.bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory);
        }

        private void OnMeanProfileChangedMessage(MeanProfileChangedMessage message)
        {
            if (message.Value is not null)
            {
                // The existing collection is cleared and refilled in place, wrapping each incoming
                // layer in a new MeanProfileSoilLayerVM, rather than being swapped for another
                // collection.
                this.meanProfile.soilLayers.Clear();
                foreach (SoilLayer layer in message.Value.soilLayers)
                {
                    this.meanProfile.soilLayers.Add(new MeanProfileSoilLayerVM(layer));
                }

                if (SoilLayersThicknessUCVM is not null)
                {
                    // Handlers are detached before replacement so the discarded editor can no
                    // longer call back into this view model.
                    SoilLayersThicknessUCVM.layersChanged -= OnLayersChanged;
                    SoilLayersThicknessUCVM.layerThicknessUpdated -= OnLayerThicknessUpdated;
                    SoilLayersThicknessUCVM.SelectedSoilLayerChanged -= OnSelectedLayerChanged;
                    SoilLayersThicknessUCVM.Unsubscribe();
                }

                // Rewired exactly as in the constructor so the new editor drives the layer editor
                // the same way.
                SoilLayersThicknessUCVM = new SoilLayersThicknessUCVM(meanProfile, meanProfile.soilLayers, meanProfile.bedrockLayer, units, projectSettings, soilLayerCreator);
                SoilLayersThicknessUCVM.layersChanged += OnLayersChanged;
                SoilLayersThicknessUCVM.layerThicknessUpdated += OnLayerThicknessUpdated;
                SoilLayersThicknessUCVM.SelectedSoilLayerChanged += OnSelectedLayerChanged;
                SoilLayersThicknessUCVM.RebuildDataGrids();

                // The old layer editor is unsubscribed before a fresh one is built over the
                // refilled collection.
                ActiveSoilLayerUCVM?.Unsubscribe();
                ActiveSoilLayerUCVM = new MeanProfileSoilLayerUCVM(meanProfile.soilLayers, meanProfile.bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory);
            }
        }

        private void OnSelectedLayerChanged()
        {
            ActiveSoilLayerUCVM.SelectedSoilLayer = SoilLayersThicknessUCVM.SelectedSoilLayer;
        }

        /// <summary>
        /// Only events from the current thickness editor rebuild the layer editor, so stray events
        /// from other senders are ignored.
        /// </summary>
        private void OnLayersChanged(object sender)
        {
            if (sender == SoilLayersThicknessUCVM) // sender must be mean profile soil layers
            {
                ActiveSoilLayerUCVM = new MeanProfileSoilLayerUCVM(meanProfile.soilLayers, meanProfile.bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory);
            }
        }

        private void OnLayerThicknessUpdated(object sender)
        {
            if (sender == SoilLayersThicknessUCVM) // sender must be mean profile soil layers
            {
                // The thickness update is forwarded on the calling thread, as the handler rebuilds
                // a bound chart collection.
                ActiveSoilLayerUCVM?.layerThicknessUpdated?.Invoke(sender);
            }
        }

        private void OnProjectSettingsChangedMessage()
        {
            // An empty property name tells bindings that every property changed, so values such as
            // showMeanProfile and MultipleProfiles are re-read.
            OnPropertyChanged(string.Empty);

            SoilLayersThicknessUCVM.RebuildDataGrids();
            ActiveSoilLayerUCVM.RebuildDataGrids();
        }

        public bool MultipleProfiles
        {
            get { return projectSettings.multipleProfiles; }
        }

        public IProfile meanProfile { get; }

        public override ViewState viewType => ViewState.MeanProfile;

        /// <summary>
        /// Serializes the profile on each read, so any edit that alters the byte copy counts as a
        /// change.
        /// </summary>
        public override bool hasChangeOccured
        {
            get
            {
                // compare byte array of backup and current
                byte[] currentArray = meanProfile.GetByteCopy();

                if (!SerializeHelper.AreBytesEqual(profileBackup, currentArray)) return true;

                return false;
            }
        }

        public override void SaveInitialState()
        {
            this.profileBackup = meanProfile.GetByteCopy();
        }

        public override bool ValidateAndSave()
        {
            // Runs before the change check, so the comparison follows this call; the method
            // returns true whether or not anything changed.
            meanProfile.soilLayersToModel();

            //Update the model
            if (hasChangeOccured)
            {
                WeakReferenceMessenger.Default.Send(new GeneralSettingsChangedMessage());
            }

            return true;
        }

        /// <summary>
        /// Returns false with an empty error list when the profile is null or has no layers.
        /// Otherwise it reports at most one error per layer, because the checks are an else-if
        /// chain in the order thickness, unit weight, shear wave velocity, shear strength, then
        /// reference curve. For example, a layer with zero thickness and zero unit weight yields
        /// only the thickness message.
        /// </summary>
        public static bool CheckMeanProfile(IProfile profile, IProjectSettings projectSettings, out IList<string> errors)
        {
            errors = new List<string>();

            if (profile == null || profile.soilLayers.Count == 0) return false;

            bool valid = true;
            // Shear strength and reference-curve checks apply only in non-linear analysis modes.
            bool checkNonLinear = projectSettings.analysisMode != AnalysisMode.Linear;

            foreach (ISoilLayer layer in profile.soilLayers)
            {
                // Layers that do not implement IMeanProfileSoilLayer are skipped, so they never
                // fail validation.
                if (layer is IMeanProfileSoilLayer meanLayer)
                {
                    if (meanLayer.Thickness <= 0)
                    {
                        errors.Add(meanLayer.Name + " has invalid properties. Thickness must be greater than zero.");
                        valid = false;
                    }
                    else if (meanLayer.UnitWeight <= 0)
                    {
                        errors.Add(meanLayer.Name + " has invalid properties. Unit weight must be greater than zero.");
                        valid = false;
                    }
                    else if ((meanLayer.shearWaveVelocityVariation == eVaryWithDepthOption.Constant_Value && meanLayer.ShearWaveVelocity <= 0) ||
                        (meanLayer.shearWaveVelocityVariation == eVaryWithDepthOption.Vary_With_Depth && !meanLayer.shearWaveValues.Any()))
                    {
                        errors.Add(meanLayer.Name + " has invalid properties. Shear wave velocity must be greater than zero.");
                        valid = false;
                    }
                    else if (checkNonLinear && ((meanLayer.shearStrengthVariation == eVaryWithDepthOption.Constant_Value && meanLayer.ShearStrength <= 0) ||
                        (meanLayer.shearStrengthVariation == eVaryWithDepthOption.Vary_With_Depth && !meanLayer.shearStrengthValues.Any())))
                    {
                        errors.Add(meanLayer.Name + " has invalid properties. Shear strength must be greater than zero.");
                        valid = false;
                    }
                    else if (checkNonLinear)
                    {
                        if (meanLayer.ReferenceCurve is null || !meanLayer.ReferenceCurve.Strains.Any())
                        {
                            errors.Add(meanLayer.Name + " has invalid properties. Reference curve not set up.");
                            valid = false;
                        }
                    }
                }
            }
            return valid;
        }
    }
}
