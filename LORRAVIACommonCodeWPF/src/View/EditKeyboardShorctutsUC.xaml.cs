/*
 * Connects a keyboard-shortcut editing view to an EditKeyboardShortcutsViewModel held in
 * DataContext. On the first Loaded with such a view model, it subscribes local methods to the view
 * model's callbacks. The view model can then clear and append alert text, show a warning popup,
 * sort the current-keys list, and set the assign box text and caret. In the other direction, UI
 * event handlers forward key presses, selection changes, mouse downs and a confirmed reset to the
 * view model. Each handler does nothing when DataContext is not that view model.
 */
namespace LORRAVIA.CommonCode_WPF.View;

using DevExpress.Xpf.Grid;
using LORRAVIA.CommonCode.KeyboardShortcuts;
using LORRAVIA.CommonCode_WPF.KeyboardShortcuts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

public partial class EditKeyboardShorctutsUC : UserControl
{
    public EditKeyboardShorctutsUC()
    {
        InitializeComponent();
        Loaded += EditKeyboardShorctutsUC_Loaded;
    }
    private void ClearAlertText()
    {
        // Setting Text to empty also removes every inline, so the Add calls that follow start from
        // a blank block.
        AlertTextBlock.Text = string.Empty;
    }
    private void AddAlertTextInline(string text)
    {
        if (text != null)
        {
            AlertTextBlock.Inlines.Add(text);
        }
    }

    private void AddAlertTextInlineBold(string text)
    {
        if (text != null)
        {
            // Wrapping the Run in Bold makes only this fragment bold within the same text block.
            AlertTextBlock.Inlines.Add(new Bold(new Run(text)));
        }
    }

    private void ShowErrorBox(string text)
    {
        // The popup is anchored at the assign button's top-left corner, converted to screen
        // coordinates. Parent as Window is null when the control's parent is not a Window.
        new NotificationWindow(AssignButton.PointToScreen(new Point(0, 0)), "Single key shortcuts are not allowed (Function keys are the exception)", Parent as Window, "Warning").Show();
    }

    /// <summary>
    /// The handlers are added once, on the first Loaded with the view model set, so reloading
    /// the control does not subscribe them again.
    /// </summary>
    private void EditKeyboardShorctutsUC_Loaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel input)
        {
            Loaded -= EditKeyboardShorctutsUC_Loaded;
            input.ClearAlertText += ClearAlertText;
            input.AddAlertTextInline += AddAlertTextInline;
            input.AddAlertTextInlineBold += AddAlertTextInlineBold;
            input.showErrorBox += ShowErrorBox;
            input.SortDescriptions += this.SortDescriptions;
            input.SetAssignTextCaretIndex += SetAssignTextCaretIndex;
            input.SetAssignText += SetAssignText;
        }
    }

    private void CommandsTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            viewModel.HandleCommandsTreeViewSelectedItemChanged(e.NewValue);
        }
    }

    private void SetAssignTextCaretIndex(int index)
    {
        AssignTextBox.CaretIndex = index;
    }

    private void SetAssignText(string input)
    {
        AssignTextBox.Text = input;
    }

    void SortDescriptions()
    {
        // A SortDescription with an empty property name sorts the items by their own value,
        // ascending. Each call adds one more entry to the collection.
        CurrentKeysListBox.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription(string.Empty, System.ComponentModel.ListSortDirection.Ascending));
    }

    private void AssignTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so the
            // real key is taken here. Handled stops the text box from typing the key itself,
            // leaving its text to the view model.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            viewModel.OnTextAssignPreviewKeyDown(new KeyModel(key));
            e.Handled = true;
        }
    }

    private void SearchBar_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            // The event is not marked handled, so the key still reaches the search bar as normal
            // typing.
            viewModel.HandleSearchBarPreviewKeyDown(new KeyModel(e.Key));

        }
    }

    private void TextAssign_KeyUp(object sender, KeyEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            viewModel.HandleTextAssign_KeyUp();
        }

    }

    private void CommandsTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            viewModel.IsSearch = false;
        }
    }

    private void SearchBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            // An index of -1 clears the current-keys list selection once the user clicks into the
            // search bar.
            viewModel.CurrentKeysListBoxSelectedIndex = -1;
        }
    }

    private void ResetDefaults(object sender, RoutedEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            const string message =
            "Reset all shortcut keys to defaults?";
            const string caption = "Reset All";
            var result = MessageBox.Show(message, caption,
            MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Only an explicit Yes resets the shortcuts; No or closing the box leaves them
            // unchanged.
            if (result == MessageBoxResult.Yes)
            {
                viewModel.HandleResetDefaults();
            }
        }
    }

    private void CurrentKeysListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is EditKeyboardShortcutsViewModel viewModel)
        {
            viewModel.HandleKeySelectionChanged();
        }

    }
}
