namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a class that retrieves data about the application for registry as well as the registry path.
    /// </summary>
    public interface IRegistryInfo
    {
        /// <summary>
        /// The version as reported in the registry.
        /// </summary>
        string VersionFromRegistry { get; }

        /// <summary>
        /// The major version of the application.
        /// </summary>
        string MajorVersion { get; }

        /// <summary>
        /// The path to settings for the program in the registry.
        /// </summary>
        string RegistryProgramPath { get; }

        /// <summary>
        /// All registry keys should be stored underneath the RocsienceRegistryRoot to ensure registry
        /// keys for different programs are stored in one place.
        /// </summary>
        string DallatixRegistryRoot { get; }
    }
}
