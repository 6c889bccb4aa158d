/*
 * Holds the user settings and saves them through the generic Preferences base, which writes
 * DataContract XML to Preferences.txt under the local app-data path. Loading deserializes a fresh
 * instance and passes it to copyProperties, which copies its values onto this live object, so the
 * object itself is not replaced. The class also turns the stored parallelism setting into a usable
 * thread count and puts the keyboard-shortcut file in the same folder as the preferences file.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using LORRAVIA.CommonCode;

namespace DeepSoilProject
{
    [DataContract]
    public class DeepSoilPreferences : Preferences<DeepSoilPreferences>, IDeepsoilPreferences, IPreferences
    {
        [DataMember]
        public bool isMetric { get; set; } = true;

        [DataMember]
        public bool isDarkTheme { get; set; } = false;

        /// <summary>
        /// When &lt;= 0, effective cap is derived from processor count. Otherwise capped at <see cref="MaxConcurrentAnalysesUpperLimit"/>.
        /// </summary>
        [DataMember]
        public int maxConcurrentAnalyses { get; set; } = 0;

        /// <summary>Upper bound for parallel analysis preference (safety).</summary>
        public const int MaxConcurrentAnalysesUpperLimit = 256;

        /// <summary>Stored in the same folder as the preferences file (<c>Preferences.txt</c>).</summary>
        public const string KeyboardShortcutsSettingsFileName = "KeyboardShortcuts.xml";

        [DataMember]
        public string workingDirectory { get; set; } = string.Empty;

        [DataMember]
        public List<string> motionDirectories { get; set; } = new List<string>();

        [DataMember]
        public RecentFilesFolders RecentFilesFolders { get; set; } = new RecentFilesFolders();

        public DeepSoilPreferences(ISystemInformation systemInformation) : base(systemInformation, "Preferences.txt")
        {
        }

        /// <summary>
        /// Returns an empty string for a null or empty path, or for one with no directory part such
        /// as a bare "Preferences.txt". Otherwise it only swaps the file name, so a path ending in
        /// \App\Preferences.txt gives \App\KeyboardShortcuts.xml.
        /// </summary>
        public static string GetKeyboardShortcutsSettingsFileLocation(string preferencesFileLocation)
        {
            if (string.IsNullOrEmpty(preferencesFileLocation))
                return string.Empty;
            string dir = Path.GetDirectoryName(preferencesFileLocation);
            if (string.IsNullOrEmpty(dir))
                return string.Empty;
            return Path.Combine(dir, KeyboardShortcutsSettingsFileName);
        }

        /// <summary>
        /// On an 8-core machine a stored 0 gives 8, 4 gives 4 and 300 gives 256. The floor of 1 on
        /// the processor count keeps the result positive.
        /// </summary>
        public int GetEffectiveMaxConcurrentAnalyses()
        {
            int processors = Environment.ProcessorCount;
            if (processors < 1)
                processors = 1;
            if (maxConcurrentAnalyses < 1)
                return processors;
            return Math.Min(maxConcurrentAnalyses, MaxConcurrentAnalysesUpperLimit);
        }

        /// <summary>
        /// DataContractSerializer runs no constructors or initializers, so lists missing from the
        /// file come back null, and the null checks then keep the current lists. Lists are copied
        /// into new instances, so this object shares none of them with the loaded one.
        /// </summary>
        protected override void copyProperties(DeepSoilPreferences other)
        {
            if (other == null)
                return;
            isMetric = other.isMetric;
            isDarkTheme = other.isDarkTheme;
            workingDirectory = other.workingDirectory;
            if (other.motionDirectories != null)
                motionDirectories = new List<string>(other.motionDirectories);
            if (other.RecentFilesFolders != null)
            {
                RecentFilesFolders = new RecentFilesFolders
                {
                    RecentFiles = new List<string>(other.RecentFilesFolders.RecentFiles),
                    RecentFolders = new List<string>(other.RecentFilesFolders.RecentFolders)
                };
            }
            maxConcurrentAnalyses = other.maxConcurrentAnalyses;
        }
    }
}
