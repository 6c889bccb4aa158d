/*
 * Shows an error to the user through the notifier returned for a UserNotifierRequestMessage. It
 * raises an OK-only error box plus a FailedPrecondition scripting exception carrying the same
 * message, and a null notifier skips the call.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dallatix.Scripting.RPCSupport;
using System.Windows;

namespace DeepSoilProject.ViewModels
{
    internal static class RSLogUiNotify
    {
        public static void Error(string caption, string message)
        {
            var notifier = WeakReferenceMessenger.Default.Send<UserNotifierRequestMessage>().Response;
            notifier?.RaiseErrorMessage(
                new MessageBoxInfo(message, caption, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None, MessageBoxOptions.None),
                new ScriptingExceptionInfo(Grpc.Core.StatusCode.FailedPrecondition, message, MessageBoxResult.OK));
        }
    }
}
