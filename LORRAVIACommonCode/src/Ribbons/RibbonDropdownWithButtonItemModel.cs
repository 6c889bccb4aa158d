/*
 * Dropdown list of sub commands paired with a button; it adds nothing to the dropdown model it
 * extends.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonDropdownWithButtonItemModel : RibbonDropdownItemModel
{
	public RibbonDropdownWithButtonItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(subCommands, uiCommand, caption, alternateCaption) { }


}
