/*
 * Supplies the motion-directory list and the working directory that the preferences dialog edits.
 * The list is a private copy. The working directory has no field of its own: it is read from and
 * written straight to the preferences object, when one was given.
 */
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject;

public class OptionDirectoryProvider : IOptionDirectoryProvider
{
    public IList<string> motionDirectoryList { get; set; }
    private IDeepsoilPreferences preferences ;


    /// <summary>
    /// When preferences are absent or hold no motion directories, the list falls back to the single
    /// default directory, so it is never empty after this constructor.
    /// </summary>
    public OptionDirectoryProvider(IDeepsoilPreferences preferences=null)
    {
        this.preferences = preferences;
        motionDirectoryList = new List<string>(); // Initialize the list
        if (preferences!=null) 
        {
            if (preferences.motionDirectories?.Count>0)
            {
                foreach(var dir in preferences.motionDirectories)
                    motionDirectoryList.Add(dir);
            }
        }
        // Get the default motion directory
        string defaultDir = ViewModels.ProjectSettingsVM.GetDefaultMotionDirectory();

        // Fall back to the default directory if the list is empty
        if (motionDirectoryList.Count==0)
        {
            motionDirectoryList.Add(defaultDir);
        }
        workingDirectory = preferences?.workingDirectory ?? string.Empty;
    }
    /// <summary>
    /// Copies the given list as it is, with no default fallback. Preferences stay null here, so
    /// workingDirectory reads empty and ignores writes.
    /// </summary>
    public OptionDirectoryProvider(IList<string> motionDirectoryList)
    {
        this.motionDirectoryList = motionDirectoryList.ToList(); // Initialize the list
        workingDirectory = motionDirectoryList.FirstOrDefault() ?? string.Empty;
    }


    public string workingDirectory
    {
        get => preferences?.workingDirectory ?? string.Empty;
        set
        {
            if (preferences != null)
                preferences.workingDirectory = value;
        }
    }

}
