/*
 * Pairs one menu command with its list of shortcut strings and turns those strings back into key
 * objects through IKeyHelper. An entry is built either as a copy of another entry or from a
 * command's gesture text.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.KeyboardShortcuts
{
    public class KeyboardShortcut : IKeyboardShortcut
    {
        public ISearchableUICommand searchableCommand { get; }
        public IList<string> shortcuts { get; set; } = new List<string>();
        /// <summary>
        /// The list is copied, so editing this entry leaves the source unchanged.
        /// </summary>
        public KeyboardShortcut(IKeyboardShortcut other)
        {
            searchableCommand = other.searchableCommand;
            shortcuts = new List<string>(other.shortcuts);
        }

        public KeyboardShortcut(ISearchableUICommand uiCommand, IKeyHelper keyHelper)
        {
            searchableCommand = uiCommand;
            string? inputGestureText = uiCommand.InputGestureText;
            // Spaces are removed and the text is split on commas: "Ctrl + S, F12" gives "Ctrl+S"
            // and "F12". Null or empty text leaves the list empty.
            string text = inputGestureText != null ? inputGestureText.Replace(" ", string.Empty) : string.Empty;
            if (inputGestureText != null && !string.IsNullOrEmpty(inputGestureText))
            {
                string[] list = text.Split(',');
                foreach (var x in list)
                {
                    shortcuts.Add(x);
                }
            }
        }

        /// <summary>
        /// Keeps only strings whose final key resolves and is not the None key.
        /// </summary>
        public static IList<IKeyModel> rebuild_keys(IList<string> shortcuts, IKeyHelper keyHelper)
        {
            var keys = new List<IKeyModel>();
            foreach (var shortcut in shortcuts)
            {
                IKeyModel? key = getKey(keyHelper, shortcut);
                if (key != null && !keyHelper.IsNoneKey(key))
                    keys.Add(key);
            }
            return keys;
        }

        /// <summary>
        /// Uses only the trimmed text after the last '+': "Ctrl+Shift+S" gives "S". A null
        /// keyHelper gives null.
        /// </summary>
        public static IKeyModel? getKey(IKeyHelper keyHelper, string inputShortcut)
        {
            string keyOnly;
            if (inputShortcut.Contains("+"))
            {
                keyOnly = inputShortcut.Substring(inputShortcut.LastIndexOf("+") + 1);
            }
            else
                keyOnly = inputShortcut;
            keyOnly = keyOnly.Trim();
            return keyHelper?.KeyFromString(keyOnly);
        }
    }
}
