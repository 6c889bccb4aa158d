using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using DeepSoilWorkspaceContext;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;

namespace RSSeismic.Tests;

/// <summary>
/// The workspace as App builds it (the replies App registers, DeepSoilWorkspace with its command lists, ribbon and
/// landing page), then new project, the side menu and close through the ribbon's items.
/// </summary>
[Collection("Messenger")]
public class WorkspaceTests : IDisposable
{
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly TestWorkspace workspace;

    public WorkspaceTests()
    {
        var preferences = new DeepSoilPreferences(null) { motionDirectories = { dir } };
        // App.RegisterMessages; App's system information, licence data and dialog launcher are WPF classes the
        // workspace only hands on.
        WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, m) => m.Reply(preferences));
        WeakReferenceMessenger.Default.Register<SystemInformationRequestMessage>(this, (r, m) => m.Reply(new TestSystemInformation()));
        // Licence data and dialog launcher are answered with null.
        WeakReferenceMessenger.Default.Register<LicenseDataRequestMessage>(this, (r, m) => m.Reply(null));
        WeakReferenceMessenger.Default.Register<DialogLauncherRequestMessage>(this, (r, m) => m.Reply(null));
        WeakReferenceMessenger.Default.Register<HelpPageRetrieverRequestMessage>(this, (r, m) => m.Reply(null));
        workspace = new TestWorkspace(CreateDefaultDocumentViews);
        workspace.CreateLandingPage();
        workspace.hamburgerMenuVM.SetViews(workspace.DocumentViews);
    }

    public void Dispose()
    {
        // UnregisterAll on an object with no registrations does nothing, so listing every object
        // the workspace built costs nothing.
        foreach (object recipient in new object[] { this, workspace, workspace.commandManager, workspace.ribbonViewModel, workspace.hamburgerMenuVM,
            workspace.LandingPageViewModel, workspace.chartTooltipOptions, workspace.chartPropertiesApplyOptions, workspace.motionSeriesColorModes })
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// App.CreateDefaultDocumentViews, for the project settings and motion views.
    /// </summary>
    static IList<IDocumentViewModel> CreateDefaultDocumentViews(IProject newProject)
    {
        // The workspace must pass a Project; any other IProject throws here.
        var project = (Project)newProject;
        return new List<IDocumentViewModel>
        {
            new DeepSoilDocumentViewModel(project, DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME, "")
                { ContentViewModel = new ProjectSettingsViewVM(project.projectSettings, project.units) },
            new DeepSoilDocumentViewModel(project, DeepSoilDocumentViewModel.MOTION_VIEW_NAME, "")
                { ContentViewModel = new MotionViewVM(project.motionProvider, project.units, project.projectSettings) },
        };
    }

    /// <summary>
    /// DeepSoilWorkspace; where there is no Windows registry (which the help commands read and write when they are
    /// made) its command lists are made without the help commands.
    /// </summary>
    class TestWorkspace(Func<IProject, IList<IDocumentViewModel>> createDefaultViews) : DeepSoilWorkspace(null, createDefaultViews)
    {
        public override void CreateCommandLists(CommandManager commandManager)
        {
            // Off Windows the lists are rebuilt below, without the help commands.
            if (OperatingSystem.IsWindows())
            {
                base.CreateCommandLists(commandManager);
                return;
            }
            new ProjectCommands(this, dialogLauncher).CreateCommands(commandManager.Commands);
            new FileCommands(this, dialogLauncher).CreateCommands(commandManager.Commands);
            new ChartCommands(this, dialogLauncher).CreateCommands(commandManager.Commands);
            new ViewCommands(this, dialogLauncher).CreateCommands(commandManager.Commands);
            new DeveloperCommands(this).CreateCommands(commandManager.Commands);
            new ScriptingCommands(this, dialogLauncher).CreateCommands(commandManager.Commands);
        }

        /// <summary>
        /// Off Windows an empty command model fills the help slot.
        /// </summary>
        protected override IUICommandModel GetHelpCommand() => OperatingSystem.IsWindows() ? base.GetHelpCommand() : new UICommandModel();
    }

    class TestSystemInformation : ISystemInformation
    {
        public string GetSystemInfoText() => "";
        public string GetAppVersion(bool as_number = true) => "1.0";
        public string GetExtendedRegistrationInfo() => "";
        public string GetBuildDateString(string format = "yyyy-MM-dd") => GetBuildDateTime().ToString(format);
        public DateTime GetBuildDateTime() => new DateTime(2025, 1, 1);
    }

    /// <summary>
    /// First throws when no tab has the name, failing the test there.
    /// </summary>
    RibbonTabModel Tab(string name) => workspace.ribbonViewModel.Categories.SelectMany(c => c.Tabs).First(t => t.Name == name);

    /// <summary>
    /// Items without a command are skipped; an unknown command name throws.
    /// </summary>
    void Click(string commandName) =>
        workspace.ribbonViewModel.GetAllItems().OfType<RibbonItemModel>().First(i => i.uiCommand?.Name == commandName).Execute(null);

    [Fact]
    public void RibbonNewProjectShowsItsSettingsThenSideMenuMotionsThenCloseLeavesTheLandingPage()
    {
        Assert.True(workspace.IsLandingPageVisible);
        Assert.True(Tab(DeepSoilRibbonCreator.TABNAME_BLANK).IsTabSelected);

        Click("NewFileCommand");

        Project project = workspace.activeDeepSoilProject;
        Assert.NotNull(project);
        // After New, the messenger replies come from the new project.
        Assert.Same(project, WeakReferenceMessenger.Default.Send(new ActiveProjectRequestMessage()).Response);
        Assert.Same(project.motionProvider, WeakReferenceMessenger.Default.Send(new MotionProviderRequestMessage()).Response);
        Assert.IsType<ProjectSettingsViewVM>(workspace.ActiveDocumentView.ContentViewModel);
        Assert.True(Tab(DeepSoilRibbonCreator.TABNAME_PROJECTSETTINGS).IsTabSelected);
        Assert.False(Tab(DeepSoilRibbonCreator.TABNAME_BLANK).IsTabSelected);
        Assert.False(workspace.IsLandingPageVisible);
        Assert.Equal($"RSSeismic - {project.Title}", workspace.WindowTitleString);

        // The side-menu flag alone switches the active view and the selected tab.
        workspace.hamburgerMenuVM.isMotions = true;
        Assert.IsType<MotionViewVM>(workspace.ActiveDocumentView.ContentViewModel);
        Assert.True(Tab(DeepSoilRibbonCreator.TABNAME_MOTIONS).IsTabSelected);
        Assert.False(Tab(DeepSoilRibbonCreator.TABNAME_PROJECTSETTINGS).IsTabSelected);

        Click("CloseFileCommand");
        Assert.Empty(workspace.DocumentViews);
        Assert.True(workspace.IsLandingPageVisible);
    }

    [Fact]
    public void RecentFilesChangeWhileNoMainTabIsSelectedRebuildsTheTabs()
    {
        // Another ribbon category's tab is picked, so no main tab is selected.
        var oldTab = Tab(DeepSoilRibbonCreator.TABNAME_BLANK);
        // With every tab cleared, no main tab is selected when the message arrives.
        foreach (var tab in workspace.ribbonViewModel.Categories.SelectMany(c => c.Tabs))
            tab.IsTabSelected = false;

        WeakReferenceMessenger.Default.Send(new RecentFilesFoldersChangedMessage());

        // A different instance under the same name shows the tabs were rebuilt; Tab looks up by
        // name afresh each time.
        Assert.NotSame(oldTab, Tab(DeepSoilRibbonCreator.TABNAME_BLANK));
    }
}
