/*
 * Holds one session's user name, computer name and optional logon time, filled only within the
 * assembly and read-only outside it; with no logon time, LogonTime returns just ", ".
 */
using System;

namespace LORRAVIA
{
    public class KeySessionInfo
    {
        internal KeySessionInfo() { }

        internal DateTime? loggedontime = null;
        internal string user_name = "";
        internal string comp_name = "";

        public string UserName { get { return user_name; } }
        public string CompName { get { return comp_name; } }
        public string LogonTime { get { return loggedontime?.ToShortDateString() + ", " + loggedontime?.ToShortTimeString(); } }
    }
}
