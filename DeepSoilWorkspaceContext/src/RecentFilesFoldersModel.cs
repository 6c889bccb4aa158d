/*
 * Holds command strings, an icon name, lists of recent file and folder names and two optional
 * command models, with index lookups that return an empty string instead of throwing when the
 * index is outside the list.
 */
using System.Collections.Generic;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;

namespace DeepSoilWorkspaceContext
{
    public class RecentFilesFoldersModel : IRecentFileFolders
    {
        // Examples
        public string ExamplesFolderUICommandString { get; set; } = string.Empty;

        // Tutorials
        public string TutorialsFolderUICommandString { get; set; } = string.Empty;

        // Open
        public string OpenUICommandString { get; set; } = string.Empty;
        public string openFileIcon { get; set; } = "FileOpen";

        // Recent Folders and Files
        public List<string> RecentFolderNames { get; set; } = new List<string>();
        public List<string> RecentFileNames { get; set; } = new List<string>();

        /// <summary>
        /// Neither has an initializer, so both stay null until a caller assigns them.
        /// </summary>
        public IUICommandModel? openRecentCommandModel { get; set; }
        public IUICommandModel? openRecentFolderCommandModel { get; set; }

        /// <summary>
        /// With two recent files, index 1 returns the second name, while index 2 or -1 fails the
        /// range check and returns an empty string.
        /// </summary>
        public string GetRecentFileName(int index)
        {
            if (index >= 0 && index < RecentFileNames.Count)
            {
                return RecentFileNames[index];
            }

            return string.Empty;
        }

        public string GetRecentFolderName(int index)
        {
            if (index >= 0 && index < RecentFolderNames.Count)
            {
                return RecentFolderNames[index];
            }

            return string.Empty;
        }

    }
}
