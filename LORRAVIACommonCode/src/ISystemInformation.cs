namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a system for interacting with the info contained in the system info initial window.
    /// </summary>
    public interface ISystemInformation
    {
        /// <summary>
        /// Gets the raw system info string.
        /// </summary>
        /// <returns></returns>
        string GetSystemInfoText();

        /// <summary>
        /// Gets the app version as a string.
        /// </summary>
        /// <param name="as_number">If true, outputs the app version in the form YYYY.MMDD.SR. Otherwise, outputs the app version in the form YYYY.MM-DD-SR</param>
        /// <returns></returns>
        string GetAppVersion(bool as_number = true);

        /// <summary>
        /// Returns the extended registration info string.
        /// </summary>
        /// <returns></returns>
        string GetExtendedRegistrationInfo();

        /// <summary>
        /// Gets the build date as a string. 
        /// </summary>
        /// <param name="format">The format string to parse the date with.</param>
        /// <returns></returns>
        string GetBuildDateString(string format = "yyyy-MM-dd");

        /// <summary>
        /// Gets the build date as a DateTime.
        /// </summary>
        DateTime GetBuildDateTime();
    }
}
