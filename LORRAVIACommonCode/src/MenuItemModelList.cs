/*
 * Observable collection of menu item models with a shortcut for emptiness.
 */
using System.Collections.ObjectModel;

namespace LORRAVIA.CommonCode
{
    public class MenuItemModelList : ObservableCollection<MenuItemModel>
    {
        public bool IsEmpty => Count == 0;
    }
}
