/*
 * Backs the Preferences dialog, where the user edits the motion-directory list, the working
 * directory, the parallel-analysis limit, the unit system and the recent-items history. Most edits
 * go to local copies, the [ObservableProperty] fields that the toolkit turns into bindable
 * properties. SavePreferences then pushes them into the shared directory provider and the
 * preferences object. IsMetric and clearing recent items act on the preferences at once. Folder
 * pickers and message boxes come from a dialog launcher, obtained by sending a request message
 * through the weak-reference messenger.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using Microsoft.Win32;

namespace DeepSoilProject;

public partial class PreferencesUCVM : DialogViewModelBase, IResizableDialogViewModel
{
    private IDeepsoilPreferences preferences;
    private IOptionDirectoryProvider optionDirVM;
    
    [ObservableProperty]
    private string workingDirectory;
    [ObservableProperty]
    private ObservableCollection<string> motionDirectoryList;
    [ObservableProperty]
    private int maxConcurrentAnalyses;
    [ObservableProperty]
    private string selectedMotionDirectory;

    #region For Dialog Launching
    public override string DefaultTitle => "Preferences";
    public bool isResizable => true;
    public double DialogWidth => 600;
    public double DialogHeight => 400;
    #endregion

    #region Constructor
    public PreferencesUCVM(IOptionDirectoryProvider optionDirectory, IDeepsoilPreferences preferences)
    {
        this.optionDirVM = optionDirectory;
        this.preferences = preferences;
        // This is a copy, so edits stay local until SavePreferences.
        MotionDirectoryList = new ObservableCollection<string>(optionDirVM.motionDirectoryList);
        WorkingDirectory = optionDirectory.workingDirectory;
        // Indexing needs at least one entry, which the preferences-based OptionDirectoryProvider
        // constructor guarantees; an empty list throws here.
        SelectedMotionDirectory = MotionDirectoryList[0];
        BrowseCommand = new RelayCommand<string>(BrowseFolder);
        RestoreDefaultsCommand = new RelayCommand(RestoreDefaults);
        RemoveMotionDirectoryCommand = new RelayCommand(RemoveSelectedMotionDirectory);
        SaveCommand = new RelayCommand(SavePreferences);
        CancelCommand = new RelayCommand(CancelAction);
        selectWorkingDirectoryCommand = new RelayCommand(selectWorkingDirectory);
        ClearRecentFilesAndFoldersCommand = new RelayCommand(ClearRecentFilesAndFolders);
        
        // Raises CanRemoveMotionDirectory again on every add or remove, so bound controls re-check
        // whether an entry may be removed.
        MotionDirectoryList.CollectionChanged += (_, __) => OnPropertyChanged(nameof(CanRemoveMotionDirectory));

        int defaultThreads = Environment.ProcessorCount;
        if (defaultThreads < 1) defaultThreads = 1;
        // A stored value of 1 or more is shown as stored, without the 256 cap. A value of 0 or
        // less shows the processor count, e.g. 8 on an 8-core machine.
        MaxConcurrentAnalyses = preferences.maxConcurrentAnalyses >= 1 ? preferences.maxConcurrentAnalyses : defaultThreads;
    }
    #endregion
    #region Methods
    public void selectWorkingDirectory()
    {
        IDialogLauncher dialog = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

        // Only an existing folder is accepted, and the choice changes just WorkingDirectory until
        // saved.
        if (dialog.ShowPickFolderDialog(out string path) && !string.IsNullOrEmpty(path) && Directory.Exists(path))
        {
            WorkingDirectory = path;
        }
    }

  
    public void BrowseFolder(string target)
    {
        IDialogLauncher dialoglauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

        if (dialoglauncher.ShowPickFolderDialog(out string folderPath))
        {
            if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
            {
                // Matching uses exact string equality, so paths that differ only in case or by a
                // trailing separator count as different.
                if (!MotionDirectoryList.Contains(folderPath))
                {
                    MotionDirectoryList.Add(folderPath);  // Add the selected folder
                }
                else
                {
                    dialoglauncher.ShowErrorMessageBox("Existed directory","This directory has already been added");
                }
            }
        }           
    }

    public void RestoreDefaults()
    {
        // A provider with no preferences yields only the default motion directory. The working
        // directory is left unchanged.
        var tempRecentViewModels = new OptionDirectoryProvider(preferences: null);
        
        // Populate MotionDirectoryList with the items from the temporary list
        MotionDirectoryList.Clear(); // Clear the current items

        foreach (var item in tempRecentViewModels.motionDirectoryList)
        {
            MotionDirectoryList.Add(item); // Add the items from the temp list
        }

        int defaultThreads = Environment.ProcessorCount;
        if (defaultThreads < 1) defaultThreads = 1;
        MaxConcurrentAnalyses = defaultThreads;
    }

    public void RemoveSelectedMotionDirectory()
    {
        if (SelectedMotionDirectory != null && MotionDirectoryList.Contains(SelectedMotionDirectory))
        {
            MotionDirectoryList.Remove(SelectedMotionDirectory);
        }
    }

    public void OnCancel()
    {
        Close();
    }


    public void SavePreferences()
    {       
        // The provider's list is cleared and refilled in place rather than replaced, so anything
        // holding that list sees the new contents.
        optionDirVM.motionDirectoryList.Clear();
      
        foreach (var directory in MotionDirectoryList)
        {
            optionDirVM.motionDirectoryList.Add(directory);
        }

        optionDirVM.workingDirectory = WorkingDirectory;
        // Clamp to a safe range and persist in UI
        int clamped = Math.Clamp(MaxConcurrentAnalyses, 1, DeepSoilPreferences.MaxConcurrentAnalysesUpperLimit);
        // Writing the clamped value back, e.g. 0 becoming 1 or 500 becoming 256, keeps the dialog
        // showing the number that is stored.
        MaxConcurrentAnalyses = clamped;
        preferences.maxConcurrentAnalyses = clamped;
        OkayAction?.Invoke();
    }

    public void CancelAction()
    {
        // Only the motion-directory list is compared, element by element and in order. A
        // reordering therefore counts as a change, while edits to the working directory or the
        // thread limit do not trigger the prompt.
        bool changeFlag = !Enumerable.SequenceEqual(optionDirVM.motionDirectoryList, MotionDirectoryList);
        if (changeFlag)
        {
            var launcher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            bool response = launcher.ShowOkCancelErrorMessageBox("Unsaved Changes", "Changes to the motion directory list have not been saved.\n\nClick OK to save changes, or Cancel to discard them.");
            if (response)
            {
                //save preferences
                SavePreferences();
            }
        }

        OnCancel();
    }

    #endregion

    #region Getters and Setters
    public bool IsMetric
    {
        get => preferences.isMetric;
        // Writes straight into the preferences and raises PropertyChanged only when the value
        // differs, so Cancel does not undo it.
        set =>  SetProperty(preferences.isMetric, value,preferences, (m, v) => m.isMetric = v);
    }

    /// <summary>
    /// Bound UI uses this to disable removing the last entry; RemoveSelectedMotionDirectory does
    /// not check it itself.
    /// </summary>
    public bool CanRemoveMotionDirectory => MotionDirectoryList.Count > 1;

    #endregion

    #region Commands
    public ICommand BrowseCommand { get; private set; }
    public ICommand CancelCommand { get; private set; }
    public ICommand RestoreDefaultsCommand { get; private set; }
    public ICommand RemoveMotionDirectoryCommand { get; private set; }
    public ICommand SaveCommand { get; private set; }
    public ICommand selectWorkingDirectoryCommand { get; private set; }
    public ICommand ClearRecentFilesAndFoldersCommand { get; private set; }
    #endregion Commands

    /// <summary>
    /// Unlike the other settings, this saves at once. It then broadcasts
    /// RecentFilesFoldersChangedMessage so listeners can refresh their recent lists before the
    /// confirmation appears.
    /// </summary>
    private void ClearRecentFilesAndFolders()
    {
        if (preferences?.RecentFilesFolders == null) return;
        preferences.RecentFilesFolders.RecentFiles.Clear();
        preferences.RecentFilesFolders.RecentFolders.Clear();
        preferences.SavePreferences();
        WeakReferenceMessenger.Default.Send(new RecentFilesFoldersChangedMessage());
        var launcher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
        launcher?.ShowErrorMessageBox("Done", "Recent files and folders cleared!");
    }
}
