/*
 * Menu entry for one recent file whose caption is looked up from the number embedded in its
 * command name; it is hidden when no name comes back.
 */
using LORRAVIA.CommonCode.Ribbons;
using System;

namespace LORRAVIA.CommonCode.Ribbons;
public class RibbonRecentFileItemModel : RibbonFileItemModel
{
	protected IRecentFileFolders recentFileFolders;
	public RibbonRecentFileItemModel(IRecentFileFolders rff, IUICommandModel uiCommand)
		: base(uiCommand, string.Empty)
	{
		recentFileFolders = rff;
		// recentFileFolders must be set first because GetRecentName reads it; the virtual prefix
		// and lookup run from this constructor, so overrides must not depend on subclass state.
		Caption = GetRecentName(ParseRecentFileName(uiCommand.Name, prefixString));
		IsCommandVisible = String.IsNullOrEmpty(Caption) ? false : true;
	}

	protected virtual string? GetRecentName(int zero_based_index) => recentFileFolders?.GetRecentFileName(zero_based_index);

	/// <summary>
	/// Example: "OpenRecentFile3UICommand" with prefix "OpenRecentFile" gives 3, while a name
	/// without a number before "UICommand" gives -1.
	/// </summary>
	public static int ParseRecentFileName(string name, string prefixString)
	{
		const string uiCommandString = "UICommand";
		if (!String.IsNullOrEmpty(name))
		{
			if (name?.IndexOf(prefixString) != -1)
			{
				string? str = name?.Substring(prefixString.Length, name.Length - prefixString.Length);
				if (str?.IndexOf(uiCommandString) != -1)
				{
					if (Int32.TryParse(str?.Substring(0, str.IndexOf(uiCommandString)), out int entry))
						return entry;
				}
			}
		}
		return -1;
	}
	protected virtual string prefixString => "OpenRecentFile";

}
