/*
 * Backs a wizard page that searches a ground-motion database, shows the matches in a grid,
 * downloads waveforms for the rows the user selects into a temp folder, and previews their
 * frequency-domain plots. RetrieveDataFromDatabase fills DataRows. The view reports its selection
 * through SelectedRowIndexes, and CheckSelectedRows debounces those changes, diffs them against
 * previousSelectedRowIndexes, downloads and computes spectra for new rows, and toggles isSelected
 * on the previews of rows that were unselected. OnFinish passes the selected previews to
 * SaveMotionsToLibrary, which moves their files from the temp folder to the output folder and
 * registers them with the motion provider. Columns are rebuilt whenever SelectedDatabase changes,
 * because some columns depend on the kind of database.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DevExpress.Mvvm;
using LORRAVIA.CommonCode;
using LORRAVIA.Charting;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;

namespace DeepSoilProject.ViewModels;
public partial class DatabaseMotionSelectionVM : ObservableObject, IWizardPageBase, ISupportWizardFinishCommand
{
    /// <summary>
    /// Shared instance that serves only as the source of display names when the static AddColumn
    /// builds column headers.
    /// </summary>
    public static MotionRequestInfo stasticInfo = new MotionRequestInfo();

    private IMotionProvider motionProvider;
    private IProvideUnits unitProvider;

    [ObservableProperty]
    public bool gridLoading;

    /// <summary>
    /// Token source of the latest CheckSelectedRows run; each call replaces it, and ResetChart
    /// cancels it.
    /// </summary>
    private CancellationTokenSource? _cts;
    private const int delay = 500; // Delay time in milliseconds

    [ObservableProperty]
    private IGroundMotionDatabaseClient selectedDatabase;

    private string tempFolder;
    /// <summary>
    /// Row indexes already handled. CheckSelectedRows diffs the view's current selection against
    /// this list, and DisableAndUnselectFailedRows replaces it with the current selection minus the
    /// failed rows.
    /// </summary>
    private List<int> previousSelectedRowIndexes = new List<int>();
    /// <summary>
    /// Colors already taken, seeded from the provider's existing motions so that new previews get
    /// distinct colors; the list grows as previews are colored.
    /// </summary>
    private List<Color> usedColors = new List<Color>();
    [ObservableProperty]
    private string outputFolderPath = String.Empty;
    /// <summary>
    /// Set by OnFinish from the save result and read by ShowDownloadResultMsg to choose between the
    /// success and failure message.
    /// </summary>
    public bool DidFinish = false;

    [ObservableProperty] private ObservableCollection<MotionRequestInfo> dataRows;

    public string Description => "Select motion(s) to save";

    public string Header => "Search results";

    public bool CanBack => true;

    public bool CanCancel => true;

    /// <summary>
    /// Finish needs at least one handled selected row and at least one preview motion; the methods
    /// that change either one raise a property change for CanFinish.
    /// </summary>
    public bool CanFinish => previousSelectedRowIndexes.Any() && PreviewMotions.Any();

    public bool CanNext => false;

    public bool ShowBack => true;

    public bool ShowCancel => true;

    public bool ShowFinish => true;

    public bool ShowNext => false;

    public bool CanGoForward => CanFinish;

    public object GoToPage { get; }

    public DatabaseMotionSelectionVM(IMotionProvider motionProvider, IProvideUnits unitProvider)
    {
        DataRows = new ObservableCollection<MotionRequestInfo>();
        // Columns must exist before CreateAllColumns adds into it. SelectedDatabase is still null
        // here, so the null-conditional checks build the set for no database: EventType and
        // HypocentralDis are included because null is neither fdsn nor Cesmd.
        Columns = new List<GridColumnVM>();
        CreateAllColumns();

        this.motionProvider = motionProvider;
        this.unitProvider = unitProvider;
        // Downloaded waveforms are written here; SaveMotionsToLibrary moves them out and Cleanup
        // deletes whatever files remain.
        tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Database");
        if (motionProvider.motionList.Any())
        {
            usedColors = motionProvider.motionList.Select(m => m.Color).ToList();
        }

        if (!Directory.Exists(tempFolder))
        {
            Directory.CreateDirectory(tempFolder);
        }

        // The chart starts with an empty motion list. PreviewMotions is that same list, so
        // previews added to it later appear in this chart.
        FrequencyDomainPlots = new FrequencyDomainPlotsVM(new List<IMotion>(), unitProvider);
        if (FrequencyDomainPlots.chartViewModel is IMultiPaneChart multiPaneChart)
        {
            // Drops the first pane and its y-axis from a multi-pane chart; First throws if either
            // source is empty.
            multiPaneChart.panesSource.Remove(multiPaneChart.panesSource.First());
            multiPaneChart.yAxisSource.Remove(multiPaneChart.yAxisSource.First());
        }

        // unregister some message for preview chart in wizard page
        FrequencyDomainPlots.UnregisterMessages();
    }

    /// <summary>
    /// Adds a column only if none has the same field name, so repeated calls are no-ops. The header
    /// is the display name of that property on stasticInfo, or the field name when the lookup
    /// returns null.
    /// </summary>
    public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, FieldTypes type, int minWidth = 140, string displayformat = "")
    {
        string startName = PropertyHelper.GetDisplayPropertyString(stasticInfo, fieldName);
        if (!Columns.Any(x => x.FieldName == fieldName))
        {
            GridColumnVM column = new(fieldName, startName ?? fieldName, true, type, minWidth)
            {
                DisplayFormat = displayformat,
            };
            Columns.Add(column);

        }
    }
    /// <summary>
    /// Column order follows call order. With fdsn the grid gets JoynerBoorelDis and no EventType.
    /// With Cesmd it gets SamplingRate and loses the HypocentralDis, Rrup, MaxVel and MaxArias
    /// columns.
    /// </summary>
    public void CreateAllColumns()
    {
        AddColumn(Columns, "Id", FieldTypes.String, 60);
        AddColumn(Columns, "NetworkCode", FieldTypes.String, 60);
        AddColumn(Columns, "Station", FieldTypes.String, 200);
        AddColumn(Columns, "Country", FieldTypes.String, 140);
        AddColumn(Columns, "Location", FieldTypes.String, 100);
        AddColumn(Columns, "Longitude", FieldTypes.String, 100);
        AddColumn(Columns, "Latitude", FieldTypes.String, 100);
        AddColumn(Columns, "StartTime", FieldTypes.String, 140);
        AddColumn(Columns, "EventName", FieldTypes.String, 200);
        if (SelectedDatabase?.Database != eGroundMotionDatabase.fdsn)
        {
            AddColumn(Columns, "EventType", FieldTypes.String, 140);
        }

        if (SelectedDatabase?.Database == eGroundMotionDatabase.Cesmd)
        {
            AddColumn(Columns, "SamplingRate", FieldTypes.Double, 140);
        }
        AddColumn(Columns, "EpicentralDis", FieldTypes.Double, 150);

        if (SelectedDatabase?.Database != eGroundMotionDatabase.Cesmd)
        {
            AddColumn(Columns, "HypocentralDis", FieldTypes.Double, 150);
            if (SelectedDatabase?.Database == eGroundMotionDatabase.fdsn)
            {
                AddColumn(Columns, "JoynerBoorelDis", FieldTypes.Double, 150);
            }
            AddColumn(Columns, "Rrup", FieldTypes.Double, 140);
            if (SelectedDatabase?.Database == eGroundMotionDatabase.Cesmd)
            {
                AddColumn(Columns, "Rjb", FieldTypes.Double, 140);
            }
        }
        AddColumn(Columns, "MagnitudeType", FieldTypes.String, 140);
        AddColumn(Columns, "Magnitude", FieldTypes.Double, 140);

        AddColumn(Columns, "MaxAccelh1", FieldTypes.Double, 140);
        AddColumn(Columns, "MaxAccelh2", FieldTypes.Double, 140);
        if (SelectedDatabase?.Database != eGroundMotionDatabase.Cesmd)
        {
            AddColumn(Columns, "MaxVelh1", FieldTypes.Double, 140);
            AddColumn(Columns, "MaxVelh2", FieldTypes.Double, 140);
            AddColumn(Columns, "MaxAriash1", FieldTypes.Double, 160);
            AddColumn(Columns, "MaxAriash2", FieldTypes.Double, 160);
        }

        AddColumn(Columns, "Vs30", FieldTypes.Double, 100);
    }

    public IList<GridColumnVM> Columns { get; set; }

    /// <summary>
    /// Being async void, callers cannot await it, so exceptions from the search are caught inside.
    /// The old chart, selection and rows are cleared before the search so stale previews never mix
    /// with new results. Downloads later go through the SelectedDatabase property, not this
    /// parameter.
    /// </summary>
    public async void RetrieveDataFromDatabase(IGroundMotionDatabaseClient SelectedDatabase, DatabaseMetadataFiltersVM databaseFilters)
    {
        var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

        try
        {
            ResetChart();
            previousSelectedRowIndexes.Clear();
            OnPropertyChanged(nameof(CanFinish));
            DataRows.Clear();

            // The callback lets the client switch on the grid spinner itself. A null result
            // returns with no message, while an empty list shows a "No Results" box.
            var OutputData = await SelectedDatabase.SearchEvents(databaseFilters, () => GridLoading = true);
            if (OutputData == null)
            {
                return;
            }
            if (OutputData.Count == 0)
            {
                dialogLauncher.ShowErrorMessageBox("No Results", "No results found for the selected criteria.");
                GridLoading = false;
                return;
            }

            // Replaces the collection instead of adding to it, so the generated property raises a
            // change and the grid rebinds.
            DataRows = new ObservableCollection<MotionRequestInfo>(OutputData.ToList());
        }
        catch (Exception ex)
        {
            dialogLauncher.ShowErrorMessageBox("Error", "Failed to search database: " + ex.Message);
        }

        // Reached after a success or a caught exception, and turns the grid spinner off.
        GridLoading = false;
    }

    /// <summary>
    /// Supplied by the view and returns the grid's selected row indexes; a null result makes
    /// CheckSelectedRows stop.
    /// </summary>
    public Func<List<int>>? SelectedRowIndexes { get; set; }

    /// <summary>
    /// Supplied by the view to clear the grid selection for the given row indexes.
    /// </summary>
    public Action<IList<int>>? UnselectRowIndexes { get; set; }
    public async void CheckSelectedRows()
    {
          
        // With an empty grid there is nothing to diff, and the chart spinner is not touched.
        if (!DataRows.Any())
        {
            return;
        }
        // Each call cancels the previous one, so rapid selection changes collapse into a single
        // run after the delay. A cancelled run returns early, but previousSelectedRowIndexes is
        // kept in step with the isSelected changes it already made, so the next run diffs against them.
        _cts?.Cancel();
        _cts = new CancellationTokenSource();
        var token = _cts.Token;
        //debounce delay
        try
        {
            // The chart spinner goes on before the wait; a cancelled run leaves it on for the next
            // run to turn off.
            FrequencyDomainPlots.ChartLoading = true;
            await Task.Delay(delay, token);
            token.ThrowIfCancellationRequested();
        }
        catch (TaskCanceledException)
        {
            return;
        }

        List<int>? curSelectedRowIndexes = SelectedRowIndexes?.Invoke();
        if (curSelectedRowIndexes == null)
        {
            return;
        }
        // Example: previous [1,3] and current [3,4] give newly selected [4] and recently
        // unselected [1].
        var newlySelectedRowIndexes = curSelectedRowIndexes.Except(previousSelectedRowIndexes).ToList();
        var recentlyUnselectedRowIndexes = previousSelectedRowIndexes.Except(curSelectedRowIndexes).ToList();

        if (recentlyUnselectedRowIndexes.Any())
        {
            foreach (var index in recentlyUnselectedRowIndexes)
            {
                // Previews are matched to a row when their name contains the row Id. Unselected
                // rows keep their previews with isSelected set to false, so reselecting the row
                // reuses them without another download.
                var row = DataRows[index];
                previousSelectedRowIndexes.Remove(index);
                var matchedPreviewMotions = PreviewMotions.Where(x => x.Name.Contains(row.Id));
                if (matchedPreviewMotions != null && matchedPreviewMotions.Any())
                {
                    foreach (var previewMotion in matchedPreviewMotions)
                    {
                        if (previewMotion.isSelected)
                        {
                            previewMotion.isSelected = false;
                        }
                    }
                }
            }
        }

        var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
        List<string> unsupportErrors = new();
        List<int> failedIndexes = new();
        List<IMotion> newMotionList = new();
        if (newlySelectedRowIndexes.Any())
        {
            foreach (var index in newlySelectedRowIndexes)
            {
                if (token.IsCancellationRequested) { return; }

                var row = DataRows[index];
                // Rows disabled by an earlier failure are not retried; they go to failedIndexes so
                // that they get unselected at the end.
                if (!row.IsEnabled)
                {
                    failedIndexes.Add(index);
                    continue;
                }

                // check previewsMotions if exist for given row's at anytime
                var matchedPreviewMotions = PreviewMotions.Where(x => x.Name.Contains(row.Id)).ToList();
                // With no preview yet for this row, the waveform is downloaded and its spectra
                // computed, then the previews are colored; otherwise the existing previews are
                // reselected.
                if (matchedPreviewMotions == null || !matchedPreviewMotions.Any())
                {
                    IList<IMotion> newMotions = new List<IMotion>();
                    try
                    {
                        newMotions = await CreateNewPreviewMotions(row);
                    }
                    catch (Exception e)
                    {
                        // Any download failure disables the row. NotSupportedException messages
                        // are collected into one dialog after the loop; any other error unselects
                        // the row at once and shows its own dialog.
                        row.IsEnabled = false;
                        failedIndexes.Add(index);
                        if (e is NotSupportedException)
                        {
                            unsupportErrors.Add(e.Message);
                            continue;
                        }
                        else
                        {
                            UnselectRowIndexes?.Invoke(new List<int>() { index });
                            dialogLauncher.ShowErrorMessageBox($"Error with row {row.Id}", e.Message);
                            continue;
                        }
                    }

                    //calcualte FAS and RS
                    try
                    {

                        // Spectra are computed off the UI thread with DSHelper.defaultDamping. A
                        // cancel inside the loop returns from the lambda without throwing, and the
                        // token check below then ends the run.
                        await Task.Run(() =>
                        {
                            foreach (var newMotionVM in newMotions)
                            {
                                if (token.IsCancellationRequested) { return; }
                                MotionHelpers.CalculateFASAndRS(newMotionVM, DSHelper.defaultDamping);
                            }
                        }
                        , token);
                    }
                    catch (TaskCanceledException)
                    {
                        return;
                    }

                    // assign new color and select status
                    foreach (var preview in newMotions)
                    {
                        if (token.IsCancellationRequested) { return; }

                        // Each new color is added to usedColors so that later previews in this run
                        // and in later runs avoid it.
                        Color newColor = usedColors.GenerateUniqueRandomColor();
                        preview.Color = newColor;
                        usedColors.Add(newColor);
                        preview.isSelected = true;
                        // New previews are collected and added to PreviewMotions together after
                        // the loop, so the chart is rebuilt once.
                        newMotionList.Add(preview);
                    }
                }
                else
                {
                    // Downloaded rows are not recorded here; only DisableAndUnselectFailedRows
                    // adds them, at the end of a completed run.
                    if (!previousSelectedRowIndexes.Contains(index))
                    {
                        previousSelectedRowIndexes.Add(index);
                    }
                    foreach (var match in matchedPreviewMotions)
                    {
                        if (!match.isSelected)
                        {
                            match.isSelected = true;                            
                        }
                    }
                }
            }
        }

        if (token.IsCancellationRequested) { return; }

        if (unsupportErrors.Any())
        {
            //construct message 
            string delimiter = "\n- ";
            // With one error, its message is shown with a hint. With several, a header is followed
            // by each message on its own line prefixed with "- ".
            dialogLauncher.ShowErrorMessageBox("Download failed", unsupportErrors.Count == 1 ? unsupportErrors.First() + ", please try a different event." : "Some events could not be downloaded, please try a different event:" + delimiter + string.Join(delimiter, unsupportErrors));
        }

        //merge all motions put onto list and then into preview
        if (PreviewMotions is BatchObservableCollection<IMotion> collection)
        {
            collection.AddRange(newMotionList);
        }
        else
        {
            foreach (var newMotion in newMotionList)
            {
                PreviewMotions.Add(newMotion);
            }
        }

        // rebuild chart with each newly added
        FrequencyDomainPlots.BuildAllSeries(token);
        FrequencyDomainPlots.ChartLoading = false;
        // Done last so that failed rows leave both the handled list and the grid selection before
        // CanFinish is raised.
        DisableAndUnselectFailedRows(failedIndexes, curSelectedRowIndexes);
        OnPropertyChanged(nameof(CanFinish));
    }


    private void DisableAndUnselectFailedRows(IList<int> failedIndexes, IList<int> curSelectedRowIndexes)
    {
        // Example: current [2,5,7] with failed [5] makes previous [2,7].
        previousSelectedRowIndexes = curSelectedRowIndexes.Except(failedIndexes).ToList();

        if (failedIndexes.Count > 0)
        {
            UnselectRowIndexes?.Invoke(failedIndexes);
        }
    }

    /// <summary>
    /// Returns an empty list when no database is selected. Otherwise it points the request at the
    /// temp folder, so the file lands where SaveMotionsToLibrary looks for it. Download exceptions
    /// propagate to CheckSelectedRows.
    /// </summary>
    public async Task<IList<IMotion>> CreateNewPreviewMotions(MotionRequestInfo input)
    {
        if (SelectedDatabase == null)
        {
            return new List<IMotion>();
        }
        input.outputFolder = tempFolder;
        var newMotions = await SelectedDatabase.DownloadWaveform(input, unitProvider);
        return newMotions;
    }

    public FrequencyDomainPlotsVM FrequencyDomainPlots { get; }
    public IList<IMotion> PreviewMotions => FrequencyDomainPlots.motions;

    /// <summary>
    /// Cancels any pending selection run before clearing the previews, so that run stops at its
    /// next token check.
    /// </summary>
    private void ResetChart()
    {
        GridLoading = false;
        FrequencyDomainPlots.ChartLoading = false;
        _cts?.Cancel();
        PreviewMotions.Clear();
        FrequencyDomainPlots.Cleanup();
    }

    /// <summary>
    /// Only previews with isSelected true are saved, overwriting existing files. A message is shown
    /// either way, and a failed save sets e.Cancel so the wizard stays open.
    /// </summary>
    public void OnFinish(CancelEventArgs e)
    {
        List<IMotion> motionVMs = PreviewMotions.Where(x => x.isSelected == true).ToList();
        DidFinish = SaveMotionsToLibrary(motionVMs, tempFolder, OutputFolderPath, motionProvider, overwrite: true, out var errorMsg, out var savedMotionNames);
        ShowDownloadResultMsg(errorMsg);
        if (!DidFinish)
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// a static method that takes input a list of IMotions and does 1. Move all waveform tempfiles from a source directory to an
    /// output directory (could be / usually apps temps folder). 2. Then provides all the IMotion data and waveform data at the
    /// output directory to the someone to reference. The caller must hold a reference until they are done using the moved same files
    /// sourceDirectory is typically some kind of singleton known waveform temp folder (temp folder outside of DSpro waveforms folder)
    /// </summary>
    /// <param name="motions"></param>
    /// <param name="sourceDirectory"></param>
    /// <param name="outputDirectory"></param>
    public static bool SaveMotionsToLibrary(IList<IMotion> motions, string sourceDirectory, string outputDirectory, IMotionProvider motionProvider, bool overwrite, out string errorMessage, out List<string> savedMotionNames)
    {
        // Both out values are set first so that every return path has them.
        errorMessage = string.Empty;
        savedMotionNames = new List<string>();

        if (motions == null || motions.Count == 0)
        {
            errorMessage = "No motions were selected to save.";
            return false;
        }

        if (string.IsNullOrWhiteSpace(sourceDirectory) || !Directory.Exists(sourceDirectory))
        {
            errorMessage = "Source motion directory does not exist.";
            return false;
        }

        if (string.IsNullOrWhiteSpace(outputDirectory))
        {
            errorMessage = "Output directory is required.";
            return false;
        }

        try
        {
            Directory.CreateDirectory(outputDirectory);
            // A snapshot of the source files. Each motion is matched to a file by name without
            // extension, ignoring case: motion "ABC" matches "abc.txt". Motions with a blank name
            // or no matching file are skipped without an error.
            var sourceFiles = Directory.EnumerateFiles(sourceDirectory).ToList();

            // A local color list, separate from the instance's usedColors, seeded from the
            // provider's current motions.
            var usedColors = motionProvider.motionList.Select(m => m.Color).ToList();

            foreach (var motion in motions)
            {
                if (motion is null || string.IsNullOrWhiteSpace(motion.Name))
                {
                    continue;
                }

                string? sourceFilePath = sourceFiles.FirstOrDefault(file =>
                    Path.GetFileNameWithoutExtension(file).Equals(motion.Name, StringComparison.OrdinalIgnoreCase));

                if (sourceFilePath is null)
                {
                    continue;
                }

                string extension = Path.GetExtension(sourceFilePath);
                string destinationFilePath = Path.Combine(outputDirectory, motion.Name + extension);

                //continue if not overwrite;
                if (!overwrite && File.Exists(destinationFilePath))
                {
                    continue;
                }

                // The overwrite flag was already applied by the check above, so the move itself
                // always replaces an existing file.
                File.Move(sourceFilePath, destinationFilePath, overwrite: true);

                if (motion is MotionVM motionVM)
                {
                    // A MotionVM also gets its Folder updated; other motions get only FileName.
                    motionVM.FileName = destinationFilePath;
                    motionVM.Folder = outputDirectory;
                }
                else
                {
                    motion.FileName = destinationFilePath;
                }

                // Remove motion list items that point to the same waveform file.
                IMotion? existingMotion = motionProvider.motionList.FirstOrDefault(m =>
                    string.Equals(m.FileName, destinationFilePath, StringComparison.OrdinalIgnoreCase));

                // An existing provider motion with the same destination file is replaced and its
                // color freed. A MotionOverWriteMessage is then sent instead of a
                // MotionAddedMessage.
                bool isOverwrite = existingMotion != null;
                if (existingMotion is not null)
                {
                    usedColors.Remove(existingMotion.Color);
                    motionProvider.motionList.Remove(existingMotion);
                }

                // Only motions with an empty or white color get a new one; colors given during
                // preview are kept.
                if (IsUnassignedMotionColor(motion.Color))
                {
                    Color newColor = usedColors.GenerateUniqueRandomColor();
                    motion.Color = newColor;
                }

                motion.isSelected = false;//make sure not selected so they won't be recommended with newly added ones when user clicked "add selected motions".
                motionProvider.motionList.Add(motion);

                if (isOverwrite)
                {
                    //notify existing ResponseSpectraMotionVM/InSituMotionVM
                    WeakReferenceMessenger.Default.Send(new MotionOverWriteMessage(motion));
                }
                else
                {
                    //notify MotionSelectionVM:
                    WeakReferenceMessenger.Default.Send(new MotionAddedMessage(motion));
                }

                savedMotionNames.Add(motion.Name);
            }

            // Returns false when nothing was saved, even without an exception; the message
            // mentions existing files only when overwrite is false.
            if (savedMotionNames.Count == 0)
            {
                errorMessage = overwrite
                    ? "No motion files were saved."
                    : "No motion files were saved. Destination files may already exist (overwrite is false).";
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            // An exception partway through leaves the motions before it moved and registered while
            // the method still returns false.
            errorMessage = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Deletes only the top-level files in the temp folder, which discards downloaded waveforms
    /// that were never saved; subfolders are left alone.
    /// </summary>
    public void Cleanup()
    {
        if (!Directory.Exists(tempFolder))
        {
            return;
        }

        foreach (string file in Directory.EnumerateFiles(tempFolder))
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Comparing ARGB values treats any color with White's value as unassigned, not only the named
    /// White.
    /// </summary>
    internal static bool IsUnassignedMotionColor(Color color)
    {
        // Treat empty/default motion colors as unassigned and replace them with a unique color.
        return color.IsEmpty || color.ToArgb() == Color.White.ToArgb();
    }

    /// <summary>
    /// Both outcomes go through ShowErrorMessageBox, and the title tells success from failure.
    /// </summary>
    private void ShowDownloadResultMsg(string errorMsg)
    {
        var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
        if (DidFinish)
        {
            dialogLauncher.ShowErrorMessageBox("Succeeded", "The motions data was saved successfully to: " + OutputFolderPath);
        }
        else
        {
            dialogLauncher.ShowErrorMessageBox("Failed", "An error occurred while saving the motions data. Details: " + errorMsg);
        }
    }

    /// <summary>
    /// The columns are cleared before rebuilding because CreateAllColumns skips fields already
    /// present and would never drop columns the new database lacks.
    /// </summary>
    partial void OnSelectedDatabaseChanged(IGroundMotionDatabaseClient? oldValue, IGroundMotionDatabaseClient? newValue)
    {
        if (oldValue != newValue)
        {
            Columns.Clear();
            CreateAllColumns();
        }
    }

}
