/*
 * Hosts the test-hole grid and connects it to its view model. When an
 * ImportRSLogTestHoleSelectionVM becomes the DataContext, the control gives it a callback that
 * returns the grid's filtered and sorted rows, and it listens for requests to reapply the layer
 * filter. While the view model's toggle is set, that filter hides rows whose NumLayers is zero.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using DeepSoilProject.ViewModels;

namespace RSSeismic.ImportRSLog;

public partial class ImportRSLogTestHoleSelectionUC : UserControl
{

    public ImportRSLogTestHoleSelectionUC()
    {
        InitializeComponent();
        Loaded += Grid_Loaded;
        DataContextChanged += Grid_DataContextChanged;
    }

    private void Grid_Loaded(object? sender, RoutedEventArgs e)
    {
        TestHoleDataGrid.Focus();
    }

    /// <summary>
    /// Callback method to obtain filtered data from grid.
    /// </summary>
    private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is ImportRSLogTestHoleSelectionVM viewModel)
        {
            // Lets the view model read the rows as the user currently sees them, after the grid's
            // filtering and sorting.
            viewModel.GetFilteredData += GetFilteredData;
            viewModel.OnApplyFilter += ApplyFilter;
            // Applies the current toggle state at once rather than waiting for the first
            // OnApplyFilter.
            ApplyFilter();
        }
    }

    /// <summary>
    /// Narrows the grid to the test holes that have layers while the view model's toggle is set.
    /// </summary>
    private void ApplyFilter()
    {
        if (DataContext is ImportRSLogTestHoleSelectionVM viewModel)
            TestHoleDataGrid.FilterCriteria = viewModel.ShowOnlyTestHolesWithDiscontinuities ? CriteriaOperator.Parse("[NumLayers] > 0") : null;
    }

    private IList GetFilteredData() => TestHoleDataGrid.DataController.GetAllFilteredAndSortedRows();

    /// <summary>
    /// Flips the row indicator check box on mouse press and marks the event handled, so the press
    /// is not passed on to the grid.
    /// </summary>
    private void RowIndicatorCheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is CheckBox checkBox)
        {
            checkBox.Focus();
            // IsChecked is a nullable bool, so an indeterminate (null) state stays null when
            // negated.
            checkBox.IsChecked = !checkBox.IsChecked;
            e.Handled = true;
        }
    }
}
