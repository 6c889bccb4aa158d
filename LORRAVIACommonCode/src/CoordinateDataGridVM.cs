using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.Globalization;

namespace LORRAVIA.CommonCode;

/// <summary>
/// An Observable class used in conjunction with the CoordinateDataGridUC.xaml.
/// Generly used in conjunction with the Parameters.Coordinates class which inherits this class.
/// </summary>
public partial class CoordinateDataGridVM : ObservableObject
{
    /// <summary>
    /// Each row is an ExpandoObject keyed by column header text, so the grid can bind columns by
    /// name; cast a row to IDictionary&lt;string, object&gt; to read or write cells.
    /// </summary>
    public ObservableCollection<object> GridData { get; set; }
    public int ColumnCount => ColumnHeaders.Count;
    public int RowCount => GridData.Count;
    public ObservableCollection<ColumnHeader> ColumnHeaders { get; }

    private ObservableCollection<int> _selectedRows = new();

    /// <summary>
    /// The constructor for the class.
    /// This is generally accessed in Parameters.Coordinate.ctor
    /// </summary>
    /// <param name="columns">A List of strings, usually generated in Parameters.Coordinates.ColumnHeaders</param>
    /// <param name="rows">A List of Lists where each column has column header given in the 'columns' variable.</param>
    public CoordinateDataGridVM(IList<ColumnHeader> columns, IList<IList> rows)
    {

        // Headers are copied at construction and every row is built from them, so two columns with
        // the same Header text would share one dictionary key and the later one would overwrite
        // the earlier.
        ColumnHeaders = new(columns);

        GridData = new();

        // Each row must have at least ColumnCount items, or GetRow throws on the missing index;
        // extra items are ignored.
        foreach (var row in rows)
            GridData.Add(GetRow(row));
    }

    public object GetData(int row, ColumnHeader column)
    {
        // Throws KeyNotFoundException if the header text is not a key of the row.
        var rowdata = GridData[row] as IDictionary<string, object>;

        return rowdata[column.Header];
    }

    public object GetData(int row, int column)
    {
        return GetData(row, ColumnHeaders[column]);
    }

    /// <summary>
    /// This is used to determine what the user has selected in the GridData datagrid to determine whether to enable the cut, pase, delete, etc. commands.
    /// </summary>
    public ObservableCollection<int> SelectedRows 
    { 
        get => _selectedRows;
        set 
        {
            // Replacing the collection notifies CanExecuteCommands, but adding to or removing from
            // the existing collection does not.
            SetProperty(ref _selectedRows, value);
            OnPropertyChanged(nameof(CanExecuteCommands));
        }
    }

    /// <summary>
    /// This is gives us the ability to convert a TValues List into the non-generic IList for use in the DataGrid.
    /// </summary>
    /// <param name="row">Any IList</param>
    /// <returns></returns>
    private object GetRow(IList row)
    {
        // The ExpandoObject keeps keys in insertion order, which is column order; ExportCSV relies
        // on that order when it writes Values.
        var expando = new ExpandoObject();
        var dictionary = (IDictionary<string, object>)expando;

        // Dynamically populate the fields based on column names
        for (int i = 0; i < ColumnHeaders.Count; i++)
            dictionary[ColumnHeaders[i].Header] = row[i];

        return expando;
    }

    /// <summary>
    /// Allows us to append (add) a single row to the end of the GridData Observable Collection.
    /// </summary>
    public void AddRow()
    {
        // Each new row takes every column's DefaultValue, so a new row is never empty unless a
        // default is null.
        GridData.Add(GetRow(ColumnHeaders.Select(x=>x.DefaultValue).ToArray()));
    }

    /// <summary>
    /// Allows us to append (add) multiple rows to the end of the GridData Observable Collection
    /// </summary>
    /// <param name="numRowsToAppend"></param>
    public void AppendRows(int numRowsToAppend)
    {
        // Zero or a negative count adds nothing.
        for (int i = 0; i < numRowsToAppend; i++)
            AddRow();
    }

    /// <summary>
    /// Allows us to remove/delete multiple rows of data to the GridData Observable Collection.
    /// </summary>
    /// <param name="rowsToDelete">The 0-based Row Index values of the rows to delete.</param>
    public void DeleteRows(IEnumerable<int> rowsToDelete)
    {
        // Removing from the highest index down keeps the lower indices valid; removing ascending
        // would shift later rows, so deleting rows 2 and 3 would remove 2 and then the old row 4.
        // A repeated index is removed twice and can throw once the list has shrunk.
        foreach (var row in rowsToDelete.OrderByDescending(x => x).ToList())
            GridData.RemoveAt(row);
    }

