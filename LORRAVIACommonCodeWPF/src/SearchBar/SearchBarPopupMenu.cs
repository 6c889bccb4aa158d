using System;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using LORRAVIA.CommonCode.SearchBar;
using System.Windows;
using System.ComponentModel;

namespace LORRAVIA.CommonCode_WPF.SearchBar
{
    /// <summary>
    /// DevExpress.Xpf.Bars.PopupMenu didnt allow correct focus gain and keydown event handling
    /// Override was done to call the right handlers to imitate keyboard input
    /// </summary>
    public class SearchBarPopupMenu : PopupMenu
    {
        /// <summary>
        /// Set by a mouse-up or the Enter key; the Closed handler reads it to decide whether the
        /// search text is cleared.
        /// </summary>
        private bool clickHandled { get; set; }

        /// <summary>
        /// All handlers are attached once, here, for the whole life of the menu.
        /// </summary>
        public SearchBarPopupMenu()
        {
            Closed += SearchBarPopupMenu_Closed;
            DataContextChanged += SearchBarPopupMenu_DataContextChanged;
            PreviewMouseUp += SearchBarPopupMenu_MouseClickUp;
            PreviewGotKeyboardFocus += SearchBarPopupMenu_PreviewGotKeyboardFocus;
            PreviewKeyDown += SearchBarPopupMenu_PreviewKeyDown;
            Opened += SearchBarPopupMenu_Opened;
        }

        /// <summary>
        /// Subscribe to changes of the ViewModel data context object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBarPopupMenu_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a SearchBarItemModel data context is watched. A non-matching context adds no
            // handler, and the previous model's handler is not removed.
            var model = e.NewValue as SearchBarItemModel;
            if (model != null)
            {
                model.PropertyChanged += SearchBarItemModel_PropertyChanged;
            }
        }

        /// <summary>
        /// event handler on data context property change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBarItemModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only a change of popupGainKeyboardFocus triggers the focus move; other property
            // changes are ignored.
            if (e.PropertyName == nameof(SearchBarItemModel.popupGainKeyboardFocus))
            {
                focusAndKeyDown();
            }
        }

        /// <summary>
        /// Popup open event, moves keyboard focus into the popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBarPopupMenu_Opened(object? sender, EventArgs e)
        {
            // The focus move also runs on each open, so a popup opened while the model already
            // asks for focus gets it right away.
            focusAndKeyDown();
        }

        /// <summary>
        /// handles raised events for the keyboard
        /// </summary>
        private void focusAndKeyDown()
        {
            // Does nothing unless the model is a SearchBarItemModel with popupGainKeyboardFocus
            // set to true.
            var vm = DataContext as SearchBarItemModel;
            if (vm?.popupGainKeyboardFocus == true)
            {
                // isKeyDownMessage is cleared before the synthetic key is raised.
                vm.isKeyDownMessage = false;
                // A Down key press is built on the primary keyboard and raised as KeyDown on the
                // popup content. Focusing first lets the content treat it as a real arrow press
                // into the items.
                KeyEventArgs _args = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Down) { RoutedEvent = Keyboard.KeyDownEvent };
                new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Down) { RoutedEvent = Keyboard.PreviewKeyDownEvent };
                (((Child as BarPopupBorderControl)?.Content) as Control)?.Focus();
                (((Child as BarPopupBorderControl)?.Content) as Control)?.RaiseEvent(_args);
            }
        }

        /// <summary>
        /// Watches for and handles the key down on popup input change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBarPopupMenu_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter matters here; it counts as a choice, like a mouse click, so closing
            // afterwards clears the search text.
            var vm = DataContext;
            switch (e.Key)
            {
                case Key.Enter:
                    clickHandled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// While the model says the popup must not take focus, incoming keyboard focus is marked
        /// handled, so focus can stay in the search box. A null model does not block focus.
        /// </summary>
        private void SearchBarPopupMenu_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var vm = DataContext as SearchBarItemModel;
            if (vm?.popupGainKeyboardFocus == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any mouse button release inside the popup counts as a choice.
        /// </summary>
        private void SearchBarPopupMenu_MouseClickUp(object sender, MouseButtonEventArgs e)
        {
            clickHandled = true;
        }

        /// <summary>
        /// Search text is cleared only after a click or Enter. Closing by other means keeps what
        /// the user typed.
        /// </summary>
        private void SearchBarPopupMenu_Closed(object? sender, EventArgs e)
        {
            if (clickHandled)
            {
                clickHandled = false;
                var vm = DataContext as SearchBarItemModel;
                if(vm is not null)
                    vm.SearchText = String.Empty;
            }
        }
    }
}
