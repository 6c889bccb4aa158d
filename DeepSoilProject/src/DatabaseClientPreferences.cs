/*
 * Saves a per-database pair of a flag and a string through the Preferences base class, under a
 * fixed file name. copyProperties takes another instance's map in place of this one.
 */
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace DeepSoilProject
{
    /**
     * @brief Database client preferences, persisted between sessions.
     */
    [DataContract]
    public class DatabaseClientPreferences : Preferences<DatabaseClientPreferences>
    {
        [DataMember]
        public Dictionary<eGroundMotionDatabase, (bool, string)> LoginInfos { get; set; } = new Dictionary<eGroundMotionDatabase, (bool, string)>();

        public DatabaseClientPreferences(ISystemInformation systemInformation) : base(systemInformation, "ClientPreferences.txt")
        {
        }

        protected override void copyProperties(DatabaseClientPreferences other)
        {
            // A null source leaves the current map as it is.
            if (other != null)
            {
                // A new dictionary is built so later edits to either instance's map do not reach
                // the other; the tuple entries are copied by value.
                LoginInfos = new Dictionary<eGroundMotionDatabase, (bool, string)>(other.LoginInfos);
            }
        }
    }
}
