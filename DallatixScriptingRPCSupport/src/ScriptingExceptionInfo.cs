using Grpc.Core;
using System.Windows;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Provides additional information about an exception that is currently being handled by the scripting server
    /// </summary>
    public struct ScriptingExceptionInfo
    {
        /// <summary>
        /// The statusCode sent to the client if an error occured while using the server
        /// </summary>
        public StatusCode StatusCode { get; set; }
        /// <summary>
        /// Provides the message to be sent to the client
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Specifies the value to be returned if Show() is called while we are in script mode, instead of really showing a modal dialog
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Result defaults to None, so a scripted call gets None unless a result is supplied.
        /// </summary>
        public ScriptingExceptionInfo(StatusCode statusCode, string message, MessageBoxResult result = MessageBoxResult.None)
        {
            StatusCode = statusCode;
            Message = message;
            Result = result;
        }
    }
}
