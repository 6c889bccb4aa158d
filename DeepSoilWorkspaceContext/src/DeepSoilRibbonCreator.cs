/*
 * Builds the application's ribbon: the file menu, the module, scripting and help menus, the main
 * category of tabs and the quick access bar. Each item is bound to a command looked up by name in
 * a CommandManager. CreateRibbon is the entry point: it subscribes the ribbon view model to
 * RecentFilesFoldersChangedMessage and then builds everything once. Recent files and folders are
 * read from preferences through WeakReferenceMessenger requests each time the file menu or a tab's
 * Open dropdown is built, so both are snapshots and are rebuilt together when that message
 * arrives. Clicking a recent file sends OpenFileMessage; clicking a recent folder first shows an
 * open-file dialog there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRAVIA.CommonCode;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode.Ribbons;
using DeepSoilProject;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using System.IO;

namespace DeepSoilWorkspaceContext;

/// <summary>
/// Every member is static, so the class is never instantiated. The state it works on lives in the
/// ribbon view model passed in, in the CommandManager and in the preferences reached through the
/// default messenger.
/// </summary>
public class DeepSoilRibbonCreator : RibbonCreator
{

    public static int MAX_NUM_RECENT_FILE = 10;

    /// <summary>
    /// CreateRibbon adds a category with this name, and RebuildRibbonTabsWithRecentDropdown later
    /// finds it by the same name. If the name changed between those calls, the rebuild would find
    /// no category and leave the tabs alone.
    /// </summary>
    public static string CATEGORY_MAIN     = "MAIN";
    public static string CATEGORY_CHART     = "CHART";

    /// <summary>
    /// Tab names also act as keys. After a rebuild, the selected tab is found again by its name, so
    /// the first tab in the main category with a matching name is the one reselected.
    /// </summary>
    public static string TABNAME_BLANK = "None";
    public static string TABNAME_RESULTS = "Results";
    public static string TABNAME_MOTIONS = "Motions";
    public static string TABNAME_PROFILE = "Profile";
    public static string TABNAME_SOIL_PROPERTIES = "Soil Properties";
    public static string TABNAME_MEAN_PROFILE = "Mean Profile";
    public static string TABNAME_PROFILE_GENERATION = "Profile Generation";
    public static string TABNAME_COMPUTE = "Compute Options";
    /// <summary>
    /// Reuses the view model's constant, so this tab's name always equals the project settings view
    /// name.
    /// </summary>
    public static string TABNAME_PROJECTSETTINGS = DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME;
    public static string TABNAME_DAMPINGDEFINITION = "Damping Formulation";

    /// <summary>
    /// These titles label the two fixed folder entries at the top of both the file menu's recent
    /// popup and each tab's Open dropdown.
    /// </summary>
    public static readonly string ExamplesFolderString = "Examples folder";
    public static readonly string TutorialsFolderString = "Tutorials folder";

    /// <summary>
    /// This icon key is set only on the Examples and Tutorials entries of the Open dropdown; the
    /// file menu popup builds them without it.
    /// </summary>
    public static readonly string FolderIcon = "FileExplorer";

    /// <summary>
    /// Returns the registered command for the name. For an unknown name it returns a new default
    /// UICommandModel, so a misspelled or unregistered command name never throws here; the ribbon
    /// item is simply built around an empty command model.
    /// </summary>
    public static IUICommandModel GetCommandModel(CommandManager commandManager, string commandName)
    {
        IUICommandModel icommand;
        if (commandManager.Commands.TryGetValue(commandName, out icommand))
        {
            return icommand;
        }
        else
            return new UICommandModel();
    }

    /// <summary>
    /// The menu item's name embeds the path, so every recent file gets a distinct command name. The
    /// lambda captures filePath, so clicking the item sends OpenFileMessage for exactly that file.
    /// </summary>
    private static RibbonItemModel CreateRecentFileMenuItem(string filePath)
    {
        return CreateFileMenuItem(new UICommandModel(){ 
            Name = "OpenRecentFile_" + filePath, 
            Title = filePath, 
            Description = "Open recent file: " + filePath, 
            relayCommand = new RelayCommand(() =>
            {
                WeakReferenceMessenger.Default.Send<OpenFileMessage>(new(filePath));
            })
        }, filePath);
    }

    /// <summary>
    /// Unlike a recent file, a recent folder does not open anything directly. Its command shows an
    /// open-file dialog starting in that folder and sends OpenFileMessage only if the user picks a
    /// file.
    /// </summary>
    private static RibbonItemModel CreateRecentFolderMenuItem(string folderPath)
    {
        return CreateFileMenuItem(new UICommandModel(){ 
            Name = "OpenRecentFolder_" + folderPath, 
            Title = folderPath, 
            Description = "Open file dialog in recent folder: " + folderPath, 
            relayCommand = new RelayCommand(() =>
            {
                // The dialog launcher is obtained on every click by a request message, not
                // captured when the menu is built, so whichever handler answers at click time
                // supplies it.
                var launcher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                string selectedFile = null;
                launcher.ShowOpenFileDialog(out IList<string> filePaths, PersisterConstants.ProjectFileExtensions.DEFAULT_FILE_FILTER, false, folderPath);
                // Only the first returned path is used. A null list, as from a cancelled dialog,
                // yields null here.
                selectedFile = filePaths != null ? filePaths.FirstOrDefault() : null;            
                // When nothing usable was selected, no message is sent and the click has no
                // further effect.
                if ((selectedFile != null) && (!string.IsNullOrEmpty(selectedFile)))
                {
                    WeakReferenceMessenger.Default.Send<OpenFileMessage>(new (selectedFile));
                }
            })
        }, folderPath);
    }


    /// <summary>
    /// Both folder shortcuts resolve through GetCommandModel, so if these command names are not
    /// registered the entries still appear, with empty command models.
    /// </summary>
    public static IUICommandModel GetExamplesFolderUICommandModel(CommandManager cm)
    {
        return GetCommandModel(cm, "OpenExamplesFolderCommand");
    }

    public static IUICommandModel GetTutorialsFolderUICommandModel(CommandManager cm)
    {
        return GetCommandModel(cm, "OpenTutorialsFolderCommand");
    }

    /// <summary>
    /// Builds the file menu's recent popup in this order: Examples, Tutorials, a separator, the
    /// folders, another separator, then the files. The two count arguments only cap how many
    /// entries are shown; each loop also stops at the list length. For example, numRecentFolders 10
    /// with 3 stored folders yields 3 folder items. Both separators are always added, even when
    /// both lists are empty.
    /// </summary>
    public static RibbonPopupFileItemModel CreateRecentFilesRSSeismic(CommandManager cm, RecentFilesFoldersModel rff, int numRecentFolders = 10, int numRecentFiles = 10)
    {
        var itemslist = new List<RibbonItemModel>(){
                CreateFileMenuItem(GetExamplesFolderUICommandModel(cm), ExamplesFolderString),
                CreateFileMenuItem(GetTutorialsFolderUICommandModel(cm), TutorialsFolderString),
                CreateRibbonSeparatorItemModel()
            };

        // Looping to the requested count while checking the list length means that a count larger
        // than the list never indexes past its end.
        for (int i = 0; i < numRecentFolders; i++)
        {
            if (i < rff.RecentFolderNames.Count)
            {
                itemslist.Add(CreateRecentFolderMenuItem(rff.RecentFolderNames[i]));
            }
        }
        itemslist.Add(CreateRibbonSeparatorItemModel());
        for (int i = 0; i < numRecentFiles; i++)
        {
            if (i < rff.RecentFileNames.Count)
            {
                itemslist.Add(CreateRecentFileMenuItem(rff.RecentFileNames[i]));
                // Only the first, most recent file entry gets the FileOpen icon; index 0 is
                // checked after adding, so Last() is that entry.
                if (i == 0)
                {
                    itemslist.Last().Icon = "FileOpen";
                }
            }
        }

        // The popup itself uses a bare command model named OpenFileUICommand that is built here,
        // not looked up in the CommandManager.
        return new RibbonPopupNoCommandFileItemModel(itemslist, 
            new UICommandModel(){ Name = "OpenFileUICommand" },"Recent files/folders", "");
    }


    /// <summary>
    /// This should be called once per view model. The messenger registration below uses ribbonVM as
    /// the recipient, and CommunityToolkit's WeakReferenceMessenger throws if the same recipient
    /// registers for the same message type twice.
    /// </summary>
    public static void CreateRibbon(DeepSoilRibbonViewModel ribbonVM, CommandManager cm)
    {
        // With a null view model nothing is built and no message handler is registered.
        if (ribbonVM == null)
            return;

        // Recent entries are baked into the file menu and into every tab's File group when they
        // are built. A change therefore needs both rebuilt. The module, scripting and help menus
        // and the quick access items are not rebuilt here, since they never show recent entries.
        WeakReferenceMessenger.Default.Register<RecentFilesFoldersChangedMessage>(ribbonVM, (r, m) =>
        {
            RebuildFileMenu(ribbonVM, cm);
            RebuildRibbonTabsWithRecentDropdown(ribbonVM, cm);
        });

        // The handler above only runs on later messages, so the file menu has to be built once
        // here as well.
        RebuildFileMenu(ribbonVM, cm);


        // The menus below are appended to, not cleared, so they are filled only by this one call.
        ribbonVM.ModuleMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "MotionManagerCommand"), "Motion manager..."));

        ribbonVM.ScriptingMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "ManageScriptingServerCommand"), "Manage scripting server"));
        ribbonVM.ScriptingMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "ManagePythonEnvironmentCommand"), "Manage python environment"));
        ribbonVM.ScriptingMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "LaunchRocScriptEditorCommand"), "Launch rocScript editor"));
        ribbonVM.ScriptingMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "ScriptingReferenceManualCommand"), "Scripting reference manual"));

        ribbonVM.HelpMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "RSInsightCommand"), "Access RSInsight"));
        ribbonVM.HelpMenuItems.Add(CreateRibbonSeparatorItemModel());
        ribbonVM.HelpMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "HelpCommand"), "Documentation"));
        ribbonVM.HelpMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "TechnicalSupportCommand"), "Technical support"));
        ribbonVM.HelpMenuItems.Add(CreateRibbonSeparatorItemModel());
        ribbonVM.HelpMenuItems.Add(CreateFileMenuPopupItem(new List<RibbonItemModel>(){
                CreateFileMenuItem(GetCommandModel(cm, "CheckForUpdatesCommand"), "Check for RSSeismic updates"),
                CreateFileMenuItem(GetCommandModel(cm, "CheckForDallatixUpdatesCommand"), "Check for Dallatix updates"),
                CreateRibbonSeparatorItemModel(),
                CreateFileMenuCheckItem(GetCommandModel(cm, "CheckForUpdatesAutomaticallyCommand"), "Check for updates automatically", ""),
            }, GetCommandModel(cm, "ProductUpdatesCommand"), "Product updates", ""));
        ribbonVM.HelpMenuItems.Add(CreateRibbonSeparatorItemModel());

        ribbonVM.HelpMenuItems.Add(CreateFileMenuItem(GetCommandModel(cm, "AboutCommand"), "About"));

        // The main category is added to the view model before it is filled; the rebuild handler
        // relies on finding it there by CATEGORY_MAIN.
        var Category = new CategoryModel(CATEGORY_MAIN);
        ribbonVM.Categories.Add(Category);

        // Shared with the rebuild path, so the initial tabs and the rebuilt tabs are identical in
        // order and content.
        addAllRibbonTabs(Category, cm);

        ribbonVM.QuickAccessItems.Add(CreateQuickAccessItemModel(GetCommandModel(cm, "ProjectSettingsCommand"), "Project setup", ""));
    }

    /// <summary>
    /// Adds the File and Display groups to the tab. Callers call this before adding their own
    /// groups, so these two come first in the tab's group order.
    /// </summary>
    public static void AddStandardItems(RibbonTabModel tab, CommandManager cm)
    {
        var group = new RibbonTabGroupModel() { Name = "File" };
        AddToGroup(group, CreateRibbonItemModel(GetCommandModel(cm, "NewFileCommand"), "New",""));
        // Each call builds a fresh dropdown from the current preferences, so every tab holds its
        // own snapshot of recent files and folders.
        AddToGroup(group, CreateRecentFilesDropdownItemModel(cm));
        AddToGroup(group, CreateRibbonItemModel(GetCommandModel(cm, "SaveFileCommand"), "Save", ""));
        tab.Groups.Add(group);
        group = new RibbonTabGroupModel() { Name = "Display" };
        AddToGroup(group, CreateRibbonItemModel(GetCommandModel(cm, "ToggleThemeCommand"), "Dark mode", ""));
        tab.Groups.Add(group);
    }

    /// <summary>
    /// Builds the Open split button. Its main part runs OpenFileCommand, and its list holds
    /// Examples, Tutorials, a separator, then all stored folders and all stored files, with no
    /// count cap.
    /// </summary>
    private static RibbonDropdownItemModel CreateRecentFilesDropdownItemModel(CommandManager cm)
    {
        var rff = GetRecentFilesFoldersModelFromPreferences();
        var items = new List<RibbonItemModel>();
        items.Add(new RibbonItemModel(GetExamplesFolderUICommandModel(cm), FolderIcon, ExamplesFolderString, ""));
        items.Add(new RibbonItemModel(GetTutorialsFolderUICommandModel(cm), FolderIcon, TutorialsFolderString, ""));
        items.Add(CreateRibbonSeparatorItemModel());
        
        for (int i = 0; i < rff.RecentFolderNames.Count; i++)
        {
            items.Add(CreateRecentFolderMenuItem(rff.RecentFolderNames[i]));
        }
        // Unlike the file menu popup, a separator between folders and files is added only when
        // both lists are non-empty. With no folders, for example, the files follow the first
        // separator directly.
        if (rff.RecentFolderNames.Count > 0 && rff.RecentFileNames.Count > 0)
        {
            items.Add(CreateRibbonSeparatorItemModel());
        }
        for (int i = 0; i < rff.RecentFileNames.Count; i++)
        {
            items.Add(CreateRecentFileMenuItem(rff.RecentFileNames[i]));
        }

        return new RibbonDropdownWithButtonItemModel(items, GetCommandModel(cm, "OpenFileCommand"), "Open", "");
    }

    /// <summary>
    /// The motionPairMode argument is not read in this body. The tab's content depends only on
    /// includeStandardItems.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Motions(CommandManager cm, bool includeStandardItems = true, bool motionPairMode = false)
    {
        var t = new RibbonTabModel() { Name = TABNAME_MOTIONS };
        if (includeStandardItems)
        {
            AddStandardItems(t, cm);
        }
        var g = new RibbonTabGroupModel() { Name = "View" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ZoomAllCommand"), "Zoom all", "Zoom all"));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "CopyChartImageCommand"), "Copy chart image", "Copy chart image"));
        t.Groups.Add(g);
        g = new RibbonTabGroupModel() { Name = "Tools" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "MotionManagerCommand"), "Motion manager", ""));
        t.Groups.Add(g);
        var ghelp = new RibbonTabGroupModel() { Name = "Help" };
        AddToGroup(ghelp, CreateRibbonItemModel(GetCommandModel(cm, "HelpMotionViewCommand"), "Help", ""));
        t.Groups.Add(ghelp);
        return t;
    }

    /// <summary>
    /// This tab uses the same name as CreateRibbonTab_Motions. It is not part of addAllRibbonTabs.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_MotionManager(CommandManager cm, bool includeStandardItems = true, InputMotionConfiguration inputMotionConfiguration = null)
    {
        var t = new RibbonTabModel() { Name = TABNAME_MOTIONS };
        // A null configuration falls back to UniDirectional, so callers that pass nothing get the
        // single-motion tools.
        inputMotionConfiguration ??= InputMotionConfiguration.UniDirectional;
        if (includeStandardItems)
        {
            AddStandardItems(t, cm);
        }
        var g = new RibbonTabGroupModel() { Name = "View" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ZoomAllCommand"), "Zoom all", "Zoom all"));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "CopyChartImageCommand"), "Copy chart image", "Copy chart image"));
        t.Groups.Add(g);
        g = new RibbonTabGroupModel() { Name = "Tools" };

        // Each configuration has its own tools. UniDirectional gets the four single-motion tools.
        // Triirectional gets only the triplet view. Any other value falls to the final branch and
        // gets the pair view.
        if (inputMotionConfiguration == InputMotionConfiguration.UniDirectional)
        {
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "EstimateKappaCommand"), "Estimate Kappa", ""));
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "BaselineCorrectionCommand"), "Baseline correction", ""));
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "TimestepReductionCommand"), "Timestep reduction", ""));
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "SingleMotionViewCommand"), "Single motion view", ""));
        }
        else if (inputMotionConfiguration == InputMotionConfiguration.Triirectional)
        {
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "MotionTripletViewCommand"), "Motion triplet view", ""));
        }
        else
        {
            AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "MotionPairViewCommand"), "Motion pair view", ""));
        }
        // Added after the branch, so the ground motion scaling item is present for every
        // configuration.
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "GroundMotionScalingCommand"), "Match ground motions to target spectra", ""));
        t.Groups.Add(g);
        var ghelp = new RibbonTabGroupModel() { Name = "Help" };
        AddToGroup(ghelp, CreateRibbonItemModel(GetCommandModel(cm, "HelpMotionViewCommand"), "Help", ""));
        t.Groups.Add(ghelp);
        return t;
    }
    
    /// <summary>
    /// Every help group built here has one item titled Help. Only the command name varies, and the
    /// group name defaults to Help.
    /// </summary>
    private static void addHelpGroup(CommandManager cm, string commandName, RibbonTabModel tab, string groupName = "Help"){
        var g = new RibbonTabGroupModel() { Name = groupName };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, commandName), "Help", ""));
        tab.Groups.Add(g);
    }

    /// <summary>
    /// Profile and Mean Profile both offer the same ImportRSLogCommand, under different group
    /// names.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Profile(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_PROFILE };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Layers" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ImportRSLogCommand"), "Import from RSLog", ""));
        t.Groups.Add(g);
        addHelpGroup(cm, "HelpSoilProfileCommand", t);
        return t;
    }
    /// <summary>
    /// Both items go in one group named like the tab. The help item uses the generated profiles
    /// help command.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Profile_Generation(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_PROFILE_GENERATION };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Profile Generation" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "GenerateProfilesCommand"), "Generate profiles", ""));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ResetGeneratedProfilesCommand"), "Reset generated profiles", ""));
        t.Groups.Add(g);
        addHelpGroup(cm, "HelpGeneratedProfilesCommand", t);
        return t;
    }
    public static RibbonTabModel CreateRibbonTab_Mean_Profile(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_MEAN_PROFILE };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Strata" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ImportRSLogCommand"), "Import from RSLog", ""));
        t.Groups.Add(g);
        addHelpGroup(cm, "HelpMeanSoilProfileCommand", t);
        return t;
    }
    /// <summary>
    /// Contains only the standard File and Display groups plus its help group.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Soil_Properties(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_SOIL_PROPERTIES };
        AddStandardItems(t, cm);
        addHelpGroup(cm, "HelpSoilPropertiesCommand", t);
        return t;
    }
    /// <summary>
    /// Named by TABNAME_PROJECTSETTINGS, which matches the view model's view name.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_ProjectSettings(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_PROJECTSETTINGS };
        AddStandardItems(t, cm);
        addHelpGroup(cm, "HelpProjectSettingsCommand", t);
        return t;
    }

    public static RibbonTabModel CreateRibbonTab_Compute(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_COMPUTE };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Compute Options" };
        // Compute is the only item in this file built with CreateLargeRibbonItemModel.
        AddToGroup(g, CreateLargeRibbonItemModel(GetCommandModel(cm, "ComputeCommand"), "Compute", "Compute"));
        t.Groups.Add(g);
        addHelpGroup(cm, "HelpComputeOptionsCommand", t);
        return t;
    }

    /// <summary>
    /// Group order is Results, Chart Data, Export, View, then Help, after the standard File and
    /// Display groups.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Results(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_RESULTS };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Results" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ClearResultsCommand"), "Clear results", "Clear results"));
        t.Groups.Add(g);

        g = new RibbonTabGroupModel() { Name = "Chart Data" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "CopyDataCommand"), "Copy data", "Copy chart data"));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ChartInExcelCommand"), "Chart in Excel", "Chart in Excel"));
        t.Groups.Add(g);

        g = new RibbonTabGroupModel() { Name = "Export" };
        var itemslist = new List<RibbonItemModel>();
        itemslist.Add(CreateRibbonItemModel(GetCommandModel(cm, "ExportResultsToExcelCommand"), "Results", "Export results"));
        itemslist.Add(CreateRibbonItemModel(GetCommandModel(cm, "ExportToMAT79LSDYNACommand"), "MAT79/LS-DYNA", "Export to MAT79/LS-DYNA"));
        itemslist.Add(CreateRibbonItemModel(GetCommandModel(cm, "ExportToIsoilLSDYNACommand"), "I-soil/LS-DYNA", "Export to I-soil/LS-DYNA"));
        itemslist.Add(CreateRibbonItemModel(GetCommandModel(cm, "ExportMeanSpectrumCommand"), "Mean spectrum for PRO_SAP", "Export mean spectrum for PROP_SAP"));
        // The split button's main part runs the same command as the first list entry, so clicking
        // Export to without opening the list exports results.
        AddToGroup(g, new RibbonDropdownWithButtonItemModel(itemslist, GetCommandModel(cm, "ExportResultsToExcelCommand"), "Export to", ""));
        t.Groups.Add(g);

        g = new RibbonTabGroupModel() { Name = "View" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ZoomAllCommand"), "Zoom all", "Zoom all"));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "CopyChartImageCommand"), "Copy chart image", "Copy chart image"));
        t.Groups.Add(g);
        addHelpGroup(cm, "HelpResultsViewCommand", t);
        return t;
    }

    /// <summary>
    /// Built without AddStandardItems, so this tab has no File or Display group.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Developer(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = "Developer" };
        var g = new RibbonTabGroupModel() { Name = "Misc" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "SetIdleCommand"), "Set idle", ""));
        t.Groups.Add(g);
        return t;
    }

    /// <summary>
    /// Repeats New, Open and Dark mode by hand instead of calling AddStandardItems, so this tab has
    /// no Save item. Its help group carries Documentation, RSInsight and About, not a single Help
    /// item.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_Blank(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_BLANK };
        var g = new RibbonTabGroupModel() { Name = "File" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "NewFileCommand"), "New", ""));
        AddToGroup(g, CreateRecentFilesDropdownItemModel(cm));
        t.Groups.Add(g);
        g = new RibbonTabGroupModel() { Name = "Display" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "ToggleThemeCommand"), "Dark mode", ""));
        t.Groups.Add(g);
        g = new RibbonTabGroupModel() { Name = "Help" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "HelpCommand"), "Documentation", ""));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "RSInsightCommand"), "Access RSInsight", ""));
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "AboutCommand"), "About", ""));
        t.Groups.Add(g);
        return t;
    }

    /// <summary>
    /// Builds its help group inline instead of through addHelpGroup; the result has the same shape.
    /// </summary>
    public static RibbonTabModel CreateRibbonTab_DampingDefinition(CommandManager cm)
    {
        var t = new RibbonTabModel() { Name = TABNAME_DAMPINGDEFINITION };
        AddStandardItems(t, cm);
        var g = new RibbonTabGroupModel() { Name = "Help" };
        AddToGroup(g, CreateRibbonItemModel(GetCommandModel(cm, "HelpDampingDefinitionCommand"), "Help", ""));
        t.Groups.Add(g);
        return t;
    }

    /// <summary>
    /// A missing preferences response or a null RecentFilesFolders leaves the model exactly as
    /// constructed.
    /// </summary>
    private static RecentFilesFoldersModel GetRecentFilesFoldersModelFromPreferences()
    {
        var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
        var retval = new RecentFilesFoldersModel();
        if (preferences?.RecentFilesFolders != null)
        {
            // ToList copies the stored sequences into new lists, so menus built from this model
            // keep their entries even if preferences change afterwards.
            retval.RecentFileNames = preferences.RecentFilesFolders.RecentFiles.ToList();
            retval.RecentFolderNames    = preferences.RecentFilesFolders.RecentFolders.ToList();
        }
        return retval;
    }

    /// <summary>
    /// Every link in the chain is null-checked, so the count is 0 when preferences, the recent
    /// section or the file list is absent.
    /// </summary>
    private static int GetRecentFilesCountFromPreferences()
    {
        var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
        // RebuildFileMenu passes this value as the file cap. Because it comes from the same
        // preferences as the list, every stored file is shown.
        return preferences?.RecentFilesFolders?.RecentFiles?.Count ?? 0;
    }

    private static int GetRecentFoldersCountFromPreferences()
    {
        var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
        return preferences?.RecentFilesFolders?.RecentFolders?.Count ?? 0;
    }

    /// <summary>
    /// Rebuilds the whole file menu from scratch, with the recent files and folders popup placed
    /// right after New and Open.
    /// </summary>
    private static void RebuildFileMenu(DeepSoilRibbonViewModel ribbonVM, CommandManager cm)
    {
        // Clearing first keeps repeated rebuilds, one per RecentFilesFoldersChangedMessage, from
        // stacking duplicate menus.
        ribbonVM.MenuItems.Clear();
        var ribbonItems = new List<RibbonItemModel>(){
                CreateFileMenuItem(GetCommandModel(cm, "NewFileCommand"), "New project"),
                CreateFileMenuItem(GetCommandModel(cm, "OpenFileCommand"), "Open project...")
            };
        // Preferences are requested three times here, once for the lists and once for each count.
        // Each count matches its list as long as preferences answer the same way on every request.
        ribbonItems.Add(CreateRecentFilesRSSeismic(cm, 
            GetRecentFilesFoldersModelFromPreferences(), 
            GetRecentFoldersCountFromPreferences(), 
            GetRecentFilesCountFromPreferences()));
        ribbonItems.AddRange(new List<RibbonItemModel>(){
                CreateRibbonSeparatorItemModel(),
                CreateFileMenuItem(GetCommandModel(cm, "SaveFileCommand"), "Save project"),
                CreateFileMenuItem(GetCommandModel(cm, "SaveFileAsCommand"), "Save project as..."),
                CreateFileMenuItem(GetCommandModel(cm, "CloseFileCommand"), "Close project"),
                CreateRibbonSeparatorItemModel(),
                CreateFileMenuItem(GetCommandModel(cm, "ReportGeneratorCommand"), "Report generator"),
                CreateFileMenuItem(GetCommandModel(cm, "ProjectSummaryCommand"), "Project summary..."),
                CreateRibbonSeparatorItemModel(),
                CreateFileMenuItem(GetCommandModel(cm, "KeyboardShortcutsCommand"), "Keyboard shortcuts..."),
                CreateFileMenuItem(GetCommandModel(cm, "PreferencesCommand"), "Preferences..."),
                CreateFileMenuItem(GetCommandModel(cm, "ExitCommand"), "Exit"),
            });
        // The assembled list is handed to the base class's CreateFileMenu together with the view
        // model.
        CreateFileMenu(ribbonVM, ribbonItems);
    }

    /// <summary>
    /// Does nothing if the main category is not there, for example when CreateRibbon returned early
    /// for a null view model.
    /// </summary>
    private static void RebuildRibbonTabsWithRecentDropdown(DeepSoilRibbonViewModel ribbonVM, CommandManager cm)
    {
        var mainCategory = ribbonVM.Categories.FirstOrDefault(c => c.Name == CATEGORY_MAIN);

        if (mainCategory is not null)
        {
            // No tab in the main category may be selected when another category is active. The
            // selected tab's name is captured before the tabs are cleared and rebuilt, so the user
            // stays on the same view after a recent-files refresh.
            var selectedTab = mainCategory.Tabs.FirstOrDefault(x => x.IsTabSelected);
            // Tabs are rebuilt rather than patched, because each tab's Open dropdown holds its own
            // copy of the recent entries.
            mainCategory.Tabs.Clear();
            addAllRibbonTabs(mainCategory, cm);
            // First, not FirstOrDefault, is used because addAllRibbonTabs recreates the same set
            // of names, so the captured name is found again after the rebuild.
            if (selectedTab != null)
                mainCategory.Tabs.First(x => x.Name == selectedTab.Name).IsTabSelected = true;
        }
    }

    /// <summary>
    /// Fixes the tab order of the main category. Both the initial build and every rebuild go
    /// through here, and the Blank tab is always added last.
    /// </summary>
    private static void addAllRibbonTabs(CategoryModel mainCategory, CommandManager cm)
    {
        mainCategory.Tabs.Add(CreateRibbonTab_ProjectSettings(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Motions(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Profile(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Mean_Profile(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Profile_Generation(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Soil_Properties(cm));

        mainCategory.Tabs.Add(CreateRibbonTab_Compute(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Results(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Developer(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_DampingDefinition(cm));
        mainCategory.Tabs.Add(CreateRibbonTab_Blank(cm));
    }
}
