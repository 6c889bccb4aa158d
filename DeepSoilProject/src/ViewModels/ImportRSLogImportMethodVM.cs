/*
 * Runs the first page of the RSLog import wizard, where the user chooses between signing in to an
 * RSLog account and reading a JSON project file. The constructor requests a preferences object
 * through the default messenger, loads it, and restores the company, username and server when
 * saving was enabled. When the wizard tries to advance, OnGoForward checks the chosen mode. In
 * account mode it looks up the company, logs in (showing a multi-factor dialog if the server asks
 * for one), stores the token in Login and writes the preferences back. Whichever branch passes
 * then calls the OnLoadProjects callback, and a false result from it keeps the wizard on this
 * page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Mvvm;
using Dallatix.ImportRSLog;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Login = Dallatix.ImportRSLog.ImportRSLog.Login;


namespace DeepSoilProject.ViewModels
{
    public partial class ImportRSLogImportMethodVM : ObservableObject, IWizardPageBase, ISupportWizardNextCommand
    {
        /// <summary>
        /// Read once in the constructor to restore the fields, and written back only at the end of
        /// a successful account login in OnGoForward.
        /// </summary>
        private readonly RSLogPreferences _preferences;

        public string Description => "Select the import method";
        public string Header => "Import Method";
        public bool CanBack => false;
        public bool CanCancel => true;
        public bool CanFinish => false;

        /// <summary>
        /// Always true, so the setters' CanNext notifications only refresh bindings; the real
        /// gating is done in OnGoForward by cancelling the move.
        /// </summary>
        public bool CanNext => true;
        public bool ShowBack => false;
        public bool ShowCancel => true;
        public bool ShowFinish => false;
        public bool ShowNext => true;

        public bool CanGoForward => CanNext;

        public object GoToPage { get; set; } = null;

        /// <summary>
        /// Starts at the client's default server, so the login calls have an address even when no
        /// custom server is used.
        /// </summary>
        private string _customServer = RSLogApiClient.DefaultRSLogServer;
        private bool _useCustomServer;

        /// <summary>
        /// Account mode is selected by default; the two mode setters keep at most one of the mode
        /// flags true.
        /// </summary>
        private bool _importFromRSLogAccount = true;
        private bool _importFromRSLogProjectFile;

        private string _company = string.Empty;
        private string _username = string.Empty;
        private string _password = string.Empty;
        /// <summary>
        /// Copied from the preferences in the constructor and written back to them after a
        /// successful login.
        /// </summary>
        [ObservableProperty] private bool saveCompanyAndUserName = false;
        /// <summary>
        /// Resolved through a request message to the default messenger when the object is created;
        /// it is used for the file dialog, the error boxes and the MFA dialog.
        /// </summary>
        IDialogLauncher _dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        /// <summary>
        /// Supplied by the wizard host. OnGoForward calls it in both modes; a false return cancels
        /// the move, and a null delegate lets the wizard proceed.
        /// </summary>
        public  Func<bool> OnLoadProjects;
        private string _filename = string.Empty;

        public ImportRSLogImportMethodVM()
        {
            _preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<RSLogPreferences>>().Response;
            // below required preferences.LoadPreferences to be called before the form or wizard is loaded
            _preferences.LoadPreferences();

            SaveCompanyAndUserName = _preferences.SaveCompanyAndUserName;
            OnPropertyChanged(nameof(SaveCompanyAndUserName));

            // Saved values are restored only when saving was enabled; otherwise the fields keep
            // their initial values of empty strings, the default server and custom server off.
            if (SaveCompanyAndUserName)
            {
                Company = _preferences.Company;
                Username = _preferences.Username;
                UseCustomServer = _preferences.UseCustomServer;
                // Goes through the setter, so a saved server that is empty or blank becomes the
                // default server.
                CustomServer = _preferences.CustomServer;
            }
        }
        public bool UseCustomServer
        {
            get => _useCustomServer;
            set
            {
                if (_useCustomServer != value)
                {
                    _useCustomServer = value;
                    // Turning the custom server off resets the address to the default, so a
                    // previously typed address is not used for login. Turning it on keeps the
                    // current address.
                    if (!value)
                    {
                        CustomServer = RSLogApiClient.DefaultRSLogServer;
                    }
                    OnPropertyChanged(nameof(UseCustomServer));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }

        public string CustomServer
        {
            get => _customServer;
            set
            {
                if (_customServer != value)
                {
                    // Null or blank input is replaced by the default server, so CustomServer is
                    // never blank after a set; for example, setting "  " stores
                    // DefaultRSLogServer.
                    _customServer = string.IsNullOrWhiteSpace(value) ? RSLogApiClient.DefaultRSLogServer : value;
                    OnPropertyChanged(nameof(CustomServer));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }



        public bool ImportFromRSLogAccount
        {
            get => _importFromRSLogAccount;
            set
            {
                if (_importFromRSLogAccount != value)
                {
                    _importFromRSLogAccount = value;
                    // Selecting account mode clears the file flag. The nested setter sees false
                    // and does not call back, so there is no loop. Clearing a flag never sets the
                    // other one, so both can end up false.
                    if(value) ImportFromRSLogProjectFile = false;
                    OnPropertyChanged(nameof(ImportFromRSLogAccount));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }

        public bool ImportFromRSLogProjectFile
        {
            get => _importFromRSLogProjectFile;
            set
            {
                if (_importFromRSLogProjectFile != value)
                {
                    _importFromRSLogProjectFile = value;
                    // Mirror of the account setter: selecting file mode clears the account flag.
                    if (value) ImportFromRSLogAccount = false;
                    OnPropertyChanged(nameof(ImportFromRSLogProjectFile));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }
       
        public string Company
        {
            get => _company;
            set
            {
                if (_company != value)
                {
                    _company = value;
                    OnPropertyChanged(nameof(Company));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }

        public string Username
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(Username));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged(nameof(Password));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }
  
        /// <summary>
        /// The RelayCommand attribute generates an OpenFileCommand for the view to bind to.
        /// </summary>
        [RelayCommand]
        public void OpenFile()
        {
            // Each description and its pattern are separated by '|'; the second pair allows any
            // file, which OnGoForward rejects later unless it has a .json extension.
            var filters = "JSON files (*.JSON)|*.JSON|All Files (*.*)|*.*";
            if (_dialogLauncher.ShowOpenFileDialog(out IList<string> filenames, filters))
            {
                // Only the first selected file is used.
                Filename = filenames.First();
            }
        }
        public string Filename
        {
            get => _filename;
            
            set
            {
                if (_filename != value)
                {
                    _filename = value;
                    OnPropertyChanged(nameof(Filename));
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }




        /// <summary>
        /// Called by the wizard before it moves to the next page. Each failed check shows a
        /// message, sets e.Cancel so the page stays, and returns at once so the later checks and
        /// network calls are skipped.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
            if(ImportFromRSLogAccount)
            {
                // Inputs are checked in this order: server, company, username, password. Only the
                // first empty one is reported.
                if (UseCustomServer && string.IsNullOrEmpty(CustomServer))
                {
                    _dialogLauncher.ShowErrorMessageBox("Import RSLog", "Please enter a custom server.");
                    e.Cancel = true;
                    return;
                }
                if (string.IsNullOrEmpty(Company))
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Please enter a company.");
                    e.Cancel = true;
                    return;
                }
                if (string.IsNullOrEmpty(Username))
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Please enter a username.");
                    e.Cancel = true;
                    return;
                }
                if (string.IsNullOrEmpty(Password))
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Please enter a password.");
                    e.Cancel = true;
                    return;
                }

                // first check the tenant for the company
                Dallatix.ImportRSLog.ImportRSLog.Company company;
                try
                {
                    // Blocks on the company lookup. An exception and a null result are both
                    // reported as an invalid company; the result's TenantId is needed later by the
                    // MFA dialog.
                    company = RSLogApiClient.RequestCompany(CustomServer, Company).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Invalid company name. " + ex.Message);
                    e.Cancel = true; // Stop wizard progression
                    return;
                }

                if (company is null)
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Invalid company name.");
                    e.Cancel = true; // Stop wizard progression
                    return;
                }


                // Then check the username and password
                RSLogTokenResponse loginResponse;
                try
                {
                    CustomServer = CustomServer.Trim('/');
                    // Runs the async login on the thread pool and blocks on Result until it
                    // finishes.
                    loginResponse = Task.Run(async () =>{
                        return await DeepSoilRSLog.RequestAndParseLoginResponse(CustomServer, Username, Password, Company);
                        }).Result; 


                    // The `is true` pattern treats both a null response and a null flag as "no
                    // MFA", so a null response falls through to the null check after the try
                    // block.
                    if (loginResponse?.twoFactorAuthenticationRequired is true)
                    {
                        // The dialog gets the trimmed server, the tenant from the company lookup
                        // and the same credentials, so it can repeat the login with a code.
                        var mfaVM = new ImportRSLogMultiFactorAuthenticationVM(CustomServer, company.TenantId, Company, Username, Password);

                        _dialogLauncher.ShowDialog(mfaVM);

                        // A false dialog result cancels the wizard move; a true one replaces the
                        // first login response with the dialog's token response.
                        if (mfaVM.DialogResult)
                        {
                            loginResponse = mfaVM.LoginResponse;
                        }
                        else
                        {
                            e.Cancel = true; // Stop wizard progression
                            return;
                        }

                    }

                }
                catch (Exception ex)
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Invalid username and/or password. " + ex.Message);
                    e.Cancel = true; // Stop wizard progression
                    return;

                }



                // Catches a null first response when no MFA was required, and also a null response
                // taken from the MFA dialog.
                if (loginResponse == null)
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Invalid username and/or password.");
                    e.Cancel = true; // Stop wizard progression
                    return;
                }


                // Valid login

                Login = new Login
                {
                    AccessToken = loginResponse.access_token,
                    TokenType = loginResponse.token_type,
                    ExpiresIn = loginResponse.expires_in
                };



                // Now save the company and username if checked
                _preferences.SaveCompanyAndUserName = SaveCompanyAndUserName;
                // The custom-server flag is saved whatever SaveCompanyAndUserName says, while the
                // server, company and username are blanked when saving is off. The password is
                // never written to the preferences.
                _preferences.UseCustomServer = UseCustomServer;
                _preferences.CustomServer = SaveCompanyAndUserName ? CustomServer : string.Empty;
                _preferences.Company = SaveCompanyAndUserName ? Company : string.Empty;
                _preferences.Username = SaveCompanyAndUserName ? Username : string.Empty;
                _preferences.SavePreferences();
            }
            else if (ImportFromRSLogProjectFile)
            {
                // Only the name and its extension are checked, case-insensitively, so "data.JSON"
                // passes; the file's content is not opened here.
                if (string.IsNullOrEmpty(Filename) || !System.IO.Path.GetExtension(Filename).Equals(".json", StringComparison.OrdinalIgnoreCase))
                {
                    _dialogLauncher.ShowErrorMessageBox("RSLog", "Please select a JSON file.");
                    e.Cancel = true;
                    return;
                }
            }

            // Reached by both modes, and also when neither mode flag is set, in which case only
            // this callback decides. If OnLoadProjects is null the expression is not false, so the
            // move goes ahead.
            if (OnLoadProjects?.Invoke() == false)
            {
                e.Cancel = true; // Stop wizard progression
                return;
            }

         




        }


        /// <summary>
        /// Set only after a successful account login, so it stays null in file mode and after any
        /// failed attempt.
        /// </summary>
        public Login Login { get; private set; } = null;

    }
}
