// Stands in for DevExpress.Xpf.Grid of the DevExpress WPF controls: the data grid and tree list. They hold
// their items, columns, row and cell selection, and copy and paste rows as tab-separated text by column field
// name; they draw nothing, so hit tests find nothing and no in-place editor opens.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Export;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid;

public enum MultiSelectMode { None, Row, MultipleRow, Cell }

public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

public enum TableViewHitTest { None, Indicator, ColumnHeader, RowIndicator }

public abstract class DataControlBase : Control
{
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase));

    private DataViewBase view;

    public object ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public DataViewBase View
    {
        get => view;
        set
        {
            view = value;
            if (value != null)
                value.DataControl = this;
        }
    }

    public ObservableCollection<GridColumn> Columns { get; } = new();

    internal IList Rows => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

    /// <summary>
    /// The view of the grid that holds d, found through its parents.
    /// </summary>
    public static DataViewBase GetActiveView(DependencyObject d)
    {
        while (d != null && d is not DataControlBase)
            d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
        return (d as DataControlBase)?.View;
    }

    internal object GetCellValue(int rowHandle, GridColumn column) => GetFieldValue(Rows[rowHandle], column?.FieldName);

    /// <summary>
    /// Follows a field path such as "Section.Ep" from the row object.
    /// </summary>
    internal static object GetFieldValue(object row, string fieldName)
    {
        foreach (string part in (fieldName ?? string.Empty).Split('.', StringSplitOptions.RemoveEmptyEntries))
            row = row?.GetType().GetProperty(part)?.GetValue(row);
        return fieldName == null ? null : row;
    }

    internal static void SetFieldValue(object row, string fieldName, string text)
    {
        if (fieldName == null)
            return;
        int last = fieldName.LastIndexOf('.');
        object owner = last < 0 ? row : GetFieldValue(row, fieldName.Substring(0, last));
        PropertyInfo property = owner?.GetType().GetProperty(fieldName.Substring(last + 1));
        if (property?.CanWrite == true)
        {
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(owner, type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.CurrentCulture));
        }
    }
}

public class GridControl : DataControlBase
{
    private int updateLocks;

    public GridControl()
    {
        SelectedItems.CollectionChanged += (s, e) => SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        DataController = new GridDataController(this);
    }

    public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

    public MultiSelectMode SelectionMode { get; set; }
    public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
    public ObservableCollection<GridSummaryItem> TotalSummary { get; } = new();
    public ObservableCollection<GridSortInfo> SortInfo { get; } = new();
    public ObservableCollection<object> SelectedItems { get; } = new();
    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(nameof(CurrentItem), typeof(object),
        typeof(GridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register(nameof(ColumnsSource), typeof(IEnumerable),
        typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).GenerateColumns()));

    public object CurrentItem
    {
        get => GetValue(CurrentItemProperty);
        set => SetValue(CurrentItemProperty, value);
    }

    /// <summary>
    /// Column models, one GridColumn made from the FieldName and Header of each.
    /// </summary>
    public IEnumerable ColumnsSource
    {
        get => (IEnumerable)GetValue(ColumnsSourceProperty);
        set => SetValue(ColumnsSourceProperty, value);
    }

    private void GenerateColumns()
    {
        Columns.Clear();
        foreach (object column in ColumnsSource ?? Array.Empty<object>())
            Columns.Add(new GridColumn { FieldName = GetFieldValue(column, "FieldName") as string, Header = GetFieldValue(column, "Header") });
    }
    public GridColumn CurrentColumn { get; set; }
    public CriteriaOperator FilterCriteria { get; set; }
    public GridDataController DataController { get; }

    public int VisibleRowCount => Rows.Count;

    public void SelectItem(int rowHandle) => SelectedItems.Add(Rows[rowHandle]);

    public void SelectAll()
    {
        UnselectAll();
        foreach (object row in Rows)
            SelectedItems.Add(row);
        if (View is TableView table && Columns.Count > 0 && VisibleRowCount > 0)
            table.SelectCells(0, Columns[0], VisibleRowCount - 1, Columns[^1]);
    }

    public void UnselectAll()
    {
        SelectedItems.Clear();
        (View as TableView)?.SelectedCells.Clear();
    }

    /// <summary>
    /// Copies the selected rows, one line each, with the values of the columns tab-separated.
    /// </summary>
    public void CopyToClipboard() =>
        Clipboard.SetText(string.Join(Environment.NewLine,
            SelectedItems.Select(row => string.Join("\t", Columns.Select(c => GetFieldValue(row, c.FieldName))))));

    public void RefreshData() => CollectionViewSource.GetDefaultView(ItemsSource)?.Refresh();

    public void BeginDataUpdate() => updateLocks++;

    public void EndDataUpdate()
    {
        if (--updateLocks == 0)
            RefreshData();
    }
}

public class TreeListControl : DataControlBase
{
}

public class GridDataController
{
    private readonly GridControl grid;

    internal GridDataController(GridControl grid) => this.grid = grid;

    /// <summary>
    /// The rows in their shown order; the stand-in keeps the filter criterion as text only, so no row is
    /// filtered out.
    /// </summary>
    public IList GetAllFilteredAndSortedRows() => grid.Rows;
}

