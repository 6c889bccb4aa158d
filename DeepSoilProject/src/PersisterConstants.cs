/*
 * Gathers the project file version, the header written on blob saves, and the extension and file
 * dialog filter strings that the persisters use.
 */
using AppAPI;

namespace DeepSoilProject
{
    public class PersisterConstants
    {
        /// <summary>
        /// The const parts are compile-time values, so declaring them after this field does not
        /// leave it at 0.0.0.
        /// </summary>
        public static readonly FileVersion RSSeismicFileVersion = new FileVersion(MajorVersion, MinorVersion, PatchVersion);
        /// <summary>
        /// Header written by the blob save path; BlobPersister accepts the same when reading.
        /// </summary>
        public static readonly FileHeader Header = new FileHeader(ProjectFileExtensions.RSSESIMIC_FILE_EXT, RSSeismicFileVersion, null);
        
        public const uint MajorVersion = 1;
        public const uint MinorVersion = 0;
        public const uint PatchVersion = 1;

        /// <summary>
        /// Extensions carry no leading dot, matching the dot-free extension the persisters compare
        /// against.
        /// </summary>
        public class ProjectFileExtensions
        {
            public static readonly string DEEPSOIL_FILE_EXT = "dp";
            public static readonly string DEEPSOIL_ZIP_FILE_EXT = "dpz";
            public static readonly string RSSESIMIC_FILE_EXT = "rsseismicfile";

            public static readonly string RSSEISMIC_FILE_FILTER = "RSSeismic files|*.rsseismicfile";
            public static readonly string DEFAULT_FILE_FILTER = "RSSeismic & Deepsoil files|*.rsseismicfile;*.dp;*.dpz|RSSeismic files|*.rsseismicfile|Deepsoil files|*.dp;*.dpz|All Files (*.*)|*.*";
        }
    }
}
