namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a class that retrieves data about the application.
    /// </summary>
    public interface IAppInformation
    {
        /// <summary>
        /// Build date YYYY-MM-DD HH:MM:SS.
        /// </summary>
        string BuildDate { get; }

        /// <summary>
        /// The version of the application, trimmed for use in about screens.
        /// </summary>
        string VersionForAboutDialog { get; }

        /// <summary>
        /// The version of the application.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The major version of the application.
        /// </summary>
        string MajorVersion { get; }

        /// <summary>
        /// The name of the application.
        /// </summary>
        string ProgramName { get; }

        /// <summary>
        /// The tag line of the application describing its uses.
        /// </summary>
        string ProgramTagLine { get; }

        /// <summary>
        /// The relative path to the application icon, starting at the root of the project.
        /// </summary>
        string ProgramIconSource { get; }

        /// <summary>
        /// The relative path the Dallatix logo, starting at the root of the project.
        /// </summary>
        string DallatixIconSource { get; }

        /// <summary>
        /// Build date YYYY-MM-DD.
        /// </summary>
        string BuildDateNoTime { get; }

        /// <summary>
        /// The extended registration string.
        /// </summary>
        string ExtendedRegistrationInfo { get; }

        /// <summary>
        /// The string from the system info windows first window.
        /// </summary>
        string SystemInfoText { get; }
    }
}
