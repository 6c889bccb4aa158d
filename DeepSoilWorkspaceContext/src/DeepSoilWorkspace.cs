/*
 * Hosts the application's workspace: it creates projects, opens and closes project files, and
 * keeps the ribbon, the hamburger menu and the window title in step with whichever project and
 * document view are active. Most outside requests reach it through the shared
 * WeakReferenceMessenger; the constructor registers reply handlers that hand out the active
 * project, its settings, defaults and motion providers, or that open, close or create files.
 * Opening or creating a project builds its views through the AddNewDocumentViews delegate, records
 * them per project, and selects the project settings view. Whenever the active view changes,
 * OnActiveDocumentViewChanged selects the matching ribbon tab and raises change notifications for
 * the title and status properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using LORRAVIA.CommonCode;
using DeepSoilProject;
using LORRAVIA.CommonCode.Ribbons;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Specialized;
using System.IO;
using DeepSoilProject.Scripting;

namespace DeepSoilWorkspaceContext
{
    public class DeepSoilWorkspace : Workspace, IActiveOpViewRetriever
    {

        public static readonly string APP_NAME = "RSSeismic";
        /// <summary>
        /// Shared by every workspace instance in the process and never reset, so untitled names
        /// keep counting up for as long as the application runs.
        /// </summary>
        private static int _untitledProjectCounter = 1;

        /// <summary>
        /// Post-increments the counter, so the first call returns "Project1", the second
        /// "Project2", and so on. Only projects not loaded from a file consume a number.
        /// </summary>
        public static string GetNextUntitledProjectName()
        {
            return $"Project{_untitledProjectCounter++}";
        }

        private string startupFilePath;
        /// <summary>
        /// Set once ProcessStartupFile has sent its open request, so a startup file is opened at
        /// most once per workspace.
        /// </summary>
        private bool startupFileProcessed = false;

        /// <summary>
        /// Turns a file path into a Model for OnOpenFileMessage; one instance is reused for every
        /// file opened.
        /// </summary>
        ModelCompatibilityHandler modelCompatibilityHandler= new ModelCompatibilityHandler();


        public DeepSoilWorkspace(IDialogLauncher dialogLauncher
            , Func<IProject, IList<IDocumentViewModel>> createDefaultViews
            ) : base(dialogLauncher)
        {
            // Handlers are registered before commandManager exists, which is why the handlers that
            // use it go through a null-conditional access.
            SubscribeDefaultMessages();
            DocumentViews.CollectionChanged += DocumentViews_CollectionChanged;

            ActiveProjectChanged += OnActiveProjectChanged;
            // A null delegate leaves whatever AddNewDocumentViews the base class already holds;
            // CreateNewProject then adds views only if that delegate returns some.
            if (createDefaultViews != null)
            {
                AddNewDocumentViews = createDefaultViews;
            }
           
            commandManager = new DeepSoilCommandManager(WeakReferenceMessenger.Default, this);
            // Must run after commandManager is assigned: each command group writes its commands
            // into commandManager.Commands, and the ribbon built next is given the same manager.
            CreateCommandLists(commandManager);
            ribbonViewModel = new DeepSoilRibbonViewModel();
            DeepSoilRibbonCreator.CreateRibbon(ribbonViewModel as DeepSoilRibbonViewModel, commandManager);
            
            if (ribbonViewModel != null)
            {
                // The search bar is seeded from the items the ribbon holds at this point, so it
                // has to come after CreateRibbon.
                InitializeSearchBar(ribbonViewModel.GetAllItems());
            }
           
            
            hamburgerMenuVM = new HamburgerMenuVM();
            chartPropertiesApplyOptions = new ChartPropertiesApplyOptions();
            chartTooltipOptions = new ChartTooltipOptions();
            motionSeriesColorModes = new MotionSeriesColorModes();
            // Clicks in the hamburger menu surface as a "viewState" property change, which
            // viewStatePropertyChanged turns into a switch of the active document view.
            hamburgerMenuVM.PropertyChanged += viewStatePropertyChanged;
            // Needs ribbonViewModel, so it comes last; with no project yet, it selects the blank
            // ribbon tab.
            SetBlankState();
        }

        /// <summary>
        /// Both requests are sent synchronously and their Response is read straight back from the
        /// message object, so an application info provider and a preferences provider must already
        /// be registered on the default messenger.
        /// </summary>
        public void CreateLandingPage()
        {
            var appInfoRequest = new SystemInformationRequestMessage();
            WeakReferenceMessenger.Default.Send(appInfoRequest);
            var receivedInfo = HelpCommands.GetApplicationInfo(appInfoRequest.Response);

            var preferenceRequest = new PreferencesRequestMessage<DeepSoilPreferences>();
            WeakReferenceMessenger.Default.Send(preferenceRequest);
            var preferences = preferenceRequest.Response;

            LandingPageViewModel = new LandingPageViewModel(receivedInfo, preferences, dialogLauncher);
        }

        private void OnActiveProjectChanged(object sender, IProject project)
        {
            // Tells listeners that workflow tab visibility may have changed; the message carries
            // no data, so receivers have to query the new state themselves.
            WeakReferenceMessenger.Default.Send(new WorkFlowTabVisibilityUpdated());
        }

        private void DocumentViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals release subscriptions, through Unsubscribe for each removed view.
            // Every kind of change re-raises IsLandingPageVisible, because the landing page
            // depends on the view count.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems?.Count > 0)
                {
                    foreach (var item in e.OldItems)
                    {
                        if (item is IDocumentViewModel documentView)
                        {
                            Unsubscribe(documentView);
                        }
                    }
                }
            }
            OnPropertyChanged(nameof(IsLandingPageVisible));
        }

        public override string AppString => APP_NAME;

        /// <summary>
        /// CreateNewProject already sets ActiveProject and registers the new views. This then makes
        /// the first registered view active, or leaves the active view unchanged if the project has
        /// no views.
        /// </summary>
        public void CreateDefaultProject()
        {
            ActiveProject = CreateNewProject();

            if (activeDeepSoilProject == null)
            {
                return;
            }

           
            if (projectViewsLookup.TryGetValue(activeDeepSoilProject, out var views))
            {
                if (views.Count > 0)
                {
                    ActiveDocumentView = views.First();
                }
            }
        }


        private void SubscribeDefaultMessages()
        {
            // Replies with the active view only when it is a DeepSoilDocumentViewModel; otherwise
            // the reply is null.
            WeakReferenceMessenger.Default.Register<ActiveDocumentViewRequestMessage>(this,
                (r, m) => { m.Reply(activeDeepSoilDocumentViewModel); });

            WeakReferenceMessenger.Default.Register<OpenFileMessage>(
                this,
                (r, m) => { OnOpenFileMessage(m); });

            WeakReferenceMessenger.Default.Register<CloseFileMessage>(
                this,
                (r, m) => { CloseDeepsoilFile(); });

            WeakReferenceMessenger.Default.Register<NewFileMessage>(
                this,
                (r, m) => { OnNewFileMessage(); });

            // A profile generator run may change which commands apply, so every command's
            // CanExecute state is re-evaluated.
            WeakReferenceMessenger.Default.Register<AutomaticProfileGeneratorMessage>(
                this,
                (r, m) => { commandManager?.CheckCommandsCanExecute(); });

            WeakReferenceMessenger.Default.Register<ProjectTitleChangedMessage>(
                this,
                (r, m) => { NotifyCommon(); });


            // Builds a fresh MotionManagerRibbonVM for every request instead of sharing one
            // instance.
            WeakReferenceMessenger.Default.Register<MotionRibbonProviderRequestMessage>(this,
                (r, m) => { m.Reply(new MotionManagerRibbonVM(commandManager)); });

            RegisterActiveProjectReplyHandlers();
        }
        private void RegisterActiveProjectReplyHandlers()
        {
            // Unlike the handlers below, this one ignores the scripting context and always answers
            // with the workspace's active project.
            WeakReferenceMessenger.Default.Register<ActiveProjectRequestMessage>(
                this,
                (r, m) => { m.Reply(activeDeepSoilProject); });

            WeakReferenceMessenger.Default.Register<DefaultsProviderRequestMessage>(this,
                (r, m) =>
                {
                    var project = ResolveProjectForRequestMessage();
                    if (project != null)
                    {
                        m.Reply(project.DefaultDataFactory);
                    }
                });

            WeakReferenceMessenger.Default.Register<ProjectSettingsRequestMessage>(this,
                (r, m) =>
                {
                    var project = ResolveProjectForRequestMessage();
                    if (project != null)
                    {
                        m.Reply(project.projectSettings);
                    }
                });

            WeakReferenceMessenger.Default.Register<MotionListRequestMessage>(this,
                (r, m) =>
                {
                    var project = ResolveProjectForRequestMessage();
                    if (project != null)
                    {
                        m.Reply(project.motionProvider.motionList);
                    }
                });

            WeakReferenceMessenger.Default.Register<MotionProviderRequestMessage>(
                this,
                (r, m) =>
                {
                    // An active view that is an IDeepsoilModule brings its own motion provider,
                    // and that provider wins over the project's. Without such a module, the reply
                    // can be null when no project resolves.
                    var deepsoilModule = ActiveDocumentView as IDeepsoilModule;
                    if (deepsoilModule != null)
                    {
                        m.Reply(deepsoilModule.motionProvider);
                    }
                    else
                    {
                        m.Reply(ResolveProjectForRequestMessage()?.motionProvider);
                    }
                });
        }

        /// <summary>
        /// A project set on ScriptingRequestContext for the current script call takes precedence,
        /// so scripts can address a project other than the one shown. Otherwise the active project
        /// is used, which may be null.
        /// </summary>
        private Project ResolveProjectForRequestMessage()
        {
            return ScriptingRequestContext.CurrentProject
                   ?? activeDeepSoilProject;
        }


        /// <summary>
        /// The project is unregistered first and only then closed through the base class. Does
        /// nothing when the active project is not a Project.
        /// </summary>
        private void CloseDeepsoilFile()
        {
            if (activeDeepSoilProject != null)
            {
                activeDeepSoilProject.Unregister();
                CloseProject(this.activeDeepSoilProject);
            }
        }

        /// <summary>
        /// Any open project is closed first, so at most one project is open at a time. A fresh
        /// model gets the next untitled name, for example "Project3".
        /// </summary>
        private void OnNewFileMessage()
        {
            if (ActiveProject != null)
            {
                CloseDeepsoilFile();
            }

            var project = (Project)CreateNewProject();
            ActiveProject = project;

            //then display project settings if there are views
            if (projectViewsLookup.TryGetValue(ActiveProject, out var views))
            {
                if (views.Count > 0)
                {
                    // Unlike CreateDefaultProject, this opens on the project settings view and
                    // ticks the matching menu flag so the hamburger menu reflects it. If no view
                    // has that content type, the active view becomes null.
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ProjectSettingsViewVM);
                    hamburgerMenuVM.isProjectSettings = true;
                }
            }
        }
        /// <summary>
        /// Files can load with a null layer list. Replacing it with an empty list lets the views
        /// iterate the mean profile's layers without null checks. The code assumes meanProfile
        /// itself is not null.
        /// </summary>
        private void EnsureModelLoadedCorrectly(Model model)
        {
            if (model.meanProfile.soilLayers== null)
            {
                model.meanProfile.soilLayers = new List<SoilLayer>();
            }
        }
        /// <summary>
        /// Steps in order: check the path exists, close the current project, load and patch the
        /// model, create and activate the project, show its settings view, then record the path
        /// among recent files and save the preferences. A missing file shows an error and leaves
        /// the current project open.
        /// </summary>
        private void OnOpenFileMessage(OpenFileMessage message)
        {
            //Some quick validations
            if (!File.Exists(message.fileName))
            {
                dialogLauncher.ShowErrorMessageBox("Eror: File not found",
                    $"The file could not be located at:\n{message.fileName}");
                return;
            }

            if (activeDeepSoilProject != null)
            {
                //deactivate prev project
                CloseDeepsoilFile();
            }

            //prepare project
            Model model = modelCompatibilityHandler.LoadFileModel(message.fileName);
            string altProfileFile = null;
            
            // Only files with this extension pass their own path through as altProfileFile; for
            // every other extension the new project receives null.
            if (message.fileName.EndsWith(PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT))
            {
                altProfileFile = message.fileName;
            }            

            EnsureModelLoadedCorrectly(model);
            
            // The previous view is cleared before the new project is built, so no view of the
            // closed project remains active while the new views are added.
            ActiveDocumentView = null;
            var project = (Project)CreateNewProject(model, true, altProfileFile);
            // A file that stores no title takes its file name without the extension, so
            // "C:\data\site.ext" becomes "site".
            if (string.IsNullOrWhiteSpace(project.Title))
            {
                project.Title = Path.GetFileNameWithoutExtension(message.fileName);
            }

            ActiveProject = project;

            //then display project settings if there are views
            if (projectViewsLookup.TryGetValue(ActiveProject, out var views))
            {
                if (views.Count > 0)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ProjectSettingsViewVM);
                    hamburgerMenuVM.isProjectSettings = true;
                    // Called here because title, analysis tag and landing page state all change
                    // once a file's project is shown.
                    NotifyCommon();   
                }
            }

            // Update recent files and folders
            var preferences =
                WeakReferenceMessenger.Default.Send(
                    new PreferencesRequestMessage<DeepSoilPreferences>()).Response;

            // Runs only after the project opened, so a missing file never enters the recent list.
            // Preferences are written to storage right away rather than on exit.
            RecentFilesFolders.UpdateRecentFilesAndFolders(preferences.RecentFilesFolders, message.fileName);

            // Save
            preferences.SavePreferences();
        }

        /// <summary>
        /// Null both when no project is open and when the active project is not a Project; most of
        /// the class treats these two cases the same way.
        /// </summary>
        public Project activeDeepSoilProject => ActiveProject as Project;

        public string ActiveProjectTitle
        {
            get
            {

                // Unsaved changes add a trailing asterisk, for example "Project1*". With no
                // project open the title is an empty string.
                if(activeDeepSoilProject?.isModified == true)
                {
                    return $"{ActiveProject?.Title ?? string.Empty}*";
                }

                return ActiveProject?.Title ?? string.Empty;
            }
            
        }

        protected override IProject CreateNewProject()
        {
            return CreateNewProject(new Model(), false, null);
        }

        /// <summary>
        /// fromFile decides naming: a loaded project gets a null name and takes its title from the
        /// file, while a new one draws the next untitled name. ActiveProject is assigned before
        /// views are built, so view factories that ask for the active project already see this one.
        /// </summary>
        protected IProject CreateNewProject(Model model, bool fromFile,string fileName)
        {
            string name = fromFile ? null : GetNextUntitledProjectName();
            var project = new Project(model, fromFile, fileName, name);
            ActiveProject = project;
            var newViews = AddNewDocumentViews?.Invoke(project);
            // The menu is refreshed with the workspace's full DocumentViews collection, not only
            // the new project's views. With no views added the menu keeps its previous list.
            if (newViews !=null && newViews.Count > 0)
            {
                foreach (var view in newViews)
                {
                    AddProjectView(project, view);
                }
                hamburgerMenuVM.SetViews(DocumentViews);
            }
            return project;
        }

        private void Unsubscribe(IDocumentViewModel documentView)
        {
            // A view that is itself a ViewVM is released directly; otherwise its content is
            // released if that is a ViewVM. Views matching neither are left alone.
            if (documentView is ViewVM viewVM)
            {
                 viewVM.Unsubscribe();
                return;
            }
            else if (documentView.ContentViewModel is ViewVM contentViewVM)
            {
                contentViewVM.Unsubscribe();
          
            }
        }

        protected override IUICommandModel GetHelpCommand()
        {
            // Looks the command up by the "HelpCommand" key that one of the command groups
            // registered in CreateCommandLists; with no command manager the result is null.
            return commandManager?.Commands["HelpCommand"];
        }

        #region Status, HamburgerMenu, Ribbon, Blank State

        public HamburgerMenuVM hamburgerMenuVM { get; }

        /// <summary>
        /// Each of these flags is true only when the active view's content is of the named type,
        /// and all are false when no view is active. OnActiveDocumentViewChanged uses them to
        /// choose the ribbon tab.
        /// </summary>
        bool isActiveViewProfile
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as ProfilesViewVM;
                return ap != null;
            }
        }
        bool isActiveViewMeanProfile
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as MeanProfileViewVM;
                return ap != null;
            }
        }
        bool isActiveViewProperties
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as PropertiesViewVM;
                return ap != null;
            }
        }
        bool isActiveViewRealizedProfiles
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as RealizedProfilesViewVM;
                return ap != null;
            }
        }
        bool isActiveViewMotions
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as MotionViewVM;
                return ap != null;
            }
        }
        bool isActiveViewResults
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as ResultsViewVM;
                return ap != null;
            }
        }
        bool isActiveViewCompute
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as ComputeViewVM;
                return ap != null;
            }
        }

        bool isActiveViewProjectSettings
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as ProjectSettingsViewVM;
                return ap != null;
            }
        }

        bool isActiveViewDampingDefinition
        {
            get
            {
                var ap = ActiveDocumentView?.ContentViewModel as DampingDefinitionViewVM;
                return ap != null;
            }
        }


        /// <summary>
        /// Reacts only to "viewState" changes and only while a Project is active. The menu flags
        /// are checked in a fixed order and the first one that is true picks the view, so with both
        /// isResults and isMotions set, the results view wins.
        /// </summary>
        void viewStatePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (activeDeepSoilProject == null)
                return;
            if (args.PropertyName != "viewState")
                return;

            // A project with no registered views leaves the active view untouched whatever the
            // menu shows.
            if (projectViewsLookup.TryGetValue(activeDeepSoilProject, out var views) && views.Count > 0)
            {
                if (hamburgerMenuVM.isProjectSettings == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ProjectSettingsViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isResults == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ResultsViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isMotions == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is MotionViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isProfile == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ProfilesViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isMeanProfile == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is MeanProfileViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isProperties == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is PropertiesViewVM);
                    return;
                }
                else if (hamburgerMenuVM.isRealizedProfiles == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is RealizedProfilesViewVM);
                    return;
                }
                else if(hamburgerMenuVM.isCompute == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is ComputeViewVM);
                }
                else if(hamburgerMenuVM.isDampingDefinition == true)
                {
                    ActiveDocumentView = views?.FirstOrDefault(x=>x.ContentViewModel is DampingDefinitionViewVM);
                }
            }
        }



        public bool isActiveProject
        {
            get
            {
                return activeDeepSoilProject != null;
            }
        }
        /// <summary>
        /// Follows the active project, so binding to it switches automatically when the project
        /// changes; it is null with no project open.
        /// </summary>
        public override IOperationManager OperationManager => activeDeepSoilProject?.operationManager;
        public OperationInfoVM operationInfoVM => activeDeepSoilProject?.operationInfoVM;

        /// <summary>
        /// Both analysis tag strings are built from the active project's settings on every read and
        /// are empty when no project is open. NotifyCommon raises their change events.
        /// </summary>
        public string analysisTag
        {
            get
            {
                if (activeDeepSoilProject != null)
                {
                    return
                        $"Analysis tag: {AnalysisTagUCVM.GetCombinedAnalysisTagString(activeDeepSoilProject.projectSettings)}";
                }
                else return string.Empty;

            }
        }
        public string analysisTagDescription
        {

            get
            {
                if (activeDeepSoilProject != null)
                {
                    return
                        AnalysisTagUCVM.GetFullDescription(activeDeepSoilProject.projectSettings);
                }
                else return string.Empty;
            }
        }

        public ChartPropertiesApplyOptions chartPropertiesApplyOptions { get; }
        public ChartTooltipOptions chartTooltipOptions { get; }
        public MotionSeriesColorModes motionSeriesColorModes { get; }



        public DeepSoilDocumentViewModel activeDeepSoilDocumentViewModel => ActiveDocumentView as DeepSoilDocumentViewModel;

        /// <summary>
        /// Views implementing IDeepsoilModule return before anything else: base handling, ribbon
        /// updates, the changed message and notifications are all skipped, so those views manage
        /// their own state.
        /// </summary>
        protected override void OnActiveDocumentViewChanged()
        {
            if (ActiveDocumentView is IDeepsoilModule module)
                return;

            base.OnActiveDocumentViewChanged();


            //set new ribbon tab
            ribbonViewModel.UpdateContextual(activeDeepSoilDocumentViewModel);

            // Every tab in every category is visited, so exactly the tabs whose name matches the
            // active view's type end up selected and all others are cleared, including the blank
            // tab.
            foreach (var category in ribbonViewModel.Categories)
            {
                foreach (var tab in category.Tabs)
                {
                    if (tab.Name == DeepSoilRibbonCreator.TABNAME_MOTIONS && isActiveViewMotions)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_RESULTS && isActiveViewResults)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_COMPUTE && isActiveViewCompute)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_PROFILE && isActiveViewProfile)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_MEAN_PROFILE && isActiveViewMeanProfile)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_SOIL_PROPERTIES && isActiveViewProperties)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_PROFILE_GENERATION && isActiveViewRealizedProfiles)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_PROJECTSETTINGS && isActiveViewProjectSettings)
                    {
                        tab.IsTabSelected = true;
                    }
                    else if (tab.Name == DeepSoilRibbonCreator.TABNAME_DAMPINGDEFINITION && isActiveViewDampingDefinition)
                    {
                        tab.IsTabSelected = true;
                    }
                    else
                    {
                        tab.IsTabSelected = false;
                    }
                }
            }

            // With no view of this workspace's document type active, the loop above selects
            // nothing, so the blank tab is re-selected here.
            if (activeDeepSoilDocumentViewModel == null)
            {
                SetBlankState();
            }

            // Sent even when the view is null, so listeners also learn that no document is active.
            WeakReferenceMessenger.Default.Send(new ActiveDocumentViewChangedMessage(activeDeepSoilDocumentViewModel));

            // The landing page shows only when no document views exist; the menu is then put into
            // its none state so that no item appears selected.
            if(IsLandingPageVisible)
            {
                hamburgerMenuVM.IsNoneState = true;
            }

            NotifyCommon();
        }

        private void SetBlankState()
        {
            // Selects the blank ribbon tab when there's no active document
            foreach (var category in ribbonViewModel.Categories)
            {
                var tab = category.Tabs.FirstOrDefault(x => x.Name == DeepSoilRibbonCreator.TABNAME_BLANK);
                if (tab != null)
                {
                    tab.IsTabSelected = true;
                }
            }
        }

        /// <summary>
        /// Raises change events for every property derived from the active project or view.
        /// "isAnalysisTagVisible" is raised by its literal name rather than through nameof.
        /// </summary>
        private void NotifyCommon()
        {
            OnPropertyChanged(nameof(analysisTag));
            OnPropertyChanged(nameof(analysisTagDescription));
            OnPropertyChanged("isAnalysisTagVisible");
            OnPropertyChanged(nameof(isActiveProject));
            OnPropertyChanged(nameof(ActiveProjectTitle));
            OnPropertyChanged(nameof(WindowTitleString));
            OnPropertyChanged(nameof(IsLandingPageVisible));
        }

        public ProjectCommands projectCommands { get; private set; }
        public ViewCommands viewCommands { get; private set; }
        public FileCommands fileCommands { get; private set; }
        public ChartCommands chartCommands { get; private set; }
        public HelpCommands helpCommands { get; private set; }
        public DeveloperCommands developerCommands { get; private set; }
        public ScriptingCommands scriptingCommands { get; private set; }


        /// <summary>
        /// Each command group receives this workspace and writes into the shared Commands
        /// collection. Help comes before the scripting group, and GetHelpCommand depends on the
        /// help group having registered its key.
        /// </summary>
        public override void CreateCommandLists(CommandManager commandManager)
        {
            projectCommands = new ProjectCommands(this, dialogLauncher);
            projectCommands.CreateCommands(commandManager.Commands);

            fileCommands = new FileCommands(this, dialogLauncher);
            fileCommands.CreateCommands(commandManager.Commands);

            chartCommands = new ChartCommands(this, dialogLauncher);
            chartCommands.CreateCommands(commandManager.Commands);

            viewCommands = new ViewCommands(this, dialogLauncher);
            viewCommands.CreateCommands(commandManager.Commands);

            helpCommands = new HelpCommands(this, dialogLauncher);
            helpCommands.CreateCommands(commandManager.Commands);


            developerCommands = new DeveloperCommands(this);
            developerCommands.CreateCommands(commandManager.Commands);


            // The port is read through a delegate at the moment a command needs it, so
            // GetDefaultScriptingPort can still be assigned after construction; while it is unset
            // the lambda returns null.
            scriptingCommands = new ScriptingCommands(this, dialogLauncher, () =>
            {
                return GetDefaultScriptingPort?.Invoke();
            });
            scriptingCommands.CreateCommands(commandManager.Commands);
        }

        #endregion
        /// <summary>
        /// Shows only the application name when no title exists, otherwise "RSSeismic - Project1",
        /// with the asterisk kept when the project is modified.
        /// </summary>
        public string WindowTitleString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(ActiveProjectTitle))
                {
                    return $"{AppString} - {ActiveProjectTitle}";
                }
                else
                {
                    return AppString;
                }
            }
        }

        public bool IsLandingPageVisible
        {
            get
            {
                // A null collection also counts as empty, so the landing page is shown.
                return DocumentViews == null || DocumentViews.Count == 0;
            }
        }

        public LandingPageViewModel LandingPageViewModel { get; private set; }
        public Func<int> GetDefaultScriptingPort { get; set; }

        /// <summary>
        /// Ignored once a startup file has been processed or when the path does not exist. A valid
        /// path is stored and opened right away.
        /// </summary>
        public void SetStartupFile(string filePath)
        {
            if (!startupFileProcessed && File.Exists(filePath))
            {
                startupFilePath = filePath;
                ProcessStartupFile();
            }
        }

        private void ProcessStartupFile()
        {
            // The flag is set before the message goes out, so a second call during the open cannot
            // send the request again. Opening goes through the messenger, which routes it to
            // OnOpenFileMessage.
            if (!startupFileProcessed && !string.IsNullOrEmpty(startupFilePath))
            {
                startupFileProcessed = true;
                var openFileMessage = new OpenFileMessage(startupFilePath);
                WeakReferenceMessenger.Default.Send(openFileMessage);
            }
        }
    }
}
