/*
 * Drives the first wizard page, where the user chooses an external ground-motion database, an
 * output folder and login details. Changing SelectedDatabase creates a matching client and a fresh
 * DatabaseLoginVM bound to it. BrowseFolder adds a folder to the saved preference list and makes
 * it the output path. When the wizard moves forward, OnGoForward checks required credentials,
 * authenticates synchronously, hands the token to the client and raises OnLoadSearchParamters. Any
 * failure sets Cancel so the page stays. Dialogs come from a launcher requested through
 * WeakReferenceMessenger.
 */
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilProject.Clients;
using DevExpress.Mvvm;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels;

public partial class DatabaseServiceSelectionVM : ObservableObject, 
                                                  IWizardPageBase,
                                                  ISupportWizardNextCommand
{
    public string Description => "Select the database";
    public string Header => "External database login";

    public bool CanBack => false;
    public bool CanCancel => true;
    public bool CanFinish => false;
    /// <summary>
    /// Only the output folder gates Next; credentials are checked later, in OnGoForward.
    /// </summary>
    public bool CanNext => !string.IsNullOrWhiteSpace(OutputFolderPath);

    public bool ShowBack => false;
    public bool ShowCancel => true;
    public bool ShowFinish => false;
    public bool ShowNext => true;
    public bool CanGoForward => CanNext;
    public object? GoToPage { get; set; }

    /// <summary>
    /// All user preferences and saved stuff
    /// </summary>
    IDeepsoilPreferences preferences;

    [ObservableProperty]
    private ObservableCollection<string> inputDirectories;

    [ObservableProperty]
    private string outputFolderPath;

    [ObservableProperty]
    private eGroundMotionDatabase selectedDatabase;

    [ObservableProperty]
    private DatabaseLoginVM loginVM;

    #region search parmeters

    // declare to notify new page
    public Action OnLoadSearchParamters;
    #endregion

    public DatabaseServiceSelectionVM(IDeepsoilPreferences preferences)
    {
        this.preferences = preferences;
        // A null preferences object yields an empty list, so the page still opens with no saved
        // folders.
        InputDirectories = new ObservableCollection<string>(preferences?.motionDirectories ?? new List<string>());
        // With no saved folders the path is empty and CanNext stays false until a folder is
        // browsed.
        OutputFolderPath = InputDirectories.FirstOrDefault() ?? string.Empty;
        Databases = Enum.GetValues<eGroundMotionDatabase>().ToList();
        // SelectedDatabase starts at its default value, so the change hook does not run for it.
        CreateDatabaseClient();
        LoginVM = new DatabaseLoginVM(DatabaseClient);
    }

    #region Commands
    /// <summary>
    /// Method to search folder path command
    /// </summary>
    [RelayCommand]
    private void BrowseFolder()
    {
        // Relies on some recipient answering the request message with a dialog launcher.
        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        if (dialogLauncher.ShowPickFolderDialog(out string directory, ""))
        {
            // if this directory is valid
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                // if preference exist and the folder is not listed yet
                if (preferences != null && !preferences.motionDirectories.Contains(directory))
                {
                    preferences.motionDirectories.Add(directory);
                    InputDirectories.Add(directory);
                    OutputFolderPath = directory;
                    // CanNext is computed, so its change must be raised by hand after
                    // OutputFolderPath is set.
                    OnPropertyChanged(nameof(CanNext));
                    IOptionDirectoryProvider directoryProvider = new OptionDirectoryProvider(preferences);
                    WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(directoryProvider));
                    preferences?.SavePreferences();
                }
                else
                {
                    dialogLauncher.ShowErrorMessageBox("Folder Already Added", "This folder is already in the motion directory list.");
                }
            }
        }
    }
    #endregion
    public IList<eGroundMotionDatabase> Databases { get; set; }
    public IGroundMotionDatabaseClient? DatabaseClient { get; private set; }
    public string? DatabaseDescription { get; set; }

    private void CreateDatabaseClient()
    {
        // An enum value without a case leaves DatabaseClient as it was; on first use that means
        // null and an empty description.
        switch (SelectedDatabase)
        {
            case eGroundMotionDatabase.Gmdatabase:
                {
                    DatabaseClient = new GMDBClient();
                    break;
                }
            case eGroundMotionDatabase.Cesmd:
                {
                    DatabaseClient = new CESMDClient();
                    break;
                }
            case eGroundMotionDatabase.fdsn:
                {
                    DatabaseClient = new FDSNClient();
                    break;
                }
        }

        DatabaseDescription = DatabaseClient == null ? string.Empty : DatabaseClient.Description;
        // An empty property name tells bindings that every property changed, refreshing
        // DatabaseClient, DatabaseDescription and the computed Can and Show flags, which raise no
        // notification of their own.
        OnPropertyChanged(string.Empty);
    }


    [RelayCommand]
    private void ShowDatabaseInfo()
    {
        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

        var db = new DatabaseInfoVM(DatabaseClient);
        dialogLauncher.ShowDialog(db, true, false);
    }

    public void OnGoForward(CancelEventArgs e)
    {
        // make sure information is filled, if optional, move forward
        // save credentials, then go to search parameter page
        // confirm all data here
        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        if (string.IsNullOrEmpty(LoginVM.Username) && LoginVM.UsernameRequired)
        {
            dialogLauncher.ShowErrorMessageBox(SelectedDatabase.ToString(), "Please enter a username.");
            // Setting Cancel keeps the wizard on this page, and the return skips authentication.
            e.Cancel = true;
            return;
        }
        if (string.IsNullOrEmpty(LoginVM.Password) && LoginVM.PasswordRequired)
        {
            dialogLauncher.ShowErrorMessageBox(SelectedDatabase.ToString(), "Please enter a password.");
            e.Cancel = true;
            return;
        }

        string accessr = string.Empty;
        try
        {
            // AuthenticateAsync runs on a thread-pool thread while .Result blocks until it
            // finishes, so continuations inside it do not need the blocked calling thread;
            // anything it throws lands in the catch below.
            accessr = Task.Run(() =>
            {
                return DatabaseClient.AuthenticateAsync(LoginVM.Username, LoginVM.Password);
            }).Result;
        }
        catch (Exception ex)
        {
            dialogLauncher.ShowErrorMessageBox("Error", ex.Message);
            e.Cancel = true;
            return;
        }

        // access token could be empty if authentication is not needed. (for validation only)
        if ( string.IsNullOrWhiteSpace(accessr) && DatabaseClient.AccessMethod != eDatabaseAccessMethod.None)
        {
            // An empty token from a client that needs access counts as a failed login and cancels
            // without a further message.
            e.Cancel = true;
            return;
        }
           

        // Login preferences are saved only after authentication has succeeded.
        LoginVM.SaveLoginPreference();

        // For clients whose access method is None, an empty token reaches this point and is passed
        // on as is.
        DatabaseClient.UpdateAccessToken(accessr);
        // request to load next page (parameter selection VM)
        OnLoadSearchParamters?.Invoke();
    }

    partial void OnSelectedDatabaseChanged(eGroundMotionDatabase oldValue, eGroundMotionDatabase newValue)
    {
        if (oldValue != newValue)
        {
            // Client and login view model are rebuilt together, so the login fields match the
            // newly chosen database.
            CreateDatabaseClient();
            LoginVM = new DatabaseLoginVM(DatabaseClient);
        }
    }
}
