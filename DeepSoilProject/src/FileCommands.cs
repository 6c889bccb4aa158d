/*
 * Builds the file-menu commands and registers each one in a lookup with its label, tooltips, icon
 * and, for some, shortcut text. Most commands only broadcast a message through
 * WeakReferenceMessenger so that another recipient does the work. Saving first validates the
 * active view's content and stops on failure; otherwise it asks the active project to write its
 * file. The folder commands read an install folder from the machine registry and open a file
 * dialog rooted there. The static helpers fetch a dialog launcher by request message, while the
 * instance commands use the one passed to the constructor.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Microsoft.Win32;
using LORRAVIA.CommonCode;
using LORRAVIA.IconLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DeepSoilProject
{
    public sealed partial class FileCommands : CommandList
    {
        /// <summary>
        /// Subfolder name passed to ReadFolderFromRegistry by the tutorials command, so it is
        /// placed beneath the examples folder.
        /// </summary>
        public static string TutorialsFolderPath = "Tutorials";
        /// <summary>
        /// Together with MAJOR_VERSION this forms the registry subkey name in GetRegistryKey, so
        /// changing either changes where the folders are looked up.
        /// </summary>
        public static string PRODUCT_NAME = "RSSeismic";
        public static string MAJOR_VERSION = "1.0";

        /// <summary>
        /// Used only by instance commands for save errors and OpenFile; the static helpers request
        /// their own launcher instead.
        /// </summary>
        private IDialogLauncher dialogLauncher;

        public FileCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher)
            : base(avr)
        {
            this.dialogLauncher = dialogLauncher;
        }

        /// <summary>
        /// Each entry pairs a lookup key with a model wrapping the RelayCommand that the toolkit
        /// generates from the method of the same stem (NewFile gives NewFileCommand). Shortcut text
        /// is set only on New, Save and Open.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup("NewFileCommand", new UICommandModel(nameof(NewFileCommand), "New Project", "Create a new project", "Create a new project", IconLibraryMap.FileNew.Name, NewFileCommand)
            {
                InputGestureText = "Ctrl + N"
            }, lookup);
            CommandManager.AddCommandToLookup("SaveFileCommand", new UICommandModel(nameof(SaveFileCommand), "Save Project", "Save project", "Save project", IconLibraryMap.FileSave.Name, SaveFileCommand)
            {
                InputGestureText = "Ctrl + S"
            }, lookup);
            CommandManager.AddCommandToLookup("SaveFileAsCommand", new UICommandModel(nameof(SaveFileAsCommand), "Save Project As", "Save a new copy of the project", "Save a new copy of the project", IconLibraryMap.FileSaveAs.Name, SaveFileAsCommand), lookup);
            CommandManager.AddCommandToLookup("OpenFileCommand", new UICommandModel(nameof(OpenFileCommand), "Open Project", "Open a project", "Open a project", IconLibraryMap.FileOpen.Name, OpenFileCommand)
            {
                InputGestureText = "Ctrl + O"
            }, lookup);
            CommandManager.AddCommandToLookup("CloseFileCommand", new UICommandModel(nameof(CloseFileCommand), "Close Project", "Close the current project", "Close the current project", DeepSoilIconLibraryMap.CloseProject.Name, CloseFileCommand), lookup);
            CommandManager.AddCommandToLookup("ExitCommand", new UICommandModel(nameof(ExitCommand), "Exit", "Exit RSSeismic", "Exit RSSeismic", IconLibraryMap.EditCancel.Name, ExitCommand), lookup);
            CommandManager.AddCommandToLookup("KeyboardShortcutsCommand", new UICommandModel(nameof(KeyboardShortcutsCommand), "Keyboard Shortcuts", "Keyboard Shortcuts", "Edit keyboard shortcuts", IconLibraryMap.ToolGear.Name, KeyboardShortcutsCommand), lookup);
            CommandManager.AddCommandToLookup("PreferencesCommand", new UICommandModel(nameof(PreferencesCommand), "Preferences", "Preferences", "Edit default input directory", IconLibraryMap.FileProjectSettings.Name, PreferencesCommand), lookup);
            CommandManager.AddCommandToLookup("MotionManagerCommand", new UICommandModel(nameof(MotionManagerCommand), "Motion Manager", "Motion Manager", "Open motion manager", "Motion", MotionManagerCommand), lookup);
            CommandManager.AddCommandToLookup("OpenTutorialsFolderCommand", new UICommandModel(nameof(OpenTutorialsFolderCommand), "Open Tutorials Folder", "Open Tutorials Folder", "Open the tutorials folder", "FileOpen", OpenTutorialsFolderCommand), lookup);
            CommandManager.AddCommandToLookup("OpenExamplesFolderCommand", new UICommandModel(nameof(OpenExamplesFolderCommand), "Open Examples Folder", "Open Examples Folder", "Open the examples folder", "FileOpen", OpenExamplesFolderCommand), lookup);
        }

        [RelayCommand]
        private void NewFile(object param)
        {
            // The new-project work is done by whichever recipient handles NewFileMessage, not
            // here.
            WeakReferenceMessenger.Default.Send(new NewFileMessage());
        }

        /// <summary>
        /// Save and Save As are enabled only while IsIdleState returns true.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void SaveFile(object param)
        {
            ValidateThenSave(false);
        }

        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void SaveFileAs(object param)
        {
            ValidateThenSave(true);
        }

        /// <summary>
        /// Opens the subkey under HKEY_LOCAL_MACHINE read-only; OpenSubKey returns null when the
        /// key does not exist.
        /// </summary>
        public static RegistryKey GetRegistryKey()
        {
            return Registry.LocalMachine.OpenSubKey($@"Software\Dallatix\{PRODUCT_NAME} {MAJOR_VERSION}");
        }

        /// <summary>
        /// Returns an empty string when the key is missing, but null when the "Examples" value is
        /// missing or not a string, because the 'as' cast overwrites the default. With a non-empty
        /// value V and relativeFolder "Tutorials", the result is V, then the fixed examples folder
        /// name, then Tutorials.
        /// </summary>
        public static string ReadFolderFromRegistry(string relativeFolder = "")
        {
            string installedFolder = "";

            RegistryKey key = GetRegistryKey();
            if (key != null)
            {
                installedFolder = key.GetValue("Examples") as string;
                if (installedFolder != null && installedFolder.Length > 0)
                {
                    installedFolder = System.IO.Path.Combine(installedFolder, "RSSeismic Examples");
                    if(!string.IsNullOrEmpty(relativeFolder))
                        installedFolder = System.IO.Path.Combine(installedFolder, relativeFolder);
                }
            }

            return installedFolder;
        }

        [RelayCommand]
        private void OpenTutorialsFolder()
        {
            OpenFolderThenFile(ReadFolderFromRegistry(TutorialsFolderPath));
        }

        [RelayCommand]
        private void OpenExamplesFolder()
        {
            OpenFolderThenFile(ReadFolderFromRegistry());
        }

        public static void OpenFolderThenFile(string folderPath)
        {
            // Only null stops here; the empty string returned for a missing key still reaches the
            // dialog as its starting folder.
            if (folderPath == null)
                return;

            // Static, so it cannot use the instance field; the '!' assumes some recipient answered
            // the request.
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response!;
            IList<string> filepaths = null; // will hold selected file path(s)
            // The dialog's return value is not used; whether a path came back is tested below
            // instead.
            dialogLauncher.ShowOpenFileDialog(out filepaths, PersisterConstants.ProjectFileExtensions.DEFAULT_FILE_FILTER, false, folderPath);

            // Null when the dialog left the list null or empty; only the first selected path is
            // used.
            var filepath = filepaths?.FirstOrDefault();

            if (filepath != null && !string.IsNullOrEmpty(filepath))
            {
                WeakReferenceMessenger.Default.Send(new OpenFileMessage(filepath));
            }
        }

        /// <summary>
        /// A content view model that implements IValidateView must pass ValidateAndSave before the
        /// project is saved. On failure, the error is shown only when there is a message, and the
        /// save is abandoned. If the content view model does not implement IValidateView, the
        /// project is saved directly. With no active project, or one that is not a Project, nothing
        /// is saved.
        /// </summary>
        private void ValidateThenSave(bool saveAs)
        {
            var cViewVM = avr?.ActiveDocumentView?.ContentViewModel as IValidateView;
            if (cViewVM != null)
            {
                if (!cViewVM.ValidateAndSave())
                {
                    var errorMessage = cViewVM.GetErrorMessage();
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        dialogLauncher.ShowErrorMessageBox("Error", errorMessage);
                    }
                    return;
                }

                // Runs only after validation succeeds and before the project file is written.
                if (avr?.ActiveDocumentView?.ContentViewModel is ViewVM viewVM)
                {
                    viewVM.SaveInitialState();
                }
            }
            (avr?.ActiveDocumentView?.Project as Project)?.SaveFileWithDialogIfNecessary(saveAs);
        }

        [RelayCommand]
        private void OpenFile()
        {
            string filepath = string.Empty;

            IList<string> filepaths = null; // will hold selected file path(s)
            // The path is read only when the dialog reports success; any extra selected paths are
            // ignored.
            if (dialogLauncher.ShowOpenFileDialog(out filepaths, PersisterConstants.ProjectFileExtensions.DEFAULT_FILE_FILTER))
            {
                filepath = filepaths.FirstOrDefault();
                if (filepath != null)
                {
                    WeakReferenceMessenger.Default.Send(new OpenFileMessage(filepath));
                }
            }
        }

        /// <summary>
        /// CanExecute for Close: false when there is no active document view or it has no project.
        /// </summary>
        public bool IsProjectActive()
        {
            return avr.ActiveDocumentView?.Project != null;
        }

        [RelayCommand(CanExecute = nameof(IsProjectActive))]
        private void CloseFile()
        {
            WeakReferenceMessenger.Default.Send(new CloseFileMessage());
        }

        [RelayCommand]
        private void Exit(object param)
        {
            WeakReferenceMessenger.Default.Send(new ExitProgramMessage());
        }

        [RelayCommand]
        private void KeyboardShortcuts(object param)
        {
            WeakReferenceMessenger.Default.Send(new KeyboardShortcutsMessage());
        }

        [RelayCommand]
        private void Preferences(object param)
        {
            LaunchPreferences();
        }

        /// <summary>
        /// Options are fetched by message and edited through the dialog view model; they are
        /// changed only when the dialog returns a true DialogResult, so cancelling leaves them
        /// untouched.
        /// </summary>
        public static void LaunchPreferences()
        {
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response!;
            var options = WeakReferenceMessenger.Default.Send(new PreferencesRequestMessage<DeepSoilPreferences>()).Response!;
            var optionDirectoryProvider = new OptionDirectoryProvider(options);
            var vm = new PreferencesUCVM(optionDirectoryProvider, options);
            dialogLauncher.ShowDialog(vm, true);
            if (vm.DialogResult)
            {
                // Clearing and then refilling replaces the list in dialog order, so entries
                // removed in the dialog are dropped.
                options.motionDirectories.Clear();
                foreach (var path in vm.MotionDirectoryList)
                {
                    options.motionDirectories.Add(path);
                }
                options.workingDirectory = vm.WorkingDirectory;
                // Clamp maxConcurrentAnalyses to a valid range (1-256)
                options.maxConcurrentAnalyses = Math.Clamp(vm.MaxConcurrentAnalyses, 1, 256);
                // Sent after every field is updated, so the recipient saves the new values.
                WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(optionDirectoryProvider));

                // the preferences are also saved at the user level
                options.SavePreferences();
            }
        }

        [RelayCommand]
        private void MotionManager(object param)
        {
            // Opening the motion manager is left to the recipient of LaunchMotionManagerMessage.
            WeakReferenceMessenger.Default.Send(new LaunchMotionManagerMessage());
        }

    }
}
