/*
 * Wraps one DeepSoilFile.Model in the view models the application works with (profiles, mean
 * profile, units, settings, motions, engines) and turns that model into engine compute tasks. The
 * constructor either fills a new model with defaults or migrates one read from a file, then builds
 * the view models over it and fills in missing generation settings and layer colours. Messenger
 * messages drive the modified flag, results clearing and profile replacement, each gated by
 * ScriptingNotifierHelper. Compute runs RunCompute, then PrepareComputeActions (flag layers, save,
 * write input files per profile and motion), then DispatchCompute. The working directory comes
 * from FileName, so a project must be saved before it can compute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.ComputeFileWriter;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using DeepSoilProject.Scripting;
using DeepSoilProject.ViewModels;
using DeepSoilFile;
using EngineeringUnits;
using Units = EngineeringUnits.Units;
using LORRAVIA.CommonCode;

namespace DeepSoilProject
{
    /// <summary>
    /// Holds the model privately; the profile, layer and settings members read through it or
    /// through view models built over it.
    /// </summary>
    public class Project : IProject, IMessengerProject, IProfilesProvider, IProfileCreator, ISoilLayerCreator
    {
        /// <summary>
        /// Backing field for isModified. MarkModifiedLocally writes it directly so that no title
        /// message is sent.
        /// </summary>
        private bool _isModified = false;

        /// <summary>
        /// Created in the constructor on the default messenger and unsubscribed in Unregister.
        /// </summary>
        private ResultsInvalidationListener? _resultsInvalidationListener { get; set; }

        /// <summary>
        /// A title that is empty or only whitespace is shown as an empty string.
        /// </summary>
        public string DisplayTitle => !string.IsNullOrWhiteSpace(Title) ? Title : string.Empty;

        /// <summary>
        /// The constructor registers handlers on this instance and Unregister removes them from it,
        /// so replacing it after construction leaves those registrations on the earlier messenger.
        /// Many sends in this class go to WeakReferenceMessenger.Default directly, not through this
        /// property.
        /// </summary>
        public IMessenger messenger { get; set; } = WeakReferenceMessenger.Default;

        /// <summary>
        /// Stays empty until a path is passed in or a save picks one. While it is empty,
        /// SaveFileWithDialogIfNecessary always asks for a path and TryGetComputeWorkingDirectory
        /// fails.
        /// </summary>
        public string FileName { get; private set; } = string.Empty;

        /// <summary>
        /// Set only after a save writes the file, to the persister's header file version.
        /// </summary>
        public string FileSavedVersion { get; private set; } = string.Empty;

        public PersistentProjectData persistentProjectData { get; } = new PersistentProjectData();

        /// <summary>
        /// The order matters. Preferences are requested synchronously, so a recipient must already
        /// answer PreferencesRequestMessage. The defaults provider must exist before LoadDefaults
        /// and PostProcessModel use DefaultDataFactory. The view models are built over the model
        /// before migration runs.
        /// </summary>
        public Project(DeepSoilFile.Model model, bool fromFile, string? fileName = null, string? title = null)
        {
            this.model = model;

            if (fileName != null)
            {
                FileName = fileName;
            }

            if (title != null)
            {
                Title = title;
            }

            DeepSoilPreferences preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;

            defaultsProviderInternal = new DeepSoilDefaultsProvider(preferences);

            // A new project gets default settings and a single default profile, replacing whatever
            // the passed model held.
            if (!fromFile)
            {
                LoadDefaults(DefaultDataFactory, model);
            }

            if (fromFile)
            {
                persistentProjectData.bProfilesViewed = true;
            }

            // Starts out unidirectional. PrepareComputeActions later passes the configuration
            // actually set in the settings to InitializeForCompute.
            ProfileResultDirectoryProvider = new ProfileResultDirectoryProvider(DeepSoilFile.eInputMotionConfiguration.UniDirectional);

            operationManager = new OperationManager(messenger);
            operationInfoVM = new OperationInfoVM(operationManager, messenger);

            // Created before motionProvider, which takes the units view model.
            units = new DeepSoilUnitsVM(model.projectSettings.units, messenger);

            projectSettings = new ProjectSettingsVM(model.projectSettings);

            // Each model profile is wrapped in a new ProfileVM. First throws if the list is empty;
            // LoadDefaults supplies one profile for new projects, so models read from a file must
            // already hold at least one.
            profileList = new List<IProfile>(model.profileList.Select(x => new ProfileVM(x, null)));
            meanProfile = new MeanProfileVM(model.meanProfile);
            activeProfile = profileList.First();

            optionDirectory = new OptionDirectoryProvider(preferences);
            motionProvider = new MotionProvider(units, optionDirectory);

            // Both engines get this project, so they are created only after the providers and view
            // models they may read exist.
            DeepSoilEngine = new DeepSoilEngineVM(this);
            FEMEngine = new FEMEngineVM(this);

            // These three handlers are registered against this instance and removed by
            // messenger.UnregisterAll(this) in Unregister.
            messenger.Register<ProfilesChangedMessage>(this, (r, m) => OnProfilesChanged(m));
            messenger.Register<ResultsClearedMessage>(this, (r, m) => OnResultsCleared());
            messenger.Register<ProjectHasBeenModifiedMessage>(this, (r, m) => OnProjectModified());

            _resultsInvalidationListener = new ResultsInvalidationListener(WeakReferenceMessenger.Default, this);

            if (fromFile)
            {
                // Only models read from a file are migrated. PostProcessModel below runs for new
                // and loaded models alike.
                ModelMigrator.Migrate(model, defaultsProviderInternal);
            }

            PostProcessModel(model, DefaultDataFactory);

        }

        /// <summary>
        /// Replaces the four settings objects and sets up one default profile named "Profile 1"
        /// plus a separate default mean profile. It is static, so it can prepare a model without a
        /// Project.
        /// </summary>
        public static void LoadDefaults(DefaultFactory DefaultDataFactory, Model model)
        {
            model.projectSettings = DefaultDataFactory.GetDefault<ProjectSettings>();
            model.displayOptions = DefaultDataFactory.GetDefault<DisplayOptions>();
            model.dampingSettings = DefaultDataFactory.GetDefault<Damping>();
            model.projectSummary = DefaultDataFactory.GetDefault<DescriptionSettings>();

            model.profileList = new List<Profile> { DefaultDataFactory.GetDefault<Profile>() };
            model.profileList[0].Name = "Profile 1";
            model.meanProfile = DefaultDataFactory.GetDefault<Profile>();
        }

        /// <summary>
        /// Treats every stored MKZ reference stress as megapascals and rewrites it in kPa (metric)
        /// or psf (imperial). For example, 0.1 MPa becomes 100 kPa, or about 2088.5 psf. Because
        /// the input is assumed to be in MPa, running it twice on one model scales the values
        /// twice.
        /// </summary>
        public static void ConvertLegacyMkzReferenceStressFromMpa(Model model)
        {
            Units.PressureUnit pressureUnit = model.projectSettings.units.isMetric
                ? Units.PressureUnit.Kilopascal
                : Units.PressureUnit.PoundForcePerSquareFoot;

            foreach (var profile in model.profileList)
            {
                // A profile with a null layer list is treated as having no layers.
                foreach (var soilLayer in profile.soilLayers ?? Enumerable.Empty<SoilLayer>())
                {
                    ConvertLayerReferenceStressFromMpa(soilLayer, pressureUnit);
                }
            }

            foreach (var soilLayer in model.meanProfile.soilLayers ?? Enumerable.Empty<SoilLayer>())
            {
                ConvertLayerReferenceStressFromMpa(soilLayer, pressureUnit);
            }
        }

        /// <summary>
        /// Layers whose soil model is not MKZ are left untouched.
        /// </summary>
        private static void ConvertLayerReferenceStressFromMpa(SoilLayer soilLayer, Units.PressureUnit pressureUnit)
        {
            if (soilLayer.soilModel != eSoilModel.MKZ)
                return;
            Pressure referenceStress = Pressure.From(soilLayer.ReferenceStress, Units.PressureUnit.Megapascal);
            soilLayer.ReferenceStress = referenceStress.As(pressureUnit);
        }

        /// <summary>
        /// Fills gaps that can exist in loaded models: missing generation settings get the factory
        /// default, and layers whose colour is Color.Empty get a palette colour.
        /// </summary>
        private static void PostProcessModel(Model model, DefaultFactory defaultFactory)
        {
            if (model.projectSettings.profileGenerationSettings == null)
            {
                model.projectSettings.profileGenerationSettings = defaultFactory.GetDefault<AutoProfileGenerationSettings>();
            }

            foreach (var profile in model.profileList)
            {
                // The counter starts again at zero for each profile and advances only when a
                // colour is assigned. Layers [red, empty, empty] therefore get palette colours 0
                // and 1, and the existing colour uses no slot.
                var layerIndex = 0;
                foreach (var soilLayer in profile.soilLayers ?? Enumerable.Empty<SoilLayer>())
                {
                    if (soilLayer.Color == System.Drawing.Color.Empty)
                        soilLayer.Color = SoilLayerVM.GetNewSoilColor(layerIndex++);
                }
            }

            // The mean profile keeps its own counter, so its numbering does not carry on from the
            // last profile.
            var meanLayerIndex = 0;
            foreach (var soilLayer in model.meanProfile.soilLayers ?? Enumerable.Empty<SoilLayer>())
            {
                if (soilLayer.Color == System.Drawing.Color.Empty)
                    soilLayer.Color = SoilLayerVM.GetNewSoilColor(meanLayerIndex++);
            }
        }

        /// <summary>
        /// Every set, including setting it back to false, sends ProjectTitleChangedMessage so that
        /// title displays can refresh.
        /// </summary>
        public bool isModified
        {
            get => _isModified;
            protected set
            {
                _isModified = value;
                WeakReferenceMessenger.Default.Send(new ProjectTitleChangedMessage());
            }
        }

        /// <summary>
        /// The helper decides whether this project should act on the broadcast. A null sender is
        /// passed because this message carries none.
        /// </summary>
        private void OnProjectModified()
        {
            if (!ScriptingNotifierHelper.ShouldHandleCrossProjectMessage(this, null))
                return;

            isModified = true;
        }

        /// <summary>
        /// Marks the project as changed without sending ProjectTitleChangedMessage, unlike the
        /// isModified setter.
        /// </summary>
        internal void MarkModifiedLocally()
        {
            _isModified = true;
        }

        /// <summary>
        /// Runs only when the helper accepts the broadcast for this project. ClearResults then does
        /// nothing if the project has no file name.
        /// </summary>
        private void OnResultsCleared()
        {
            if (!ScriptingNotifierHelper.ShouldHandleCrossProjectMessage(this, null))
                return;

            ClearResults();
        }

        /// <summary>
        /// The message's sender is passed to the helper so it can decide whether this project
        /// should handle it. Project settings listeners are notified afterwards, since the
        /// replacement can switch on multiple-profile mode.
        /// </summary>
        private void OnProfilesChanged(ProfilesChangedMessage m)
        {
            if (!ScriptingNotifierHelper.ShouldHandleCrossProjectMessage(this, m.sender))
                return;

            ReplaceProfileListFromModels(m.Value);
            WeakReferenceMessenger.Default.Send(new ProjectSettingsChangedMessage());
        }

        /// <summary>
        /// Replaces the entire profiles list with profiles from the specified collection.
        /// Used by scripting commands to efficiently update profile data.
        /// Automatically switches to multi-profile mode if more than one profile is provided.
        /// </summary>
        /// <param name="profileModels">The list of profiles to replace the current profiles with.</param>
        internal void ReplaceProfileListFromModels(IList<Profile> profileModels)
        {
            // A project always keeps a profile, so an empty list leaves the profiles as they are.
            if (profileModels.Count == 0)
                return;

            // The name is captured first because the list is rebuilt with new ProfileVM instances,
            // so the old active view model cannot be found in it by reference. A single incoming
            // profile never switches multiple-profile mode off, and the mean profile is not
            // touched.
            string? activeProfileName = activeProfile?.Name;

            // Clear and rebuild the model's profile list
            model.profileList.Clear();

            // If setting more than one profile, automatically switch to multi-profile mode
            if (profileModels.Count > 1 && !projectSettings.multipleProfiles)
                projectSettings.multipleProfiles = true;

            // Add profiles to the model
            foreach (var profile in profileModels)
                model.profileList.Add(profile);

            // Update the ViewModel list
            profileList = new List<IProfile>(model.profileList.Select(x => new ProfileVM(x, null)));

            // Try to preserve active profile
            if (!string.IsNullOrWhiteSpace(activeProfileName))
            {
                // The active profile is kept by a case-insensitive name match; otherwise the first
                // profile is used.
                activeProfile = profileList.FirstOrDefault(p => 
                    string.Equals(p.Name, activeProfileName, StringComparison.OrdinalIgnoreCase)) ?? profileList.First();
            }
            else
            {
                // Reached when the previous active profile had no usable name.
                activeProfile = profileList.First();
            }
        }

        /// <summary>
        /// Call when removing project from list of active projects
        /// </summary>
        public void Unregister()
        {
            // Removes registrations made against this project and its view models on the instance
            // messenger. The results listener was given WeakReferenceMessenger.Default, so it is
            // unsubscribed through its own method.
            messenger.UnregisterAll(this);
            messenger.UnregisterAll(operationInfoVM);

            messenger.UnregisterAll(units);
            messenger.UnregisterAll(projectSettings);

            _resultsInvalidationListener?.Unsubcribe();
        }
        public OperationManager operationManager { get; }
        public OperationInfoVM operationInfoVM { get; }

        /// <summary>
        /// The model shared by the view models and the settings pass-through properties. Saving
        /// writes this object.
        /// </summary>
        private DeepSoilFile.Model model { get; }

        /// <summary>
        /// Save current Options project file using the OS file explorer
        /// if "saveAs" is true, it will bring the file explorer regardless
        /// if "saveAs" is false, it will bring the file explorer
        /// only if the file has never been saved before
        /// </summary>
        /// <param name="saveAs"></param>
        public void SaveFileWithDialogIfNecessary(bool saveAs)
        {
            // The save dialog service is fetched through the messenger. If the user cancels,
            // nothing is saved and FileName stays as it was, so a new project still has no working
            // directory afterwards.
            if (saveAs || string.IsNullOrEmpty(FileName))
            {
                var optionsSaveResponse = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response
                .ShowSaveFileDialog(Title, PersisterConstants.ProjectFileExtensions.RSSEISMIC_FILE_FILTER, out string path);

                if (optionsSaveResponse)
                {
                    SaveFileToPath(path);
                }
            }
            else
            {
                SaveFile();
            }

        }

        /// <summary>
        /// FileName and Title are changed before SaveFile runs, so they stay changed even if the
        /// save throws. A path whose file name is "Site A" with any extension gives the title "Site
        /// A".
        /// </summary>
        public void SaveFileToPath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("File path cannot be null or empty.", nameof(filePath));

            FileName = filePath;
            Title = System.IO.Path.GetFileNameWithoutExtension(filePath);
            SaveFile();
        }

        /// <summary>
        /// Uses the compatibility handler that answers ModelCompatibilityHandlerRequestMessage. The
        /// saved version is stamped and the modified flag cleared only after the write returns, and
        /// then the recent-files list and preferences are updated. Any failure, including one after
        /// the file was written, is rethrown with the file name and the original exception as
        /// inner.
        /// </summary>
        public void SaveFile()
        {
            try
            {
                var handler = WeakReferenceMessenger.Default.Send(new ModelCompatibilityHandlerRequestMessage()).Response;

                handler.SaveModelToFile(model, FileName);

                FileSavedVersion = PersisterConstants.Header.fileVersion.ToString();
                isModified = false;

                var preferencesRequestResponse = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>();
                var preferences = preferencesRequestResponse.Response;

                RecentFilesFolders.UpdateRecentFilesAndFolders(preferences.RecentFilesFolders, FileName);

                preferences.SavePreferences();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save file '" + FileName + "': " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Has a public setter. SoilLayers and bedrockLayer forward to whatever profile it holds.
        /// </summary>
        public IProfile activeProfile { get; set; }
        public IList<IProfile> profileList { get; private set; }
        public IProfile meanProfile { get; private set; }

        /// <summary>
        /// Pass-throughs to the active profile and the model; they are evaluated on each access, so
        /// they follow later changes of activeProfile.
        /// </summary>
        public IList<ISoilLayer> SoilLayers => activeProfile.soilLayers;
        public IBedrockLayer bedrockLayer => activeProfile.bedrockLayer;
        public DeepSoilFile.ProjectSettings settings => model.projectSettings;
        public DeepSoilFile.Damping dampingSettings => model.dampingSettings;
        public DeepSoilFile.DescriptionSettings summary => model.projectSummary;
        public IMotionProvider motionProvider { get; }

        public IDeepSoilEngine DeepSoilEngine { get; }
        public IDeepSoilEngine FEMEngine { get; }

        public ProfileResultDirectoryProvider ProfileResultDirectoryProvider { get; set; }

        public DeepSoilFile.DisplayOptions displayOptions => model.displayOptions;

        public IOptionDirectoryProvider optionDirectory { get; }


        public DeepSoilUnitsVM units { get; set; }
        public ProjectSettingsVM projectSettings { get; set; }

        /// <summary>
        /// Both executables are resolved in the folder of the running assembly. Only the main
        /// engine's file is checked for existence before tasks are built.
        /// </summary>
        public static readonly string _engineExecutableName = "soil64.exe";
        public static readonly string _FEMengineExecutableName = "FEM_soil64.exe";

        /// <summary>
        /// The main engine gets one thread per task and the FEM engine two. These counts go into
        /// both the engine arguments and each ComputeTask.
        /// </summary>
        public static readonly Int32 _engineMaxThreadCount = 1;
        public static readonly Int32 _FEMengineMaxThreadCount = 2;

        /// <summary>
        /// run the engine as a sequential background task
        /// </summary>
        public void RunCompute()
        {
            // Any exception from preparation or dispatch, such as a cancelled save dialog leaving
            // no working directory, becomes an AnalysisFailedMessage and a scripting error. Input
            // files written before the failure stay on disk, and no tasks are dispatched.
            try
            {
                IList<IComputeTask> computeActions = PrepareComputeActions();
                DispatchCompute(computeActions);
            }
            catch (Exception ex)
            {
                FailComputeStartup($"Compute could not start: {ex.Message}");
            }
        }

        /// <summary>
        /// Changes layer view models (indices, output flags), saves the project, writes the engine
        /// input files and returns one task per runnable profile and motion pair. Nothing is
        /// executed here; DispatchCompute hands the tasks on.
        /// </summary>
        public IList<IComputeTask> PrepareComputeActions()
        {
            // Do not redirect process error output.
            bool redirectStandardError = false;

            // Only selected motions are passed to the engine view model. The loops below read
            // DeepSoilEngine.motionList, not motionProvider.
            DeepSoilEngine.UpdateMotionsList(motionProvider.motionList.Where(x => x.isSelected).ToList(), projectSettings);
            

            foreach (var profile in profileList)
            {
                // Layers are numbered from 1 and the bedrock follows the last layer. Three layers
                // get 1, 2 and 3, and the bedrock gets 4. Profiles with no layers keep their
                // existing indices.
                if (profile.soilLayers != null && profile.soilLayers.Count > 0)
                {
                    DeepSoilProject.Helpers.SoilLayerHelpers.CalculateAllEffectiveStress(profile.soilLayers, units);
                    int index = 1;
                    foreach (var layer in profile.soilLayers)
                    {
                        layer.Index1Based = index++;
                    }
                    profile.bedrockLayer.Index1Based = profile.soilLayers.Count + 1;
                }
            }

            // Sets each layer's wantResultOutput flag from the project's layer output setting
            // before the input files that read these flags are written.
            switch (projectSettings.layerOutputSetting)
            {
                //generate results only for the first layer

                case eLayerOutputSetting.SURFACE_ONLY:
                    // Clears every flag and then sets only the first layer in list order. Profiles
                    // with no layers end up with nothing flagged.
                    foreach (var profile in profileList)
                    {
                        foreach (var layer in profile.soilLayers)
                        {
                            layer.wantResultOutput = false;
                        }

                        if (profile.soilLayers.Count > 0)
                        {
                            profile.soilLayers.First().wantResultOutput = true;
                        }
                    }
                    break;

                // Generate results for all layers
                case eLayerOutputSetting.ALL_LAYERS:
                    foreach (var profile in profileList)
                    {
                        foreach (var layer in profile.soilLayers)
                        {
                            layer.wantResultOutput = true;
                        }
                    }
                    break;

                // Generate results for some layers
                case eLayerOutputSetting.SPECIFIC_DEPTH:
                    // A layer is flagged when at least one requested depth lies in [top, bottom).
                    // Negative depths are dropped, and the rest are sorted so a single pointer can
                    // sweep down through the layers.
                    foreach (var profile in profileList)
                    {
                        //clear all wantResultOutput flags
                        foreach (var layer in profile.soilLayers)

                        {
                            layer.wantResultOutput = false;
                        }

                        var depths = profile.outputDepths
                             .Where(d => d >= 0)
                             .OrderBy(d => d)
                             .ToList();

                        // For thicknesses 5, 10, 20 and depths [3, 15, 40]: layer 1 [0,5) holds 3
                        // and is flagged. Layer 2 [5,15) rechecks 3 (above its top), then stops at
                        // 15 and is not flagged. Layer 3 [15,35) holds 15 and is flagged. The
                        // depth 40 matches no layer, and a depth on a boundary belongs to the
                        // lower layer.
                        int depthIndex = 0;
                        double layerTop = 0;

                        foreach (var layer in profile.soilLayers)
                        {
                            double layerBottom = layerTop + layer.Thickness;

                            // Advance depth pointer past depths above the current layer
                            for (; depthIndex < depths.Count && depths[depthIndex] < layerBottom; depthIndex++)
                            {
                                // The break leaves the pointer on the matched depth, which the
                                // next layer rechecks and skips because it lies above that layer's
                                // top.
                                if (depths[depthIndex] >= layerTop)
                                {
                                    layer.wantResultOutput = true;
                                    break; // mark only once per layer
                                }
                            }

                            layerTop = layerBottom;
                        }
                    }
                    break;

                // Generate results for profiles only
                case eLayerOutputSetting.SPECIFIC_LAYERS:
                    // The flags are left exactly as they already are.
                    break;
                default:
                    break;
            }


            // Save the project file
            SaveFileWithDialogIfNecessary(false);

            // Compute results
            string workingRoot = string.Empty;
            // The working directory comes from the file name just saved. An unsaved project whose
            // dialog was cancelled fails here.
            if (!TryGetComputeWorkingDirectory(out workingRoot))
                throw new InvalidOperationException("Could not create valid compute working directory");

            // Called before the per-profile, per-motion folder and input-file lookups below, with
            // the input motion configuration from the model settings.
            ProfileResultDirectoryProvider.InitializeForCompute(
                workingRoot,
                profileList,
                DeepSoilEngine.motionList,
                settings.inputMotionConfiguration,
                true
            );

            // The engine executable must sit beside the running assembly. If it is missing, no
            // analysis-started message is sent and no input file is written.
            string local_execRoot = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location)?.FullName
                                    ?? throw new InvalidOperationException("Cannot find engine exe directory.");
            string local_engineExePath = System.IO.Path.Combine(local_execRoot, _engineExecutableName);
            if (!System.IO.File.Exists(local_engineExePath))
                throw new InvalidOperationException("Cannot find engine executable: " + local_engineExePath);

            // Sent before any task is built. If a later step throws, RunCompute follows up with
            // AnalysisFailedMessage.
            WeakReferenceMessenger.Default.Send(new AnalysisStartedMessage(this));

            //begin constructing login-line args strings based on settings
            var builder = new DeepSoilEngineArgumentsBuilder()
                .UseOutputType()
                .UseThreads(_engineMaxThreadCount)
                .UseMetricUnits(units.isMetric)
                .UseIntegrationScheme(projectSettings.integrationScheme)
                .UseSilentLicense();

            // Batch mode is requested only when displacement animation is off.
            if (!settings.displacementAnimation)
            {
                builder.UseBatchMode();
            }
            // Built once and shared by every main-engine task. FEM tasks get an empty argument
            // string instead.
            string args = builder.Build();

            List<IComputeTask> computeActions = new List<IComputeTask>();

            // A copy of the settings with pore-pressure generation, dissipation and both drainage
            // boundaries off. It is used only for complementary nonlinear total-stress motions
            // when nonlinearTotalStress is set. These assignments change the copy, not settings.
            var settings_nonlinearTotalStress = new DeepSoilFile.ProjectSettings(settings)
            {
                generateExcessPWP = false,
                enableDissipation = false,
                topProfilePermeable = false,
                bottomProfilePermeable = false
            };

            // Produces at most one task per profile and motion. Complementary equivalent-linear
            // motions get none, and multi-directional motions without a triplet or pair are
            // skipped without an error.
            foreach (var profile in profileList)
            {
                foreach (var motion in DeepSoilEngine.motionList)
                {
                    if (motion.Type != eMotionVMType.Complementary_Equivalent_Linear)
                    {
                        // check motion in tri-directional and bi-directional mode to ensure horizontal components are present
                        bool isTriDirectional = settings.inputMotionConfiguration == DeepSoilFile.eInputMotionConfiguration.TriDirectional;
                        bool isBiDirectional = settings.inputMotionConfiguration == DeepSoilFile.eInputMotionConfiguration.BiDirectional;

                        MotionTripletVM? currentTriplet = null;
                        HorizontalMotionPairVM? currentMotionPair = null;
                        string displayMotionName = motion.Name;
                        // Tri-directional runs need the triplet holding this motion, and
                        // bi-directional runs need its horizontal pair. The task is named after
                        // that group rather than after the single motion.
                        if (isTriDirectional)
                        {
                            currentTriplet = motionProvider.GetMotionTriplet(motion);
                            if (currentTriplet == null)
                                continue;
                            displayMotionName = currentTriplet.Name;
                        }
                        else if (isBiDirectional)
                        {
                            currentMotionPair = motionProvider.GetMotionPair(motion);
                            if (currentMotionPair == null)
                                continue;
                            displayMotionName = currentMotionPair.Name;
                        }

                        // Standard tri-directional motions use the folder of the triplet's h1
                        // component, so all three components share one results folder.
                        bool isTriDirectionalStandard = isTriDirectional && (motion.Type == eMotionVMType.Standard);
                        var motionDir = isTriDirectionalStandard
                            ? ProfileResultDirectoryProvider.GetResultsFolderPath(profile, currentTriplet!.triplet.h1)
                            : ProfileResultDirectoryProvider.GetResultsFolderPath(profile, motion);

                        // The FEM engine handles FEM-solver runs, except complementary nonlinear
                        // total-stress motions, which fall through to the main engine.
                        if (settings.solverType == DeepSoilFile.eSolverType.FiniteElementMethod && motion.Type != eMotionVMType.Complementary_Nonlinear_Total_stress)
                        {
                            string localInputMotionXFilePath = System.IO.Path.Combine(motionDir, DeepSoilProject.Results.MotionResultDirectory.InputMotionXFileName);
                            string localInputMotionYFilePath = System.IO.Path.Combine(motionDir, DeepSoilProject.Results.MotionResultDirectory.InputMotionYFileName);
                            string localInputMotionZFilePath = System.IO.Path.Combine(motionDir, DeepSoilProject.Results.MotionResultDirectory.InputMotionZFileName);

                            // If the motion files for a bi- or tri-directional run already exist
                            // in its folder, this block is skipped as a whole: no FEM input is
                            // written and no task is added for that profile and motion.
                            // Unidirectional runs never skip.
                            bool skipUniDirMotionFiles = isBiDirectional && System.IO.Directory.Exists(motionDir)
                                && System.IO.File.Exists(localInputMotionXFilePath) && System.IO.File.Exists(localInputMotionYFilePath);

                            bool skipTriDirMotionFiles = isTriDirectional && System.IO.Directory.Exists(motionDir)
                                && System.IO.File.Exists(localInputMotionXFilePath) && System.IO.File.Exists(localInputMotionYFilePath) && System.IO.File.Exists(localInputMotionZFilePath);

                            if (!skipUniDirMotionFiles && !skipTriDirMotionFiles)
                            {
                                // The bedrock's elastic half-space flag is passed to the motion
                                // writer as the incompressible-bedrock flag.
                                bool isIncompressibleBedrock = profile.bedrockLayer.ElasticHalfSpace;

                                // Tri-directional writes X, Y and Z from h1, h2 and v.
                                // Unidirectional writes X only, and bi-directional also writes Y
                                // from the pair's h2. The Y and Z paths still go into femOptions
                                // even when those files are not written.
                                if (isTriDirectional)
                                {
                                    var triplet = currentTriplet!.triplet;
                                    FEMMotionWriter.WriteMotionFile(localInputMotionXFilePath, triplet.h1, units, isIncompressibleBedrock);
                                    FEMMotionWriter.WriteMotionFile(localInputMotionYFilePath, triplet.h2, units, isIncompressibleBedrock);
                                    FEMMotionWriter.WriteMotionFile(localInputMotionZFilePath, triplet.v, units, isIncompressibleBedrock);
                                }
                                else
                                {
                                    FEMMotionWriter.WriteMotionFile(localInputMotionXFilePath, motion, units, isIncompressibleBedrock);
                                    if (isBiDirectional)
                                    {
                                        FEMMotionWriter.WriteMotionFile(localInputMotionYFilePath, currentMotionPair!.pair.h2, units, isIncompressibleBedrock);
                                    }
                                }

                                // Build the FEM layer list from the soil layers,
                                // using material overrides already populated on each layer VM.
                                var femLayers = profile.soilLayers.Select(l => new FEMInputLayer(l.Name)
                                {
                                    K0 = l.K0_FEM,
                                    DefinitionRatio = l.PoissonRatio,
                                    BulkModulusDefinition = eBulkModulusDefinition.Poisson,
                                    A0 = l.A0_VolumetricResponse,
                                    Ndsr = l.Eta_dsr,
                                    Permeability = settings.enableDissipation ? l.Permeability_FEM : 0.0,
                                    Porosity = settings.enableDissipation ? l.Porosity_FEM : 1.0,
                                    a0 = l.a0_FEM,
                                    a1 = l.a1_FEM,
                                    a2 = l.a2_FEM,
                                    b = l.b_exp,
                                }).ToList();

                                // Create the FEM input builder
                                var inputBuilder = new FEMInputBuilder(
                                    soilLayers: profile.soilLayers,
                                    unitProvider: units,
                                    bedrockLayer: profile.bedrockLayer,
                                    layerInputs: femLayers);

                                // Validate
                                bool isEquivalentLinear = settings.analysisMode == eAnalysisMode.EquivalentLinear;
                                // Validation runs after the motion files are written. A failure
                                // aborts preparation of every task, prefixed with the profile
                                // name. When dissipation is off, each layer above is given zero
                                // permeability and a porosity of 1.
                                if (!inputBuilder.Validate(out string validationError, isEquivalentLinear, isTriDirectional))
                                    throw new InvalidOperationException($"Profile {profile.Name}: {validationError}");

                                // Build options from project settings
                                var femOptions = new FEMBuildOptions
                                {
                                    XMotionFile = localInputMotionXFilePath,
                                    YMotionFile = localInputMotionYFilePath,
                                    ZMotionFile = localInputMotionZFilePath,
                                    IsTriDirectional = isTriDirectional,
                                    MotionScaleFactor = null,
                                    CflFactor = settings.femCflFactor,
                                    NumThreads = _FEMengineMaxThreadCount,

                                };
                                // Biot pore-pressure mode when excess pore pressure is generated,
                                // total stress otherwise. Only the top boundary's permeability
                                // reaches the FEM options.
                                femOptions.PpMode = settings.generateExcessPWP ? FEMBuildOptions.PpModeBiot : FEMBuildOptions.PpModeTotalStress;
                                femOptions.DrainageSurface = settings.topProfilePermeable;
                                femOptions.IsUniDirectional = settings.inputMotionConfiguration == DeepSoilFile.eInputMotionConfiguration.UniDirectional;
                                femOptions.IsMasing = settings.hystereticFormulation == DeepSoilFile.eHystereticFormulation.Masing;
                                femOptions.IsLinear = isEquivalentLinear;
                                // The output selection mirrors the flags and depths used above. A
                                // null depth list becomes an empty array.
                                femOptions.OutputMode = FEMLayerOutputMapping.ToFEMOutputMode(settings.layerOutputSetting);
                                femOptions.OutputLayerIndices = FEMLayerOutputMapping.GetSelectedLayerIndices(profile);
                                femOptions.OutputDepths = profile.outputDepths?.ToArray() ?? Array.Empty<double>();
                                // Store element history output.
                                femOptions.WriteElementHistory = true;
                                // Velocity/displacement time-history follows the display setting.
                                femOptions.WriteVelDisp = settings.displacementAnimation;
                                // Results go to the builder's default output directory.
                                femOptions.OutputDir = FEMBuildOptions.DefaultOutputDir;

                                // Serialize and write the combined JSON input file
                                string femInputFilePath = System.IO.Path.Combine(motionDir, DeepSoilProject.Results.MotionResultDirectory.FEMInputFileName);
                                inputBuilder.WriteJson(femInputFilePath, femOptions, copyMotionFiles: false);

                                // The task is given the input file name together with motionDir,
                                // not a full input path.
                                string femExePath = System.IO.Path.Combine(local_execRoot, _FEMengineExecutableName);
                                // femExePath, motionDir and displayMotionName are declared inside
                                // the loop body, so each lambda captures its own values for its
                                // profile and motion.
                                computeActions.Add(new ComputeTask(
                                    profile.Name,
                                    displayMotionName,
                                    _FEMengineMaxThreadCount,
                                    (reportProgress, cancellationToken) => FEMEngine.RunCompute(
                                        femExePath,
                                        DeepSoilProject.Results.MotionResultDirectory.FEMInputFileName,
                                        motionDir,
                                        string.Empty,
                                        reportProgress,
                                        cancellationToken,
                                        redirectStandardError)));
                            }
                        }
                        else
                        {
                            // Builds the engine input from the chosen settings, the damping, the
                            // profile, the motion and the units. Any writer failure is rethrown
                            // with the profile and motion names; only its message is kept, not the
                            // original exception.
                            try
                            {
                                var analysisControl = new AnalysisControl( 
                                    (projectSettings.nonlinearTotalStress && (motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress) )
                                     ? settings_nonlinearTotalStress :  
                                     settings,

                                    dampingSettings, profile, motion, units);
                                string inputFilePath = ProfileResultDirectoryProvider.GetInputFilePath(profile, motion);

                                // Calls into ComputeFileWriter.dll
                                ComputeFileWriter.ComputeFileWriter.WriteComputeFile(analysisControl, inputFilePath);
                            }
                            catch (Exception ex)
                            {
                                throw new InvalidOperationException($"unable to save compute file for {profile.Name} {motion.Name}. {ex.Message}");
                            }

                            // Every main-engine task uses the same input file name, each inside
                            // its own motion folder.
                            string inputFileName = DeepSoilProject.Results.MotionResultDirectory.InputFileName;

                            // Main-engine tasks are named after the motion itself, not the triplet
                            // or pair name, and use one thread and the shared argument string.
                            computeActions.Add(new ComputeTask(
                                profile.Name,
                                motion.Name,
                                _engineMaxThreadCount,
                                (reportProgress, cancellationToken) => DeepSoilEngine.RunCompute(
                                    local_engineExePath,
                                    inputFileName,
                                    motionDir,
                                    args,
                                    reportProgress,
                                    cancellationToken,
                                    redirectStandardError)));
                        }
                    }
                }

            }
            

            return computeActions;
        }

        /// <summary>
        /// Only sends the tasks and this project in a LaunchComputeWindowMessage; running them is
        /// left to whoever receives it.
        /// </summary>
        public void DispatchCompute(IList<IComputeTask> computeActions)
        {
            var message = new LaunchComputeWindowMessage(computeActions, this);
            WeakReferenceMessenger.Default.Send(message);
        }

        /// <summary>
        /// Reports the failure twice: as AnalysisFailedMessage for the interface and as an error
        /// for scripting callers.
        /// </summary>
        private void FailComputeStartup(string errorMessage)
        {
            WeakReferenceMessenger.Default.Send(new AnalysisFailedMessage(errorMessage, this));
            ScriptingNotifierHelper.RaiseError("Failed to compute results", errorMessage, Grpc.Core.StatusCode.Unknown);
        }


        /// <summary>
        /// Does nothing when no working directory can be derived, for example before the first
        /// save.
        /// </summary>
        public void ClearResults()
        {
            string tempWorkingDir = string.Empty;

            if (TryGetComputeWorkingDirectory(out tempWorkingDir))
            {
                ProfileResultDirectoryProvider.ClearWorkingDirectory(tempWorkingDir, true);
            }
        }


        /// <summary>
        /// A file name of C:\work\Site A with any extension gives C:\work\Site A, after the folder
        /// name is sanitized. An empty file name, a name without a directory, or an exception from
        /// sanitizing or the path calls returns false with an empty result.
        /// </summary>
        public bool TryGetComputeWorkingDirectory(out string result)
        {
            result = string.Empty;

            if (string.IsNullOrWhiteSpace(FileName))
            {
                return false;
            }

            string? baseDir = Path.GetDirectoryName(FileName);
            if (string.IsNullOrEmpty(baseDir))
            {
                return false;
            }

            try
            {
                string sanitizedProjectName = FileNameHelper.SanitizeFolderName(Path.GetFileNameWithoutExtension(FileName));
                result = Path.Combine(baseDir, sanitizedProjectName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a detached profile; the caller must add it to a list itself.
        /// </summary>
        public IProfile CreateNewProfile(string name) => new ProfileVM(new DeepSoilFile.Profile(name), null);

        /// <summary>
        /// Colour slot and number follow the count of existing layers, so with two layers the new
        /// one gets colour 2 and the name "Layer 3", or "Stratum 3" when the profile is the mean
        /// profile. The layer is not added to existingLayers.
        /// </summary>
        public ISoilLayer CreateNewSoilLayer(IList<ISoilLayer> existingLayers, IProfile? profile)
        {
            var soilLayer = DefaultDataFactory.GetDefault<DeepSoilFile.SoilLayer>();
            soilLayer.Color = SoilLayerVM.GetNewSoilColor(existingLayers.Count);
            soilLayer.soilModel = projectSettings.defaultSoilModel;

            if (profile != null && profile is MeanProfileVM meanProfile)
            {
                soilLayer.Name = string.Format("Stratum {0}", existingLayers.Count + 1);
                return new MeanProfileSoilLayerVM(soilLayer);
            }

            soilLayer.Name = string.Format("Layer {0}", existingLayers.Count + 1);
            return new SoilLayerVM(soilLayer);
        }


        /// <summary>
        /// Writes straight into the model settings: any analysis mode other than nonlinear has
        /// excess pore-pressure generation switched off.
        /// </summary>
        public void PreCompute()
        {
            // generatePWP only works with SRS * modes
            if (settings.analysisMode != eAnalysisMode.Nonlinear)
            {
                settings.generateExcessPWP = false;
            }
        }

        /// <summary>
        /// Backing field for Title. The Title setter sends ProjectTitleChangedMessage on every set,
        /// even when the value does not change.
        /// </summary>
        private string title { get; set; } = string.Empty;
        public string Title
        {
            get { return title; }
            set 
            { 
                title = value; 
                WeakReferenceMessenger.Default.Send(new ProjectTitleChangedMessage());
            }
        }

        /// <summary>
        /// Read through the defaults provider, which the constructor creates before the first use
        /// of this property.
        /// </summary>
        public DefaultFactory DefaultDataFactory => defaultsProviderInternal.DefaultsFactory;
        private readonly DeepSoilDefaultsProvider defaultsProviderInternal;
    }
}
