/*
 * Contract linking a searchable command to its editable list of shortcut strings.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.KeyboardShortcuts;

public interface IKeyboardShortcut
{
    public ISearchableUICommand searchableCommand { get; }
    public IList<string> shortcuts { get; set; }
}
