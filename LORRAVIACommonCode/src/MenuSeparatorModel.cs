/*
 * Otherwise empty menu item model that also implements the ISeperatorModel marker.
 */
namespace LORRAVIA.CommonCode
{
    public class MenuSeparatorModel : MenuItemModel, ISeperatorModel
    {
        public MenuSeparatorModel() : base()
        {
        }
    }
}
