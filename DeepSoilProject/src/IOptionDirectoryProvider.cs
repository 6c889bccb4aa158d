using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Holds the project directories used when searching for motion files.
    /// </summary>
    public interface IOptionDirectoryProvider
    {
        /// <summary>
        /// Returns the list of motion directories that have been added
        /// </summary>
        IList<string> motionDirectoryList { get; set; }

        /// <summary>
        /// The current working directory of the project
        /// </summary>
        string workingDirectory { get; set; }
    }
}
