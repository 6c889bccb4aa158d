/*
 * Dropdown with sub commands whose IsChecked reads the command as a CheckableUICommandModel,
 * giving false when the command is another type or null.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonDropdownWithButtonCheckItemModel : RibbonDropdownItemModel
{
	public RibbonDropdownWithButtonCheckItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(subCommands, uiCommand, caption, alternateCaption) { }

	public bool IsChecked => (this.uiCommand as CheckableUICommandModel)?.IsChecked ?? false;
	public override bool isPopup => true;
}
