/*
 * Backs the multi-factor dialog that opens when an RSLog login asks for a second factor. The
 * constructor keeps the server, tenant, company and credentials given by the import page. Submit
 * repeats the login with the entered code and closes the dialog through OkayAction only when a
 * token response comes back; otherwise it shows an inline error. ResendCode repeats the login
 * without a code to ask for another one, and editing the code clears both feedback messages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Mvvm;
using Dallatix.ImportRSLog;
using LORRAVIA.CommonCode;
using System;
using System.Threading.Tasks;


namespace DeepSoilProject.ViewModels
{
    public partial class ImportRSLogMultiFactorAuthenticationVM : DialogViewModelBase
    {
        readonly string company;
        readonly string tenant;
        readonly string username;
        readonly string password;
        readonly string rsLogServer;
        /// <summary>
        /// Used for both a null response and an exception in Submit, so the dialog never shows
        /// server error details for a wrong code.
        /// </summary>
        const string incorrectCodeMsg = "Incorrect code. Try again or get a new code.";
        public override string DefaultTitle => "Multi-Factor Authentication";
        IDialogLauncher _dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        private string _mfaCode = string.Empty;
        [ObservableProperty] private string errorMessage = string.Empty;
        [ObservableProperty] private string codeSentMessage = string.Empty;
        public ImportRSLogMultiFactorAuthenticationVM(string rsLogServer, string tenant, string company, string username, string password)
        {
            this.rsLogServer = rsLogServer;
            this.tenant = tenant;
            this.company = company;
            this.username = username;
            this.password = password;
        }

        public string MFACode
        {
            get => _mfaCode;
            set
            {
                // SetProperty returns true only when the value actually changes. Then the stale
                // error and "code sent" messages are cleared as the user types, and CanSubmit is
                // refreshed.
                if (SetProperty(ref _mfaCode, value))
                {
                    ErrorMessage = string.Empty;
                    CodeSentMessage = string.Empty;
                    OnPropertyChanged(nameof(CanSubmit));
                }

            }
        }

        /// <summary>
        /// True once any text has been entered; the code's format is not checked.
        /// </summary>
        public bool CanSubmit => !string.IsNullOrEmpty(MFACode);

        [RelayCommand]
        public void Submit()
        {
            try
            {
                // Same login as the import page, with the code as the extra argument; the call
                // blocks until the response arrives.
                LoginResponse = Task.Run(async () =>{
                    return await DeepSoilRSLog.RequestAndParseLoginResponse(rsLogServer, username, password, company, MFACode);
                    }).Result; 

                if (LoginResponse is null)
                {
                    ErrorMessage = incorrectCodeMsg;
                    return;
                }
            }
            catch
            {
                ErrorMessage = incorrectCodeMsg;
                return;
            }
            // Reached only with a non-null LoginResponse, which the import page reads after the
            // dialog closes.
            OkayAction();

        }

        [RelayCommand]
        public void ResendCode()
        {
            try
            {
                // The response is not used; a call that completes is taken to mean a new code was
                // sent, while a failure goes to a message box instead of ErrorMessage.
                var loginResponse = Task.Run(async () =>{
                    return await DeepSoilRSLog.RequestAndParseLoginResponse(rsLogServer, username, password, company);
                    }).Result;
               
            CodeSentMessage = "Code sent.";
            }
            catch (Exception ex)
            {
                _dialogLauncher.ShowErrorMessageBox("Import RSLog", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Holds the result of the latest Submit, so a null response from a failed attempt
        /// overwrites it.
        /// </summary>
        public RSLogTokenResponse LoginResponse { get; private set; } = null;
    }
}
