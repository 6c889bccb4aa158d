/*
 * Backs the start screen. It shows the program name and version and the recent-file list, and
 * offers commands for new, open, examples, tutorials, recent files and the motion manager. Most
 * commands do no work themselves; they send messages through WeakReferenceMessenger for another
 * part of the app to handle. The recent-file list is copied from preferences at construction and
 * rebuilt whenever a RecentFilesFoldersChangedMessage arrives.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// View model for landing page
    /// </summary>
    public class LandingPageViewModel : ObservableObject
    {
        public string AppInfoTitle { get; }

        public string AppInfoVersion { get; }

        public ObservableCollection<string> RecentFiles { get; set; }

        public ICommand NewCommand { get; }
        public ICommand OpenCommand { get; }
        public ICommand OpenExamplesCommand { get; }
        public ICommand OpenTutorialsCommand { get; }
        public ICommand OpenRecentFileCommand { get; }
        public ICommand MotionManagerCommand { get; }


        /// <summary>
        /// False when the list is null or empty; it is raised alongside RecentFiles because it is
        /// computed from it.
        /// </summary>
        public bool anyRecentFiles => RecentFiles?.Any() ?? false;

        private readonly IDialogLauncher _dialogLauncher;

        public LandingPageViewModel(IAppInformation appInfo, DeepSoilPreferences preferences,
            IDialogLauncher dialogLauncher)
        {
            // A missing name or version shows as an empty string.
            AppInfoTitle = appInfo.ProgramName ?? "";
            AppInfoVersion = appInfo.VersionForAboutDialog ?? "";
            // A copy, so later changes to the preferences list do not appear here until
            // UpdateRecentFiles runs.
            RecentFiles = new ObservableCollection<string>(preferences.RecentFilesFolders.RecentFiles);

            NewCommand = new RelayCommand(OnNew);
            OpenCommand = new RelayCommand(OnOpen);
            OpenExamplesCommand = new RelayCommand(OnOpenExamples);
            OpenTutorialsCommand = new RelayCommand(OnOpenTutorials);
            OpenRecentFileCommand = new RelayCommand<string>(OnOpenRecentFile);

            MotionManagerCommand = new RelayCommand(OnMotionManager);

            _dialogLauncher = dialogLauncher;

            // The messenger holds this registration weakly, so it does not by itself keep the view
            // model alive.
            WeakReferenceMessenger.Default.Register<RecentFilesFoldersChangedMessage>(this, (r, m) =>
            {
                UpdateRecentFiles();
            });
        }

        private void UpdateRecentFiles()
        {
            // Fetches the current preferences through a request message instead of using the
            // instance passed to the constructor.
            var preferences = WeakReferenceMessenger.Default.Send(new PreferencesRequestMessage<DeepSoilPreferences>()).Response;
            // Replaces the collection rather than editing it, so the RecentFiles notification
            // below is what makes bindings pick up the new list.
            RecentFiles = new(preferences.RecentFilesFolders.RecentFiles);

            OnPropertyChanged(nameof(RecentFiles));
            OnPropertyChanged(nameof(anyRecentFiles));
        }

        private void OnNew()
        {
            var message = new NewFileMessage();
            WeakReferenceMessenger.Default.Send(message);
        }

        private void OnOpen()
        {
            var OpenFILE = "";

            var message = new LORRAVIA.CommonCode.DialogLauncherRequestMessage();
            var response = WeakReferenceMessenger.Default.Send(message);

            var dialogLauncher = response.Response;
            if (dialogLauncher.ShowOpenFileDialog(out var fileNames, PersisterConstants.ProjectFileExtensions.DEFAULT_FILE_FILTER))
            {
                // With no names, FirstOrDefault yields null and nothing is sent.
                OpenFILE = fileNames.FirstOrDefault();      //Open vs save does not matter cause one file                

                if (OpenFILE != null)
                {
                    //send the open file message
                    var openFileMessage = new OpenFileMessage(OpenFILE);
                    WeakReferenceMessenger.Default.Send(openFileMessage);
                }
            }
        }

        private void OnOpenExamples()
        {
            // Passes the folder read from the registry with an empty key to OpenFolderThenFile.
            FileCommands.OpenFolderThenFile(FileCommands.ReadFolderFromRegistry(string.Empty));
        }

        private void OnOpenTutorials()
        {
            var path = FileCommands.ReadFolderFromRegistry(FileCommands.TutorialsFolderPath);
            FileCommands.OpenFolderThenFile(path);
        }

        private void OnOpenRecentFile(string? file)
        {
            // Null or empty paths from the binding are ignored.
            if (file != null && !string.IsNullOrEmpty(file))
            {
                var msg = new OpenFileMessage(file);
                WeakReferenceMessenger.Default.Send(msg);
            }
        }

        private void OnMotionManager()
        {
            var message = new LaunchMotionManagerMessage();
            WeakReferenceMessenger.Default.Send(message);
        }
    }
}
