namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a license.
    /// </summary>
    public interface ILicenseData
    {
        /// <summary>
        /// Returns true if the M+ for the license expired.
        /// 
        /// This expiry is different from the license expiry date - updates and the M+ expiry is set a year back from the license expiry date. It also has an extra 6 week warning period
        /// </summary>
        bool isMplusExpired { get; }

        /// <summary>
        /// Returns true if the license is a trial license.
        /// </summary>
        bool isTrialLicense { get; }

        /// <summary>
        /// The date on which the M+ expires. 
        /// </summary>
        DateTime mPlusExpiryDate { get; }

        /// <summary>
        /// The license’s program name in a human readable format.
        /// </summary>
        string programName { get; }

        /// <summary>
        /// The license’s program name, without spaces.
        /// </summary>
        string programNameWebUpdate { get; }

        /// <summary>
        /// The product page of the software on the company website.
        /// </summary>
        string webUpdatesURL { get; }

        /// <summary>
        /// The product page of the software on the company website, customized for the expired M+ case.
        /// </summary>
        string webUpdatesMPlusExpiredUrl { get; }
    }
}
