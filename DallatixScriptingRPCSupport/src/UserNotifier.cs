using Grpc.Core;
using System.Windows;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Provides unified tooling for interacting with the user
    /// </summary>
    /// <remarks>
    /// This class wraps calls to MessageBox.Show and checks to see if the user is accessing the windows via 
    /// a scripting command, sending errors correctly. It should be used anywhere we have a message box in the main interface 
    /// but don't want to break scripting.
    /// </remarks>
    public class UserNotifier: INotifier
    {
        private ScriptingData _scriptingData;

        public UserNotifier(ScriptingData scriptingData)
        {
            _scriptingData = scriptingData;
        }

        /// <summary>
        /// Send a wrapped call to MessageBox.Show
        /// </summary>
        /// <param name="messageBoxInfo">Just a packed set of parameters to send to Show that makes method signatures
        /// easier to read</param>
        /// <returns>The user input</returns>
        private MessageBoxResult ShowMessageBox(MessageBoxInfo messageBoxInfo)
        {
            // Without an owner window the box is shown unowned.
            if (messageBoxInfo.Window == null)
            {
                return MessageBox.Show(messageBoxInfo.MessageBoxText, messageBoxInfo.Caption, messageBoxInfo.Button,
                messageBoxInfo.Icon, messageBoxInfo.DefaultResult, messageBoxInfo.Options);
            }
            else
            {
                return MessageBox.Show(messageBoxInfo.Window, messageBoxInfo.MessageBoxText, messageBoxInfo.Caption, messageBoxInfo.Button,
                messageBoxInfo.Icon, messageBoxInfo.DefaultResult, messageBoxInfo.Options);
            }
        }

        /// <summary>
        /// Shows either a popup to the user with a self controlled message, or creates an RPCException to send to the client side
        /// </summary>
        /// <param name="exception">custom information for the service-side message box</param>
        /// <param name="messageBoxInfo">custom information for the client-side message box</param>
        public MessageBoxResult RaiseErrorMessage(MessageBoxInfo messageBoxInfo, ScriptingExceptionInfo exception)
        {
            // During a scripting request no modal dialog is shown; the error is queued and
            // reported as the gRPC status when the request ends.
            if (_scriptingData.IsHandlingScriptingRequest)
            {
                _scriptingData.RpcExceptions.Add(new RpcException(new Status(exception.StatusCode, exception.Message)));
                // Gives the calling UI code a result as though the user had answered the dialog.
                return exception.Result;
            }
            else
            {
                return ShowMessageBox(messageBoxInfo);
            }
        }

        /// <summary>
        /// Shows either a popup to the user with a self controlled message, or creates a logged warning message to send to 
        /// the client side
        /// </summary>
        /// <param name="scriptingMessageInfo">custom information for the service-side message box</param>
        /// <param name="messageBoxInfo">custom information for the client-side message box</param>
        public MessageBoxResult RaiseWarningMessage(MessageBoxInfo messageBoxInfo, ScriptingMessageInfo scriptingMessageInfo)
        {
            if (_scriptingData.IsHandlingScriptingRequest)
            {
                // Sent back to the client as a "warning" response trailer rather than as an error
                // status.
                _scriptingData.LogMessages.Add(new WarningMessage(scriptingMessageInfo.Message));
                return scriptingMessageInfo.Result;
            }
            else
            {
                return ShowMessageBox(messageBoxInfo);
            }
        }

        /// <summary>
        /// Shows either a popup to the user with a self controlled message, or creates a logged info message to send to 
        /// the client side
        /// </summary>
        /// <param name="scriptingMessageInfo">custom information for the service-side message box</param>
        /// <param name="messageBoxInfo">custom information for the client-side message box</param>
        public MessageBoxResult RaiseInfoMessage(MessageBoxInfo messageBoxInfo, ScriptingMessageInfo scriptingMessageInfo)
        {
            if (_scriptingData.IsHandlingScriptingRequest)
            {
                // Sent back as an "info" trailer; the request still succeeds.
                _scriptingData.LogMessages.Add(new InfoMessage(scriptingMessageInfo.Message));
                return scriptingMessageInfo.Result;
            }
            else
            {
                return ShowMessageBox(messageBoxInfo);
            }
        }

        /// <summary>
        /// Creates a logged debug message to send to the client side while a scripting request is being handled
        /// </summary>
        /// <param name="message">the debug message</param>
        public void RaiseDebugMessage(string message)
        {
            // Outside a scripting request the message is dropped.
            if (_scriptingData.IsHandlingScriptingRequest)
            {
                _scriptingData.LogMessages.Add(new DebugMessage(message));
            }
        }
    }
}
