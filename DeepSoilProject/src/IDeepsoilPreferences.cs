/*
 * Adds preferences: metric and dark-theme flags, motion directories, working directory, recent
 * files, and the concurrent-analysis limit.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IDeepsoilPreferences : IPreferences
    {
        bool isMetric { get; set; }
        bool isDarkTheme { get; set; }
        List<string> motionDirectories { get; }
        string workingDirectory { get; set; }
        RecentFilesFolders RecentFilesFolders { get; set; }
        int maxConcurrentAnalyses { get; set; }
    }
}
