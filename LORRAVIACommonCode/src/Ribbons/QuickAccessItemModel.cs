/*
 * Quick access toolbar item whose icon is taken from the command it wraps.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public class QuickAccessItemModel : RibbonItemModel
{
	public QuickAccessItemModel() { }
	public QuickAccessItemModel(IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, uiCommand.Icon, caption, alternateCaption) { }
}
