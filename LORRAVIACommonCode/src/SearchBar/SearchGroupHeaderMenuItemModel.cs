/*
 * A menu item model built only from a header string, which reports itself as never a popup and
 * always enabled.
 */
namespace LORRAVIA.CommonCode.SearchBar
{
    public class SearchGroupHeaderMenuItemModel : MenuItemModel
    {
        public SearchGroupHeaderMenuItemModel(string header)
        {
            Header = header;
        }

        public override bool isPopup => false;

        public override bool IsEnabled => true;
    }
}
