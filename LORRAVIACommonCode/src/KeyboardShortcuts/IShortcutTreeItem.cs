/*
 * Contract for a shortcut tree node with header, command, and expanded and bold flags; its
 * children use the same interface, so trees can nest.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.KeyboardShortcuts;
public interface IShortcutTreeItem
{
    public ISearchableUICommand searchableCommand { get; set; }
    public string Header { get; set; }
    public bool IsExpanded { get; set; }
    public bool IsFontBold { get; set; }
    public IList<IShortcutTreeItem> Items { get; set; }  //must be IShortcutTreeItem 
}
