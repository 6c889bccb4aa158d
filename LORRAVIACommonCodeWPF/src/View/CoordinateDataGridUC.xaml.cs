/*
 * Lets a coordinate grid carry out clipboard, selection and bulk-update requests raised by its
 * CoordinateDataGridVM, and feeds selection changes and edits back to that view model. Loading
 * wires the view model's events to grid operations and unloading unwires them, keeping track of
 * which view model was subscribed. Cut and Delete clear each selected cell through the view model,
 * then refresh the grid once. Pasting appends rows past the end and can create the first row of an
 * empty grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DevExpress.Export;
using DevExpress.Xpf.Grid;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF.View
{
    /// <summary>
    /// Interaction logic for CoordinateDataGridUC.xaml
    /// </summary>
    public partial class CoordinateDataGridUC : UserControl
    {
        public CoordinateDataGridUC()
        {
            InitializeComponent();
            Loaded += CoordinateGrid_Loaded;
            Unloaded += CoordinateGrid_Unloaded;
        }

        /// <summary>
        /// The view model whose events are currently wired. Unsubscribing uses this field rather
        /// than DataContext, so the right instance is detached even if DataContext has changed
        /// since.
        /// </summary>
        private CoordinateDataGridVM? _subscribedVM;

        private void CoordinateGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_subscribedVM is CoordinateDataGridVM dataContext)
            {
                dataContext.OnSelectAll -= SelectAllCells;
                dataContext.OnCut -= CutToClipboard;
                dataContext.OnCopy -= CopyToClipboard;
                dataContext.OnPaste -= PasteFromClipboard;
                dataContext.OnBeginDataUpdate -= CoordinateDataGrid.BeginDataUpdate;
                dataContext.OnEndDataUpdate -= CoordinateDataGrid.EndDataUpdate;
                _subscribedVM = null;
            }
        }

        /// <summary>
        /// Subscribes only if the DataContext is already a CoordinateDataGridVM when the control
        /// loads. The view model handlers are added on each Loaded event and removed on Unloaded.
        /// </summary>
        private void CoordinateGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is CoordinateDataGridVM dataContext)
            {
                // Drops any earlier subscription first, so a second Loaded without an Unloaded
                // does not attach every handler twice.
                CoordinateGrid_Unloaded(sender, e);
                _subscribedVM = dataContext;
                dataContext.OnSelectAll += SelectAllCells;
                dataContext.OnCut += CutToClipboard;
                dataContext.OnCopy += CopyToClipboard;
                dataContext.OnPaste += PasteFromClipboard;
                dataContext.OnBeginDataUpdate += CoordinateDataGrid.BeginDataUpdate;
                dataContext.OnEndDataUpdate += CoordinateDataGrid.EndDataUpdate;
                // Selects the first cell only when there are both rows and columns, since
                // otherwise there is no cell to select.
                if (CoordinateDataGrid.VisibleRowCount > 0 && CoordinateDataGrid.Columns.Any())
                {
                    TableView.SelectCell(0, CoordinateDataGrid.Columns.First());
                }
            }
        }
        private void CoordinateGrid_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is CoordinateDataGridVM dataContext)
            {
                // Replaces the collection with the row handles of all selected rows instead of
                // editing it in place.
                dataContext.SelectedRows =
                    new ObservableCollection<int>(TableView.GetSelectedRows().Select(x => x.RowHandle));
            }
        }

        private void SelectAllCells()
        {
            CoordinateDataGrid.SelectAll();
        }

        private void CutToClipboard()
        {
            var selectedCells = TableView.GetSelectedCells();
            // Copies before clearing, so the clipboard receives the values that were in the cells.
            TableView.CopyCellsToClipboard(selectedCells);

            if (DataContext is CoordinateDataGridVM dataContext)
            {
                foreach (var cell in selectedCells)
                {
                    // Each cell is identified by its row handle and its column header text. The
                    // grid is refreshed once after all cells are cleared, not once per cell.
                    dataContext.ClearCellData(cell.RowHandle, cell.Column?.Header.ToString() ?? null, false);
                }
                dataContext.UpdateGridData();
            }
        }

        private void CopyToClipboard()
        {
            var selectedCells = TableView.GetSelectedCells();
            TableView.CopyCellsToClipboard(selectedCells);
        }

        private void PasteFromClipboard()
        {
            TableView.OnPaste();
        }

        private void TableView_OnClipboardRowPasting(object? sender, ClipboardRowPastingEventArgs e)
        {
            // Pasting into an empty grid first asks the view model to add a row for the paste to
            // land on.
            if (e.RowHandle >= 0 && CoordinateDataGrid.VisibleRowCount == 0)
            {
                if (DataContext is CoordinateDataGridVM dataContext)
                {
                    dataContext.AddRow();
                }
            }

            // Rows at or past the visible count are appended and the others are overwritten: with
            // 3 visible rows, row handle 3 appends and row handle 1 updates.
            TableView.PasteMode = e.RowHandle >= CoordinateDataGrid.VisibleRowCount
                ? PasteMode.Append
                : PasteMode.Update;
        }

        private void CoordinateDataGrid_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
            {
                var hitInfo = TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
                // A click on the row indicator area selects every cell.
                if (hitInfo.HitTest == TableViewHitTest.Indicator)
                {
                    SelectAllCells();
                }
                else if (hitInfo.HitTest == TableViewHitTest.ColumnHeader)
                {
                    CoordinateDataGrid.UnselectAll();
                    var column = hitInfo.Column;
                    // A click on a column header selects that column from the first to the last
                    // visible row.
                    TableView.SelectCells(0, column, CoordinateDataGrid.VisibleRowCount - 1, column);
                }
            }
        }

        private void CoordinateDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (DataContext is CoordinateDataGridVM dataContext)
                {
                    foreach (var cell in TableView.GetSelectedCells())
                    {
                        // Delete clears the selected cells in the same way as cut, but leaves the
                        // clipboard untouched.
                        dataContext.ClearCellData(cell.RowHandle, cell.Column?.Header.ToString() ?? null, false);
                    }
                    dataContext.UpdateGridData();
                }
            }
        }
    }
}
