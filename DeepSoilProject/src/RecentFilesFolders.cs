/*
 * Keeps most-recent-first lists of opened files and of their folders, which are saved as part of
 * the preferences. Each update is announced through the weak-reference messenger.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject
{
    [DataContract]
    public class RecentFilesFolders
    {
        [DataMember]
        public List<string> RecentFiles { get; set; } = new();

        [DataMember]
        public List<string> RecentFolders { get; set; } = new();

        public static void UpdateRecentFilesAndFolders(RecentFilesFolders recentFilesFolders, string filePath)
        {
            if (recentFilesFolders == null || string.IsNullOrWhiteSpace(filePath))
                return;

            // Update recent files (max 10)
            recentFilesFolders.RecentFiles.Remove(filePath);
            // Removing before inserting moves a reopened path to the front instead of duplicating
            // it. With 10 files already listed, a new one makes 11, and RemoveRange(10, 1) drops
            // the oldest.
            recentFilesFolders.RecentFiles.Insert(0, filePath);
            if (recentFilesFolders.RecentFiles.Count > 10)
                recentFilesFolders.RecentFiles.RemoveRange(10, recentFilesFolders.RecentFiles.Count - 10);

            // Update recent folders (max 5)
            string folder = Path.GetDirectoryName(filePath);
            // A bare file name has no directory part, so only the file list changes. Folders are
            // capped at 5 in the same way.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                recentFilesFolders.RecentFolders.Remove(folder);
                recentFilesFolders.RecentFolders.Insert(0, folder);
                if (recentFilesFolders.RecentFolders.Count > 5)
                    recentFilesFolders.RecentFolders.RemoveRange(5, recentFilesFolders.RecentFolders.Count - 5);
            }
            WeakReferenceMessenger.Default.Send(new RecentFilesFoldersChangedMessage());
        }
    }
}
