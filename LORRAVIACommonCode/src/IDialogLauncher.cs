namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes an instance that can launch dialogs based on view models.
    /// </summary>
    public interface IDialogLauncher
    {
        /// <summary>
        /// Attempts to launch the window associated with the model.
        /// </summary>
        void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false);

        /// <summary>
        /// Shows several dialog view models together inside one grouped window.
        /// </summary>
        void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false);

        void ShowErrorMessageBox(string title, string message);

        /// <summary>
        /// Show a message box with 2 buttons: OK, and Cancel. Provided title separately from message because
        /// many message boxes will have a default title (such as "Error"). Message should describe more details.
        /// </summary>
        bool ShowOkCancelErrorMessageBox(string title, string message);

        /// <summary>
        /// Shows a yes/no dialog box with a title, message, and yes/no buttons. The wasCanceled output is true if
        /// the user canceled the operation; and hides the cancel button. If false, returns Yes button if clicked,
        /// No otherwise. Not nullable due to implementation constraints.
        /// </summary>
        bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false);

        /// <summary>
        /// Returns false when the user cancels. On success, filenames holds the chosen paths.
        /// </summary>
        bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "");

        bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "");

        bool ShowPickFolderDialog(out string folderPath, string initialDir = "");

        /// <summary>
        /// Used by dialogs to open their help pages.
        /// </summary>
        IHelpPageRetriever helpPageRetriever { get; }
    }
}