    /// <summary>
    /// Allows us to insert a single row to the GridData Observable Collection at the specified row position.
    /// </summary>
    /// <param name="row">The 0-based Row Index where the new row of data should be inserted.</param>
    public void InsertRowAt(int row)
    {
        // Inserts before the given row, so existing rows from that index on move down by one; an
        // index of RowCount appends.
        GridData.Insert(row, GetRow(ColumnHeaders.Select(x=>x.DefaultValue).ToArray()));
    }

    /// <summary>
    /// Allows us to clear a single column's data within a specified row.
    /// </summary>
    /// <param name="row">The 0-based Row index that we want to clear it's data.</param>
    /// <param name="column">The Column Header of the column within that row that we want to clear the data.</param>
    /// <param name="update">Should we update the datagrid?</param>
    public void ClearCellData(int row, string column, bool update = true)
    {
        if (column == null) throw new ArgumentNullException(nameof(column));

        var rowdata = GridData[row] as IDictionary<string, object>;

        // Set its value to null, overwriting its original value
        rowdata[column] = null;

        // Because rowdata[column] is a nested property in the grid, we must notify it to update.
        if (update)
            OnPropertyChanged(nameof(GridData));
    }

    /// <summary>
    /// This is provided to update the entire datagrid. Optionally, this can be assigned to a Command to update it everytime a command in a command menu item is clicked, for example.
    /// </summary>
    public void UpdateGridData()
    {
        OnPropertyChanged(nameof(GridData));
    }

    /// <summary>
    /// The view handles these events, because selection and the clipboard belong to the grid
    /// control rather than the view model.
    /// </summary>
    public event Action? OnSelectAll;
    [RelayCommand]
    public void SelectAll()
        => OnSelectAll?.Invoke();

    public event Action? OnCut;
    [RelayCommand]
    public void Cut()
        => OnCut?.Invoke();

    public event Action? OnCopy;
    [RelayCommand]
    public void Copy()
        => OnCopy?.Invoke();

    public event Action? OnPaste;
    [RelayCommand]
    public void Paste()
        => OnPaste?.Invoke();

    public event Action? OnBeginDataUpdate;
    public event Action? OnEndDataUpdate;

    /// <summary>
    /// Boolean that determines whether or not any value TRUE is enabled in the command menus.
    /// </summary>
    public bool CanExecuteCommands => SelectedRows.Any();

    /// <summary>
    /// This will allow us to append (add) rows to the end of the GridData collection.
    /// This command is invoked when a user clicks on the 'Append Rows' command item in the command menu.
    /// </summary>
    [RelayCommand]
    public void AppendRows()
    {
        RowsToAppendUCVM d = new();

        WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowDialog(d);

        if (d.DialogResult)
        {
            // The Begin and End events wrap bulk changes so the view can stop reacting to each
            // single collection change.
            OnBeginDataUpdate?.Invoke();
            AppendRows(d.NumberOfRows);
            OnEndDataUpdate?.Invoke();
        }
    }

    /// <summary>
    /// This is a command that allows a new Row to be INSERTED to the middle of the dataGrid. This command is invoked when user clicks on the 'Insert Row' command item in the command menu.
    /// </summary>
    [RelayCommand]
    public void InsertRow()
    {
        // Inserts above the topmost selected row; Min throws when nothing is selected, so this
        // relies on CanExecuteCommands.
        InsertRowAt(SelectedRows.Min());
    }

    /// <summary>
    /// This is a command that allows a row or selected rows to be deleted from the GridData ObservableCollection. This command is invoked when user clicks on the 'Delete Rows' command item in the command menu.
    /// </summary>
    [RelayCommand]
    public void DeleteRows()
    {
        OnBeginDataUpdate?.Invoke();
        DeleteRows(SelectedRows);
        OnEndDataUpdate?.Invoke();
    }

