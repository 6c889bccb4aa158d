/*
 * Check item for the file menu, built exactly as a ribbon check item.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonFileCheckItemModel : RibbonCheckItemModel
{
	public RibbonFileCheckItemModel(IUICommandModel uiCommand, string caption, string alternateCaption = "") 
		: base(uiCommand, caption, alternateCaption) { }
}
