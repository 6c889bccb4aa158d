/*
 * Fetches ground-motion records over HTTP, reshapes the JSON replies, saves acceleration series to
 * disk and registers chart and developer UI commands. The two HTTP extension methods catch every
 * exception and return a response together with an error string. The JSON helpers turn a
 * column-oriented object into a DataTable, or an array of objects into string maps. SaveMotionData
 * writes a sampled series as time and value lines, and CreateNewMotions wraps saved files in
 * motion view models. The command lists act on the active document's chart view model, and
 * DeepSoilCommandManager re-checks which commands can run whenever the active project changes.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using DeepSoilProject.ViewModels;
using DeepSoilFile;
using System.Net.Http.Json;
using LORRAVIA.CommonCode;
using QuasaLia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Generic;
using System.Drawing;

namespace DeepSoilProject
{
    public static class GroundMotionDatabaseHelpers
    {
        /// <summary>
        /// Sends a GET and returns the response or, on failure, an error text. On failure the
        /// response is a newly constructed message with no content, and its default status reads
        /// 200 OK, so callers must test whether the error is empty rather than rely on
        /// IsSuccessStatusCode.
        /// </summary>
        public static async Task<(HttpResponseMessage response, string error)> TryGetResponseFromRequest(this HttpClient httpClient, Uri uri)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            string error = string.Empty;
            try
            {
                // The token cancels after the client's own Timeout, so a stalled request ends in
                // one of the TaskCanceledException clauses below.
                using var cts = new CancellationTokenSource(httpClient.Timeout);
                response = await httpClient.GetAsync(uri, cts.Token);
            }
            catch (TaskCanceledException ex) when (ex.InnerException is TimeoutException)
            {
                error = "Request timed out. Please check your internet connection and try again.";
            }
            catch (TaskCanceledException)
            {
                error = "Request was cancelled or timed out. ";
            }
            catch (HttpRequestException httpEx)
            {
                error = $"Network error: {httpEx.Message}. Please check your internet connection.";
            }
            catch (Exception ex)
            {
                error = $"Unexpected error during request: {ex.Message}";
            }

            return (response, error);
        }

        /// <summary>
        /// Same contract as the GET helper, for a POST carrying the caller's content; this method
        /// never disposes that content.
        /// </summary>
        public static async Task<(HttpResponseMessage response, string error)> TryGetResponseFromPostRequest(this HttpClient httpClient, Uri uri, HttpContent content)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            string error = string.Empty;
            try
            {
                using var cts = new CancellationTokenSource(httpClient.Timeout);
                response = await httpClient.PostAsync(uri, content, cts.Token);
            }
            catch (TaskCanceledException ex) when (ex.InnerException is TimeoutException)
            {
                error = "Request timed out. Please check your internet connection and try again.";
            }
            catch (TaskCanceledException)
            {
                error = "Request was cancelled or timed out.";
            }
            catch (HttpRequestException httpEx)
            {
                error = $"Network error: {httpEx.Message}. Please check your internet connection.";
            }
            catch (Exception ex)
            {
                error = $"Unexpected error during request: {ex.Message}";
            }

            return (response, error);
        }
        /// <summary>
        /// Pivots an object whose properties are equal-length arrays into a table with one row per
        /// index. For example, {"a":[1,2],"b":["x",null]} gives a long column a and a string column
        /// b, with rows (1,"x") and (2,DBNull). Malformed input throws rather than returning a
        /// partial table.
        /// </summary>
        public static DataTable ColumnarJsonToDataTable(this string json, IEnumerable<string>? onlyColumns = null)
        {
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;

            // Root must be an object with named arrays (the columns)
            if (root.ValueKind != JsonValueKind.Object)
            {
                throw new InvalidOperationException("Expected root object with properties = columns (arrays).");
            }

            // Build dictionary of columns keyed by property name
            var cols = root.EnumerateObject()
                           .ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);

            // Optional: limit to requested column names
            if (onlyColumns != null)
            {
                // Requested names that are absent are ignored. If none match, the column set is
                // empty and the length check below throws.
                var want = new HashSet<string>(onlyColumns, StringComparer.OrdinalIgnoreCase);
                cols = cols.Where(kvp => want.Contains(kvp.Key))
                           .ToDictionary(k => k.Key, v => v.Value, StringComparer.OrdinalIgnoreCase);
            }

            // Ensure all values are arrays
            foreach (var kvp in cols)
            {
                if (kvp.Value.ValueKind != JsonValueKind.Array)
                {
                    throw new InvalidOperationException($"Property '{kvp.Key}' is not an array.");
                }
            }

            // All columns must have the same number of rows
            var lengths = cols.Values.Select(v => v.GetArrayLength()).Distinct().ToArray();
            // Zero distinct lengths also lands here, so an empty root object or an empty filtered
            // set throws as well.
            if (lengths.Length != 1)
            {
                throw new InvalidOperationException("Column arrays have different lengths; cannot pivot.");
            }
            int rowCount = lengths[0];

            // Build DataTable schema by scanning first non-null item in each column
            var table = new DataTable("gmdb_flatfile");

            var colTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (var (name, arr) in cols)
            {
                // A column that is empty or all null keeps object as its type, and each of its
                // cells becomes DBNull.
                Type inferred = typeof(object);
                // find a non-null sample
                foreach (var item in arr.EnumerateArray())
                {
                    if (item.ValueKind == JsonValueKind.Null) continue;
                    // Only the first non-null item decides. For [null, 3, 2.5], the 3 makes the
                    // column long, and 2.5 is then stored as DBNull. Array and object items give
                    // an object column.
                    inferred = item.ValueKind switch
                    {
                        JsonValueKind.String => typeof(string),
                        JsonValueKind.Number => InferNumberType(item),
                        JsonValueKind.True or JsonValueKind.False => typeof(bool),
                        _ => typeof(object)
                    };
                    break;
                }

                // If we couldn't infer any non-null value, default to object
                var dataColumn = table.Columns.Add(name, inferred);
                colTypes[name] = inferred;
            }

            // Pivot: fill rows
            for (int i = 0; i < rowCount; i++)
            {
                var dr = table.NewRow();
                foreach (var (name, arr) in cols)
                {
                    // The pivot reads index i of every column in turn, which works only because
                    // the lengths were checked to be equal.
                    var item = arr[i];
                    if (item.ValueKind == JsonValueKind.Null)
                    {
                        dr[name] = DBNull.Value;
                        continue;
                    }

                    var t = colTypes[name];

                    // Each value is converted by the type inferred from the column's first
                    // non-null item. A later value of another kind falls back to its JSON text in
                    // a string column and becomes DBNull in a numeric column. A
                    // non-integer in a long column, or an unparsable number in a double column,
                    // becomes DBNull.
                    object? val =
                        t == typeof(string) ? (item.ValueKind == JsonValueKind.String ? item.GetString() : item.ToString()) :
                        t == typeof(long) ? (item.ValueKind == JsonValueKind.Number && item.TryGetInt64(out var l) ? l : DBNull.Value) :
                        t == typeof(double) ? (item.ValueKind == JsonValueKind.Number && item.TryGetDouble(out var d) ? d : DBNull.Value) :
                        t == typeof(bool) ? (item.ValueKind == JsonValueKind.True) :
                        item.ToString();

                    // In a bool column anything other than JSON true, including the string "true",
                    // is stored as false. Object columns hold each value's JSON text.
                    dr[name] = val ?? DBNull.Value;
                }
                table.Rows.Add(dr);
            }

            return table;
        }

        /// <summary>
        /// Any number that TryGetInt64 accepts becomes long. 2.5, or 9999999999999999999 (above
        /// Int64.MaxValue), becomes double.
        /// </summary>
        private static Type InferNumberType(JsonElement e)
        {
            // Prefer integer if it fits, else double
            if (e.TryGetInt64(out _)) return typeof(long);
            return typeof(double);
        }

        /// <summary>
        /// Parses a JSON array of objects ("row strings" in API order) into property maps.
        /// </summary>
        public static List<Dictionary<string, string>> RowsFromJsonArrayOfObjects(string responseContent)
        {
            using JsonDocument doc = JsonDocument.Parse(responseContent);
            JsonElement root = doc.RootElement;
            // Only an array root is accepted; an object or scalar root throws JsonException.
            if (root.ValueKind != JsonValueKind.Array)
            {
                throw new JsonException("Expected JSON array.");
            }

            List<Dictionary<string, string>> rows = new();
            foreach (JsonElement row in root.EnumerateArray())
            {
                // Elements that are not objects are skipped, so the result can have fewer entries
                // than the array.
                if (row.ValueKind != JsonValueKind.Object)
                {
                    continue;
                }

                // Keys are compared ordinally and case-sensitively, unlike the columnar helper. If
                // a name repeats, the later value overwrites the earlier one.
                Dictionary<string, string> map = new(StringComparer.Ordinal);
                foreach (JsonProperty prop in row.EnumerateObject())
                {
                    // Null becomes an empty string. Numbers, arrays and objects keep their raw
                    // JSON text, so 1.50 stays "1.50" and is not reformatted.
                    map[prop.Name] = prop.Value.ValueKind switch
                    {
                        JsonValueKind.Null => "",
                        JsonValueKind.String => prop.Value.GetString() ?? "",
                        JsonValueKind.True => "true",
                        JsonValueKind.False => "false",
                        _ => prop.Value.GetRawText()
                    };
                }

                rows.Add(map);
            }

            return rows;
        }


        /// <summary>
        /// Returns an empty string for DBNull or null, and ToString() otherwise. The DataRow
        /// indexer throws if the column does not exist.
        /// </summary>
        public static string GetDataRowStringSafe(this DataRow row, string column)
        {
            var val = row[column];
            return val != DBNull.Value ? val?.ToString() ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// Replaces any existing file at filePath with the series, pairing sample i with time
        /// i/samplingRate. For example, 100 Hz gives dt 0.01 and times 0, 0.01, 0.02 and so on.
        /// </summary>
        public static void SaveMotionData(double samplingRate, IList<double> accelData, string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            double dt = 1 / samplingRate;

            var lines = new List<string>();
            for (int i = 0; i < accelData.Count; i++)
            {
                // Rounding removes floating-point drift such as 3 × 0.1 = 0.30000000000000004. The
                // number of decimals comes from dt's invariant-culture text.
                double time = Math.Round(i * dt, InputMotionUCVM.GetDecimalsFromDtToken(dt.ToString(CultureInfo.InvariantCulture)));
                // Invariant culture keeps '.' as the decimal separator whatever the user's locale,
                // and a tab separates time from acceleration.
                lines.Add($"{time.ToString(CultureInfo.InvariantCulture)}\t{accelData[i].ToString(CultureInfo.InvariantCulture)}");
            }
            // The formatted lines and dt are handed to SaveSeismicData, which does the actual
            // writing.
            InputMotionUCVM.SaveSeismicData(filePath, lines, dt);
        }

        /// <summary>
        /// Builds one motion view model per path, in input order. Each is named after its file name
        /// without extension, colored white, and placed in the request's output folder.
        /// </summary>
        public static List<IMotion> CreateNewMotions(List<string> filePaths, MotionRequestInfo input, IProvideUnits unitProvider)
        {
            var newMotions = new List<IMotion>();
            foreach (var filePath in filePaths)
            {
                string name = Path.GetFileNameWithoutExtension(filePath);
                newMotions.Add(new MotionVM(new Motion() { Name = name, Color = System.Drawing.Color.White, FileName = filePath, Folder = input.outputFolder }, unitProvider, filePath));
            }
            return newMotions;
        }
    }

    public partial class MotionRequestInfo : ObservableObject
    {
        public MotionRequestInfo()
        {
        }

        /// <summary>
        /// Each property with a DisplayProperty attribute pairs a value with the caption given in
        /// that attribute.
        /// </summary>
        [DisplayProperty("ID")]
        public string Id { get; set; } = string.Empty;

        [DisplayProperty("Network")]
        public string NetworkCode { get; set; } = string.Empty;

        [DisplayProperty("Station")]
        public string Station { get; set; } = string.Empty;

        [DisplayProperty("Subdivision")]
        public string Location { get; set; } = string.Empty;

        [DisplayProperty("Country")]
        public string Country { get; set; } = string.Empty;

        [DisplayProperty("Event")]
        public string EventName { get; set; } = string.Empty;

        [DisplayProperty("Event type")]
        public string EventType { get; set; } = string.Empty;

        [DisplayProperty("Date")]
        public string StartTime { get; set; } = string.Empty;

        [DisplayProperty("End date")]
        public string EndTime { get; set; } = string.Empty;

        [DisplayProperty("Channel")]
        public string Channel { get; set; } = string.Empty;

        [DisplayProperty("Sampling rate (Hz)")]
        public double SamplingRate { get; set; }

        [DisplayProperty("Longitude")]
        public double Longitude { get; set; }

        [DisplayProperty("Latitude")]
        public double Latitude { get; set; }

        [DisplayProperty("Elevation")]
        public double Elevation { get; set; }

        [DisplayProperty("Magnitude")]
        public double Magnitude { get; set; }

        [DisplayProperty("Magnitude type")]
        public string MagnitudeType { get; set; } = string.Empty;

        [DisplayProperty("Epicentral distance (km)")]
        public double EpicentralDis { get; set; }

        [DisplayProperty("Joyner-Boore distance [km]")]
        public double JoynerBoorelDis { get; set; }

        [DisplayProperty("Hypocentral distance (km)")]
        public double HypocentralDis { get; set; }

        [DisplayProperty("Rrup (km)")]
        public double Rrup { get; set; }

        [DisplayProperty("Rjb (km)")]
        public double Rjb { get; set; }

        [DisplayProperty("PGA h1 (g)")]
        public double MaxAccelh1 { get; set; }

        [DisplayProperty("PGA h2 (g)")]
        public double MaxAccelh2 { get; set; }

        [DisplayProperty("PGV h1 (cm/s)")]
        public double MaxVelh1 { get; set; }

        [DisplayProperty("PGV h2 (cm/s)")]
        public double MaxVelh2 { get; set; }

        [DisplayProperty("Max arias intensity h1 (m/s)")]
        public double MaxAriash1 { get; set; }

        [DisplayProperty("Max arias intensity h2 (m/s)")]
        public double MaxAriash2 { get; set; }

        [DisplayProperty("Vs30 (m/s)")]
        public double Vs30 { get; set; }

        /// <summary>
        /// These three properties carry no DisplayProperty. CreateNewMotions reads outputFolder to
        /// set each new motion's Folder.
        /// </summary>
        public string TimeSeriesMetadataId { get; set; } = string.Empty;
        public string Database { get; set; } = string.Empty;
        public string outputFolder { get; set; } = string.Empty;

        /// <summary>
        /// The ObservableProperty generator turns this field into an IsEnabled property that raises
        /// change notifications; it starts as true.
        /// </summary>
        [ObservableProperty]
        private bool isEnabled = true;
    }


    public sealed partial class ChartCommands : CommandList
    {
        IDialogLauncher dialogLauncher;
        /// <summary>
        /// The handlers passed here, such as CopyDataCommand, are the properties that RelayCommand
        /// generates from the methods below, named after each method with "Command" added.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup("CopyDataCommand", new UICommandModel("CopyDataCommand",
                "Copy Data",
                "Copy this chart's data to Windows clipboard as text",
                "Copy this chart's data to Windows clipboard as text",
                LORRAVIA.IconLibrary.IconLibraryMap.ChartCopy.Name, CopyDataCommand),
                lookup);

            CommandManager.AddCommandToLookup("ChartInExcelCommand", new UICommandModel("ChartInExcelCommand",
                "Chart in Excel",
                "Create a copy of this chart in Microsoft Excel",
                "Create a copy of this chart in Microsoft Excel",
                DeepSoilIconLibraryMap.ChartExcel.Name, ChartInExcelCommand),
                lookup);

            CommandManager.AddCommandToLookup("ZoomAllCommand", new UICommandModel("ZoomAllCommand",
                "Zoom All",
                "Zoom to the min/max values of this chart",
                "Zoom to the min/max values of this chart",
                LORRAVIA.IconLibrary.IconLibraryMap.EditZoomToFit.Name, ZoomAllCommand), lookup);

            CommandManager.AddCommandToLookup("CopyChartImageCommand", new UICommandModel("CopyChartImageCommand",
                "Copy Chart Image",
                "Copy this chart to Windows clipboard as an image",
                "Copy this chart to Windows clipboard as an image",
                DeepSoilIconLibraryMap.CopyChartImage.Name, CopyChartImageCommand), lookup);
        }

        public ChartCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher) : base(avr)
        {
            this.dialogLauncher = dialogLauncher;
        }

        /// <summary>
        /// The command can run only while IsIdleState returns true, whereas ZoomAll and
        /// CopyChartImage carry no such condition.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        void CopyData()
        {
            // Only the first chart view model of a multi-chart document is copied.
            if ((avr?.ActiveDocumentView?.ContentViewModel as IHaveChartViewModels) is { } contentViewModelMultipleCharts)
            {
                WeakReferenceMessenger.Default.Send<CopyChartDataToClipboardMessage>(new(contentViewModelMultipleCharts.getChartViewModels().FirstOrDefault()));
            }
        }

        [RelayCommand(CanExecute = nameof(IsIdleState))]
        void ChartInExcel()
        {
            // A document exposing a non-null active chart takes priority. Otherwise the content
            // view model is tried as a single chart view model.
            if ((avr?.ActiveDocumentView?.ContentViewModel as IHaveActiveChartViewModel) is { } contentViewModel && contentViewModel.activeChartViewModel is not null)
            {
                WeakReferenceMessenger.Default.Send<ExportChartToExcelMessage>(new(contentViewModel.activeChartViewModel));
            }
            else if ((avr?.ActiveDocumentView?.ContentViewModel as DeepSoilChartViewModel) is { } oneChartViewModel)
            {
                WeakReferenceMessenger.Default.Send<ExportChartToExcelMessage>(new(oneChartViewModel));
            }
        }

        [RelayCommand]
        void ZoomAll()
        {
            // A multi-chart document zooms all its charts. A single chart zooms only when its
            // ZoomAll delegate is set.
            if ((avr?.ActiveDocumentView?.ContentViewModel as IHaveChartViewModels) is { } contentViewModel)
            {
                contentViewModel.ZoomAllCharts();
            }
            else if ((avr?.ActiveDocumentView?.ContentViewModel as DeepSoilChartViewModel) is { } oneChartViewModel)
            {
                oneChartViewModel.chartViewModel.ZoomAll?.Invoke();
            }
        }

        [RelayCommand]
        void CopyChartImage()
        {
            // Multi-chart documents copy their own images. A single chart renders to a memory
            // stream, which is then sent as a clipboard message.
            if ((avr?.ActiveDocumentView?.ContentViewModel as IHaveChartViewModels) is { } contentViewModel)
            {
                contentViewModel.CopyChartImages();
            }
            else if ((avr?.ActiveDocumentView?.ContentViewModel as DeepSoilChartViewModel) is { } oneChartViewModel)
            {
                MemoryStream ms = oneChartViewModel.chartViewModel.ChartToImageMemoryStream?.Invoke();
                WeakReferenceMessenger.Default.Send<ImageStreamToClipboardMessage>(new(ms));
            }
        }
    }

    public class DeepSoilCommandManager : CommandManager, IListenForChangeProjects
    {
        /// <summary>
        /// The constructor subscribes to project changes, so this instance keeps listening to
        /// raiseProjectChanged.
        /// </summary>
        public DeepSoilCommandManager(IMessenger messenger, IRaiseProjectChanged raiseProjectChanged) : base(messenger)
        {
            raiseProjectChanged.ActiveProjectChanged += OnActiveProjectChanged;
        }
        /// <summary>
        /// Re-evaluates every command's CanExecute so availability follows the newly active
        /// project.
        /// </summary>
        public void OnActiveProjectChanged(object? sender, IProject m)
        {
            base.CheckCommandsCanExecute();
        }
    }

    public sealed partial class DeveloperCommands : CommandList
    {
        /// <summary>
        /// Registers one command, with an empty icon name, that forces the operation manager back
        /// to idle.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup("SetIdleCommand", new UICommandModel("SetIdleCommand",
                "Set Idle",
                "Set idle state",
                "Clears the current operation",
                string.Empty, SetIdleCommand), lookup);
        }

        public DeveloperCommands(IActiveOpViewRetriever avr) : base(avr)
        {
        }

        [RelayCommand]
        void SetIdle(object param)
        {
            // The parameter is ignored. If avr or its OperationManager is null, nothing happens.
            avr?.OperationManager?.SetIdleState();
        }
    }
}
