/*
 * Main application window whose data context is the workspace held by App.CurrentApp. It handles
 * messenger messages to close, change theme or open the keyboard shortcut editor, assigns ribbon
 * shortcuts at startup, and runs an automatic update check after the first render. Each supported
 * file dropped on the main grid is forwarded as an OpenFileMessage.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject;
using DeepSoilWorkspaceContext;
using Workspace = LORRAVIA.CommonCode.Workspace;
using KeyHelper = LORRAVIA.CommonCode_WPF.KeyboardShortcuts.KeyHelper;
using HelpCommands = DeepSoilProject.HelpCommands;
using App = RSSeismic.App;
using LORRAVIA.CommonCode_WPF.Themes;
using LORRAVIA.CommonCode.Themes;
using LORRAVIA.CommonCode.KeyboardShortcuts;
using LORRAVIA.CommonCode;
using System.IO;
using DeepSoilLegacyFileReader;

namespace RSSeismic
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        public MainWindow()
        {
            // The DataContext and message handlers are set before InitializeComponent, so bindings
            // created while the XAML loads already resolve against the workspace.
            this.DataContext = workspace;
            SubscribeToDefaultMessages();

            this.InitializeComponent();
            // ContentRendered is raised after the window first draws its content, so the update
            // check does not delay showing the window.
            this.ContentRendered += (s, e) =>
            {
                HelpCommands.GetCheckForUpdates().automatic_check_for_updates();
            };

            HeaderItemsSource = workspace.HeaderItems;

            Style = Application.Current.Resources["ThemedWindowLORRAVIAStyle"] as Style;
            // Shortcuts are bound to every ribbon item, using a settings file whose location is
            // derived from the preferences file location.
            KeyboardShortcutHelper.AssignShortcuts(true, workspace.ribbonViewModel.GetAllItems(), new KeyHelper(), null,
                DeepSoilPreferences.GetKeyboardShortcutsSettingsFileLocation(App.CurrentApp.preferences.PreferencesFileLocation));
        }

        public void SubscribeToDefaultMessages()
        {
            // The default messenger holds recipients weakly, so these registrations do not keep
            // the window alive; each message type maps to one method on this window.
            WeakReferenceMessenger.Default.Register<ExitProgramMessage>(this, (r, m) =>
            {
                Close();
            });
            WeakReferenceMessenger.Default.Register<ChangeThemeMessage>(this, (r, m) =>
            {
                ChangeTheme(m);
            });

            WeakReferenceMessenger.Default.Register<KeyboardShortcutsMessage>(this, (r, m) =>
            {
                KeyboardShortcuts(m);
            });
        }



        private void LaunchProgressWindowTemp()
        {
            ILongActionHandler longActionHandler = (System.Windows.Application.Current as App)?.LongActionHandler;

            if (longActionHandler != null)
            {
                longActionHandler.SetupLongAction("Test progress", true, true);

                DoWorkEventHandler doLongAction = (object workSender, System.ComponentModel.DoWorkEventArgs workArgs) =>
                {
                    if (workSender is IBackgroundWorker bw)
                    {
                        // Runs 50,000,000 iterations and reports progress every 1,000,000, giving
                        // 50 reports at 0, 2, 4 ... 98 percent; for example, i = 1,000,000 gives
                        // 1e6 / 5e7 * 100 = 2. KeepAlive is called on every iteration.
                        int steps = 50000000;
                        double dprogress;
                        for (int i = 0; i < steps; i++)
                        {
                            dprogress = (double)i / steps * 100.0;
                            if (i % 1000000 == 0 && bw != null)
                                bw.ReportProgress((int)dprogress);
                            if (bw != null)
                                bw.LongActionHandler?.KeepAlive(1000);
                        }
                        if (bw != null)
                            bw.Result = true;
                    }
                };

                longActionHandler.DoLongActionModeless(doLongAction, null, null);
            }
        }

        public void ChangeTheme(ChangeThemeMessage m)
        {
            ThemeControl_WPF.ChangeTheme(m.Value);
            ThemeControl_WPF.UpdateAppResource("HeaderBackgroundBlueColor", ThemedControlType.Brush);
            workspace?.ribbonViewModel?.UpdateIcons();
        }

        public void KeyboardShortcuts(KeyboardShortcutsMessage b)
        {
            EditKeyboardShortcutsViewModel vm = new EditKeyboardShortcutsViewModel(DeepSoilPreferences.GetKeyboardShortcutsSettingsFileLocation(App.CurrentApp.preferences.PreferencesFileLocation),
                workspace.ribbonViewModel.GetSearchableUICommands().DistinctBy(x => x.Caption).ToList(), new KeyHelper(), null);
            workspace.dialogLauncher.ShowDialog(vm, true);
        }

        public DeepSoilWorkspace workspace
        {
            get { return App.CurrentApp.workspace; }
        }


        private void MainGrid_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // The drag is accepted as a copy if at least one file has a supported extension;
                // any other data format is refused.
                if (files.Any(f => IsSupportedFileType(f)))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void MainGrid_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Unsupported files in a mixed drop are skipped silently, and each supported file
                // gets its own message.
                foreach (var file in files)
                {
                    if (IsSupportedFileType(file))
                    {
                        WeakReferenceMessenger.Default.Send(new OpenFileMessage(file));
                    }
                }
            }
        }

        private bool IsSupportedFileType(string filePath)
        {
            // The extension is lowercased and stripped of its dot, so "Site.XYZ" compares as
            // "xyz"; the FileIO constants must therefore be lowercase and without a dot to match.
            var ext = System.IO.Path.GetExtension(filePath).ToLowerInvariant();
            if (ext.StartsWith("."))
                ext = ext.Substring(1);
            return ext == FileIO.RSSESIMIC_FILE_EXT ||
                   ext == FileIO.DEEPSOIL_FILE_EXT ||
                   ext == FileIO.DEEPSOIL_ZIP_FILE_EXT;
        }
    }
}
