/*
 * Decides whether a change to a Project should reach the UI, and sends notifications through the
 * default WeakReferenceMessenger. Each decision asks any registered recipient for the active
 * project. The target counts as active only when it is the same instance or resolves to the same
 * full file path. When the project is not active, a modification notice falls back to marking the
 * project modified locally, and the other notices are dropped. Error and warning dialogs are
 * skipped while a scripting compute or scripting request is in progress, or when no notifier
 * answers.
 */
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Collections.Generic;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Provides notification helpers for automated clients that must not assume an interactive WPF shell.
    /// </summary>
    public static class ScriptingNotifierHelper
    {
        /// <summary>True while a scripting compute is active.</summary>
        public static bool IsScriptingComputeActive => ScriptingComputeContext.IsActive;

        /// <summary>
        /// Returns true only when the target project is the canonical active project (same instance or same saved file on disk).
        /// </summary>
        public static bool ShouldNotifyUi(Project target)
        {
            if (target == null) return false;

            var activeRequest = new ActiveProjectRequestMessage();
            WeakReferenceMessenger.Default.Send(activeRequest);
            // If no recipient answers the request, no active project is known, so nothing is sent
            // to the UI.
            if (!activeRequest.HasReceivedResponse)
            {
                return false;
            }

            Project activeProject = activeRequest.Response;
            // A null response means no project is active; IsSameSavedFile also covers the
            // same-instance case.
            return activeProject != null && IsSameSavedFile(target, activeProject);
        }

        internal static bool ShouldHandleCrossProjectMessage(Project listener, object messageSender)
        {
            // When the sender is itself a Project, the match is decided by comparing the two
            // projects alone, without consulting the active project.
            if (messageSender is Project senderProject)
            {
                return IsSameSavedFile(listener, senderProject);
            }

            var activeRequest = new ActiveProjectRequestMessage();
            WeakReferenceMessenger.Default.Send(activeRequest);
            if (!activeRequest.HasReceivedResponse)
            {
                return false;
            }

            Project activeProject = activeRequest.Response;
            if (activeProject == null)
            {
                return false;
            }

            // Messages from senders that are not projects are handled only by the listener
            // matching the active project.
            return ReferenceEquals(listener, activeProject) || IsSameSavedFile(listener, activeProject);
        }

        internal static bool IsSameSavedFile(Project a, Project b)
        {
            if (ReferenceEquals(a, b)) return true;
            // Unsaved projects have no file name, so two distinct unsaved instances never count as
            // the same file.
            if (string.IsNullOrEmpty(a.FileName) || string.IsNullOrEmpty(b.FileName)) return false;

            // Both paths are normalized and then compared ordinally, ignoring case, so "proj\a.dp"
            // and "PROJ\.\A.DP" resolve to the same full path and match.
            try
            {
                return string.Equals(
                    System.IO.Path.GetFullPath(a.FileName),
                    System.IO.Path.GetFullPath(b.FileName),
                    StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // A path that GetFullPath rejects is treated as a different file, and the
                // exception does not escape.
                return false;
            }
        }

        public static void NotifyProjectModified(Project target)
        {
            if (ShouldNotifyUi(target))
            {
                WeakReferenceMessenger.Default.Send(new ProjectHasBeenModifiedMessage());
                return;
            }

            // Keeps the modified state on a project the UI is not showing, so the change is not
            // lost.
            target.MarkModifiedLocally();
        }

        public static void NotifyProjectSettingsChanged(Project target)
        {
            if (ShouldNotifyUi(target))
            {
                WeakReferenceMessenger.Default.Send(new ProjectSettingsChangedMessage());
            }
        }

        public static void NotifyProfilesChanged(
            Project target,
            IList<DeepSoilFile.Profile> profileModels)
        {
            if (ShouldNotifyUi(target))
            {
                WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(profileModels, target));
            }
        }

        public static void NotifyAutomaticProfileGenerationState(Project target, bool hasBeenGenerated)
        {
            if (ShouldNotifyUi(target))
            {
                WeakReferenceMessenger.Default.Send(new AutomaticProfileGeneratorMessage(hasBeenGenerated));
            }
        }

        private static bool ShouldSuppressUiDialogs()
        {
            if (ScriptingComputeContext.IsActive)
            {
                return true;
            }
            // Outside a compute, the scripting data recipient reports whether a request is being
            // handled; a missing response counts as false.
            return IsHandlingScriptingRequest();
        }

        private static bool IsHandlingScriptingRequest()
        {
            return WeakReferenceMessenger.Default
                       .Send(new ScriptingDataRequestMessage())
                       .Response?.IsHandlingScriptingRequest == true;
        }

        public static void RaiseError(string caption, string message, StatusCode statusCode = StatusCode.Unknown)
        {
            if (ShouldSuppressUiDialogs())
            {
                return;
            }

            // The notifier comes from whichever recipient answers; without one, the dialog is
            // silently skipped.
            INotifier notifier = WeakReferenceMessenger.Default.Send(new UserNotifierRequestMessage()).Response;
            if (notifier == null)
            {
                return;
            }

            MessageBoxInfo messageBox = new(
                message,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                MessageBoxResult.None,
                MessageBoxOptions.None);
            // The notifier receives the status code and message alongside the dialog description,
            // with OK as the preset result.
            ScriptingExceptionInfo exceptionInfo = new(
                statusCode,
                message,
                MessageBoxResult.OK);

            notifier.RaiseErrorMessage(messageBox, exceptionInfo);
        }

        public static void RaiseWarning(string caption, string message)
        {
            if (ShouldSuppressUiDialogs())
            {
                return;
            }

            INotifier notifier = WeakReferenceMessenger.Default.Send(new UserNotifierRequestMessage()).Response;
            if (notifier == null)
            {
                return;
            }

            // Warnings use the same dialog layout as errors but show an information icon and carry
            // no status code.
            MessageBoxInfo messageBox = new(
                message,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                MessageBoxResult.None,
                MessageBoxOptions.None);
            ScriptingMessageInfo messageInfo = new(
                message,
                MessageBoxResult.OK);

            notifier.RaiseWarningMessage(messageBox, messageInfo);
        }
    }
}
