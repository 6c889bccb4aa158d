/*
 * File menu popup created by CreateFileMenuPopupItem; it behaves the same as the popup it extends,
 * including its search children.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonPopupNoCommandFileItemModel : RibbonPopupFileItemModel
{
	public RibbonPopupNoCommandFileItemModel(IList<RibbonItemModel> subCommands, IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(subCommands, uiCommand, caption, alternateCaption) { }
}
