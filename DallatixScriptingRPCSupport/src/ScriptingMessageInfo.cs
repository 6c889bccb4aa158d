using System.Windows;
using Grpc.Core;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Provides additional information about a message that is currently being handled by the scripting server
    /// </summary>
    public struct ScriptingMessageInfo
    {
        /// <summary>
        /// Provides the message to be sent to the client
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Specifies the value to be returned if Show() is called while we are in script mode, instead of really showing a modal dialog
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Result is returned to the UI code in place of a user's answer while a script is running.
        /// </summary>
        public ScriptingMessageInfo(string message, MessageBoxResult result)
        {
            Message = message;
            Result = result;
        }
    }
}
