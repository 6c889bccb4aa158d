/*
 * Ribbon item for a page header that takes its icon from the given command.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public class PageHeaderItemModel : RibbonItemModel
{
	public PageHeaderItemModel() { }
	public PageHeaderItemModel(IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, uiCommand.Icon, caption, alternateCaption) { }
}