public abstract class DataViewBase : Control
{
    public DataControlBase DataControl { get; internal set; }
}

public class TableView : DataViewBase
{
    internal readonly List<GridCell> SelectedCells = new();

    public bool ShowValidationAttributeErrors { get; set; } = true;
    public bool AutoWidth { get; set; }
    public bool ShowGroupPanel { get; set; } = true;
    public bool ShowHorizontalLines { get; set; } = true;
    public PasteMode PasteMode { get; set; }

    public event EventHandler<ClipboardRowPastingEventArgs> ClipboardRowPasting;
    public event EventHandler<ShowingEditorEventArgs> ShowingEditor;
    public event EventHandler<CellValueChangedEventArgs> CellValueChanging;

    public void SelectCell(int rowHandle, GridColumn column) => SelectedCells.Add(new GridCell(rowHandle, column));

    public void SelectCells(int startRowHandle, GridColumn startColumn, int endRowHandle, GridColumn endColumn)
    {
        int first = DataControl.Columns.IndexOf(startColumn), last = DataControl.Columns.IndexOf(endColumn);
        for (int row = startRowHandle; row <= endRowHandle; row++)
            for (int column = Math.Min(first, last); column <= Math.Max(first, last); column++)
                SelectCell(row, DataControl.Columns[column]);
    }

    public IList<GridCell> GetSelectedCells() => SelectedCells.ToList();

    /// <summary>
    /// The first selected cell of each row that has one.
    /// </summary>
    public IList<GridCell> GetSelectedRows() => SelectedCells.GroupBy(c => c.RowHandle).Select(g => g.First()).ToList();

    public void CopyCellsToClipboard(IEnumerable<GridCell> cells) =>
        Clipboard.SetText(string.Join(Environment.NewLine, cells.GroupBy(c => c.RowHandle)
            .Select(row => string.Join("\t", row.Select(c => DataControl.GetCellValue(c.RowHandle, c.Column))))));

    /// <summary>
    /// Writes the clipboard's tab-separated lines into the rows from the first selected cell on; each row is
    /// announced by ClipboardRowPasting first, and lines past the last row are dropped.
    /// </summary>
    public void OnPaste()
    {
        GridCell start = SelectedCells.FirstOrDefault();
        int row = start?.RowHandle ?? 0;
        int column = start == null ? 0 : Math.Max(0, DataControl.Columns.IndexOf(start.Column));
        foreach (string line in Clipboard.GetText().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
            ClipboardRowPasting?.Invoke(this, new ClipboardRowPastingEventArgs(row));
            IList rows = DataControl.Rows;
            string[] values = line.Split('\t');
            for (int i = 0; row < rows.Count && i < values.Length && column + i < DataControl.Columns.Count; i++)
                DataControlBase.SetFieldValue(rows[row], DataControl.Columns[column + i].FieldName, values[i]);
            row++;
        }
    }

    public TableViewHitInfo CalcHitInfo(DependencyObject element) => new();

    public TableViewHitInfo CalcHitInfo(Point point) => new();

    /// <summary>
    /// Commits the open in-place editor; the stand-in opens none.
    /// </summary>
    public void PostEditor()
    {
    }
}

public class TreeListView : DataViewBase
{
    /// <summary>
    /// The stand-in draws no nodes, so there is nothing to collapse.
    /// </summary>
    public void CollapseAllNodes()
    {
    }

    /// <summary>
    /// The stand-in draws no nodes, so there is nothing to expand.
    /// </summary>
    public void ExpandToLevel(int level)
    {
    }
}

public class ColumnBase
{
    public object Header { get; set; }
    public string FieldName { get; set; }
    public double Width { get; set; } = double.NaN;
    public bool AllowEditing { get; set; } = true;
    public BaseEditSettings EditSettings { get; set; }
}

public class GridColumn : ColumnBase
{
    public ObservableCollection<GridColumn> Columns { get; } = new();
}

public class GridCell
{
    public GridCell(int rowHandle, GridColumn column)
    {
        RowHandle = rowHandle;
        Column = column;
    }

    public int RowHandle { get; }
    public GridColumn Column { get; }
}

public class GridSummaryItem
{
    public SummaryItemType SummaryType { get; set; }
    public string DisplayFormat { get; set; }
    public string ShowInGroupColumnFooter { get; set; }
}

public class GridSortInfo
{
    public string FieldName { get; set; }
    public ColumnSortOrder SortOrder { get; set; }
}

public class TableViewHitInfo
{
    public TableViewHitTest HitTest { get; }
    public GridColumn Column { get; }
    public int RowHandle { get; } = -1;
}

/// <summary>
/// The header cell above the row indicators.
/// </summary>
public class IndicatorColumnHeader : Button
{
}

public class GridSelectionChangedEventArgs : RoutedEventArgs
{
}

public class ClipboardRowPastingEventArgs : EventArgs
{
    public ClipboardRowPastingEventArgs(int rowHandle) => RowHandle = rowHandle;

    public int RowHandle { get; }
}

public class ShowingEditorEventArgs : EventArgs
{
    public object Row { get; }
}

public class CellValueChangedEventArgs : EventArgs
{
    public GridColumn Column { get; }
}
