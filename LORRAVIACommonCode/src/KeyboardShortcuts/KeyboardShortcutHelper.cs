using System.Data;
using System.IO;

namespace LORRAVIA.CommonCode.KeyboardShortcuts
{
    public static class KeyboardShortcutHelper
    {
        /// <summary>
        /// Builds the flat shortcut list from the menu tree, applies any saved overrides from the
        /// settings file, and optionally binds keys and sets menu text. Returns copies of the
        /// defaults taken before the file was applied, so callers can restore them later. A null
        /// allShortcuts starts an empty list, but the caller then cannot see the filled list.
        /// </summary>
        public static IList<IKeyboardShortcut> AssignShortcuts(bool bindShortcuts, IList<ISearchableUICommand> menu_item_list, IKeyHelper keyHelper, IList<IKeyboardShortcut> allShortcuts = null, string settingsFileLocation = null)
        {
            if (allShortcuts == null)
                allShortcuts = new List<IKeyboardShortcut>();

            // Initialize the main list
            initialize_shortcuts_from_menu(menu_item_list, allShortcuts, keyHelper);

            // keep a backup of the default shortcuts
            var defaultShortcuts = new List<IKeyboardShortcut>();
            // The copy has to be taken before LoadShortcutsFromFile runs, because loading replaces
            // and removes entries in allShortcuts.
            foreach ( var item in allShortcuts )
            {
                defaultShortcuts.Add(new KeyboardShortcut(item));
            }
            // override the defaults with the shortcuts saved in the settings file
            if ( settingsFileLocation != null && File.Exists(settingsFileLocation) )
                LoadShortcutsFromFile(allShortcuts, settingsFileLocation, keyHelper);

            // Add bindings and assign text to the menu
            if ( bindShortcuts )
            {
                // Bindings are applied before the menu text is set, and both read the list after
                // the file overrides.
                AddBindings(menu_item_list, allShortcuts, keyHelper);
                AssignShortcutsToMenu(menu_item_list, allShortcuts);
            }

            return defaultShortcuts;
        }

        /// <summary>
        /// Generates a list of all commands
        /// </summary>
        /// <param name="commands">The menu tree structure that will be traversed</param>
        /// <param name="allShortcuts">An empty list that will be filled to contain all commands in a flat structure</param>
        public static void initialize_shortcuts_from_menu(IList<ISearchableUICommand> commands, IList<IKeyboardShortcut> allShortcuts, IKeyHelper keyHelper)
        {
            if ( commands == null )
                return;

            // Only leaf items get a shortcut entry. A parent with children is walked recursively
            // and never added itself.
            foreach (var menu_item in commands )
            {
                // Check if item has children
                if ( menu_item.hasChildren )
                {
                    initialize_shortcuts_from_menu(menu_item.searchableChildren, allShortcuts, keyHelper);
                }
                else if ( menu_item != null )
                {
                    // Case where the item is a UI command
                    ISearchableUICommand uiCommand = menu_item;
                    // This adds one entry per leaf, in menu order, and that order is the order
                    // SaveToFile writes.
                    allShortcuts.Add(new KeyboardShortcut(uiCommand, keyHelper));
                }
            }
        }

