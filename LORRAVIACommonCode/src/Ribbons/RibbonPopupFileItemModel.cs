/*
 * File menu entry that opens a submenu. It keeps its own copy of the sub commands and hands them
 * to search as children. Because it is itself a popup, the entry stays out of search results while
 * its children are still searched.
 */
namespace LORRAVIA.CommonCode.Ribbons;
using System.Collections.Generic;
using System.Linq;

public class RibbonPopupFileItemModel : RibbonFileItemModel
{
	public List<RibbonItemModel> Commands { get; private set; } = new List<RibbonItemModel>();
	public RibbonPopupFileItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, caption, alternateCaption)
	{
		if (subCommands != null && subCommands.Count > 0)
		{
			Commands.AddRange(subCommands);
		}
	}
	public override bool isPopup { get => true; }

	/// <summary>
	/// The sub commands, exposed as children for searching
	/// </summary>
	public override IList<ISearchableUICommand>? searchableChildren => Commands.Cast<ISearchableUICommand>().ToList();
}
