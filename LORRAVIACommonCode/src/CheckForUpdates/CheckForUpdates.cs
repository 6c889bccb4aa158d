using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using System.Net;

namespace LORRAVIA.CommonCode.CheckForUpdates
{
    /// <summary>
    /// Class to handle checking for software updates via the Dallatix website
    /// </summary>
    public class CheckForUpdates
    {
        ILicenseData licenseInfo;
        IDialogLauncher dialogLauncher;
        IRegistryInfo registryInfo;

        /// <summary>
        /// Makes sure the program's HKCU key exists so the later OpenSubKey calls return a key. The
        /// key handles are not disposed.
        /// </summary>
        public CheckForUpdates(ILicenseData licenseInfo, IRegistryInfo registryInfo, IDialogLauncher dialogLauncher)
        {
            this.licenseInfo = licenseInfo;
            this.registryInfo = registryInfo;
            this.dialogLauncher = dialogLauncher;
            string path = registryInfo.RegistryProgramPath;
            // Check if the registry entry exists
            Microsoft.Win32.RegistryKey reg_key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true); // returns null if path doesn't exist yet 

            // If the key doesn't exist, create it
            if ( reg_key == null )
            {
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path, true);
            }
        }

        /// <summary>
        /// Makes the query string for the update server in the following format
        /// 
        /// PROGRAMNAME_VERSION_ if includeMinorVersion is true, otherwise PROGRAMNAMEz if zipped is true, otherwise PROGRAMNAME
        /// 
        /// Returns an empty string if no version is found in the registry
        /// </summary>
        /// <param name="includeMinorVersion"></param>
        /// <param name="zipped"></param>
        /// <returns></returns>
        public string GetWebUpdateQueryString(bool includeMinorVersion, bool zipped)
        {
            // start with the known program name
            string query_string = "";

            // Example: name "My App", version "1.2" gives "My-App_1.2_" with includeMinorVersion,
            // "My-Appz" when only zipped, and "My-App" otherwise.
            var versionFromRegistry = registryInfo.VersionFromRegistry;
            // no version, no query string
            if ( string.IsNullOrEmpty(versionFromRegistry) )
            {
                return query_string; // no version, no program
            }

            query_string = licenseInfo.programNameWebUpdate.Replace(" ", "-");
            if ( includeMinorVersion )
            {
                // add the complete version number ( minor version )
                query_string = query_string + "_" + versionFromRegistry + "_";
            }
            else if ( zipped )
            {
                query_string += "z";
            }

            return query_string;
        }

        /// <summary>
        /// Start up check for automatic updates
        /// </summary>
        public void automatic_check_for_updates()
        {
            string path = registryInfo.RegistryProgramPath;
            Microsoft.Win32.RegistryKey regUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
            if ( regUserKey != null )
            {
                // Initializes the Automatic value in the registry if needed
                if ( !getAutomaticCheckExistsInRegistry(regUserKey) )
                    setAutomaticCheckInRegistry(regUserKey, true);

                // If the automatic=yes and we're past the check time, check for updates
                if ( getAutomaticCheckInRegistry(regUserKey) )
                {
                    // Returns true when no stored date exists, so the first run always checks.
                    if ( get_past_no_notify_date_in_registry(regUserKey) ) // Only check if we're past the notify time
                        check_for_updates(regUserKey, false);
                }
            }
        }

        /// <summary>
        /// Toggles the value of the automatic check will set the value in the registry, then call check for updates with showErrors false to respect the current notify time ( not a forced check )
        ///
        /// To force an automatic check call   CheckForUpdates.check_for_updates   instead
        /// 
        /// </summary>
        public void toggle_automatic_check_for_updates()
        {
            string path = registryInfo.RegistryProgramPath;
            Microsoft.Win32.RegistryKey regUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
            if ( regUserKey != null )
            {
                // If the automatic check doesn't exist in the registry create it
                if ( !getAutomaticCheckExistsInRegistry(regUserKey) )
                    setAutomaticCheckInRegistry(regUserKey, true);
                else // Toggle the value
                    setAutomaticCheckInRegistry(!getAutomaticCheckInRegistry(regUserKey));

                // Then check for updates if automatic is selected
                if ( getAutomaticCheckInRegistry(regUserKey) )
                    check_for_updates(regUserKey, false);
            }
        }

        /// <summary>
        /// Manually triggers checking for updates.
        /// 
        /// Does not check to see if it is past the notify time (ie it ignores any value in the registry)
        ///
        /// </summary>
        /// <param name="showErrors"></param>
        public void check_for_updates(bool showErrors)
        {
            string path = registryInfo.RegistryProgramPath;
            Microsoft.Win32.RegistryKey regUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
            if ( regUserKey != null )
                check_for_updates(regUserKey, showErrors);
        }

        /// <summary>
        /// 
        /// Check for updates via the update server
        /// 
        /// Does not check whether it is past the notify date in the registry
        /// </summary>
        /// <param name="regUserKey"></param>
        /// <param name="showErrors"></param>
        public void check_for_updates(Microsoft.Win32.RegistryKey regUserKey, bool showErrors)
        {

            // The server is always asked with the version-bearing form, because
            // includeMinorVersion takes precedence over zipped.
            string updatesRequestString = GetWebUpdateQueryString(true, true);
            string urlCheck = WebURL.CHECK_FOR_UPDATE_URL + updatesRequestString;

            // The web call runs on a worker thread. The completed handler receives the same
            // argument object, now holding the response.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += getUpdateExistsFromWeb;
            worker.RunWorkerCompleted += handleUpdateMessageFromWeb;
            UpdateFromWebThreadArguments args = new UpdateFromWebThreadArguments();
            {
                args.regUserKey = regUserKey;
                args.showErrors = showErrors;
                args.urlToCheck = urlCheck;
            };
            worker.RunWorkerAsync(args);
        }

        // ASYNC Answer: Use a BackgroundWorker Thread to allow the web request to run asynchronously ( ie not hang up the program )
        // Process: Launch thread which makes web request and stores result (getUpdateExistsFromWeb), then when the thread is finished call a different function (handleUpdateMessageFromWeb) to process the web result and post a confirmation message.  
        protected virtual void getUpdateExistsFromWeb(object? sender, DoWorkEventArgs args)
        {
            // Any request failure leaves responseMessage null, so the completed handler shows
            // nothing even when showErrors is true.
            string? urlToCheck = ((UpdateFromWebThreadArguments?)args.Argument)?.urlToCheck;
            string? responseMessage = null;
            try
            {
                if ( urlToCheck != null )
                {
                    WebRequest webRequest = WebRequest.Create(urlToCheck);

                    // Submit the request and get the web response
                    using ( WebResponse webResponse = webRequest.GetResponse() )
                    {

                        // Open and read a stream with the response
                        using ( Stream responseStream = webResponse.GetResponseStream() )
                            using ( var reader = new StreamReader(responseStream) )
                            {
                                responseMessage = reader.ReadToEnd();
                            }
                    }
                }
            }
            catch ( Exception exc )
            {
                responseMessage = null;
            }

            UpdateFromWebThreadArguments arguments = args.Argument as UpdateFromWebThreadArguments;
            if ( arguments != null )
                arguments.responseMessage = responseMessage;

            // The argument object is passed through as Result because the worker carries only one
            // object each way.
            args.Result = args.Argument; // pass the message to handleUpdateMessageFromWeb with arguments which are passed via a variable in this class. thread only supports 1 argument of the object type
        }

        // the arguments to be sent to the thread and the response back
        class UpdateFromWebThreadArguments
        {
            public Microsoft.Win32.RegistryKey? regUserKey;
            public bool showErrors;
            public string? urlToCheck;
            public string? responseMessage;
        }

        public const int CHECK_FOR_UPDATE_DEFAULT_NUM_DAYS_UNTIL_NEXT = 1; // by default, check again for updates 1 day after the user has notified that the want to have no notification or a notification for later

        // Response Constants
        public const string CHECK_FOR_UPDATE_RESPONSE_YES = "YES_UPDATE"; // update exists
        public const string CHECK_FOR_UPDATE_RESPONSE_NO = "NO_UPDATE"; // no update
        public const string CHECK_FOR_UPDATE_RESPONSE_NOT_FOUND = "NOT_FOUND"; // error occured, couldn't determine if update or not

        // Registry Constants
        public const string CHECK_FOR_UPDATE_REGISTRY_NAME_DATE_TIME = "CheckWebDateTime";
        public const string CHECK_FOR_UPDATE_REGISTRY_NAME_AUTOMATIC = "CheckWebAutomatic";


        /// <summary>
        /// Shows the update options dialog and acts on the user's choice:
        /// opens the download page, stores a later notify date, or turns off automatic checks
        /// </summary>
        /// <param name="regKey"></param>
        public virtual void LaunchUpdateWindow(Microsoft.Win32.RegistryKey? regKey = null)
        {
            // The download link uses the short "z" form without the version.
            string webUpdateString = GetWebUpdateQueryString(false, true);

            string gen_download_url = WebURL.CHECK_FOR_UPDATE_DOWNLOAD_URL + webUpdateString;
            var mPlusExpiredUrl = licenseInfo.webUpdatesMPlusExpiredUrl;
            var isMPlusExpired = GetIsMPlusExpired();
            var mPlusExpiryDate = GetMPlusExpiryDate();

            string moreInfoUrl = licenseInfo.webUpdatesURL;
            NotifyTime future_time = NotifyTime.Day1; // default setting is to notify tomorrow
            UpdateOptionsResult updateResult = UpdateOptionsResult.NOTIFY_LATER;


            var updateOptionsViewModel = new UpdateOptionsWindowViewModel(licenseInfo);

            if ( Uri.TryCreate(moreInfoUrl, UriKind.Absolute, out Uri? WebURL_LearnMore) )
                updateOptionsViewModel.MoreInfoURI = WebURL_LearnMore;

            // Both URIs are built from webUpdatesURL.
            if ( Uri.TryCreate(moreInfoUrl, UriKind.Absolute, out Uri? WebURL_CheckForUpdates) )
                updateOptionsViewModel.CheckUpdatesURI = WebURL_CheckForUpdates;


            updateOptionsViewModel.NotifyFutureDays = future_time;
            updateOptionsViewModel.UpdateResult = updateResult;

            // This waits for the dialog to close, so UpdateResult below holds the user's choice.
            // It stays NOTIFY_LATER if the dialog did not change it.
            dialogLauncher.ShowDialog(updateOptionsViewModel, true, false);


            // Check the result of what the user chose for updates  
            switch ( updateOptionsViewModel.UpdateResult )
            {
                // USER CHOOSES TO GO TO THE WEBSITE AND DOWNLOAD THE UPDATES  
                case UpdateOptionsResult.DOWNLOAD:
                    ProcessHelper.StartProcess(gen_download_url);
                    break;
                // USER CHOOSES NOTIFY LATER
                case UpdateOptionsResult.NOTIFY_LATER:
                    // save the time and the default program notification settings into the registry
                    long days_until_next_sent_request = Convert.ToInt64(updateOptionsViewModel.NotifyFutureDays.Time.Days);
                    // A null regKey makes this a no-op, so the choice is not stored.
                    setUpdateNotifyDateInRegistry(regKey, days_until_next_sent_request);
                    break;
                // USER CHOOSES TO TURN OFF NOTIFYING
                case UpdateOptionsResult.DONT_SHOW_AGAIN:
                    setAutomaticCheckInRegistry(regKey, false);
                    break;
            }

        }
        #region Private Functions

        /// <summary>
        ///  handles the message once the web call is completed - message thread exists
        ///  </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void handleUpdateMessageFromWeb(object? sender, RunWorkerCompletedEventArgs args)
        {
            if ( args != null && args.Error == null && !args.Cancelled )
            {
                // Get the response message from the thread
                UpdateFromWebThreadArguments? arguments = args.Result as UpdateFromWebThreadArguments;
                if ( arguments != null && arguments.responseMessage != null )
                {
                    // AN UPDATE EXISTS
                    if ( -1 != arguments.responseMessage.IndexOf(CHECK_FOR_UPDATE_RESPONSE_YES) )
                    {
                        // show the window that provides update options
                        LaunchUpdateWindow(arguments.regUserKey);
                    }
                    // NO UPDATE DEFAULT TO STORE A NOTIY TOMORROW IN THE REGISTRY
                    else if ( -1 != arguments.responseMessage.IndexOf(CHECK_FOR_UPDATE_RESPONSE_NO) )
                    {
                        if ( arguments.showErrors )
                        {
                            dialogLauncher.ShowErrorMessageBox("Error", "This is the latest version available");
                        }
                        else
                        {
                            // Check for updates again tomorrow
                            setUpdateNotifyDateInRegistry(arguments.regUserKey, CHECK_FOR_UPDATE_DEFAULT_NUM_DAYS_UNTIL_NEXT);
                        }
                    }
                    // THE VERSION OR PROGRAM COULDN'T BE FOUND ON THE UPDATE SERVER
                    else if ( -1 != arguments.responseMessage.IndexOf(CHECK_FOR_UPDATE_RESPONSE_NOT_FOUND) )
                    {
                        if ( arguments.showErrors )
                        {
                            dialogLauncher.ShowErrorMessageBox("Error", "Unable to determine update status\nPlease visit the Dallatix Website to determine\nif updates are available");
                        }
                    }
                    // DEFAULT UNEXPECTED ERROR MESAGE
                    else
                    {
                        if ( arguments.showErrors )
                        {
                            dialogLauncher.ShowErrorMessageBox("Error", "Error\nPlease contact technical support");
                        }
                    }

                }
            }
        }
        #endregion function


        #region Registry set/get functions

        /// <summary>
        /// Stores the users answer of automatic yes or no in the registry
        /// </summary>
        /// <param name="new_state"></param>
        public void setAutomaticCheckInRegistry(bool new_state)
        {
            string path = registryInfo.RegistryProgramPath;
            Microsoft.Win32.RegistryKey regUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
            if ( regUserKey != null )
                setAutomaticCheckInRegistry(regUserKey, new_state);
        }

        /// <summary>
        /// Stored as a 4-byte little-endian int (1 or 0) in binary form. Clearing the notify date
        /// means the next automatic check runs at once.
        /// </summary>
        public void setAutomaticCheckInRegistry(Microsoft.Win32.RegistryKey regUserKey, bool new_state)
        {
            // Covert to an integer
            int state;
            if ( new_state )
                state = 1;
            else
                state = 0;

            if ( regUserKey != null )
            {
                // Store the automatic parameter
                byte[] byte_array = BitConverter.GetBytes(state);
                regUserKey.SetValue(CHECK_FOR_UPDATE_REGISTRY_NAME_AUTOMATIC, byte_array, Microsoft.Win32.RegistryValueKind.Binary);

                // Delete the date time parameter so it checks in future if one exists
                regUserKey.DeleteValue(CHECK_FOR_UPDATE_REGISTRY_NAME_DATE_TIME, false);
            }
        }

        /// <summary>
        /// Checks the registry to see whether the automatic setting is on
        /// Returns false if the registry key can't be opened
        /// </summary>
        /// <returns></returns>
        public bool getAutomaticCheckInRegistry()
        {
            bool state = false;
            string path = registryInfo.RegistryProgramPath;
            Microsoft.Win32.RegistryKey regUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
            if ( regUserKey != null )
                state = getAutomaticCheckInRegistry(regUserKey);

            return state;
        }

        /// <summary>
        /// Reads the automatic setting from the given key. Defaults to true if the value is not set
        /// </summary>
        /// <param name="regUserKey"></param>
        /// <returns></returns>
        public bool getAutomaticCheckInRegistry(Microsoft.Win32.RegistryKey regUserKey)
        {
            bool state = true; // default to the frequently updated state

            if ( regUserKey != null )
            {
                // Read the automatic value in the registry
                byte[] byteArray = (byte[])regUserKey.GetValue(CHECK_FOR_UPDATE_REGISTRY_NAME_AUTOMATIC, null);
                // A value of any other length, or any other type, counts as the default true. A
                // value that is not a byte[] makes the cast throw.
                if ( byteArray != null && byteArray.Length == 4 ) // Bit convertor converts a 4 byte array to an int, so the value must be exactly 4 bytes
                    state = (1 == BitConverter.ToInt32(byteArray, 0));
            }
            return state;
        }

        /// <summary>
        /// Checks to see whether the registry value for the automatic check has been initialzed
        /// </summary>
        /// <param name="regUserKey"></param>
        /// <returns></returns>
        public bool getAutomaticCheckExistsInRegistry(Microsoft.Win32.RegistryKey regUserKey)
        {
            bool exists = false;

            if ( regUserKey != null )
                exists = (regUserKey.GetValue(CHECK_FOR_UPDATE_REGISTRY_NAME_AUTOMATIC) != null);

            return exists;
        }

        public bool get_past_no_notify_date_in_registry(Microsoft.Win32.RegistryKey regUserKey)
        {
            bool result = true;
            var curMachineDateTime = DateTime.Now;
            byte[]? byte_array = (byte[]?)regUserKey?.GetValue(CHECK_FOR_UPDATE_REGISTRY_NAME_DATE_TIME, null);

            // Only the first 8 bytes carry the DateTime.ToBinary value. Any length other than 16
            // is treated as past due.
            if ( byte_array != null && byte_array.Length == 16 )
            {
                byte[] temp_array = new byte[8];
                for ( int i = 0; i < temp_array.Length; i++ )
                    temp_array[i] = byte_array[i];

                long rawData = BitConverter.ToInt64(temp_array, 0);
                DateTime registryDateTime = DateTime.FromBinary(rawData);
                // return true if the date in the registry is before the current date and time
                result = registryDateTime <= curMachineDateTime;
            }

            return result;
        }

        public void setUpdateNotifyDateInRegistry(Microsoft.Win32.RegistryKey? regUserKey, long num_days)
        {
            if ( regUserKey == null )
                return; // null registry

            var curMachineDateTime = DateTime.Now;
            // Example: with num_days 1, the next automatic check is allowed after the same local
            // time tomorrow.
            DateTime checkAgainTimeAfterNotify = curMachineDateTime.AddDays(num_days);

            var bytes = BitConverter.GetBytes(checkAgainTimeAfterNotify.ToBinary());

            // Need the array to be 16 bytes in order to work properly with C++ to read it- The extra bytes will be filled with zeroes like an empty byte is supposed to be.
            byte[] byteArray = new byte[16];
            for ( int i = 0; i < bytes.Length; i++ )
                byteArray[i] = bytes[i];
            for ( int i = bytes.Length; i < byteArray.Length; i++ )
                byteArray[i] = 0;

            // STORE IN THE REGISTRY
            try
            {
                regUserKey.SetValue(CHECK_FOR_UPDATE_REGISTRY_NAME_DATE_TIME, byteArray, Microsoft.Win32.RegistryValueKind.Binary);
            }
            catch ( Exception )
            {
            }
        }


        #endregion Registry

        #region License info

        /// <summary>
        /// Returns the date on which the M+ of the current license expires
        /// </summary>
        public DateTime GetMPlusExpiryDate()
        {
            return licenseInfo.mPlusExpiryDate;
        }

        public bool GetIsMPlusExpired()
        {
            return licenseInfo.isMplusExpired;
        }

        public bool GetIsTrialLicense()
        {
            return licenseInfo.isTrialLicense;
        }

        public bool IsMPlusExpiringSoon()
        {
            TimeSpan timeToExpire = GetMPlusExpiryDate().Subtract(DateTime.Now);
            // Days truncates, so an expiry 30.9 days away counts as 30 and is not soon. Past dates
            // are negative and count as soon.
            return timeToExpire.Days < 30;

        }
        #endregion License info

        #region UpdateDallatix.exe

        public string ReadRocUpdatePathFromRegistry()
        {
            string? rocupdatePath = null;
            string dallatixRoot = registryInfo.DallatixRegistryRoot;
            // This reads HKLM under the root plus "RocActivate". Any failure falls back to the
            // fixed default path.
            Microsoft.Win32.RegistryKey? rocActivateReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(dallatixRoot + "RocActivate");

            if ( rocActivateReg != null )
            {
                string? installPath;
                try
                {
                    installPath = rocActivateReg?.GetValue("Install")?.ToString();
                }
                catch ( Exception compEx )
                {
                    installPath = null; // on error return null
                }
                if ( installPath != null )
                {
                    // The updater is located in the install folder
                    rocupdatePath = installPath + "\\UpdateDallatix.exe";
                }
            }
            if ( rocupdatePath == null )
                rocupdatePath = DEFAULT_ROCUPDATE_PATH;
            return rocupdatePath;
        }

        public const string DEFAULT_ROCUPDATE_PATH = @"C:\Program Files (x86)\Dallatix\RocActivate\UpdateDallatix.exe";


        #endregion UpdateDallatix.exe

    }
}