        /// <summary>
        /// Goes through the list of all shortcuts and checks whether any shortcuts are found in more than one command
        /// </summary>
        /// <param name="allShortcuts">The entire list of all shortcuts</param>
        /// <exception cref="DuplicateNameException">If a duplicate shortcut is found</exception>
        public static void check_duplicates(IList<IKeyboardShortcut> allShortcuts)
        {
            // Iterate from the end of the list to the beginning
            for ( int i = allShortcuts.Count - 1; i > 0; i-- )
            {
                // Iterate through the different shortcuts assigned to the current item
                foreach ( string s in allShortcuts[i].shortcuts )
                {
                    // Convert the shortcut to lowercase
                    string lowerShortcut1 = s.ToLower();

                    // Check all shortcuts that come before the current shortcut
                    for ( int j = i - 1; j >= 0; j-- )
                    {
                        // Iterate through the list of all shortcuts assigned to the item
                        foreach ( string s2 in allShortcuts[j].shortcuts )
                        {
                            // Convert the shortcut to lowercase
                            string lowerShortcut2 = s2.ToLower();

                            // Check if the current shortcut is the same as the comparison shortcut and that the two commands are not the same 
                            if ( lowerShortcut1 == lowerShortcut2 && allShortcuts[j].searchableCommand.uiCommand != allShortcuts[i].searchableCommand.uiCommand )
                                throw new DuplicateNameException("Duplicate program shortcuts found! Check Xaml with command list for " + lowerShortcut1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each line is written as "#Name*$s1%$s2%". A command with no shortcuts writes "#Name*",
        /// which clears its shortcuts when loaded. Any IO error is swallowed, so a failed save
        /// leaves no trace.
        /// </summary>
        public static void SaveToFile(IList<IKeyboardShortcut> allShortcuts, string settingsFileLocation)
        {
            try
            {
                using ( TextWriter writer = new StreamWriter(File.Create(settingsFileLocation)) )
                {
                    //write shortcuts to a list in the style #(command name)*$(shortcut one)%$(shortcut two)%....(next shortcut)
                    for ( int i = 0; i < allShortcuts.Count; i++ )
                    {
                        // A null uiCommand writes an empty name between '#' and '*'.
                        writer.Write("#" + allShortcuts[i].searchableCommand.uiCommand?.Name + "*");
                        for ( int j = 0; j < allShortcuts[i].shortcuts.Count; j++ )
                        {
                            writer.Write("$" + allShortcuts[i].shortcuts[j] + "%");
                        }
                        writer.WriteLine("");
                    }
                    writer.Close();
                }
            }
            catch ( Exception ex ) { }
        }

        /// <summary>
        /// Reads lines written by SaveToFile. For each command, its shortcuts are replaced with the
        /// ones on the line, and those keys are removed from every other command, so the last line
        /// that names a key wins. Example: "#Save*$Ctrl+S%" gives Save [Ctrl+S] and removes Ctrl+S
        /// from all other commands. Any parse error stops the load silently, and the lines before
        /// it stay applied.
        /// </summary>
        public static void LoadShortcutsFromFile(IList<IKeyboardShortcut> allShortcuts, string settingsFileLocation, IKeyHelper keyHelper)
        {
            if ( settingsFileLocation == null )
                return;

            try
            {
                using ( StreamReader reader = new StreamReader(File.Open(settingsFileLocation, FileMode.Open, FileAccess.Read, FileShare.Read)) )
                {
                    String line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // An empty line makes line[0] throw. The catch below then ends the whole
                        // load.
                        if ( line[0] == '#' )
                        {
                            // The number of '$' characters sets how many shortcuts are parsed, so
                            // a '$' inside a key name would break the parse.
                            int num_shortcuts = line.Count(x => x == '$');

                            //isolate the command name
                            String commandName = line.Substring(1, line.IndexOf("*") - 1);

                            //clear the shortcuts for this command, if already set
                            for ( int i = 0; i < allShortcuts.Count; i++ )
                            {
                                if ( commandName == allShortcuts[i].searchableCommand.uiCommand?.Name )
                                {
                                    allShortcuts[i].shortcuts.Clear();
                                }
                            }


                            if ( line.Contains("$") )
                            {
                                //isolate the shortcuts
                                string shortcuts = line;

                                // This keeps the text from after '*' up to and including the last
                                // '%'. Example: "#A*$x%$y%" gives "$x%$y%".
                                shortcuts = shortcuts.Substring(shortcuts.IndexOf("*") + 1, shortcuts.LastIndexOf("%") - shortcuts.IndexOf("*"));

                                List<string> newShortcuts = new List<string>();
                                for ( int i = num_shortcuts; i > 0; i-- )
                                {
                                    // This takes the text between the first '$' and the first '%'.
                                    // The length index-1 assumes '$' is at position 0 of the
                                    // remaining text.
                                    string s = shortcuts.Substring(shortcuts.IndexOf("$") + 1, shortcuts.IndexOf("%") - 1);
                                    if ( i > 1 )
                                    {
                                        //chop off shortcuts in string
                                        shortcuts = shortcuts.Substring(shortcuts.IndexOf("%") + 1, shortcuts.LastIndexOf("%") - shortcuts.IndexOf("%"));
                                    }

                                    newShortcuts.Add(s);
                                }

                                for ( int i = 0; i < allShortcuts.Count; i++ )
                                {
                                    // If the current command is the right one
                                    if ( commandName == allShortcuts[i].searchableCommand.uiCommand?.Name )
                                    {
                                        // Every matching entry is given the same list instance.
                                        allShortcuts[i].shortcuts = newShortcuts;
                                    }
                                    // Case where the command is assigned to another shortcut
                                    else
                                    {
                                        // Search through all the shortcuts assigned to the program in reverse order, and remove the shortcuts that were found
                                        for ( int j = allShortcuts[i].shortcuts.Count - 1; j >= 0; j-- )
                                        {
                                            for ( int k = 0; k < num_shortcuts; k++ )
                                            {
                                                // The comparison is case-sensitive here, while
                                                // check_duplicates ignores case.
                                                if ( allShortcuts[i].shortcuts[j] == newShortcuts[k] )
                                                {
                                                    allShortcuts[i].shortcuts.RemoveAt(j);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch ( Exception ex ) { }
        }

        /// <summary>
        /// Assigns shortcut text to the menu (does not bind the shortcuts)
        /// </summary>
        /// <param name="commands">The menu structure</param>
        /// <param name="allShortcuts">List of all shortcuts that are being referred to</param>
        public static void AssignShortcutsToMenu(IList<ISearchableUICommand> commands, IList<IKeyboardShortcut> allShortcuts)
        {
            // The menu text shows at most the first two shortcuts, joined as "a , b". Empty
            // strings are skipped, but only the first two slots are looked at.
            if ( commands == null )
                return;

            foreach ( var menu_item in commands )
            {
                //check if MenuItem has children.  If it does, then add the children (assuming they're enabled)
                if ( menu_item.hasChildren )
                {
                    AssignShortcutsToMenu(menu_item.searchableChildren, allShortcuts);
                }
                else
                {
                    // Text is reset first so a command whose shortcuts were all removed shows
                    // none.
                    menu_item.InputGestureText = string.Empty;

                    // Iterate through the shortcuts and find the one that matches this menu_item
                    foreach ( IKeyboardShortcut shortcut in allShortcuts )
                    {
                        // Check if this menu item is the one we're looking for
                        if ( shortcut.searchableCommand.uiCommand == menu_item.uiCommand )
                        {
                            // Find the first 2 shortcuts that aren't empty and append them
                            for ( int j = 0; j < 2 && j < shortcut.shortcuts.Count; j++ )
                            {
                                if ( !String.IsNullOrEmpty(shortcut.shortcuts[j]) )
                                {
                                    if ( shortcut.shortcuts.Count == 1 )
                                    {
                                        menu_item.InputGestureText = shortcut.shortcuts[j];
                                    }
                                    else if ( shortcut.shortcuts.Count > 1 )
                                    {
                                        if ( j == 0 )
                                        {
                                            menu_item.InputGestureText = shortcut.shortcuts[j];
                                        }
                                        else if ( j == 1 )
                                        {
                                            // If slot 0 was empty, the text starts with " , ".
                                            menu_item.InputGestureText = menu_item.InputGestureText + " , " + shortcut.shortcuts[j];
                                        }
                                    }
                                }
                            }
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Clears the current bindings and reapplies all bindings stored in allShortcuts
        /// </summary>
        /// <param name="menu">The UI tree of components</param>
        /// <param name="allShortcuts">List of all commands and their respective shortcuts</param>
        public static void AddBindings(IList<ISearchableUICommand> menu, IList<IKeyboardShortcut> allShortcuts, IKeyHelper keyHelper)
        {
            // Clear the current shortcuts and start from scratch
            keyHelper.ClearBindings();

            // Process the recursive bindings
            AddBindings_recursive(menu, allShortcuts, keyHelper);
        }

        #region Private methods

        /// <summary>
        /// Recursive method that grabs the specified menu and loops through the UI tree, assigning bindings
        /// </summary>
        /// <param name="commands">The menu to loop through (recursive)</param>
        /// <param name="allShortcuts">The list of assigned shortcuts</param>
        private static void AddBindings_recursive(IList<ISearchableUICommand> commands, IList<IKeyboardShortcut> allShortcuts, IKeyHelper keyHelper)
        {
            // Commands are matched by uiCommand Name, unlike AssignShortcutsToMenu, which matches
            // by reference.
            if ( commands == null )
                return;

            foreach ( ISearchableUICommand menu_item in commands )
            {
                if ( menu_item != null )
                {
                    // If the menu item has children, search down those
                    if ( menu_item.hasChildren )
                    {
                        AddBindings_recursive(menu_item.searchableChildren, allShortcuts, keyHelper);
                    }
                    else
                    {
                        // First find out the menu item
                        foreach ( IKeyboardShortcut shortcut in allShortcuts )
                        {
                            if ( shortcut.searchableCommand.uiCommand != null )
                            {
                                // Check if the menu item is the right one
                                if ( shortcut.searchableCommand.uiCommand.Name == menu_item.uiCommand?.Name )
                                {
                                    // If so, then attach a command to every shortcut of that menu item
                                    for ( int j = 0; j < shortcut.shortcuts.Count; j++ )
                                    {
                                        // Each non-empty shortcut becomes its own binding. It is
                                        // upper-cased before the modifiers and key are parsed from
                                        // it.
                                        if ( !String.IsNullOrEmpty(shortcut.shortcuts[j]) )
                                        {
                                            // Capitalize the shortcut string
                                            string shortcutUpper = shortcut.shortcuts[j].ToUpper();

                                            // Calculate the modifier
                                            IModifierKey modifiers = keyHelper.GetModifiers(shortcutUpper);

                                            // Assign the key binding
                                            keyHelper.CreateKeyBinding(KeyboardShortcut.getKey(keyHelper, shortcutUpper), modifiers, (IUICommandModel)shortcut.searchableCommand.uiCommand!);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
