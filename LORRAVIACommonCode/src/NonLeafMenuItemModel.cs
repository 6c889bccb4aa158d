/*
 * Menu item model that reports itself as a popup, unlike the base model.
 */
namespace LORRAVIA.CommonCode
{
    public class NonLeafMenuItemModel : MenuItemModel
    {
        public NonLeafMenuItemModel()
        {
        }

        public override bool isPopup => true;
    }
}
