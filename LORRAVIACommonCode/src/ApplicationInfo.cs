/*
 * Supplies application identity and build details for display, combining fixed strings given at
 * construction with values read from ISystemInformation on each access.
 */
namespace LORRAVIA.CommonCode {
    public class ApplicationInfo : IAppInformation {
        ISystemInformation systemInformation;

        public ApplicationInfo(ISystemInformation systemInformation, string programName, string majorVersion, string programIconSource, string dallatixIconSource, string programTagLine) {
            this.systemInformation = systemInformation;
            ProgramName = programName;
            MajorVersion = majorVersion;
            ProgramIconSource = programIconSource;
            DallatixIconSource = dallatixIconSource;
            ProgramTagLine = programTagLine;
        }

        /// <summary>
        /// Not cached; every read asks systemInformation again.
        /// </summary>
        public string BuildDate => systemInformation.GetBuildDateTime().ToString();

        public string VersionForAboutDialog => Version;

        public string Version => systemInformation.GetAppVersion(true);

        public string MajorVersion { get; }

        public string ProgramName { get; }

        public string ProgramTagLine { get; }

        public string ProgramIconSource { get; }

        public string DallatixIconSource { get; }

        /// <summary>
        /// Uses a fixed year-month-day pattern with no time part, unlike BuildDate.
        /// </summary>
        public string BuildDateNoTime => systemInformation.GetBuildDateString("yyyy-MM-dd");

        public string ExtendedRegistrationInfo => systemInformation.GetExtendedRegistrationInfo();

        public string SystemInfoText => systemInformation.GetSystemInfoText();
    }
}
