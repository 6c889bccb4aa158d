/*
 * Backs a dialog for editing the keyboard shortcuts of menu commands. The constructor builds a
 * tree of commands under one root node and sets up a working list of shortcut entries that the
 * dialog edits in place. The view reports tree selections, list selections and key presses through
 * the Handle and On methods, and the view model answers through the Action callbacks for alerts,
 * caret and sorting. Selecting a leaf sets selectedLocation, which Assign, RemoveButton and
 * DisplayShortcuts all act on. AcceptButton saves the working list and applies it to the menu, and
 * HandleResetDefaults restores copies of the initial assignment.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;

namespace LORRAVIA.CommonCode.KeyboardShortcuts
{
    public partial class EditKeyboardShortcutsViewModel : DialogViewModelBase
    {
        public override string DefaultTitle => "Edit Keyboard Shortcuts";
        /// <summary>
        /// View-supplied callbacks; every call site here uses ?.Invoke, so a callback left unset
        /// just skips that UI update.
        /// </summary>
        public System.Action<string> showErrorBox { get; set; }
        public System.Action ExitAction { get; set; }
        public System.Action SortDescriptions { get; set; }
        public System.Action ClearAlertText { get; set; }
        public System.Action<string> SetAssignText { get; set; }
        public System.Action<string> AddAlertTextInline { get; set; }
        public System.Action<string> AddAlertTextInlineBold { get; set; }
        public System.Action<int> SetAssignTextCaretIndex { get; set; }

        /// <summary>
        /// Holds the root node bound to the tree. recursive_search clears it on every call, so
        /// whoever starts a rebuild must add root again afterwards.
        /// </summary>
        public ObservableCollection<IShortcutTreeItem> treeViewItems { get; } = new ObservableCollection<IShortcutTreeItem>();

        [ObservableProperty]
        private bool isSearch;

        [ObservableProperty]
        private IShortcutTreeItem commandsTreeViewSelectedItem;

        [ObservableProperty]
        private string assignText = string.Empty;

        [ObservableProperty]
        private bool currentKeysListBoxEnabled;

        [ObservableProperty]
        private int currentKeysListBoxSelectedIndex;

        [ObservableProperty]
        private string currentKeysListBoxSelectedItem;

        /// <summary>
        /// DisplayShortcuts replaces this with a new list or null instead of editing it, so the
        /// generated setter sees a new reference and raises a change.
        /// </summary>
        [ObservableProperty]
        private List<string> currentKeysSource = new List<string>();

        [ObservableProperty]
        private bool assignButtonEnabled;
        /// <summary>
        /// Result of the constructor's initial assignment; HandleResetDefaults only copies from it.
        /// </summary>
        private IList<IKeyboardShortcut> default_shortcuts { get; }
        /// <summary>
        /// Working list: Assign, RemoveButton and HandleResetDefaults change it, and AcceptButton
        /// saves and applies it.
        /// </summary>
        private IList<IKeyboardShortcut> allShortcuts { get; }
        /// <summary>
        /// Key text captured for assignment; emptied when rejected, and an empty value keeps Assign
        /// disabled.
        /// </summary>
        private string input { get; set; }
        private IKeyModel inputKey { get; set; }
        private IList<ISearchableUICommand> menu_item_list { get; set; }
        private IShortcutTreeItem root { get; set; }
        /// <summary>
        /// Titles whose shortcuts may not be changed; a null list locks nothing.
        /// </summary>
        private IList<string> lockedMenuItems { get; }
        public List<IShortcutTreeItem> treeViewSource { get; set; } = new List<IShortcutTreeItem>();
        /// <summary>
        /// Case-insensitive match anywhere in the header, where * matches any run of characters and
        /// every other character is literal. Example: "sa*as" escapes to sa\*as, becomes sa.*?as
        /// and matches "Save As". A null or empty search matches everything, which is how
        /// recursive_search shows the full tree.
        /// </summary>
        private static bool does_word_match_menu_item(string menu_item_header, string search_word)
        {
            if (string.IsNullOrEmpty(search_word))
                return true;
            search_word = Regex.Escape(search_word).Replace("\\*", ".*?");
            Regex propertyNameRegex = new Regex(@"(?i)" + search_word + @"(?-i)");
            return propertyNameRegex.IsMatch(menu_item_header);
        }

        /// <summary>
        /// True only when the selected command has a non-null title that is not locked. It is
        /// computed from selectedLocation, so the two selection handlers raise a change for it and
        /// for canRemove.
        /// </summary>
        public bool canAssignText
        {
            get
            {
                if (this.selectedLocation?.searchableCommand?.uiCommand?.Title != null)
                {
                    if (lockedMenuItems?.Contains(this.selectedLocation.searchableCommand.uiCommand.Title) ?? false)
                    {
                        return false;
                    }
                    else
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Same rule as canAssignText.
        /// </summary>
        public bool canRemove
        {
            get
            {
                if (this.selectedLocation?.searchableCommand?.uiCommand?.Title != null)
                {
                    if (lockedMenuItems?.Contains(this.selectedLocation.searchableCommand.uiCommand.Title) ?? false)
                    {
                        return false;
                    }
                    else
                        return true;
                }
                return false;
            }
        }



        public IKeyboardShortcut selectedLocation { get; set; }
        private IKeyHelper keyHelper { get; set; }
        private string selectedShortcut { get; set; } = string.Empty;
        string settingsFileLocation { get; set; }
        public EditKeyboardShortcutsViewModel(string settingsFileLocation, IList<ISearchableUICommand> _menu_item_list, IKeyHelper keyHelper, IList<string> lockedMenuItems)
        {
            this.lockedMenuItems = lockedMenuItems;
            this.keyHelper = keyHelper;
            this.settingsFileLocation = settingsFileLocation;
            menu_item_list = _menu_item_list;
            CurrentKeysListBoxEnabled = false;
            AssignButtonEnabled = false;
            input = string.Empty;
            selectedLocation = null;
            selectedShortcut = string.Empty;
            IsSearch = false;
            root = new ShortcutTreeViewItem();
            allShortcuts = new List<IKeyboardShortcut>();
            //We must create an initial keyboard assignment first - using the command text itself.
            this.default_shortcuts = KeyboardShortcutHelper.AssignShortcuts(false, _menu_item_list, keyHelper, allShortcuts, null);
            root.Header = "Menu Commands";
            // An empty search builds the full tree. recursive_search empties treeViewItems, so
            // root is added only after it returns.
            recursive_search(string.Empty, menu_item_list, root);
            treeViewItems.Add(root);
        }

        /// <summary>
        /// Each set runs DoASearch, which rebuilds the tree only while IsSearch is true.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                this.OnPropertyChanged("SearchText");
                this.DoASearch(searchText);
            }
        }

        private string searchText = string.Empty;
        /// <summary>
        /// Matches the list box's selected text against the selected command's shortcuts. On a
        /// match it stores selectedShortcut for RemoveButton and shows the command's description.
        /// Without a match selectedShortcut stays empty, so Remove has nothing to remove.
        /// </summary>
        public void HandleKeySelectionChanged()
        {
            ResetShortcutsBox();

            selectedShortcut = string.Empty;
            if (this.selectedLocation != null)
            {
                foreach (var s in this.selectedLocation.shortcuts)
                {
                    if (CurrentKeysListBoxSelectedItem != null && CurrentKeysListBoxSelectedItem.ToString() == s)
                    {
                        selectedShortcut = s;
                        DisplayShortcuts();

                        ClearAlertText?.Invoke();
                        AddAlertTextInline?.Invoke(this.selectedLocation.searchableCommand.uiCommand?.Description);
                    }
                }
            }
            this.OnPropertyChanged("canAssignText");
            this.OnPropertyChanged("canRemove");
        }

        /// <summary>
        /// Refills the working list with copies of the defaults, so later edits leave
        /// default_shortcuts unchanged.
        /// </summary>
        public void HandleResetDefaults()
        {
            allShortcuts.Clear();
            if (this.default_shortcuts != null)
            {
                foreach (var xx in this.default_shortcuts)
                    allShortcuts.Add(new KeyboardShortcut(xx));
            }

            KeyboardShortcutHelper.AddBindings(this.menu_item_list, allShortcuts, this.keyHelper);
            KeyboardShortcutHelper.AssignShortcutsToMenu(menu_item_list, allShortcuts);

            // Clearing the search also rebuilds the tree when search mode is on.
            this.SearchText = string.Empty;
            this.ResetShortcutsBox();
            this.DisplayShortcuts();

            // If deleting the settings file throws, the reset list is saved to that path instead,
            // so the file holds the defaults.
            try
            {
                if (System.IO.File.Exists(this.settingsFileLocation))
                    System.IO.File.Delete(this.settingsFileLocation);
            }
            catch (Exception)
            {
                KeyboardShortcutHelper.SaveToFile(this.allShortcuts, this.settingsFileLocation);
            }

            Close();
        }

        /// <summary>
        /// Adds the commands that match search to parent as tree items. A leaf carries its command
        /// and is skipped if it does not match. A group whose own title matches takes all its
        /// descendants, collapsed. Any other group is searched recursively and is expanded while a
        /// search is active. A group is added only if it gained children, and a group whose
        /// hasChildren is false is dropped. Example: searching "save" under a File group that does
        /// not match gives File, expanded, with only the leaves containing "save".
        /// </summary>
        private void recursive_search(string search, IList<ISearchableUICommand> commands, IShortcutTreeItem parent)
        {
            if (search == null) return;

            // This also runs on every recursive call, so treeViewItems is empty after any rebuild
            // until the caller adds root again.
            this.treeViewItems.Clear();
            // loop through each object in the list
            foreach (var vm in commands)
            {
                ShortcutTreeViewItem tree_item = new ShortcutTreeViewItem();

                // Matching leaves and groups are both shown in bold.
                if (!string.IsNullOrEmpty(search))
                {
                    if (does_word_match_menu_item(MenuItemModel.CleanHeader(vm.uiCommand?.Title), search))
                    {
                        tree_item.IsFontBold = true;
                    }
                }

                // check for leaf nodes
                if (vm.searchableChildren == null || vm.searchableChildren.Count == 0)
                {
                    if (!string.IsNullOrEmpty(search))
                    {
                        if (!does_word_match_menu_item(MenuItemModel.CleanHeader(vm.uiCommand?.Title), search))
                        {
                            continue;
                        }

                    }
                    tree_item.Header = MenuItemModel.CleanHeader(vm.uiCommand?.Title);
                    tree_item.searchableCommand = vm;
                    parent.Items.Add(tree_item);
                }
                else
                {
                    bool remove_it = false;

                    string testTrimText = MenuItemModel.CleanHeader(vm.uiCommand?.Title);

                    // Submenus whose title starts with "Recent" are left out directly under File.
                    if (parent.Header == "File" && testTrimText.StartsWith("Recent"))
                    {
                        remove_it = true;

                    }

                    if (vm.hasChildren && remove_it == false)
                    {
                        tree_item.Header = testTrimText;
                        // With an empty search this branch is always taken, which gives the full
                        // tree collapsed.
                        if (does_word_match_menu_item(testTrimText, search))
                        {
                            // An empty search here includes every descendant of the matching
                            // group.
                            recursive_search(string.Empty, vm.searchableChildren, tree_item);
                            if (tree_item.Items.Count != 0)
                            {
                                parent.Items.Add(tree_item);
                            }
                            this.CollapseAllNodes(tree_item);
                            tree_item.IsExpanded = false;
                        }
                        else
                        {
                            recursive_search(search, vm.searchableChildren, tree_item);
                            if (tree_item.Items.Count != 0)
                            {
                                parent.Items.Add(tree_item);
                            }
                            if (!string.IsNullOrEmpty(search))
                            {
                                tree_item.IsExpanded = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and refills root in place, then adds it again because recursive_search emptied
        /// treeViewItems. The keys list is refreshed either way.
        /// </summary>
        void DoASearch(string text)
        {
            if (IsSearch && text != null)
            {
                root.Items.Clear();
                recursive_search(text, menu_item_list, root);
                this.treeViewItems.Add(root);
            }

            this.DisplayShortcuts();
        }

        public void ResetShortcutsBox()
        {
            input = string.Empty;
            AssignButtonEnabled = false;
            AssignText = input;
        }

        /// <summary>
        /// Lists the shortcuts of the entry that is the same object as selectedLocation; with no
        /// selection the source becomes null. SortDescriptions then lets the view re-sort.
        /// </summary>
        public void DisplayShortcuts()
        {
            if (this.selectedLocation != null)
            {
                List<string> options = new List<string>();
                for (int i = 0; i < allShortcuts.Count; i++)
                {
                    if (this.selectedLocation == allShortcuts[i])
                    {
                        for (int j = 0; j < allShortcuts[i].shortcuts.Count; j++)
                        {
                            options.Add(allShortcuts[i].shortcuts[j]);
                        }
                    }
                }
                CurrentKeysSource = options;
            }
            else
                CurrentKeysSource = null;

            SortDescriptions?.Invoke();
        }

        /// <summary>
        /// Checks the captured input on key release and sets AssignButtonEnabled. Input starting
        /// with "Shift" is rejected and emptied. Otherwise the input, with spaces removed, is
        /// compared with every existing shortcut. A clash names the owning command. If that owner
        /// is locked, Assign stays disabled. An unlocked owner only gets a warning, because Assign
        /// takes the shortcut from it.
        /// </summary>
        public void HandleTextAssign_KeyUp()
        {
            if (input.Length >= 5)
            {
                if (input.Substring(0, 5) == "Shift")
                {
                    ClearAlertText?.Invoke();
                    AddAlertTextInline?.Invoke($"A keyboard shortcut with just the SHIFT modifier key is invalid. Please try another input.");
                    AssignButtonEnabled = false;
                    input = string.Empty;
                }
            }
            bool can_assign_key = true;
            if (!string.IsNullOrEmpty(input) && this.selectedLocation != null)
            {
                string compactInput = input.Replace(" ", string.Empty);

                for (int i = 0; i < allShortcuts.Count; i++)
                {
                    foreach (string shortcut in allShortcuts[i].shortcuts)
                    {
                        // The break only leaves this entry's shortcut list; later entries are
                        // still checked, and each clash clears and rewrites the alert.
                        if (shortcut == compactInput)
                        {
                            string? title = allShortcuts[i].searchableCommand.uiCommand?.Title;

                            ClearAlertText?.Invoke();
                            AddAlertTextInline?.Invoke($"The keyboard shortcut ");
                            AddAlertTextInlineBold?.Invoke(shortcut.Replace(" ", string.Empty));
                            AddAlertTextInline?.Invoke($" is already assigned to ");
                            AddAlertTextInlineBold?.Invoke(MenuItemModel.CleanHeader(title));
                            if (title != null)
                            {
                                if (lockedMenuItems?.Contains(title) ?? false)
                                {
                                    AddAlertTextInline?.Invoke(" and cannot be changed.");
                                    can_assign_key = false;
                                    break;
                                }
                            }
                            AddAlertTextInline?.Invoke(" and will be removed from it on reassignment.");
                            break;
                        }

                    }
                }
            }


            // Empty input, including input just emptied by the Shift check, disables Assign.
            if (!string.IsNullOrEmpty(input))
            {
                AssignButtonEnabled = can_assign_key;
            }
            else
            {
                AssignButtonEnabled = false;
            }
            AssignText = input;
        }

        /// <summary>
        /// Moves the captured shortcut onto the selected command. A key that is not a function key
        /// needs a modifier. The shortcut is first removed from the entries that hold it, then
        /// added to each entry whose command Name equals the selected one's; two null names compare
        /// equal. The menu argument is only checked for null.
        /// </summary>
        private void Assign(IList<ISearchableUICommand> menu)
        {
            if (menu == null || inputKey == null || this.selectedLocation == null)
                return;
            if (!string.IsNullOrEmpty(input))
            {
                if (!this.keyHelper.IsFunctionKey(inputKey) && this.keyHelper.GetModifiers(input).isNone)
                {
                    showErrorBox?.Invoke("Single key shortcuts are not allowed (Function keys are the exception)");
                    this.ResetShortcutsBox();
                    return;
                }
                input = input.Replace(" ", string.Empty);
                for (int i = 0; i < allShortcuts.Count; i++)
                {
                    for (int j = 0; j < allShortcuts[i].shortcuts.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(input) && allShortcuts[i].shortcuts[j] == input)
                        {
                            // Removes one occurrence and leaves the inner loop, so the index never
                            // walks a list that just shrank.
                            allShortcuts[i].shortcuts.Remove(input);
                            break;
                        }
                    }
                }
                for (int i = 0; i < allShortcuts.Count; i++)
                {
                    if (allShortcuts[i].searchableCommand.uiCommand?.Name == this.selectedLocation.searchableCommand.uiCommand?.Name)
                    {
                        allShortcuts[i].shortcuts.Add(input);
                    }
                }
            }
            this.ResetShortcutsBox();
            DisplayShortcuts();
        }

        /// <summary>
        /// Captures a key press in the assign box. keyHelper turns the key into text, which is
        /// stored and shown, and the caret moves to the end. When the next-to-last character is
        /// '+', input is emptied while AssignText keeps the text, so the next key-up leaves Assign
        /// disabled.
        /// </summary>
        public void OnTextAssignPreviewKeyDown(IKeyModel inputKey)
        {
            this.inputKey = inputKey;
            this.ResetShortcutsBox();
            ClearAlertText?.Invoke();
            AddAlertTextInline?.Invoke(this.selectedLocation?.searchableCommand?.uiCommand?.Description);
            input = keyHelper.getUserInputString(inputKey);
            AssignText = input;
            if (input.Length >= 2)
                if (input[input.Length - 2] == '+')
                    input = string.Empty;

            SetAssignTextCaretIndex?.Invoke(AssignText.Length);
        }

        /// <summary>
        /// Expands depth-first, root included, skipping null children.
        /// </summary>
        private void ExpandAllNodes(IShortcutTreeItem rootItem)
        {
            foreach (var item in rootItem.Items)
            {
                if (item != null)
                {
                    this.ExpandAllNodes(item);
                    item.IsExpanded = true;
                }
            }

            rootItem.IsExpanded = true;
        }

        /// <summary>
        /// Collapses every node depth-first, root included.
        /// </summary>
        private void CollapseAllNodes(IShortcutTreeItem rootItem)
        {
            foreach (var item in rootItem.Items)
            {
                this.CollapseAllNodes(item);
                item.IsExpanded = false;
            }
            rootItem.IsExpanded = false;
        }

        /// <summary>
        /// Removes the shortcut picked in HandleKeySelectionChanged from every entry whose cleaned
        /// title equals the selected command's, so entries that share a title all lose it. With
        /// nothing picked, it only refreshes the list.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.RelayCommandGenerator", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "Source generated delegate")]
        [RelayCommand]
        private void RemoveButton()
        {
            if (!string.IsNullOrEmpty(this.selectedShortcut) && this.selectedLocation != null)
            {
                string header = MenuItemModel.CleanHeader(this.selectedLocation.searchableCommand?.uiCommand?.Title);
                foreach (IKeyboardShortcut item in allShortcuts)
                {
                    if (MenuItemModel.CleanHeader(item.searchableCommand.uiCommand?.Title) == header)
                        item.shortcuts.Remove(this.selectedShortcut);
                }
            }
            DisplayShortcuts();
        }

        /// <summary>
        /// Runs Assign, then disables the button and puts the command's description back in place
        /// of any clash warning.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.RelayCommandGenerator", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "Source generated delegate")]
        [RelayCommand]
        private void AssignButton()
        {
            Assign(this.menu_item_list);
            AssignButtonEnabled = false;

            if (this.selectedLocation != null)
            {
                ClearAlertText?.Invoke();
                AddAlertTextInline?.Invoke(this.selectedLocation.searchableCommand.uiCommand?.Description);
            }
        }

        /// <summary>
        /// Saves the working list when a settings path is set, applies it to the menu, then reloads
        /// allShortcuts from that file before calling OkayAction. The save has to come first so the
        /// reload reads the edited shortcuts.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.RelayCommandGenerator", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "Source generated delegate")]
        [RelayCommand]
        private void AcceptButton()
        {
            if (!string.IsNullOrEmpty(this.settingsFileLocation))
                KeyboardShortcutHelper.SaveToFile(this.allShortcuts, this.settingsFileLocation);
            KeyboardShortcutHelper.AddBindings(this.menu_item_list, allShortcuts, this.keyHelper);
            KeyboardShortcutHelper.AssignShortcutsToMenu(this.menu_item_list, allShortcuts);
            if (!string.IsNullOrEmpty(this.settingsFileLocation))
                KeyboardShortcutHelper.LoadShortcutsFromFile(this.allShortcuts, this.settingsFileLocation, this.keyHelper);
            this.OkayAction?.Invoke();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.RelayCommandGenerator", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "Source generated delegate")]
        [RelayCommand]
        private void ExpandAll()
        {
            ExpandAllNodes(this.root);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.RelayCommandGenerator", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "Source generated delegate")]
        [RelayCommand]
        private void CollapseAll()
        {
            CollapseAllNodes(this.root);
        }

        /// <summary>
        /// Any key in the search box turns on search mode and drops the selection, so Assign has no
        /// target. Return searches at once.
        /// </summary>
        public void HandleSearchBarPreviewKeyDown(IKeyModel key)
        {
            this.IsSearch = true;
            this.CurrentKeysListBoxSelectedIndex = -1;
            this.selectedLocation = null;
            this.AssignButtonEnabled = false;
            if (key.keyName == "Return")
            {
                this.DoASearch(this.SearchText);
            }
        }

        /// <summary>
        /// Clears all state tied to the previous selection. It then makes the first entry whose
        /// command is the same object as the item's the new selectedLocation and enables the keys
        /// list. An item with no such entry leaves the list disabled.
        /// </summary>
        public void HandleCommandsTreeViewSelectedItemChanged(object newItem)
        {
            this.CommandsTreeViewSelectedItem = newItem as IShortcutTreeItem;

            ResetShortcutsBox();
            this.selectedLocation = null;
            this.selectedShortcut = string.Empty;
            this.ClearAlertText?.Invoke();
            bool found = false;
            ShortcutTreeViewItem tree_item = CommandsTreeViewSelectedItem as ShortcutTreeViewItem;
            if (tree_item != null && root.Items.Count != 0)
            {
                // SearchText is set while IsSearch still has its old value, so in search mode the
                // tree is filtered once by the selected header. Clearing IsSearch afterwards stops
                // later text changes from rebuilding it.
                SearchText = tree_item.Header.ToString();
                IsSearch = false;
                foreach (var keyboardShortcut in this.allShortcuts)
                {
                    if (!found && tree_item.searchableCommand == keyboardShortcut.searchableCommand)
                    {
                        this.selectedLocation = keyboardShortcut;
                        ClearAlertText?.Invoke();
                        AddAlertTextInline?.Invoke(this.selectedLocation.searchableCommand.uiCommand?.Description);
                        this.CurrentKeysListBoxEnabled = true;
                        found = true;
                    }
                }
            }
            if (!found)
            {
                this.CurrentKeysListBoxEnabled = false;
            }
            this.DisplayShortcuts();
            this.OnPropertyChanged("canAssignText");
            this.OnPropertyChanged("canRemove");
        }
    }
}
