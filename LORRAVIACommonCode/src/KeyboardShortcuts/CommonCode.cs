/*
 * Holds the view-model tree behind a ribbon UI (categories contain tabs, tabs contain groups,
 * groups contain commands) plus a node type for a keyboard-shortcut tree, all built on MVVM
 * Toolkit observable objects. RibbonViewModel owns the root collections and walks the hierarchy to
 * flatten commands for search, to find a command by its uiCommand name, to re-add commands so
 * bound views refresh, and to push a context object down to contextual tabs and groups. Each
 * contextual tab or group passes that object to its own visibilityUpdater delegate, which decides
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA.CommonCode.KeyboardShortcuts
{
	public partial class ShortcutTreeViewItem : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, IShortcutTreeItem
	{
		/// <summary>
		/// The toolkit generates an IsFontBold property from this field that raises
		/// PropertyChanged; Header and Items are plain properties and raise nothing when
		/// reassigned.
		/// </summary>
		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isFontBold;

		public string Header { get; set; } = string.Empty;

		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isExpanded = true;

		/// <summary>
		/// Child nodes, which make this type a tree.
		/// </summary>
		public IList<IShortcutTreeItem> Items { get; set; } = new List<IShortcutTreeItem>();
		public ISearchableUICommand searchableCommand { get; set; }

		public ShortcutTreeViewItem()
		{
		}
	}
}
namespace LORRAVIA.CommonCode.Ribbons
{
	public partial class RibbonTabGroupModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, System.Windows.Input.ICommand
	{
		public virtual string Name { get; set; }

		public virtual string Icon { get; set; } = string.Empty;

		/// <summary>
		/// Ordinary groups start visible; the contextual tab further down starts hidden instead.
		/// </summary>
		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isVisible = true;

		public RibbonTabGroupModel()
		{
			Commands = new System.Collections.ObjectModel.ObservableCollection<RibbonItemModel>();
		}

		/// <summary>
		/// Gets the commands in this group.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<RibbonItemModel> Commands { get; private set; }

		/// <summary>
		/// Clears the commands.
		/// </summary>
		public void Clear()
		{
			this.Commands.Clear();
		}

		/// <summary>
		/// Adds a range of new commands
		/// </summary>
		/// <param name="newCommands">The list of the actual commands to add</param>
		public void AddRange(IList<RibbonItemModel> newCommands)
		{
			foreach(var item in newCommands)
			{
				this.Commands.Add(item);
			}
		}

		public event EventHandler _canExecuteChanged;

		bool _canExecute;

		/// <summary>
		/// Returns true whatever the parameter, so any control bound to the group stays enabled;
		/// the notification branch runs only while _canExecute is true.
		/// </summary>
		bool System.Windows.Input.ICommand.CanExecute(object parameter)
		{
			if(_canExecute)
			{
				_canExecuteChanged?.Invoke(this, new EventArgs()); ;
			}
			return true;
		}

		/// <summary>
		/// Explicit implementation that stores subscribers in the public _canExecuteChanged field.
		/// </summary>
		event EventHandler System.Windows.Input.ICommand.CanExecuteChanged
		{
			add
			{
				_canExecuteChanged += value;
			}
			remove
			{
				_canExecuteChanged -= value;
			}
		}

		void System.Windows.Input.ICommand.Execute(object parameter)
		{

		}
	}

	public partial class RibbonTabContextualGroupModel : RibbonTabGroupModel, IContextuallyVisible
	{
		/// <summary>
		/// Does nothing when no visibilityUpdater has been assigned; the delegate alone decides
		/// what the object means and what to change.
		/// </summary>
		public virtual void UpdateVisibility(object obj)
		{
			visibilityUpdater?.Invoke(obj);
		}

		public Action<Object> visibilityUpdater { get; set; }

		public RibbonTabContextualGroupModel()
		{
		}
	}

	public partial class RibbonContextualTabModel : RibbonTabModel, IContextuallyVisible
	{
		public RibbonContextualTabModel() : base()
		{
		}

		public virtual void UpdateVisibility(object obj)
		{
			visibilityUpdater?.Invoke(obj);
		}

		public Action<Object> visibilityUpdater { get; set; }

		/// <summary>
		/// Starts false, so a contextual tab stays hidden until its visibilityUpdater sets it.
		/// </summary>
		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isVisible;
	}

	public partial class RibbonTabModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
	{
		public string Name { get; set; }

		/// <summary>
		/// A plain List, so adding or removing groups raises no change notification; only each
		/// group's Commands collection notifies.
		/// </summary>
		public virtual List<RibbonTabGroupModel> Groups { get; private set; }

		public RibbonTabModel()
		{
			Groups = new List<RibbonTabGroupModel>();
		}

		/// <summary>
		/// Empties each group's commands before dropping the groups, so views bound to those
		/// Commands collections see them cleared.
		/// </summary>
		public void Clear()
		{
			foreach(var i in Groups)
			{
				i.Clear();
			}
			this.Groups.Clear();
		}

		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isTabSelected;

		public delegate void tabSetSelected(string viewModelName);
		public tabSetSelected tabSelectedAction;
	}

	public partial class CategoryContextualModel : CategoryModel
	{
		public CategoryContextualModel(string name) : base(name)
		{
		}

		[CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
		private bool isContextualVisible;
	}

	public partial class CategoryModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
	{
		public virtual string Name { get; set; }

		public virtual System.Collections.ObjectModel.ObservableCollection<RibbonTabModel> Tabs { get; private set; }

		public CategoryModel(string name)
		{
			Tabs = new System.Collections.ObjectModel.ObservableCollection<RibbonTabModel>();
			Name = name;
		}

		/// <summary>
		/// Clears each tab, and through it each group, before emptying Tabs.
		/// </summary>
		public void Clear()
		{
			foreach(var i in Tabs)
			{
				i.Clear();
			}
			this.Tabs.Clear();
		}
	}

	public class RibbonItemStyle
	{
		public RibbonItemStyle(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static IEnumerable<RibbonItemStyle> List()
		{
			yield return Default;
			yield return Large;
			yield return SmallWithText;
			yield return SmallWithoutText;
		}

		/// <summary>
		/// Matches names ignoring case, e.g. "small with text" gives SmallWithText; an unknown
		/// string or null gives null.
		/// </summary>
		public static RibbonItemStyle FromString(string roleString)
		{
			return List().FirstOrDefault(r => string.Equals(r.Name, roleString, StringComparison.OrdinalIgnoreCase));
		}

		public static RibbonItemStyle Default { get; } = new RibbonItemStyle("Default");
		public static RibbonItemStyle Large { get; } = new RibbonItemStyle("Large");
		public static RibbonItemStyle SmallWithText { get; } = new RibbonItemStyle("Small with text");
		public static RibbonItemStyle SmallWithoutText { get; } = new RibbonItemStyle("Small without text");
	}

	public partial class RibbonViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
	{
		#region Properties

		/// <summary>
		/// Gets the list of categories to show in the ribbon.
		/// </summary>
		public virtual System.Collections.ObjectModel.ObservableCollection<CategoryModel> Categories { get; } = new System.Collections.ObjectModel.ObservableCollection<CategoryModel>();

		/// <summary>
		/// Gets the menu items for Application main menu.
		/// </summary>
		public virtual System.Collections.ObjectModel.ObservableCollection<RibbonItemModel> MenuItems { get; } = new System.Collections.ObjectModel.ObservableCollection<RibbonItemModel>();

		/// <summary>
		/// Gets the commands for the quick access toolbar.
		/// </summary>
		public virtual System.Collections.ObjectModel.ObservableCollection<QuickAccessItemModel> QuickAccessItems { get; } = new System.Collections.ObjectModel.ObservableCollection<QuickAccessItemModel>();

		/// <summary>
		/// Gets the page header items; these are displayed to the right of the caption area.
		/// </summary>
		public virtual System.Collections.ObjectModel.ObservableCollection<RibbonItemModel> PageHeaderItems { get; } = new System.Collections.ObjectModel.ObservableCollection<RibbonItemModel>();

		#endregion Properties

		#region Methods

		public RibbonViewModel()
		{
		}

		/// <summary>
		/// Adds a whole level before descending into each item's children, so for [A, B] where A
		/// has child A1 the list grows to A, B, A1. A null list or an empty or null items argument
		/// returns without change.
		/// </summary>
		public static void recursivelyGetSearchableItems(List<ISearchableUICommand> listToReturn, IList<ISearchableUICommand> items)
		{
			if(listToReturn == null || items == null || items.Count == 0) { return; }
			listToReturn.AddRange(items);
			foreach(var item in items)
			{
				if(item.searchableChildren?.Count > 0)
				{
					recursivelyGetSearchableItems(listToReturn, item.searchableChildren);
				}
			}
		}

		/// <summary>
		/// Menu items are added at top level only; group commands are added and then every level of
		/// their searchableChildren follows.
		/// </summary>
		public IList<ISearchableUICommand> GetAllItems()
		{
			List<ISearchableUICommand> returnList = new List<ISearchableUICommand>();
			returnList.AddRange(this.MenuItems);
			foreach(var category in this.Categories)
			{
				foreach(var tab in category.Tabs)
				{
					foreach(var group in tab.Groups)
					{
						returnList.AddRange(group.Commands);
						foreach(var command in group.Commands)
						{
							recursivelyGetSearchableItems(returnList, command.searchableChildren);
						}
					}
				}
			}
			return returnList;
		}

		public void UpdateIcons()
		{
			foreach(var category in this.Categories)
			{
				foreach(var tab in category.Tabs)
				{
					foreach(var group in tab.Groups)
					{
						// Copying first is needed because Clear empties the collection being read;
						// clearing and re-adding raises Reset and Add notifications so bound views
						// rebuild each item, such as its icon.
						var items = group.Commands.ToList();
						group.Clear();
						group.AddRange(items);
					}
				}
			}
		}

		/// <summary>
		/// Only tabs and groups implementing IContextuallyVisible receive the object; categories
		/// and commands are not visited.
		/// </summary>
		public void UpdateContextual(Object dvm)
		{
			// update contextual visibilities
			foreach(var category in this.Categories)
			{
				foreach(var tab in category.Tabs)
				{
					if(tab is IContextuallyVisible) { (tab as IContextuallyVisible).UpdateVisibility(dvm); }
					foreach(var group in tab.Groups)
					{
						if(group is IContextuallyVisible) { (group as IContextuallyVisible).UpdateVisibility(dvm); }
					}
				}
			}
		}

		/// <summary>
		/// Descends only through popup commands that are RibbonDropdownItemModel, adding each one's
		/// Commands and then theirs; other popup commands and non-popup commands add nothing.
		/// </summary>
		private void recursiveAddPopupItems(List<ISearchableUICommand> returnList, IList<RibbonItemModel> commands)
		{
			foreach(var command in commands)
			{
				if(command.isPopup)
				{
					if(command is RibbonDropdownItemModel)
					{
						var d = (command as RibbonDropdownItemModel);
						returnList.AddRange(d.Commands);
						recursiveAddPopupItems(returnList, d.Commands);
					}
				}
			}
		}

		/// <summary>
		/// Unlike GetAllItems, leaves out MenuItems and follows dropdown Commands rather than
		/// searchableChildren.
		/// </summary>
		public IList<ISearchableUICommand> GetSearchableUICommands()
		{
			List<ISearchableUICommand> returnList = new List<ISearchableUICommand>();
			foreach(var category in this.Categories)
			{
				foreach(var tab in category.Tabs)
				{
					foreach(var group in tab.Groups)
					{
						returnList.AddRange(group.Commands);
						recursiveAddPopupItems(returnList, group.Commands);
					}
				}
			}
			return returnList;
		}

		/// <summary>
		/// Depth-first and returns the first match, checking a command before its children.
		/// Comparison is ordinal and case-sensitive; a null search string matches the first command
		/// whose uiCommand or its Name is null.
		/// </summary>
		private ISearchableUICommand recursiveSearchRibbon(string uiCommandString, IList<ISearchableUICommand> commands)
		{
			foreach(var command in commands)
			{
				if(command.uiCommand?.Name == uiCommandString)
				{
					return command;
				}
				if(command.searchableChildren?.Count > 0)
				{
					var returnCommand = recursiveSearchRibbon(uiCommandString, command.searchableChildren);
					if(returnCommand != null) return returnCommand;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when nothing matches and also when the first match is not a
		/// RibbonItemModel; the search does not go on to later matches.
		/// </summary>
		public RibbonItemModel GetRibbonItemModel(string uicommandID, IList<ISearchableUICommand> commands)
		{
			ISearchableUICommand foundItemCommand = recursiveSearchRibbon(uicommandID, commands);
			if(foundItemCommand is RibbonItemModel) return foundItemCommand as RibbonItemModel;

			return null;
		}

		#endregion
	}
}
