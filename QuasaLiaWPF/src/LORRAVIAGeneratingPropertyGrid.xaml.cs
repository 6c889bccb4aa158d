/*
 * A user control that shows a collection of IDataGridDisplayProperty rows in PropertyDataGrid and
 * works with its columns 0 to 2. The ItemsSource dependency property forwards each new collection
 * to a CLR setter. That setter stores the collection, rebinds the grid, shows the control or
 * applies EmptyState, and resizes the columns; later changes to the collection repeat the
 * visibility and resize steps. Ctrl+C writes the selected rows' strings to the clipboard one per
 * line, and Ctrl+V writes clipboard lines into consecutive rows starting at the selected one.
 * Typing in the search box restarts a 500 ms timer, and when it fires the grid is bound to a
 * filtered copy while _itemsSource keeps the full list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Threading;
using System.Windows.Media;

namespace QuasaLia
{
    /// <summary>
    /// Interaction logic for LORRAVIAGeneratingPropertyGrid.xaml
    /// </summary>
    public partial class LORRAVIAGeneratingPropertyGrid : UserControl
    {
        /// <summary>
        /// While true, the ItemsSource setter only records the new collection and skips rebinding,
        /// visibility and resizing; Paste sets it for its whole run and clears it again on every
        /// return path.
        /// </summary>
        bool _suppressGridCollectionUpdate;
        /// <summary>
        /// Debounces the search box, so the filter runs once per pause in typing instead of once
        /// per keystroke.
        /// </summary>
        private readonly DispatcherTimer _searchBoxTimer;
        public LORRAVIAGeneratingPropertyGrid()
        {
            _suppressGridCollectionUpdate = false;
            InitializeComponent();
            // Preview events tunnel down, so the control's handler runs before the grid's own key
            // handling; once the control marks the key handled, the grid's subscription is not
            // invoked for that key.
            PreviewKeyDown+=OnKeyDown;
            PropertyDataGrid.PreviewKeyDown += OnKeyDown;
            _searchBoxTimer = new DispatcherTimer();
            // TimeSpan(days, hours, minutes, seconds, milliseconds), so this interval is 500 ms.
            _searchBoxTimer.Interval = new TimeSpan(0,0,0, 0, 500);
            _searchBoxTimer.Tick += _searchBoxTimer_Tick;
        }

        /// <summary>
        /// The public binding target; its change callback passes the new value to the CLR setter
        /// below, which does the real work.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
           DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<IDataGridDisplayProperty>), typeof(LORRAVIAGeneratingPropertyGrid), new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// The full, unfiltered collection whose CollectionChanged is hooked; search filtering
        /// binds the grid to a separate copy and never replaces this one.
        /// </summary>
        ObservableCollection<IDataGridDisplayProperty> _itemsSource;

        public ObservableCollection<IDataGridDisplayProperty> ItemsSource
        {
            set
            {
                // Assigning the same collection again does nothing, so its change handler is never
                // hooked twice.
                if (_itemsSource != value)
                {
                    if (_itemsSource != null)
                    {
                        // Unhooks the old collection so its later edits no longer change this
                        // control's visibility or columns.
                        _itemsSource.CollectionChanged -= GridItemsSource_Changed;
                    }

                    _itemsSource = value;
                    if (!_suppressGridCollectionUpdate)
                    {
                        // Clearing first makes the grid drop its current rows before it generates
                        // rows for the new collection.
                        PropertyDataGrid.ItemsSource = null;

                        PropertyDataGrid.ItemsSource = value;

                        // The change handler is hooked for any non-null collection, so an empty
                        // one that fills up later is shown and resized.
                        if (value != null && value.Any())
                        {
                            Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // A null or empty collection gets the EmptyState visibility, which is
                            // Collapsed unless the host sets it.
                            Visibility = EmptyState;
                        }
                        if (_itemsSource != null)
                        {
                            _itemsSource.CollectionChanged += GridItemsSource_Changed;
                        }
                        ResizeColumns();
                    }
                }
            }
        }
        /// <summary>
        /// Applies the first matching rule for column 0: Columns5050, then AutoSizeTypeColumn, then
        /// CustomFirstColumnWidth. Both flags default to true, so the half-and-half layout applies
        /// until Columns5050 is switched off. Column 2 is then shown only when some row is a
        /// button, link or self-delete property.
        /// </summary>
        private void ResizeColumns()
        {
            if (PropertyDataGrid == null)
            {
                return;
            }
            if (Columns5050)
            {
                // Example: a grid 400 wide gives column 0 a fixed 200 and column 1 the remaining
                // star width. Before layout, ActualWidth is 0, so both columns get 1* and split
                // the space equally.
                PropertyDataGrid.Columns[0].Width = PropertyDataGrid.ActualWidth == 0
                    ? new DataGridLength(1, DataGridLengthUnitType.Star)
                    : new DataGridLength(PropertyDataGrid.ActualWidth/2);
                PropertyDataGrid.Columns[1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
            else if (AutoSizeTypeColumn)
            {
                // resetting Width to 0 triggers autofit behavior:
                PropertyDataGrid.Columns[0].Width = 0;
                PropertyDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
            }
            else if (CustomFirstColumnWidth.HasValue)
            {
                // Reached only when both Columns5050 and AutoSizeTypeColumn are false.
                PropertyDataGrid.Columns[0].Width = new DataGridLength(CustomFirstColumnWidth.Value, DataGridLengthUnitType.Pixel);
            }

            // A null _itemsSource counts as false here, so the action column is hidden.
            if (_itemsSource?.Any(i => i is IButtonProperty || i is DataGridLinkDisplayProperty || i is DataGridSelfDeleteDisplayProperty) ?? false)
            {
                // Auto-sizes the action column to its content, up to a limit of 100.
                PropertyDataGrid.Columns[2].MaxWidth = 100;
                PropertyDataGrid.Columns[2].Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
            }
            else
            {
                // MaxWidth 0 hides the column without removing it, so the indices 0 to 2 used in
                // this class stay valid.
                PropertyDataGrid.Columns[2].MaxWidth = 0;
            }
        }

        /// <summary>
        /// Runs for every add, remove or reset on the full collection; the list may have become
        /// empty or non-empty, or gained or lost a row that needs the action column.
        /// </summary>
        private void GridItemsSource_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            Visibility = (_itemsSource != null && _itemsSource.Any()) ? Visibility.Visible : EmptyState;
            ResizeColumns();
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LORRAVIAGeneratingPropertyGrid drawingControl)
            {
                drawingControl.ItemsSource = e.NewValue as ObservableCollection<IDataGridDisplayProperty>;
            }
        }

        /// <summary>
        /// Only consulted by ResizeColumns when Columns5050 is false.
        /// </summary>
        public static readonly DependencyProperty AutoSizeTypeColumnProperty = DependencyProperty.Register(
            "AutoSizeTypeColumn",
            typeof(bool),
            typeof(LORRAVIAGeneratingPropertyGrid), new FrameworkPropertyMetadata(true));
        public bool AutoSizeTypeColumn
        {
            // The "is true" pattern reads any stored value that is not a boxed true as false.
            get => GetValue(AutoSizeTypeColumnProperty) is true;
            set => SetValue(AutoSizeTypeColumnProperty, value);
        }

        public static readonly DependencyProperty Columns5050Property = DependencyProperty.Register(
            "Columns5050",
            typeof(bool),
            typeof(LORRAVIAGeneratingPropertyGrid), new FrameworkPropertyMetadata(true));
        public bool Columns5050
        {
            get => GetValue(Columns5050Property) is true;
            set => SetValue(Columns5050Property, value);
        }

        public static readonly DependencyProperty CustomFirstColumnWidthProperty = DependencyProperty.Register(
            "CustomFirstColumnWidth",
            typeof(double?),
            typeof(LORRAVIAGeneratingPropertyGrid),
            new FrameworkPropertyMetadata(null));
        public double? CustomFirstColumnWidth
        {
            get
            {
                return GetValue(CustomFirstColumnWidthProperty) is double d ? d : (double?)null;
            }
            set => SetValue(CustomFirstColumnWidthProperty, value);
        }

        /// <summary>
        /// Visibility used when there are no rows; Hidden keeps the control's layout space, while
        /// the Collapsed default frees it.
        /// </summary>
        public static readonly DependencyProperty EmptyStateProperty = DependencyProperty.Register(
            "EmptyState",
            typeof(Visibility),
            typeof(LORRAVIAGeneratingPropertyGrid), new FrameworkPropertyMetadata(Visibility.Collapsed));
        public Visibility EmptyState
        {
            get
            {
                return GetValue(EmptyStateProperty) is Visibility v ? v : Visibility.Collapsed;
            }
            set => SetValue(EmptyStateProperty, value);
        }

        /// <summary>
        /// A bool that the change callback maps onto the grid's DataGridHeadersVisibility, All for
        /// true and None for false.
        /// </summary>
        public static readonly DependencyProperty HeadersVisibilityProperty =
        DependencyProperty.Register("HeadersVisibility", typeof(bool), typeof(LORRAVIAGeneratingPropertyGrid),
                new FrameworkPropertyMetadata(true, OnHeadersVisibilityChanged));

        public bool HeadersVisibility
        {
            get
            {
               // Reads the grid's actual setting instead of the stored dependency value, so any
               // setting other than All reads as false.
               return PropertyDataGrid != null && PropertyDataGrid?.HeadersVisibility == DataGridHeadersVisibility.All;
            }
            // Writes to the grid directly, so PropertyDataGrid must already exist; it is created
            // by InitializeComponent in the constructor.
            set { PropertyDataGrid.HeadersVisibility = value ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.None; }
        }
        private static void OnHeadersVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LORRAVIAGeneratingPropertyGrid drawingControl)
            {
                var newValue = (bool)e.NewValue;
                drawingControl.HeadersVisibility = newValue;
            }
        }


        public static readonly DependencyProperty SearchBoxVisibilityProperty = DependencyProperty.Register(
            "SearchBoxVisibility",
            typeof(Visibility),
            typeof(LORRAVIAGeneratingPropertyGrid), new FrameworkPropertyMetadata(Visibility.Collapsed, OnSearchBoxVisibilityChanged));
        public Visibility SearchBoxVisibility
        {
            get
            {
                return GetValue(SearchBoxVisibilityProperty) is Visibility v ? v : Visibility.Collapsed;
            }
            set => SetValue(SearchBoxVisibilityProperty, value);
        }

        private static void OnSearchBoxVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LORRAVIAGeneratingPropertyGrid drawingControl)
            {
                var newValue = (Visibility)e.NewValue;
                drawingControl.SearchBoxVisibility = newValue;
            }
        }


        /// <summary>
        /// Extra modifiers are allowed because only the Control bit is tested, so Ctrl+Shift+V also
        /// pastes; every other key passes through unhandled.
        /// </summary>
        protected void OnKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Paste();
                args.Handled = true;
                return;
            }
            if (args.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Copy();
                args.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Writes clipboard text into the rows, starting at the row of the first selected cell. The
        /// text is split into rows at '\n' and cells at '\t', and each cell loses one trailing
        /// '\r'. Only the first cell of each clipboard row is used. Example: "1\t2\r\n3\r\n" pasted
        /// on row 4 of 10 parses to ["1","2"], ["3"], [""]; the empty last row is dropped, row 4
        /// gets "1" and row 5 gets "3".
        /// </summary>
        protected void Paste()
        {
            if (PropertyDataGrid.SelectedCells.Count == 0)
            {
                return;
            }

            // Only the text format is read, so a clipboard without text leaves every row
            // unchanged.
            string? serializedCells = Clipboard.GetData(DataFormats.Text) as string;
            if (serializedCells == null)
            {
                return;
            }

            // split clipboard into row + column matrix
            // excel and word both use newline for rows. excel uses tab for cell separator
            List<string[]> parsedCells = serializedCells.Split('\n')
                .Select((row) =>
                {
                    return row.Split('\t')
                        .Select((cell) => (cell.Length > 0 && cell[^1] == '\r') ? cell.Substring(0, cell.Length - 1) : cell)
                        .ToArray();
                }).ToList();

            // A trailing newline leaves one empty row at the end; it is not pasted.
            if (parsedCells.Count > 1 && parsedCells[^1].Length == 1 && parsedCells[^1][0].Length == 0)
            {
                parsedCells.RemoveAt(parsedCells.Count - 1);
            }

            _suppressGridCollectionUpdate = true;

            DataGridDisplayProperty? selectedProperty = null;
            // The first entry of SelectedCells decides the start row, even when several cells are
            // selected.
            DataGridCellInfo SelectedCell = PropertyDataGrid.SelectedCells[0];
            // GetCellContent gives null for a cell whose row has not been generated, and then no
            // paste takes place.
            var cellContent = SelectedCell.Column.GetCellContent(SelectedCell.Item);
            if (cellContent != null)
            {
                // The cell's DataContext is its row item; a row that is not a
                // DataGridDisplayProperty ends the paste below.
                selectedProperty = ((DataGridCell)cellContent.Parent).DataContext as DataGridDisplayProperty;
            }

            if (selectedProperty == null)
            {
                _suppressGridCollectionUpdate = false;
                return;
            }

            if (_itemsSource != null)
            {
                // Prefers the list the grid currently shows, which is the filtered copy during a
                // search, so offsets count the rows the user sees; otherwise the full list is
                // used.
                IList<IDataGridDisplayProperty> rows = PropertyDataGrid.ItemsSource as IList<IDataGridDisplayProperty> ?? _itemsSource;
                int selectedIndex = -1;
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    // Matches by reference, so the first list position holding that exact object
                    // is used.
                    if (rows[rowIndex] == selectedProperty)
                    {
                        selectedIndex = rowIndex;
                        break;
                    }
                }

                // did not find selected element, no-op
                if (selectedIndex == -1)
                {
                    _suppressGridCollectionUpdate = false;
                    return;
                }

                for (int rowIndex = 0; rowIndex < parsedCells.Count; rowIndex++)
                {
                    // Example: a start at row 8 of 10 with three clipboard rows writes rows 8 and
                    // 9, then the loop stops.
                    int parsedIndex = rowIndex + selectedIndex;
                    // Rows past the end of the list are dropped.
                    if (parsedIndex >= rows.Count)
                    {
                        break;
                    }
                    // Each value goes through the row's own SetString, which decides how the text
                    // is applied.
                    rows[parsedIndex].SetString(parsedCells[rowIndex][0]);
                }
            }

            // Cleared before the rebind below, so the ItemsSource setter works normally again.
            _suppressGridCollectionUpdate = false;

            // force UI update
            var displayedItems = PropertyDataGrid.ItemsSource;
            // Rebinding the same list makes the grid re-read the values that SetString changed;
            // the list that was shown is kept, so an active filter stays applied.
            PropertyDataGrid.ItemsSource = null;
            PropertyDataGrid.ItemsSource = displayedItems;
        }

        /// <summary>
        /// Collects GetString from each selected cell whose row is a DataGridDisplayProperty, in
        /// SelectedCells order. Cells that are not generated and null strings are skipped. Each
        /// string is followed by "\r\n", so the text ends with a line break; Paste trims the '\r'
        /// and drops the final empty line, so copied text pastes back one row per string.
        /// </summary>
        protected void Copy()
        {

            List<string> resultCells = new List<string>();
            foreach(DataGridCellInfo ci in PropertyDataGrid.SelectedCells)
            {
                var cellContent = ci.Column.GetCellContent(ci.Item);
                if (cellContent != null)
                {
                    DataGridDisplayProperty? selectedProperty = ((DataGridCell)cellContent.Parent).DataContext as DataGridDisplayProperty;
                    if (selectedProperty != null)
                    {
                        string? cellString = selectedProperty.GetString();
                        if( cellString != null)
                        {
                            resultCells.Add(cellString);
                        }
                    }
                }    
            }
            StringBuilder result = new StringBuilder();
            foreach( var r in resultCells)
            {
                result.Append(r);
                result.Append("\r\n");
            }
            Clipboard.SetText(result.ToString());
        }

        /// <summary>
        /// Setting Text to empty raises TextChanged, which restarts the timer; the Stop call after
        /// it cancels that restart so no filter runs afterwards, and the grid is bound straight
        /// back to the full list.
        /// </summary>
        private void DeleteSearch_Click(object sender, RoutedEventArgs e)
        {
            if (SearchTextBox != null)
            {
                SearchTextBox.Text = "";
                _searchBoxTimer?.Stop();

                PropertyDataGrid.ItemsSource = null;
                PropertyDataGrid.ItemsSource = _itemsSource;
            }
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start resets the interval, so typing "abc" quickly runs one filter 500 ms
            // after the last key.
            _searchBoxTimer?.Stop();
            _searchBoxTimer?.Start();
        }
        private void _searchBoxTimer_Tick(object sender, EventArgs e)
        {
            // Stopped here so the filter runs once per pause instead of every 500 ms.
            _searchBoxTimer?.Stop();
            filterItems();
        }
        /// <summary>
        /// Builds a new list without changing _itemsSource, so _itemsSource still holds the full
        /// list.
        /// </summary>
        private void filterItems()
        {
            // With nothing to filter, the grid keeps what it shows.
            if (_itemsSource == null || !_itemsSource.Any())
            {
                return;
            }
            // An empty search string is found at index 0 in every name, so clearing the text by
            // typing keeps every row.
            string searchString = SearchTextBox.Text;
            var newItems = new ObservableCollection<IDataGridDisplayProperty>();
            // The most recent header seen; rows before the first header have none and are added
            // alone.
            IDataGridDisplayProperty header = null;
            bool childrenOfSearchmatch = false;
            foreach (var item in _itemsSource)
            {
                if(item is DataGridHeaderDisplayProperty)
                {
                    // is header item
                    header = item;
                    // Each new header ends the previous header's match, so the header's rows are
                    // judged on their own names until this header itself matches.
                    childrenOfSearchmatch = false;
                }
                // A row is kept if its name contains the search text, case-insensitively in the
                // current culture, or if it follows a matching header. Example: with search "wid",
                // a row "Width" under header "Layout" adds "Layout" once and then "Width"; with
                // search "lay", the header "Layout" and every row under it up to the next header
                // are kept.
                if ((childrenOfSearchmatch == true) || (CultureInfo.CurrentCulture.CompareInfo.IndexOf(item.PropertyName, searchString, CompareOptions.IgnoreCase) >= 0))
                {
                    //matches search criteria! adding it
                    if (header != null && !newItems.Contains(header))
                    {
                        // Contains prevents a second copy of the header when more of its rows
                        // match.
                        newItems.Add(header);// add header once, if not already added
                    }
                    // A matching header was just added in the step above, so it is not added
                    // twice.
                    if (header != item)
                    {
                        newItems.Add(item);
                    }
                    // A matching header carries the match to every following row until the next
                    // header.
                    if(item is DataGridHeaderDisplayProperty)
                    {
                        childrenOfSearchmatch=true;
                    }
                }
            }
            // Only the grid's source changes; _itemsSource still holds every row, which lets the
            // delete button restore them.
            PropertyDataGrid.ItemsSource = null;
            PropertyDataGrid.ItemsSource = newItems;
        }

        /// <summary>
        /// Turns the clicked element's top-left screen position, given in device pixels, into
        /// device-independent units and passes it to launchDialog. This happens only when the row
        /// is a DataGridPropertyDataDisplayProperty; other rows do nothing.
        /// </summary>
        private void PropertyButton_Click(object sender, RoutedEventArgs e)
        {
            Point ? p= (sender as Visual)?.PointToScreen(new Point(0,0));
            PresentationSource? src = System.Windows.PresentationSource.FromVisual(this);

            if (p.HasValue)
            {
                Point point = src.CompositionTarget.TransformFromDevice.Transform(p.Value);

                (((sender as FrameworkElement)?.DataContext as DataGridPropertyDataDisplayProperty))?.launchDialog(point);
            }
        }
    }
}
