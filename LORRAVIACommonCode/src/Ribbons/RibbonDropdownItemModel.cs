using System.Collections.Generic;

namespace LORRAVIA.CommonCode.Ribbons;

/// <summary>
/// Its sub-items are copied, and it counts as a popup, so search neither adds it nor visits its
/// children, because searchableChildren stays null.
/// </summary>
public class RibbonDropdownItemModel : RibbonItemModel /** A popup item holding sub commands
												         *  This is used for the dropdown lists on when dropdown w/ button is clicked
												         */
{
	public List<RibbonItemModel> Commands { get; private set; } = new List<RibbonItemModel>();
	public RibbonDropdownItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, uiCommand.Icon, caption, alternateCaption)
	{
		if (subCommands != null && subCommands.Count > 0)
		{
			Commands.AddRange(subCommands);
		}
	}
	/// <summary>
	/// Has no command and no icon, so Execute does nothing and IsEnabled is false.
	/// </summary>
	public RibbonDropdownItemModel(IList<RibbonItemModel> subCommands)
	{
		if (subCommands != null && subCommands.Count > 0)
		{
			Commands.AddRange(subCommands);
		}
	}

	public override bool isPopup => true;
}
