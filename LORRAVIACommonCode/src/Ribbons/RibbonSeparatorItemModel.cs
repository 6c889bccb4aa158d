/*
 * Divider between ribbon or menu items, marked by the ISeperatorModel interface.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode.Ribbons;

public class RibbonSeparatorItemModel : RibbonItemModel, ISeperatorModel
{
	public RibbonSeparatorItemModel() { }
}
