/*
 * Derives registry and local data locations from the program name and major version that
 * IAppInformation supplies. VersionFromRegistry reads the Version value under the program's key in
 * HKEY_LOCAL_MACHINE on every access. It returns an empty string when the key or the value is
 * missing.
 */
using System;
using Microsoft.Win32;
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public class RegistryInfo : IRegistryInfo
    {
        private IAppInformation appInformation;

        public RegistryInfo(IAppInformation appInformation)
        {
            this.appInformation = appInformation;
        }

        public string DallatixRegistryRoot
        {
            get => "Software\\Dallatix\\";
        }

        /// <summary>
        /// Example: program "Tool" at major version "3" gives "Software\Dallatix\Tool 3".
        /// </summary>
        public string RegistryProgramPath => $"{DallatixRegistryRoot}{ProgramName} {MajorVersion}";

        public string ProgramName => appInformation.ProgramName;

        public string MajorVersion => appInformation.MajorVersion;

        public string VersionFromRegistry => GetVersionFromRegistry();

        /// <summary>
        /// Per-user local application data folder, then the same root folder name as the registry
        /// path, then the program name, with no version.
        /// </summary>
        public string LocalAppDataPath => $"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\\Dallatix\\{ProgramName}";

        #region Private methods

        private string GetVersionFromRegistry()
        {
            var regVersion = "";
            const string versionKey = "Version";
            var regKeyPath = RegistryProgramPath;
            var rootRegKey = Registry.LocalMachine;
            // OpenSubKey opens the key read-only and returns null when it does not exist.
            var thisProgramRegKey = rootRegKey.OpenSubKey(regKeyPath);

            if (thisProgramRegKey != null)
            {
                regVersion = thisProgramRegKey.GetValue(versionKey)?.ToString() ?? string.Empty;
            }

            return regVersion;
        }
        #endregion
    }
}
