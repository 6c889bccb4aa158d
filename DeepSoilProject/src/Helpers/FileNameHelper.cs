using System.IO;
using System.Linq;

namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// File and folder name helpers shared by the persisters and the result folders.
    /// </summary>
    public static class FileNameHelper
    {
        /// <summary>
        /// Lower-case extension without its dot, e.g. "a/Site.DP" gives "dp"; empty when there is
        /// none.
        /// </summary>
        public static string GetExtensionWithoutDot(string fileName)
        {
            return Path.GetExtension(fileName).TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// Replaces every character not allowed in a file name with '_'; null stays null.
        /// </summary>
        public static string SanitizeFolderName(string name)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return name == null ? null : new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }
    }
}
