/*
 * Selects the first project row and focuses the grid once the control loads, and keeps the grid
 * filter in step with the view model's ShowOnlyProjectsWithTestHoles toggle. The view model raises
 * OnApplyFilter when that toggle needs to be reapplied.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using DeepSoilProject.ViewModels;

namespace RSSeismic.ImportRSLog;

public partial class ImportRSLogProjectSelectionUC : UserControl
{
    public ImportRSLogProjectSelectionUC()
    {
        InitializeComponent();
        Loaded += Grid_Loaded;
    }

    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        if(DataContext is ImportRSLogProjectSelectionVM viewModel)
        {
            viewModel.OnApplyFilter += ApplyFilter;
        }

        // Selection is only attempted when at least one row is visible.
        if (ProjectDataGrid.VisibleRowCount > 0)
            ProjectDataGrid.SelectItem(0);

        ProjectDataGrid.Focus();

        // Applies the current toggle state at load, before any OnApplyFilter request arrives.
        ApplyFilter();
    }

    /// <summary>
    /// Check the viewmodel to determine whether grid is in filtered or unfiltered mode.
    /// </summary>
    private void ApplyFilter()
    {
        if (DataContext is ImportRSLogProjectSelectionVM viewModel)
        {
            // With the toggle set, only rows whose TotalTestholes is above zero stay visible (a
            // project with 0 test holes is hidden); null removes the filter.
            ProjectDataGrid.FilterCriteria = viewModel.ShowOnlyProjectsWithTestHoles
                                             ? CriteriaOperator.Parse("[TotalTestholes] > 0")
                                             : null;
        }
    }
}
