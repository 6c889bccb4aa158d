/*
 * Collects login details for one ground-motion database client in a dialog. The constructor asks
 * the messenger for the shared DatabaseClientPreferences, loads them, and restores the save flag
 * and, when that flag is set, the stored username for this client's database. The client's access
 * method decides which of username and password are required, and the database kind picks the
 * field labels. SaveLoginPreference writes the flag and username back into the preferences under
 * the same database key and saves them. The password is not part of the stored pair.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    public class DatabaseLoginVM : DialogViewModelBase, IOkCancelDialogViewModel
    {
        /// <summary>
        /// Its Database, AccessMethod and RegisterURL drive the title, the required fields, the
        /// labels and the register link.
        /// </summary>
        private readonly IGroundMotionDatabaseClient _databaseClient;
        /// <summary>
        /// LoginInfos in these preferences maps a database to a (save flag, username) pair.
        /// </summary>
        private readonly DatabaseClientPreferences _preferences;

        private string _username;
        private string _password;

        private bool _saveLoginInfo;

        private bool _usernameRequired;
        private bool _passwordRequired;

        public override string DefaultTitle => "login required";

        public DatabaseLoginVM(IGroundMotionDatabaseClient client)
        {
            _databaseClient = client;

            Title = _databaseClient.Database.ToString() + " login required";

            // The Response is supplied by whichever recipient handles this request message, and
            // LoadPreferences runs before LoginInfos is read so the lookup below sees stored
            // entries.
            _preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DatabaseClientPreferences>>().Response;
            _preferences.LoadPreferences();
            if (_preferences.LoginInfos.ContainsKey(_databaseClient.Database))
            {
                // Item1 is the save flag and Item2 the username, so a stored username is shown
                // only when saving was turned on.
                SaveLoginInfo = _preferences.LoginInfos[_databaseClient.Database].Item1;
                if (SaveLoginInfo)
                    Username = _preferences.LoginInfos[_databaseClient.Database].Item2;
            }

            // An access method not listed here leaves both flags at their default of false.
            switch (client.AccessMethod)
            {
                case eDatabaseAccessMethod.UsernamePassword:
                    UsernameRequired = true;
                    PasswordRequired = true;
                    break;
                case eDatabaseAccessMethod.UsernameOnly:
                    UsernameRequired = true;
                    PasswordRequired = false;
                    break;
                case eDatabaseAccessMethod.None:
                    UsernameRequired = false;
                    PasswordRequired = false;
                    break;
            }
            // Called last because it reads the client's database and raises the label
            // notifications once the flags are set.
            UpdateLabels();
        }

        public string DatabaseRegisterURL => _databaseClient.RegisterURL;

        public void SaveLoginPreference()
        {
            // With saving off the entry becomes (false, ""), which drops any username stored
            // earlier.
            _preferences.LoginInfos[_databaseClient.Database] = (SaveLoginInfo, SaveLoginInfo ? Username : string.Empty);
            _preferences.SavePreferences();
        }

        public override Func<bool> CanOkay => () =>
         {
             return true;
         };

        public string UsernameLabel { get; set; } = string.Empty;
        public string PasswordLabel { get; set; } = string.Empty;

        private void UpdateLabels()
        {
            // For Cesmd only the username label is set, so the password label keeps its empty
            // initial value.
            switch (_databaseClient.Database)
            {
                case eGroundMotionDatabase.Gmdatabase:
                    UsernameLabel = "Username:";
                    PasswordLabel = "Password";
                    break;
                case eGroundMotionDatabase.Cesmd:
                    UsernameLabel = "Email:";
                    break;
                case eGroundMotionDatabase.fdsn:
                    UsernameLabel = "Email:";
                    PasswordLabel = "Password";
                    break;
            }

            // The label properties do not notify on their own, so both notifications are raised
            // here after the switch.
            OnPropertyChanged(nameof(UsernameLabel));
            OnPropertyChanged(nameof(PasswordLabel));
        }

        /// <summary>
        /// This setter and the ones below raise PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public string Username
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(Username));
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
                }
            }
        }

        public bool SaveLoginInfo
        {
            get => _saveLoginInfo;
            set
            {
                if (_saveLoginInfo != value)
                {
                    _saveLoginInfo = value;
                    OnPropertyChanged(nameof(SaveLoginInfo));
                }
            }
        }

        public bool UsernameRequired
        {
            get => _usernameRequired;
            set
            {
                if (_usernameRequired != value)
                {
                    _usernameRequired = value;
                    OnPropertyChanged(nameof(UsernameRequired));
                }
            }
        }

        public bool PasswordRequired
        {
            get => _passwordRequired;
            set
            {
                if (_passwordRequired != value)
                {
                    _passwordRequired = value;
                    OnPropertyChanged(nameof(PasswordRequired));
                }
            }
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
