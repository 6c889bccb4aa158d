/*
 * Static factory helpers that build ribbon, file menu and quick access item models and add them to
 * a view model or group. Most factories use the command's own caption when the caption argument is
 * null or empty, and pick a style where one matters. CreateRecentFiles assembles the Open popup
 * from heading buttons, separators and numbered recent folder and file items. The command name of
 * each numbered item carries the number that item uses to look up its caption.
 */
using System;
using System.Collections.Generic;
using LORRAVIA.CommonCode.Ribbons;

namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonCreator
{
	/// <summary>
	/// Appends to MenuItems in list order without checking for duplicates; neither the view model
	/// nor the list may be null.
	/// </summary>
	public static void CreateFileMenu(RibbonViewModel ribbonViewModel, List<RibbonItemModel> menuItemModels)
	{
		foreach (RibbonItemModel ribbonItemModel in menuItemModels)
		{
			ribbonViewModel.MenuItems.Add(ribbonItemModel);
		}
	}

	/// <summary>
	/// Passes header straight through as the caption, with no fallback to the command's caption.
	/// </summary>
	public static RibbonItemModel CreateFileMenuItem(IUICommandModel uiCommandModel, string header)
	{
		return new RibbonFileItemModel(uiCommandModel, header);
	}

	/// <summary>
	/// An empty caption is passed through unchanged; there is no fallback to the command's caption
	/// here.
	/// </summary>
	public static RibbonItemModel CreateFileMenuCheckItem(IUICommandModel uiCommandModel, string caption = "", string alternateCaption = "")
	{
		return new RibbonFileCheckItemModel(uiCommandModel, caption, alternateCaption);
	}
	/// <summary>
	/// Create a menu item in the top-left file icon that contains a submenu list
	/// </summary>
	/// <param name="subCommands">The RibbonItemModels that comprise the submenu</param>
	/// <param name="uiCommandModel">The UICommand to execute</param>
	/// <param name="caption">The text displayed on the button</param>
	/// <param name="alternateCaption">An alternate name if we run out of space</param>
	/// <returns></returns>
	public static RibbonItemModel CreateFileMenuPopupItem(IList<RibbonItemModel> subCommands, IUICommandModel uiCommandModel, string caption = "", string alternateCaption = "")
	{
		return new RibbonPopupNoCommandFileItemModel(subCommands, uiCommandModel, caption, alternateCaption);
	}

	/// <summary>
	/// fileCount is embedded in the command name, e.g. 3 gives "OpenRecentFile3UICommand", which
	/// RibbonRecentFileItemModel parses back to 3 to fetch its caption.
	/// </summary>
	public static RibbonItemModel CreateRecentFileMenuItem(IRecentFileFolders rff, int fileCount, string openFileIcon)
	{
		UICommandModel uiCommandModel = new UICommandModel();
		// This is how we know it's a file
		uiCommandModel.Name = $"OpenRecentFile{fileCount}UICommand";

		uiCommandModel.Description = "Open a project that was recently viewed";

		uiCommandModel.Caption = "Open Recent Project";

		RibbonItemModel recentFileItem = new RibbonRecentFileItemModel(rff, uiCommandModel);
		// Only the first entry gets the icon, so the list shows a single icon at its head.
		if (fileCount == 1)
		{
			recentFileItem.Icon = openFileIcon;
		}

		return recentFileItem;
	}

	/// <summary>
	/// Same scheme as recent files with the "OpenRecentFolder" prefix, e.g. 2 gives
	/// "OpenRecentFolder2UICommand".
	/// </summary>
	public static RibbonItemModel CreateRecentFolderMenuItem(IRecentFileFolders rff, int folderCount, string openFolderIcon)
	{
		UICommandModel uiCommandModel = new UICommandModel();
		uiCommandModel.Name = $"OpenRecentFolder{folderCount}UICommand";
		uiCommandModel.Description = "Open a file from a folder that was recently accessed";
		uiCommandModel.Caption = "Open Recent Folder";

		RibbonItemModel recentFolderItem = new RibbonRecentFolderItemModel(rff, uiCommandModel);
		if (folderCount == 1)
		{
			recentFolderItem.Icon = openFolderIcon;
		}

		return recentFolderItem;
	}

	/// <summary>
	/// Creates the Open popup holding the recent folders and recent files.
	/// </summary>
	/// <param name="rff"></param>
	/// <param name="numRecentFolders"></param>
	/// <param name="numRecentFiles"></param>
	/// <returns></returns>
	public static RibbonPopupFileItemModel CreateRecentFiles(IRecentFileFolders rff, int numRecentFolders = 10, int numRecentFiles = 10)
	{
		// Order is two heading buttons, a separator, the folders, a separator, then the files;
		// with the defaults 10 and 10 that is 3 + 10 + 1 + 10 = 24 items.
		List<RibbonItemModel> recentItems = new List<RibbonItemModel>()
		{
			CreateFileMenuItem(new UICommandModel(),"Examples Folder"),
			CreateFileMenuItem(new UICommandModel(),"Tutorials Folder"),
			CreateRibbonSeparatorItemModel() // Bottom border for the heading buttons
		};

		// Counts start at 1, so the first folder is the one given the icon.
		for (int i = 0; i < numRecentFolders; i++)
		{
			recentItems.Add(CreateRecentFolderMenuItem(rff, i + 1, "OpenFolder"));
		}

		recentItems.Add(CreateRibbonSeparatorItemModel()); //Top border for recent file buttons

		for (int i = 0; i < numRecentFiles; i++)
		{
			recentItems.Add(CreateRecentFileMenuItem(rff, i + 1, "OpenFile"));
		}

		// The popup's own command is given only a name; the popup carries the sub items.
		return new RibbonPopupFileItemModel(recentItems, new UICommandModel() { Name = $"OpenFileUICommand" }, "Open");
	}

	public static QuickAccessItemModel CreateQuickAccessItemModel(IUICommandModel uiCommandModel, string caption, string alternateCaption = "")
	{
		// The caption falls back to the command's caption when it is null or empty.
		return new QuickAccessItemModel(uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel?.Caption : caption, alternateCaption);
	}

	public static PageHeaderItemModel CreatePageHeaderItemModel(IUICommandModel uiCommandModel, string caption, string alternateCaption = "")
	{
		return new PageHeaderItemModel(uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption);
	}

	/// <summary>
	/// A null group or a null Commands list silently drops the item.
	/// </summary>
	public static void AddToGroup(RibbonTabGroupModel group, RibbonItemModel item)
	{
		group?.Commands?.Add(item);
	}
	/// <summary>
	/// Tags are added to the item even when the group is null and nothing was added to it.
	/// </summary>
	public static void AddToGroup(RibbonTabGroupModel group, RibbonItemModel item, IList<string> tags)
	{
		AddToGroup(group, item);
		item.AddTags(tags);
	}

	/// <summary>
	/// Uses the command's icon; the caption falls back to the command's caption when it is null or
	/// empty.
	/// </summary>
	public static RibbonItemModel CreateRibbonItemModel(IUICommandModel uiCommandModel, string caption, string alternateCaption = "")
	{
		return new RibbonItemModel(uiCommandModel, uiCommandModel.Icon, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption);
	}

	public static RibbonSeparatorItemModel CreateRibbonSeparatorItemModel()
	{
		return new RibbonSeparatorItemModel();
	}

	/// <summary>
	/// ribbonText only chooses the style: empty gives SmallWithoutText, anything else gives
	/// SmallWithText; it is never shown as text here.
	/// </summary>
	public static RibbonItemModel CreateSmallRibbonItemModel(IUICommandModel uiCommandModel, string ribbonText, string caption, string alternateCaption = "")
	{
		RibbonItemModel ribbonItemModel = CreateRibbonItemModel(uiCommandModel, caption, alternateCaption);
		ribbonItemModel.ribbonStyle = String.IsNullOrEmpty(ribbonText) ? RibbonItemStyle.SmallWithoutText : RibbonItemStyle.SmallWithText;
		return ribbonItemModel;
	}

	/// <summary>
	/// Same as CreateRibbonItemModel but forced to the Large style.
	/// </summary>
	public static RibbonItemModel CreateLargeRibbonItemModel(IUICommandModel uiCommandModel, string caption, string alternateCaption = "")
	{
		RibbonItemModel ribbonItemModel = CreateRibbonItemModel(uiCommandModel, caption, alternateCaption);
		ribbonItemModel.ribbonStyle = RibbonItemStyle.Large;
		return ribbonItemModel;
	}

	public static RibbonCheckItemModel CreateRibbonCheckItemModel(IUICommandModel uiCommandModel, string caption, string alternateCaption = "")
	{
		return new RibbonCheckItemModel(uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption);
	}

	/// <summary>
	/// Null or empty subCommands give a dropdown with no entries.
	/// </summary>
	public static RibbonDropdownItemModel CreateRibbonDropdownItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommandModel, string caption = "", string alternateCaption="")
	{
		return new RibbonDropdownItemModel(subCommands, uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption);
	}

	/// <summary>
	/// Forces the Large style, unlike the plain dropdown, which keeps the default style.
	/// </summary>
	public static RibbonDropdownWithButtonItemModel CreateRibbonDropdownWithButtonItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommandModel, string caption = "", string alternateCaption="")
	{
		return new RibbonDropdownWithButtonItemModel(subCommands, uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption) { ribbonStyle = RibbonItemStyle.Large };
	}
	/// <summary>
	/// Keeps the default style; IsChecked comes from the command when it is a
	/// CheckableUICommandModel.
	/// </summary>
	public static RibbonDropdownWithButtonCheckItemModel CreateRibbonDropdownWithButtonCheckItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommandModel, string caption = "", string alternateCaption="")
	{
		return new RibbonDropdownWithButtonCheckItemModel(subCommands, uiCommandModel, String.IsNullOrEmpty(caption) ? uiCommandModel.Caption : caption, alternateCaption);
	}
}
