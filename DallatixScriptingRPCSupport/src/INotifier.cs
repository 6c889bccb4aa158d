/*
 * Declares how the application notifies the user: error, warning and info calls take message box
 * data plus scripting fallback data and return a result, while debug returns nothing.
 */
using System.Windows;


namespace Dallatix.Scripting.RPCSupport
{
    public interface INotifier
    {
        public MessageBoxResult RaiseErrorMessage(MessageBoxInfo messageBoxInfo, ScriptingExceptionInfo exception);
        public MessageBoxResult RaiseWarningMessage(MessageBoxInfo messageBoxInfo, ScriptingMessageInfo scriptingMessageInfo);
        public MessageBoxResult RaiseInfoMessage(MessageBoxInfo messageBoxInfo, ScriptingMessageInfo scriptingMessageInfo);
        public void RaiseDebugMessage(string message);
    }
}
