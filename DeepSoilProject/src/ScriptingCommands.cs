/*
 * Registers four scripting commands in a shared lookup and implements them. The server command
 * opens a dialog seeded with a port from an optional callback and is enabled only when a request
 * message sent through the messenger comes back with a response. The Python environment and editor
 * commands find a RocScript install through the registry, trying major versions from 1.0 up to but
 * not including 6.0, and either start an executable under that path or offer to open the download
 * page. The manual command opens a web page and discards any exception raised while starting it.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using CommandManager = LORRAVIA.CommonCode.CommandManager;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DeepSoilProject
{
    public sealed partial class ScriptingCommands: CommandList
    {
        /// <summary>
        /// Search bounds for installed versions; minVer is also the version named in the prompt
        /// when no install is found.
        /// </summary>
        readonly MajorMinorVersion minVer = new MajorMinorVersion(1, 0);
        readonly MajorMinorVersion maxVer = new MajorMinorVersion(6, 0);

        IDialogLauncher dialogLauncher;
        /// <summary>
        /// Optional; when it is null or returns null, ResolveDefaultPortNumber uses
        /// GRPCServer.MinScriptingPort.
        /// </summary>
        readonly Func<int?>? getDefaultPortNumber;
        public ScriptingCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher, Func<int?>? getDefaultPortNumber = null) : base(avr)
        {
            this.dialogLauncher = dialogLauncher;
            this.getDefaultPortNumber = getDefaultPortNumber;
        }

        /// <summary>
        /// Each key equals the UICommandModel's first argument, and the command properties passed
        /// in are the ones the RelayCommand attribute generates from the private methods below.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup("ManageScriptingServerCommand", new UICommandModel("ManageScriptingServerCommand", "Manage scripting server", "Scripting server", "Manage scripting server", nameof(DeepSoilIconLibraryMap.ManageScriptingServer), ManageScriptingServerCommand), lookup);
            CommandManager.AddCommandToLookup("ManagePythonEnvironmentCommand", new UICommandModel("ManagePythonEnvironmentCommand", "Manage python environment", "Python environment", "Manage python environment", nameof(DeepSoilIconLibraryMap.ManagePythonEnvironment), ManagePythonEnvironmentCommand), lookup);
            CommandManager.AddCommandToLookup("LaunchRocScriptEditorCommand", new UICommandModel("LaunchRocScriptEditorCommand", "Launch rocScript editor", "RocScript editor", "Launch rocScript editor", nameof(DeepSoilIconLibraryMap.LaunchRocscriptEditor), LaunchRocScriptEditorCommand), lookup);
            CommandManager.AddCommandToLookup("ScriptingReferenceManualCommand", new UICommandModel("ScriptingReferenceManualCommand", "Scripting reference manual", "Scripting reference manual", "Access scripting reference manual", nameof(DeepSoilIconLibraryMap.ScriptingReferenceManual), ScriptingReferenceManualCommand), lookup);
        }

        /// <summary>
        /// CanExecute sends a fresh request message every time it is evaluated, so the enabled
        /// state follows whether a responder is present at that moment.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanManageScriptingServer))]
        private void ManageScriptingServer()
        {
            // The port is resolved on every opening, so a change in what the callback returns
            // shows up the next time the dialog opens.
            int defaultPort = ResolveDefaultPortNumber();
            var manageScriptingServer = new ViewModels.ScriptingServerManagerWindowVM(defaultPort);
            dialogLauncher.ShowDialog(manageScriptingServer, true, false);
        }

        private int ResolveDefaultPortNumber()
        {
            // The null-conditional call gives null both when no callback was supplied and when the
            // callback itself returns null.
            int? provided = this.getDefaultPortNumber?.Invoke();
            return provided ?? Dallatix.Scripting.RPCSupport.GRPCServer.MinScriptingPort;
        }

        private bool CanManageScriptingServer()
        {
            // Send with only a type argument constructs the request itself; the command is enabled
            // only when a non-null Response is present after sending.
            var requestMsg = WeakReferenceMessenger.Default.Send<ScriptingServerRequestMessage>();
            return requestMsg.Response != null;
        }

        [RelayCommand]
        private void ManagePythonEnvironment()
        {
            // An empty path means no matching install key was found, so the user is offered the
            // download page instead of a launch.
            string installLocation = GetRocScriptInstallLocationThisVersion();
            if (String.IsNullOrEmpty(installLocation))
            {
                PromptForUpdateHistory(minVer);
            }
            else
            {
                // The path is built by plain concatenation onto the registry value, so it relies
                // on that value having no trailing separator.
                string batchFilePath = installLocation + "\\WinPython\\WinPython Command Prompt.exe";
                ProcessHelper.StartProcess(batchFilePath);
            }
        }

        [RelayCommand]
        private void LaunchRocScriptEditor()
        {
            // Same lookup and fallback as ManagePythonEnvironment, with a different executable
            // under the install folder.
            string installLocation = GetRocScriptInstallLocationThisVersion();
            if (String.IsNullOrEmpty(installLocation))
            {
                PromptForUpdateHistory(minVer);
            }
            else
            {
                string exePath = installLocation + "\\IDE\\RocScript.exe";
                ProcessHelper.StartProcess(exePath);
            }
        }

        [RelayCommand]
        private void ScriptingReferenceManual ()
        {
            // Any exception from starting the process is caught and dropped, so this command never
            // raises an error.
            try
            {
                ProcessHelper.StartProcess("https://scripting-manual.example/rsseismic-scripting/");
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Uses the fixed bounds, so the major versions tried are 1.0, 2.0, 3.0, 4.0 and 5.0.
        /// </summary>
        private string GetRocScriptInstallLocationThisVersion()
        {
            return GetRocScriptInstallLocationAnyVersion(minVer, maxVer);
        }

        /// <summary>
        /// Searches for an install of a major version from <paramref name="minVersion"/> (inclusive) up to <paramref name="maxVersion"/> (exclusive).
        /// If none exist, returns an empty string, otherwise returns the install path of the lowest match.
        /// </summary>
        private string GetRocScriptInstallLocationAnyVersion(MajorMinorVersion minVersion, MajorMinorVersion maxVersion)
        {
            // A missing global key yields an empty string; otherwise the first version subkey that
            // exists ends the search, and if it has no Install value the result is empty without
            // trying higher versions.
            var globalKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Dallatix\\RocScript Global\\");
            if (globalKey != null)
            {
                // With 1.0 and 6.0 the loop tries "1.0" up to "5.0"; IncrementMajor keeps the
                // minor part, so the loop ends once the major reaches 6.
                for (MajorMinorVersion version = minVersion; version < maxVersion; version = version.IncrementMajor())
                {
                    var thisKey = globalKey.OpenSubKey(version.ToString());
                    if (thisKey != null)
                    {
                        return thisKey.GetValue("Install")?.ToString() ?? String.Empty;
                    }
                }
            }
            // Same result as String.Empty in the branch above, so callers can test for both with
            // String.IsNullOrEmpty.
            return "";
        }

        /// <summary>
        /// The download page opens only when ShowYesNoMessageBox returns true; otherwise nothing
        /// further happens.
        /// </summary>
        private void PromptForUpdateHistory(MajorMinorVersion requiredVersion)
        {
            var msg = $"An installation of RocScript {requiredVersion} (required) was not found.\n\nPlease download version {requiredVersion} from the RocScript Update History page.\n\nWould you like to visit the Update History page?";
            if (dialogLauncher.ShowYesNoMessageBox("RocScript Not Found", msg, out var wantsToOpenURL, false))
            {
                ProcessHelper.StartProcess("https://downloads.example/support/program-downloads");
            }
        }

        /// <summary>
        /// Compares major first and looks at minor only when the majors are equal, so 2.9 &lt; 3.0
        /// is true and 3.1 &lt; 3.0 is false.
        /// </summary>
        private readonly struct MajorMinorVersion
        {
            public readonly uint Major;
            public readonly uint Minor;

            public MajorMinorVersion(uint Major, uint Minor)
            {
                this.Major = Major;
                this.Minor = Minor;
            }

            /// <summary>
            /// This text serves both as the registry subkey name and as the version shown in the
            /// prompt, for example "1.0".
            /// </summary>
            public override string ToString()
            {
                return $"{Major}.{Minor}";
            }

            public static bool operator <(MajorMinorVersion a, MajorMinorVersion b)
            {
                if (a.Major == b.Major)
                {
                    return a.Minor < b.Minor;
                }
                else
                {
                    return a.Major < b.Major;
                }
            }

            public static bool operator >(MajorMinorVersion a, MajorMinorVersion b)
            {
                if (a.Major == b.Major)
                {
                    return a.Minor > b.Minor;
                }
                else
                {
                    return a.Major > b.Major;
                }
            }

            public static bool operator <=(MajorMinorVersion a, MajorMinorVersion b)
            {
                if (a.Major == b.Major)
                {
                    return a.Minor <= b.Minor;
                }
                else
                {
                    return a.Major <= b.Major;
                }
            }

            public static bool operator >=(MajorMinorVersion a, MajorMinorVersion b)
            {
                if (a.Major == b.Major)
                {
                    return a.Minor >= b.Minor;
                }
                else
                {
                    return a.Major >= b.Major;
                }
            }

            /// <summary>
            /// Returns a new value rather than changing this one, as the struct is readonly.
            /// </summary>
            public MajorMinorVersion IncrementMajor()
            {
                return new MajorMinorVersion(Major + 1, Minor);
            }
        }
    }
}
