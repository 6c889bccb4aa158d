using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DeepSoilProject;
using DevExpress.Xpf.Grid;
using DeepSoilProject.ViewModels;

namespace RSSeismic.DatabaseDownload;

public partial class DatabaseMotionSelectionUC : UserControl
{
    public DatabaseMotionSelectionUC()
    {
        InitializeComponent();
        DataContextChanged += MotionSelection_DataContextChanged;
    }

    /// <summary>
    /// Only the grid knows its selection, so the page reads it and drops failed rows through these
    /// hooks.
    /// </summary>
    private void MotionSelection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is DatabaseMotionSelectionVM viewModel)
        {
            viewModel.SelectedRowIndexes = GetSelectedRowIndexes;
            viewModel.UnselectRowIndexes = UnselectRows;
        }
    }

    /// <summary>
    /// Indexes into the page's rows, whatever order the grid shows them in; rows of an earlier
    /// search still selected are left out.
    /// </summary>
    private List<int> GetSelectedRowIndexes() =>
        DataContext is DatabaseMotionSelectionVM viewModel
            ? MotionDataGrid.SelectedItems.OfType<MotionRequestInfo>().Select(viewModel.DataRows.IndexOf).Where(i => i >= 0).ToList()
            : new List<int>();

    private void UnselectRows(IList<int> indexes)
    {
        if (DataContext is DatabaseMotionSelectionVM viewModel)
            foreach (int index in indexes)
                MotionDataGrid.SelectedItems.Remove(viewModel.DataRows[index]);
    }

    private void MotionDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e) =>
        (DataContext as DatabaseMotionSelectionVM)?.CheckSelectedRows();
}