    /// <summary>
    /// This gives us the ability to IMPORT a CSV file of Data from an external text editor, spreadsheet, etc into the WFC program.
    /// NOTE: There must be the same exact number of columns for the import to work. 
    /// If it's a slightly different number of columns, or the headers don't align correctly, then you're SOL and would be better off to just type the data in manually.
    /// </summary>
    public void ImportCSV()
    {
        var dg = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

        // Filter is what changes the verbiage in the children of the drop down menu in the dialog window.
        string filter = "Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv|All Files (*.*)|*.*";

        if (dg.ShowOpenFileDialog(out var filenames, filterString: filter))
        {
            // Existing rows are cleared before the file is read, so an exception while reading or
            // parsing leaves the grid empty.
            GridData.Clear();

            var lines = File.ReadAllLines(filenames.First());

            // Every line becomes a row, blank lines included. Fields are split on every comma, so
            // quoted fields that contain commas spread across several columns.
            foreach (var line in lines) // enumerating a string, will return each character of the SINGLE string. We use split(delimiter) to split it into a array of strings at each comma.
            {
                var vals = line.Split(',');
                var numVals = vals.Length;
                var csvrow = new object[ColumnCount];
                for (int numRow = 0; numRow < ColumnCount; numRow++)
                {
                    // Short lines are padded with column defaults and extra values are dropped, so
                    // a line "1,2" in a three-column grid gives 1, 2 and the third column's
                    // default.
                    if (numRow < numVals)
                    {
                        // A numeric cell that does not parse becomes null, not the default, so
                        // "abc" in an int column is stored as null.
                        if (ColumnHeaders[numRow].IsNumeric)
                            csvrow[numRow] = TryParse(vals[numRow], ColumnHeaders[numRow].DataType);
                        else
                            csvrow[numRow] = vals[numRow];
                    }
                    else
                    {
                        // if our csv row has fewer values than the number of columns in our gridview,
                        // then add a default value.
                        csvrow[numRow] = ColumnHeaders[numRow].DefaultValue;
                    }
                }

                GridData.Add(GetRow(csvrow));
            }
        }
    }

    private object? TryParse(string input, Type targetType)
    {
        // Parsing uses the invariant culture, as ExportCSV writes, so a comma never stands for a
        // decimal point; a numeric type not listed here always yields null.
        if (targetType == typeof(int) && int.TryParse(input, CultureInfo.InvariantCulture, out var intResult)) return intResult;
        else if (targetType == typeof(uint) && uint.TryParse(input, CultureInfo.InvariantCulture, out var uintResult)) return uintResult;
        else if (targetType == typeof(long) && long.TryParse(input, CultureInfo.InvariantCulture, out var longResult)) return longResult;
        else if (targetType == typeof(ulong) && ulong.TryParse(input, CultureInfo.InvariantCulture, out var ulongResult)) return ulongResult;
        else if (targetType == typeof(short) && short.TryParse(input, CultureInfo.InvariantCulture, out var shortResult)) return shortResult;
        else if (targetType == typeof(ushort) && ushort.TryParse(input, CultureInfo.InvariantCulture, out var ushortResult)) return ushortResult;
        else if (targetType == typeof(byte) && byte.TryParse(input, CultureInfo.InvariantCulture, out var byteResult)) return byteResult;
        else if (targetType == typeof(sbyte) && sbyte.TryParse(input, CultureInfo.InvariantCulture, out var sbyteResult)) return sbyteResult;
        else if (targetType == typeof(float) && float.TryParse(input, CultureInfo.InvariantCulture, out var floatResult)) return floatResult;
        else if (targetType == typeof(double) && double.TryParse(input, CultureInfo.InvariantCulture, out var doubleResult)) return doubleResult;
        else if (targetType == typeof(decimal) && decimal.TryParse(input, CultureInfo.InvariantCulture, out var decimalResult)) return decimalResult;

        return null;
    }

    /// <summary>
    /// This gives us the ability to export a DataGrid to a CSV formatted file.
    /// </summary>
    public void ExportCSV()
    {
        var dg = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

        // Filter is what changes the verbiage in the children of the drop down menu in the dialog window.
        string filter = "Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv|All Files (*.*)|*.*";

        if (dg.ShowSaveFileDialog("Coordinates", filter, out var filename))
        {
            // Write to csv file, numbers in the invariant culture that ImportCSV reads.
            File.WriteAllLines(filename, GridData.Select(row => string.Join(",", (row as IDictionary<string, object>).Values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
        }
    }
}
