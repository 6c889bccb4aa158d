/*
 * Shows view models to the user either as WPF dialog windows or as docked document panels. It also
 * wraps message boxes and file and folder pickers so that each is owned by the currently active
 * window when there is one. RegisterView builds a DataTemplate that maps a view-model type to a
 * view type and stores it in a shared ResourceDictionary; that dictionary is merged into every
 * dialog window and panel, so a type must be registered before it is shown for its view to
 * resolve. Each shown view model is added to an active list and removed again when it raises
 * Closing, and the Is...Showing queries read that list. Panel registration also records a width
 * and a dock side per view-model type, and ShowPanel does nothing without them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Layout.Core;
using Microsoft.Win32;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    public class DialogService : IDialogLauncher
    {
        /// <summary>
        /// Dock placement stored per view-model type by the panel overload of RegisterView;
        /// ShowPanel treats a width of 0 as automatic sizing.
        /// </summary>
        protected internal struct PanelInformation
        {
            public int panelWidth;
            public DockType dockType;

            public PanelInformation(int panelWidth_, DockType dockType_)
            {
                this.panelWidth = panelWidth_;
                this.dockType = dockType_;
            }
        }

        public IDockPanels dockPanels { get; set; }
        public IHelpPageRetriever helpPageRetriever { get; }

        /// <summary>
        /// Holds one DataTemplate per registered view-model type, keyed by its DataTemplateKey; it
        /// is merged into each window and panel so WPF picks the view from the content's type.
        /// </summary>
        private readonly ResourceDictionary _rd = new ResourceDictionary();

        /// <summary>
        /// View models currently shown as dialogs or panels, in the order they were shown; entries
        /// leave only through the Closing handler attached in RegisterViewAsActive.
        /// </summary>
        private readonly List<DialogViewModelBase> _currentlyActiveViews = new List<DialogViewModelBase>();
        /// <summary>
        /// Dock settings per view-model type; the indexer assignment in RegisterView overwrites any
        /// earlier entry for the same type.
        /// </summary>
        private readonly Dictionary<Type, PanelInformation> _panelInfoLookup = new Dictionary<Type, PanelInformation>();

        public DialogService(IDockPanels dockPanels, IHelpPageRetriever helpPageRetriever)
        {
            this.dockPanels = dockPanels;
            this.helpPageRetriever = helpPageRetriever;
        }

        #region IDialogLauncher Implementation

        /// <summary>
        /// Determines whether a given view model instance is currently being shown.
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public bool IsViewModelInstanceShowing(DialogViewModelBase vm)
        {
            return _currentlyActiveViews.Contains(vm);
        }

        /// <summary>
        /// The argument only lets the compiler infer T; the check is by type, not by instance, and
        /// also matches subclasses and implementations of T.
        /// </summary>
        public bool IsViewModelTypeShowing<T>(T vm)
        {
            return _currentlyActiveViews.OfType<T>().Any();
        }

        public bool IsViewModelTypeShowing<T>()
        {
            return _currentlyActiveViews.OfType<T>().Any();
        }

        /// <summary>
        /// Returns a lazy sequence over the live list, so it reflects views opened or closed before
        /// enumeration, and changing the list during enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerable<T> GetViewModelsOfType<T>()
        {
            return _currentlyActiveViews.OfType<T>();
        }

        /// <summary>
        /// Returns the ToString of the earliest view model still showing, or an empty string when
        /// none is showing.
        /// </summary>
        public string GetFirstViewModelTypeShowingName()
        {
            return _currentlyActiveViews?.Count > 0 ? _currentlyActiveViews[0]?.ToString() : string.Empty;
        }

        /// <summary>
        /// Returns the first application window with IsActive set, or null when none is active;
        /// callers then show their dialogs without an owner.
        /// </summary>
        private Window GetActiveWindow()
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        public void ShowDialog(DialogViewModelBase vm,
            bool waitForClose = true, bool performValidation = false
        )
        {
            Window window;


            // View models implementing IOkCancelDialogViewModel get the
            // OKCancelDialogContainerView; all others get the plain DialogContainerView.
            if (vm is IOkCancelDialogViewModel okCancel)
            {
                window = new OKCancelDialogContainerView(vm, performValidation);
            }
            else
            {
                window = new DialogContainerView(vm, performValidation);
            }

            // Setup default properties for the dialog container.
            window.Resources.MergedDictionaries.Add(_rd);
            window.Owner = GetActiveWindow();
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Cleanup runs whenever the window starts closing, whatever route closes it.
            window.Closing += (sender, args) => { vm.Cleanup(); };

            // Registration happens before showing because ShowDialog blocks until the window
            // closes; the entry is removed only when the view model raises its own Closing, not
            // when the window closes.
            RegisterViewAsActive(vm);

            // With waitForClose the call blocks in a modal loop until the window closes; otherwise
            // it returns at once and the window stays modeless.
            if (waitForClose)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        /// <summary>
        /// Wraps each given view model in a PropertyListItemGroup built from its Title and
        /// IconName, hands the list to the grouped window model and shows that one window; only the
        /// group model is registered as active, not the individual view models.
        /// </summary>
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels,
            GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false)
        {
            List<PropertyListItemGroup> items = new List<PropertyListItemGroup>();

            foreach (DialogViewModelBase dvm in viewModels)
            {
                items.Add(new PropertyListItemGroup(dvm.Title, dvm.IconName, dvm));
            }

            // vm is already declared as GroupedPropertyWindowVM, so this match succeeds for any
            // non-null vm and acts only as a null check.
            if (vm is GroupedPropertyWindowVM gvm)
            {
                gvm.SetItems(items);
            }

            // Create container and setup default properties

            Window window = new DialogContainerView(vm, performValidation);

            // Setup default properties for the dialog container.
            window.Resources.MergedDictionaries.Add(_rd);
            window.Owner = GetActiveWindow();
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            window.Closing += (sender, args) => { vm.Cleanup(); };

            RegisterViewAsActive(vm);

            if (waitForClose)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        /// <summary>
        /// The message box is owned by the active window when there is one, so it stays in front of
        /// that window; otherwise it is shown without an owner.
        /// </summary>
        public void ShowErrorMessageBox(string title, string message)
        {
            Window activeWindow = GetActiveWindow();

            if (activeWindow == null)
            {
                MessageBox.Show(message, title);
            }
            else
            {
                MessageBox.Show(activeWindow, message, title);
            }
        }

        /// <summary>
        /// Returns true only for OK; any other result gives false.
        /// </summary>
        public bool ShowOkCancelErrorMessageBox(string title, string message)
        {
            Window activeWindow = GetActiveWindow();

            return (activeWindow != null
                ? MessageBox.Show(activeWindow, message, title, MessageBoxButton.OKCancel)
                : MessageBox.Show(message, title, MessageBoxButton.OKCancel)) == MessageBoxResult.OK;
        }


        /// <summary>
        /// Returns true only for Yes; wasCanceled is true only when the result is Cancel, and the
        /// return value is then false.
        /// </summary>
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled,
            bool includeCancel = false)
        {
            wasCanceled = false;
            var buttons = (includeCancel) ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo;

            var res = (GetActiveWindow() is Window activeWindow
                ? MessageBox.Show(activeWindow, message, title, buttons)
                : MessageBox.Show(message, title, buttons));

            wasCanceled = (res == MessageBoxResult.Cancel);
            return res == MessageBoxResult.Yes;
        }

        /// <summary>
        /// On confirmation returns every selected path; on cancel returns false with an empty list
        /// rather than null, so callers can enumerate the list without a check.
        /// </summary>
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString,
            bool multiSelect = false, string initialDir = "")
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = filterString;
            if (!string.IsNullOrEmpty(initialDir))
            {
                dlg.InitialDirectory = initialDir;
            }

            dlg.Multiselect = multiSelect;

            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation.
            bool? result = dlg.ShowDialog(GetActiveWindow());

            if (result == true)
            {
                filenames = new List<string>(dlg.FileNames);
                return true;
            }

            filenames = new List<string>();
            return false;
        }

        /// <summary>
        /// filename is the chosen path on success and an empty string on cancel.
        /// </summary>
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string filename,
            string initialDir = "")
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = filterString;
            dlg.FileName = defaultFilename;

            // AddExtension appends the extension of the selected filter when the typed name has
            // none.
            dlg.AddExtension = true;
            if (!string.IsNullOrEmpty(initialDir))
            {
                dlg.InitialDirectory = initialDir;
            }

            bool? result = dlg.ShowDialog(GetActiveWindow());

            if (result == true)
            {
                filename = dlg.FileName;
                return true;
            }

            filename = string.Empty;
            return false;
        }

        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "")
        {
            System.Windows.Forms.FolderBrowserDialog _dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(initialDir))
            {
                // Only the root of initialDir is used, so for C:\data\x the dialog starts at C:\.
                _dlg.SelectedPath = System.IO.Directory.GetDirectoryRoot(initialDir);
            }

            // Show the FolderBrowserDialog.
            Window activeWindow = GetActiveWindow();
            System.Windows.Forms.DialogResult result;
            if (activeWindow != null)
            {
                // The Windows Forms dialog takes an IWin32Window as its owner, so the WPF window's
                // handle is wrapped.
                System.Windows.Forms.IWin32Window window = new WindowWrapper(activeWindow);
                result = _dlg.ShowDialog(window);
            }
            else
            {
                result = _dlg.ShowDialog();
            }

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                folderPath = _dlg.SelectedPath;
                return true;
            }

            folderPath = string.Empty;
            return false;
        }

        /// <summary>
        /// Builds a DataTemplate that renders view-model type VM with view V and adds it to the
        /// shared dictionary under the DataTemplateKey for VM; Add throws if VM is registered a
        /// second time.
        /// </summary>
        public void RegisterView<VM, V>()
        {
            var template = CreateTemplate(typeof(VM), typeof(V));

            object key = template.DataTemplateKey;
            _rd.Add(key, template);
        }

        /// <summary>
        /// Subscribes to the view model's Closing event so the view model leaves the active list
        /// when it closes.
        /// </summary>
        private void RegisterViewAsActive(DialogViewModelBase vm)
        {
            _currentlyActiveViews.Add(vm);
            vm.Closing += (o, e) => { UnregisterViewAsActive(vm); };
        }

        private void UnregisterViewAsActive(DialogViewModelBase vm)
        {
            _currentlyActiveViews.Remove(vm);
        }

        /// <summary>
        /// Builds the template from XAML text so the data type and view can be chosen at run time.
        /// For view model Foo in namespace A and view FooView in namespace B, the text is
        /// &lt;DataTemplate DataType="{x:Type vm:Foo}"&gt;&lt;v:FooView /&gt;&lt;/DataTemplate&gt;,
        /// with vm and v mapped to A and B in their assemblies.
        /// </summary>
        public static DataTemplate CreateTemplate(Type viewModelType, Type viewType)
        {
            string xaml =
                $"<DataTemplate DataType=\"{{x:Type vm:{viewModelType.Name}}}\"><v:{viewType.Name} /></DataTemplate>";


            ParserContext context = new ParserContext();

            // The mapping instructions tie each prefix to a CLR namespace and assembly, and the
            // xmlns entries below declare the same prefixes so the parser accepts them.
            context.XamlTypeMapper = new XamlTypeMapper(new string[0]);
            context.XamlTypeMapper.AddMappingProcessingInstruction("vm", viewModelType.Namespace,
                viewModelType.Assembly.FullName);
            context.XamlTypeMapper.AddMappingProcessingInstruction("v", viewType.Namespace,
                viewType.Assembly.FullName);

            context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            context.XmlnsDictionary.Add("vm", "vm");
            context.XmlnsDictionary.Add("v", "v");

            return (DataTemplate)XamlReader.Parse(xaml, context);
        }

        #endregion IDialogLauncher Implementation

        #region IPanelLauncher implementation

        /// <summary>
        /// On a miss returns false, with width 0 and Right as placeholder values; on a hit it
        /// copies the stored pair.
        /// </summary>
        public bool GetPanelInformation(in Type vmType, out int panelWidth, out DockType dockType)
        {
            panelWidth = 0;
            dockType = DockType.Right;
            if (!_panelInfoLookup.ContainsKey(vmType))
                return false;
            PanelInformation p = _panelInfoLookup[vmType];
            panelWidth = p.panelWidth;
            dockType = p.dockType;
            return true;
        }

        /// <summary>
        /// Registers the template the same way as for dialogs, then records the dock side and width
        /// for VM.
        /// </summary>
        public void RegisterView<VM, V>(DockType dockType, int panelWidth)
        {
            this.RegisterView<VM, V>();
            PanelInformation pi = new PanelInformation(panelWidth, dockType);
            _panelInfoLookup[typeof(VM)] = pi;
        }

        /// <summary>
        /// Does nothing unless the exact runtime type of vm was registered with dock settings and
        /// the docking layout manager and document group are both available.
        /// </summary>
        public void ShowPanel(DialogViewModelBase vm)
        {
            Type modelType = vm.GetType();
            if (!GetPanelInformation(modelType, out int panelWidth, out DockType dockType))
                return;

            var dm = dockPanels.GetDockLayoutManager();
            var docGroup = dockPanels.GetDocumentGroup();
            if (dm == null || docGroup == null)
                return;
            // Creates an empty document panel in the group; it is docked only at the end, after
            // its content, caption and close handling are set.
            var newPanel = dm.DockController.AddDocumentPanel(docGroup);

            // https://docs.devexpress.com/WPF/DevExpress.Xpf.Docking.ContentItem.Content
            // Use ContentControl to hide DevExpress error showing they have used PanelHolder where the ContentControl was added
            ContentControl contentControl = new ContentControl();
            contentControl.Resources.MergedDictionaries.Add(_rd);
            // An empty Binding binds Content to the control's own DataContext, which becomes the
            // view model once it is set on the panel's control below, and the merged templates
            // then choose the registered view.
            Binding binding = new Binding();
            contentControl.SetBinding(ContentControl.ContentProperty, binding);
            // A width of 0 means none was given, so the panel sizes itself automatically; any
            // other value is a fixed width, for example 300 gives a width of 300 units.
            if (panelWidth != 0)
                newPanel.ItemWidth = new GridLength(panelWidth);
            else
                newPanel.ItemWidth = new GridLength(0, GridUnitType.Auto);
            newPanel.Content = contentControl;
            newPanel.Caption = vm.DefaultTitle;

            if (newPanel.Control is FrameworkElement fe)
            {
                fe.DataContext = vm;
            }

            // Setup the default close command, undo it when the view model closes
            newPanel.CloseCommand = new RelayCommand(() => { vm.Close(); });
            // When the view model closes, the panel is closed and the document group is activated
            // again; this runs together with the handler that removes the view model from the
            // active list.
            vm.Closing += (o, e) => { dm.DockController.Close(newPanel); dm.Activate(docGroup);};
            RegisterViewAsActive(vm);
            // Docks the panel on the side recorded at registration.
            dm.DockController.Dock(newPanel, docGroup, dockType);
        }

        #endregion

        /// <summary>
        /// Adapts a WPF window's native handle to the Windows Forms IWin32Window owner interface;
        /// the handle is read once at construction, and a window that has not yet been shown gives
        /// a zero handle.
        /// </summary>
        private class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            private IntPtr _hwnd;

            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            public WindowWrapper(Window window)
            {
                this._hwnd = new WindowInteropHelper(window).Handle;
            }

            public IntPtr Handle => this._hwnd;
        }
    }
}
