using System.Runtime.Serialization;
using LORRAVIA.CommonCode;

namespace DeepSoilProject
{
    /// <summary>
    /// Only members marked DataMember are written to and read from the preferences file. A new
    /// setting without that attribute is silently dropped between sessions. Because DataContract
    /// serialization does not run constructors or property initializers on deserialization,
    /// defaults such as SaveCompanyAndUserName = true only hold for fresh instances, not for values
    /// read back from an older file that lacks the member.
    /// </summary>
    [DataContract]
    public class RSLogPreferences : Preferences<RSLogPreferences>
    {
        #region Properties
        // Should we save the company and username?
        [DataMember]
        public bool SaveCompanyAndUserName { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to use a custom server URL instead of the default.
        /// </summary>
        [DataMember]
        public bool UseCustomServer { get; set; } = false;
        
        /// <summary>
        /// Gets or sets the custom server URL for data retrieval.
        /// </summary>
        [DataMember]
        public string CustomServer { get; set; } = string.Empty;
        
        /// <summary>
        /// Gets or sets the company associated with this account.
        /// </summary>
        [DataMember]
        public string Company { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the username used to connect to RSLog data center.
        /// </summary>
        [DataMember]
        public string Username { get; set; } = string.Empty;
        #endregion

        #region Methods
        /// <summary>
        /// The base class receives the file name, so every instance of this type reads and writes
        /// the same preferences file under whatever location the system information supplies.
        /// Changing the name makes earlier saved settings unreachable.
        /// </summary>
        public RSLogPreferences(ISystemInformation systemInformation) : base(systemInformation, "RSLogPreferences.txt")
        {
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Every DataMember property must be copied here as well. A setting added to the class but
        /// left out of this method keeps its old value whenever preferences are loaded or copied
        /// through the base class.
        /// </summary>
        protected override void copyProperties(RSLogPreferences other)
        {
            // A null source leaves all current values unchanged rather than resetting them to
            // defaults.
            if (other != null)
            {
                // Plain assignment, so string settings end up referring to the same instances as
                // the source; strings are immutable, so later edits to one object do not show in
                // the other.
                this.SaveCompanyAndUserName = other.SaveCompanyAndUserName;
                this.UseCustomServer = other.UseCustomServer;
                this.CustomServer = other.CustomServer;
                this.Company = other.Company;
                this.Username = other.Username;
            }
        }
        #endregion
    }
}
