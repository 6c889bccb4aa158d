/*
 * Intercepts keys before the DevExpress search control processes them, and coordinates keyboard
 * focus with the popup through a SearchBarItemModel data context. Down arrow marks the key
 * handled, clears isFocused, sets popupGainKeyboardFocus and calls keyDownMessage. Any other key
 * clears a set popupGainKeyboardFocus flag.
 */
using LORRAVIA.CommonCode.SearchBar;
using System.Windows.Input;
using System.Windows;

namespace LORRAVIA.CommonCode_WPF.SearchBar
{
    public class SearchTitleBarControl : DevExpress.Xpf.Editors.SearchControl
    {
        public SearchTitleBarControl()
        {
            PreviewKeyDown += SearchTitleBarControl_PreviewKeyDown;
        }
        private void SearchTitleBarControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == (Key.Down))
            {
                var dataContext = DataContext as SearchBarItemModel;
                if (dataContext != null)
                {
                    // Marking the preview event handled keeps the Down key from reaching the base
                    // search control's own KeyDown handling.
                    e.Handled = true;
                    dataContext.isFocused = false;
                    dataContext.popupGainKeyboardFocus = true;
                    dataContext.keyDownMessage();
                }            
            }
            else
            {
                var dataContext = DataContext as SearchBarItemModel;
                if (dataContext != null && dataContext.popupGainKeyboardFocus)
                {
                    dataContext.popupGainKeyboardFocus = false;
                }
            }
        }
    }
}
