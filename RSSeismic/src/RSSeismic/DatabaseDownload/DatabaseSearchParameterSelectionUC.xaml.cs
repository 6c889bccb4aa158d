using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DeepSoilProject.ViewModels;

namespace RSSeismic.DatabaseDownload;

public partial class DatabaseSearchParameterSelectionUC : UserControl
{
    public DatabaseSearchParameterSelectionUC()
    {
        InitializeComponent();
        DataContextChanged += SearchParameters_DataContextChanged;
    }

    /// <summary>
    /// The page's add command only calls its hook, so the hook opens the parameter picker.
    /// </summary>
    private void SearchParameters_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is DatabaseSearchParameterSelectionVM viewModel)
            viewModel.OnAddParamters = () => FilterPicker.IsOpen = true;
    }

    /// <summary>
    /// The filter says whether one option or several may be chosen; the list starts from what the
    /// filter already holds.
    /// </summary>
    private void OptionsList_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is ListBox list && list.DataContext is GenericFilterVM filter)
        {
            list.SelectionMode = filter.MultipleSelections ? SelectionMode.Multiple : SelectionMode.Single;
            if (filter.SelectedItems is IEnumerable<object> selected)
                foreach (object item in selected.ToList())
                    list.SelectedItems.Add(item);
            else
                list.SelectedItem = filter.SelectedItems;
        }
    }

    /// <summary>
    /// ListBox.SelectedItems cannot be bound: a multiple choice goes to the filter as a new list,
    /// a single one as the item itself.
    /// </summary>
    private void OptionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox list && list.DataContext is GenericFilterVM filter)
            filter.SelectedItems = filter.MultipleSelections ? list.SelectedItems.Cast<object>().ToList() : list.SelectedItem;
    }
}
