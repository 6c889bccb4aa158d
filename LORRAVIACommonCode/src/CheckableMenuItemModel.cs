/*
 * Menu item model that adds an observable checked flag, which starts false.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public partial class CheckableMenuItemModel : MenuItemModel
    {
        [ObservableProperty]
        private bool isChecked = false;

        public CheckableMenuItemModel()
        {
        }
    }
}
