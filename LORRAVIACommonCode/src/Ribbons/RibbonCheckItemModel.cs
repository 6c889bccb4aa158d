/*
 * Ribbon item whose check state is read from its command; IsChecked is false when the command
 * isn't checkable or is null.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonCheckItemModel : RibbonItemModel
{

	public RibbonCheckItemModel(IUICommandModel uiCommand, string caption, string alternateCaption = "")
		: base(uiCommand, uiCommand.Icon, caption, alternateCaption) { }

	public bool IsChecked => this.checkableUICommand?.IsChecked ?? false;
	public ICheckableUICommandModel? checkableUICommand => this.uiCommand as ICheckableUICommandModel;
}
