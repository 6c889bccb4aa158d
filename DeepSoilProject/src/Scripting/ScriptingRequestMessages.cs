using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject
{
    /// <summary>
    /// Request messages of the scripting server. Response stays null while nothing answers, which
    /// keeps the scripting server command disabled; ScriptingServerSetup answers them.
    /// </summary>
    public class ScriptingServerRequestMessage
    {
        public IRPCServer? Response { get; set; }
    }

    public class ScriptingDataRequestMessage
    {
        public ScriptingData? Response { get; set; }
    }

    public class UserNotifierRequestMessage
    {
        public INotifier? Response { get; set; }
    }
}
