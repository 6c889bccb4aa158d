/*
 * Defines the Help menu's commands and registers them by name in a command lookup. Each action
 * sends messages through WeakReferenceMessenger.Default, either to open help pages or to request
 * services such as system information, clipboard, license data and a dialog launcher. Technical
 * support and About are shown as modal dialogs through the injected dialog launcher. Update
 * commands build a new CheckForUpdates object on every call, and the automatic-check setting lives
 * in the registry rather than in this class.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA;
using LORRAVIA.CommonCode.CheckForUpdates;
using DeepSoilIcon = DeepSoilProject.DeepSoilIconLibraryMap;

namespace DeepSoilProject
{
    public sealed partial class HelpCommands : CommandList
    {
        /// <summary>
        /// Injected launcher used by TechnicalSupport and About; the static GetCheckForUpdates
        /// cannot reach it, so it requests its own launcher over the messenger.
        /// </summary>
        private readonly IDialogLauncher dialogLauncher;

        /// <summary>
        /// Each entry pairs a lookup key with a model whose last argument is a property that the
        /// CommunityToolkit [RelayCommand] attribute generates from a private method, e.g. Help
        /// becomes HelpCommand. Renaming a handler method renames that generated property, so the
        /// reference here must change with it.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {

            CommandManager.AddCommandToLookup("HelpCommand", new UICommandModel(
                "Documentation", "Documentation", "View help documentation", "View help documentation",
                LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpCommand), lookup);

            CommandManager.AddCommandToLookup("TechnicalSupportCommand", new UICommandModel("Technical Support", "Technical Support", "Open technical support window",
                "Open technical support window", LORRAVIA.IconLibrary.IconLibraryMap.TechnicalSupport.Name, TechnicalSupportCommand), lookup);

            CommandManager.AddCommandToLookup("AboutCommand", new UICommandModel(
                "About", "About", "Display program information, version, copyright", "Display program information, version, copyright",
                LORRAVIA.IconLibrary.IconLibraryMap.AppIcon.Name, AboutCommand), lookup);

            CommandManager.AddCommandToLookup("RSInsightCommand", new UICommandModel(
                "RSInsight", "RSInsight", "Access RSInsight", "Access RSInsight",
                DeepSoilIcon.RSInsight.Name, RSInsightCommand), lookup);

            CommandManager.AddCommandToLookup("ProductUpdatesCommand", new UICommandModel("Product Updates", "Product Updates", "", "",
                LORRAVIA.IconLibrary.IconLibraryMap.Update.Name, ProductUpdatesCommand), lookup);

            CommandManager.AddCommandToLookup("CheckForUpdatesCommand", new UICommandModel(
                "Check For Updates", "Check For Updates", "Check for updates to this program", "Check for updates to this program",
                LORRAVIA.IconLibrary.IconLibraryMap.Update.Name, CheckForUpdatesCommand), lookup);

            // The checkable model is seeded with the registry value at registration time. That
            // call goes through GetCheckForUpdates and its request messages, so those requests
            // must have responders registered before CreateCommands runs; a CommunityToolkit
            // request message with no reply throws when Response is read.
            CommandManager.AddCommandToLookup("CheckForUpdatesAutomaticallyCommand", new CheckableUICommandModel(
                GetCheckForUpdatesAutomatically(), "Check For Updates Automatically", "Check For Updates Automatically",
                "Toggle check for updates automatically", "Toggle check for updates automatically",
                LORRAVIA.IconLibrary.IconLibraryMap.UpdateAuto.Name, CheckForUpdatesAutomaticallyCommand), lookup);

            CommandManager.AddCommandToLookup("CheckForDallatixUpdatesCommand", new UICommandModel(
                "Check For Dallatix Updates", "Check For Dallatix Updates", "Check for Dallatix updates", "Check for Dallatix updates",
                LORRAVIA.IconLibrary.IconLibraryMap.UpdateDallatix.Name, CheckForDallatixUpdatesCommand), lookup);

            CommandManager.AddCommandToLookup("HelpProjectSettingsCommand", new UICommandModel(
               "Help (Project setup)", "Help (Project setup)", "View help documentation for project setup", "View help documentation for project setup",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpProjectSettingsCommand), lookup);

            CommandManager.AddCommandToLookup("HelpComputeOptionsCommand", new UICommandModel(
               "Help (Compute options)", "Help (Compute options)", "View help documentation for compute options", "View help documentation for compute options",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpComputeOptionsCommand), lookup);

            CommandManager.AddCommandToLookup("HelpSoilProfileCommand", new UICommandModel(
               "Help (Soil profile)", "Help (Profile)", "View help documentation for profile", "View help documentation for profile",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpSoilProfileCommand), lookup);

            CommandManager.AddCommandToLookup("HelpSoilPropertiesCommand", new UICommandModel(
               "Help (Properties)", "Help (Properties)", "View help documentation for soil properties", "View help documentation for soil properties",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpSoilPropertiesCommand), lookup);

            CommandManager.AddCommandToLookup("HelpMeanSoilProfileCommand", new UICommandModel(
               "Help (Mean soil profile)", "Help (Mean soil profile)", "View help documentation for mean soil profile", "View help documentation for mean soil profile",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpMeanSoilProfileCommand), lookup);

            CommandManager.AddCommandToLookup("HelpGeneratedProfilesCommand", new UICommandModel(
               "Help (Generated profiles)", "Help (Generated profiles)", "View help documentation for generated profiles", "View help documentation for generated profiles",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpGeneratedProfilesCommand), lookup);

            CommandManager.AddCommandToLookup("HelpDampingDefinitionCommand", new UICommandModel(
               "Help (Damping formulation)", "Help (Damping formulation)", "View help documentation for damping formulation", "View help documentation for damping formulation",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpDampingDefinitionCommand), lookup);

            CommandManager.AddCommandToLookup("HelpMotionViewCommand", new UICommandModel(
               "Help (Motion view)", "Help (Motion view)", "View help documentation for motion view", "View help documentation for motion view",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpMotionViewCommand), lookup);

            CommandManager.AddCommandToLookup("HelpResultsViewCommand", new UICommandModel(
               "Help (Results view)", "Help (Results view)", "View help documentation for results view", "View help documentation for results view",
               LORRAVIA.IconLibrary.IconLibraryMap.InfoHelp.Name, HelpResultsViewCommand), lookup);

        }

        /// <summary>
        /// The active-view retriever goes to the CommandList base; only the dialog launcher is kept
        /// here.
        /// </summary>
        public HelpCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher) : base(avr)
        {
            this.dialogLauncher = dialogLauncher;
        }

        /// <summary>
        /// Static, so GetCheckForUpdates and other callers can build the same application info
        /// without an instance. Product name and major version come from FileCommands constants,
        /// and the "\n" splits the tag line over two lines.
        /// </summary>
        public static IAppInformation GetApplicationInfo(ISystemInformation systemInformation)
        {
            return new ApplicationInfo(
                systemInformation: systemInformation,
                programName: FileCommands.PRODUCT_NAME,
                majorVersion: FileCommands.MAJOR_VERSION,
                programIconSource: "/RSSeismic;component/Icons/AppIcon.svg",
                dallatixIconSource: "DallatixLogoWithText",
                programTagLine: "1-D Wave Propagation Program\nfor Geotechnical Site Response");
        }


        /// <summary>
        /// The object parameter is unused, but it makes the generated command take a parameter, so
        /// a bound CommandParameter is accepted and ignored.
        /// </summary>
        [RelayCommand]
        private void Help(object param)
        {
            // Sends no page name, unlike LaunchSpecificHelp, so the receiver of
            // LaunchHelpPageMessage chooses what to show for general documentation.
            WeakReferenceMessenger.Default.Send(new LaunchHelpPageMessage(string.Empty));
        }

        [RelayCommand]
        private void TechnicalSupport()
        {
            // Both services are fetched fresh on each invocation rather than cached; if no
            // recipient answers, reading Response throws and no dialog opens.
            var systemInformation = WeakReferenceMessenger.Default.Send(new SystemInformationRequestMessage()).Response;
            var clipboard = WeakReferenceMessenger.Default.Send(new ClipboardRequestMessage()).Response;

            var technicalSupportWindowViewModel = new TechnicalSupportWindowViewModel(
                appInfo: GetApplicationInfo(systemInformation),
                clipboard: clipboard);            
            // waitForClose: true keeps this command from returning until the support window is
            // closed.
            dialogLauncher.ShowDialog(technicalSupportWindowViewModel, waitForClose: true);
        }

        [RelayCommand]
        private void About()
        {
            var systemInformation = WeakReferenceMessenger.Default.Send(new SystemInformationRequestMessage()).Response;
            var clipboard = WeakReferenceMessenger.Default.Send(new ClipboardRequestMessage()).Response;

            // Unlike the support window, the About view model also receives the dialog launcher,
            // so it can open further dialogs of its own.
            var aboutWindowViewModel = new AboutWindowViewModel(GetApplicationInfo(systemInformation), clipboard, dialogLauncher);
            dialogLauncher.ShowDialog(aboutWindowViewModel, waitForClose: true);
        }

        [RelayCommand]
        private void RSInsight()
        {
            // UseShellExecute = true hands the URL to the shell so it opens in the default
            // browser; without it, Process.Start would try to run the URL as an executable and
            // fail.
            System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo("https://insight.example/") { UseShellExecute = true, Verb = "open" });
        }

        /// <summary>
        /// dialogName is a view model name that the LaunchHelpPageMessage receiver maps to a help
        /// page; an unmatched name is left to that receiver.
        /// </summary>
        private static void LaunchSpecificHelp(string dialogName)
        {
            WeakReferenceMessenger.Default.Send(new LaunchHelpPageMessage(dialogName));
        }

        /// <summary>
        /// Each context-help handler below ignores its parameter and differs only in the view model
        /// name it passes.
        /// </summary>
        [RelayCommand]
        private void HelpProjectSettings(object param)
        {
            LaunchSpecificHelp("ProjectSettingsViewVM");
        }

        [RelayCommand]
        private void HelpComputeOptions(object param)
        {
            LaunchSpecificHelp("ComputeViewVM");
        }

        [RelayCommand]
        private void HelpSoilProfile(object param)
        {
            LaunchSpecificHelp("ProfilesViewVM");
        }

        [RelayCommand]
        private void HelpSoilProperties(object param)
        {
            LaunchSpecificHelp("PropertiesViewVM");
        }

        [RelayCommand]
        private void HelpMeanSoilProfile(object param)
        {
            LaunchSpecificHelp("MeanProfileViewVM");
        }

        [RelayCommand]
        private void HelpGeneratedProfiles(object param)
        {
            LaunchSpecificHelp("RealizedProfilesViewVM");
        }

        [RelayCommand]
        private void HelpDampingDefinition(object param)
        {
            LaunchSpecificHelp("DampingDefinitionViewVM");
        }

        [RelayCommand]
        private void HelpMotionView(object param)
        {
            LaunchSpecificHelp("MotionViewVM");
        }

        [RelayCommand]
        private void HelpResultsView(object param)
        {
            LaunchSpecificHelp("ResultsViewVM");
        }

        [RelayCommand]
        private void ProductUpdates()
        {
        }

        /// <summary>
        /// Sends three request messages and builds a new CheckForUpdates on each call, so no update
        /// state is held between commands. The registry info is derived from the same application
        /// info used by the About and support dialogs.
        /// </summary>
        public static CheckForUpdates GetCheckForUpdates()
        {
            var systemInformation = WeakReferenceMessenger.Default.Send(new SystemInformationRequestMessage()).Response;
            var licenseData = WeakReferenceMessenger.Default.Send(new LicenseDataRequestMessage()).Response;
            var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            return new CheckForUpdates(
                licenseInfo: licenseData,
                registryInfo: new RegistryInfo(
                    appInformation: GetApplicationInfo(systemInformation)),
                dialogLauncher: dialogLauncher);
        }

        [RelayCommand]
        private void CheckForUpdates()
        {
            // If FileCommands returns no registry key, the check is skipped and the user gets no
            // feedback.
            var key = FileCommands.GetRegistryKey();
            if (key != null)
            {
                // showErrors: false asks the checker not to show error reports for this manual
                // check.
                GetCheckForUpdates().check_for_updates(key, showErrors: false);
            }
        }

        /// <summary>
        /// Used only to give the checkable menu item its starting state when commands are
        /// registered.
        /// </summary>
        bool GetCheckForUpdatesAutomatically()
        {
            return GetCheckForUpdates().getAutomaticCheckInRegistry();
        }

        [RelayCommand]
        private void CheckForUpdatesAutomatically()
        {
            // The toggle goes through a fresh CheckForUpdates, so the registry, not this class,
            // keeps the automatic-check setting between calls.
            GetCheckForUpdates().toggle_automatic_check_for_updates();
        }

        [RelayCommand]
        private void CheckForDallatixUpdates()
        {
            // The path to launch is read from the registry on each click and passed unchanged to
            // ProcessHelper.StartProcess.
            ProcessHelper.StartProcess(GetCheckForUpdates().ReadRocUpdatePathFromRegistry());
        }
    }
}
