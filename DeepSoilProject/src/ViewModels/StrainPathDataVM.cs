/*
 * Holds an editable table of strain path segments, each with a starting strain, an ending strain
 * and an increment count, and exposes its columns for a grid. The row count follows CurrentRows: a
 * change adds blank rows at the end or removes rows from the end before the new value is stored.
 * ReadFromFile clears the table, then for each text line raises CurrentRows to append a blank row
 * and overwrites that row with the parsed record. StrainPathRowChanged keeps each row's starting
 * strain equal to the previous row's ending strain.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Represents a view model for managing strain path data.
    /// </summary>
    public partial class StrainPathDataVM : ObservableObject
    {
        private const string FILTER__FILE_STRING = "Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv|All Files (*.*)|*.*";
        private const char DELIMITER = ',';
        /// <summary>
        /// Zero-based positions of the values within each comma-separated line.
        /// </summary>
        private const int START_STRAIN_COL_INDEX = 0;
        private const int END_STRAIN_COL_INDEX = 1;
        private const int INCREMENTS_COL_INDEX = 2;

        public StrainPathDataVM()
        {
            // Starts with one blank row, matching the initial CurrentRows value of 1.
            DataSource = new ObservableCollection<StrainPathRecord>()
            {
                new StrainPathRecord()
            };
            DataColumns = new List<GridColumnVM>();
            CreateAllColumns();
        }

        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, FieldTypes type, string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                GridColumnVM column = new(fieldName, header)
                {
                    FieldType = type,
                    DisplayFormat = displayformat
                };
                Columns.Add(column);
            }
        }

        public void CreateAllColumns()
        {
            AddColumn(DataColumns, "StartingStrain", "Starting Strain (%)", FieldTypes.Double, "");
            AddColumn(DataColumns, "EndingStrain", "Ending Strain (%)", FieldTypes.Double, "");
            AddColumn(DataColumns, "Increments", "Num. Increments", FieldTypes.Int, "");
        }

        public IList<GridColumnVM> DataColumns { get; set; }
        public ObservableCollection<StrainPathRecord> DataSource { get; set; }

        /// <summary>
        /// Gets or sets the number of rows currently displayed.
        /// </summary>
        [ObservableProperty]
        private int currentRows = 1;

        /// <summary>
        /// Runs before the new value is stored, and the difference decides how many rows change.
        /// For example, going from 2 to 5 appends 3 blank rows, while going from 5 to 2 removes the
        /// last 3. An equal value does nothing.
        /// </summary>
        partial void OnCurrentRowsChanging(int oldValue, int newValue)
        {
            int num = Math.Abs(newValue - oldValue);
            if (newValue > oldValue)
            {
                AddRow(num);
            }
            if (oldValue > newValue)
            {
                DeleteRow(num);
            }
        }

        public void AddRow(int rowNumbers)
        {
            for (int i = 0; i < rowNumbers; i++)
            {
                DataSource.Add(new StrainPathRecord());
            }
        }

        /// <summary>
        /// Removes rows from the end and stops once the table is empty, so asking for more rows
        /// than exist just leaves it empty.
        /// </summary>
        public void DeleteRow(int rowNumbers)
        {
            for (int i = 0; i < rowNumbers; i++)
            {
                if (DataSource.Count == 0)
                {
                    break;
                }
                DataSource.RemoveAt(DataSource.Count - 1);
            }
        }

        public IList<IStrainPath> GetStrainPathData()
        {
            // Returns a new list, so later adding or removing rows does not change it, but the
            // record objects are shared with the grid.
            return [.. DataSource];
        }

        /// <summary>
        /// Handles importing strain path data from a text file.
        /// </summary>
        [RelayCommand]
        public void ReadFromFile()
        {
            // Gets a dialog launcher through the messenger. Nothing happens when the dialog
            // returns false, and only the first chosen file is read.
            if (WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowOpenFileDialog(out IList<string> files, FILTER__FILE_STRING))
            {
                if (!files.Any())
                {
                    return;
                }
                DataSource.Clear();
                // After Clear, this runs DeleteRow on an empty table, which stops at once, so the
                // row count and CurrentRows both start from zero.
                CurrentRows = 0;
                IList<string> lines = File.ReadAllLines(files.First());
                foreach (string line in lines)
                {
                    // A missing or unparsable field becomes 0, and parsing uses the invariant
                    // culture, so the decimal mark is '.'. For example, the line "0.1,abc" gives
                    // start 0.1, end 0 and increments 0.
                    List<string> rowValues = [.. line.Split(DELIMITER)];
                    // Incrementing appends a blank row through OnCurrentRowsChanging, which the
                    // next lines replace. Every line in the file, blank ones included, yields a
                    // row.
                    CurrentRows++;
                    StrainPathRecord record = new()
                    {
                        StartingStrain = double.TryParse(rowValues.ElementAtOrDefault(START_STRAIN_COL_INDEX), NumberStyles.Float, CultureInfo.InvariantCulture, out double startingStrain) ? startingStrain : default,
                        EndingStrain = double.TryParse(rowValues.ElementAtOrDefault(END_STRAIN_COL_INDEX), NumberStyles.Float, CultureInfo.InvariantCulture, out double endingStrain) ? endingStrain : default,
                        Increments = int.TryParse(rowValues.ElementAtOrDefault(INCREMENTS_COL_INDEX), NumberStyles.Integer, CultureInfo.InvariantCulture, out int increments) ? increments : default,
                    };
                    DataSource[CurrentRows - 1] = record;
                    // For every row after the first, this overwrites the file's starting strain
                    // with the previous row's ending strain.
                    StrainPathRowChanged(DataSource.Count - 1, nameof(StrainPathRecord.StartingStrain));
                }
            }
        }

        /// <summary>
        /// Linking applies only when there are at least two rows. A StartingStrain change on any
        /// row but the first resets it from the row above. An EndingStrain change on any row but
        /// the last is copied into the next row's start. The DataSource change notification is
        /// raised in every case.
        /// </summary>
        public void StrainPathRowChanged(int rowIndex, string propertyName)
        {
            if (DataSource.Count > 1)
            {
                if (propertyName == nameof(StrainPathRecord.StartingStrain) && rowIndex > 0)
                {
                    DataSource[rowIndex].StartingStrain = DataSource[rowIndex - 1].EndingStrain;
                }
                if (propertyName == nameof(StrainPathRecord.EndingStrain) && rowIndex < DataSource.Count - 1)
                {
                    DataSource[rowIndex + 1].StartingStrain = DataSource[rowIndex].EndingStrain;
                }
            }
            OnPropertyChanged(nameof(DataSource));
        }
    }
}
