/*
 * Plain file menu entry; the command overload takes its icon from the command.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonFileItemModel : RibbonItemModel
{
	public RibbonFileItemModel() { }
	public RibbonFileItemModel(IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, uiCommand.Icon, caption, alternateCaption) { }

}
