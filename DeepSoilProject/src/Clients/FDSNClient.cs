/*
 * Connects to a strong-motion web service to find records, download their waveforms and build a
 * candidate pool for record selection. SearchEvents fetches a semicolon-separated flatfile, and
 * TryParseEvents turns it into MotionRequestInfo rows through the nested class map.
 * DownloadWaveform takes one such row, fetches and unzips its ASCII archive, and returns three
 * motions. BuildCandidatePool runs parallel workers that call DownloadWaveform and compute log
 * spectral ordinates for each record. All requests share one HttpClient and one temp folder;
 * AuthenticateAsync writes a token file whose path, once passed to UpdateAccessToken, makes later
 * requests send that token by POST instead of a plain GET.
 */
using CsvHelper;
using CsvHelper.Configuration;
using DeepSoilProject.Calculators;
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace DeepSoilProject.Clients{
    /// <summary>
    /// Handle the the fdsn web requests.
    /// Reference: <see href="https://esm-db.eu/esmws/extended"/>
    /// </summary>
    public class FDSNClient : IGroundMotionDatabaseClient, IBuildCandidatePoolForSelection
    {
        /// <summary>
        /// Maps flatfile columns onto MotionRequestInfo. A missing column takes its declared
        /// default, an empty string or NaN, because TryParseEvents turns off missing-field errors.
        /// </summary>
        private class MotionRequestInfoMap : ClassMap<MotionRequestInfo>{
            public MotionRequestInfoMap()
        {
            // Id holds only the event id here; TryParseEvents appends "_" and the station code,
            // and DownloadWaveform splits it again at the last underscore.
            Map(m => m.Id).Name("esm_event_id");
            Map(m => m.NetworkCode)
                .Name("network_code")
                .Default(string.Empty);
            Map(m => m.Station)
                .Name("station_code")
                .Default(string.Empty);
            Map(m => m.Location)
                .Name("location_code")
                .Default(string.Empty);
            Map(m => m.Country)
                .Name("st_nation_code")
                .Default(string.Empty);
            Map(m => m.EventName)
                .Name("event_source_name")
                .Default(string.Empty);
            // Takes the first of mw, ml, ms, mb that has a value and parses as an
            // invariant-culture number. For example, an empty mw and an ml of "4.2" give 4.2; with
            // no usable column the result is 0.
            Map(m => m.Magnitude).Convert(args =>
            {
                var row = args.Row;
                foreach (var col in new[] { "mw", "ml", "ms", "mb" })
                {
                    if (HasValue(row, col)
                        && double.TryParse(row.GetField(col), NumberStyles.Float, CultureInfo.InvariantCulture, out var mag))
                        return mag;
                }
                return 0;
            });
            // Reports the type of the first column in the same mw, ml, ms, mb order that has any
            // value, or an empty string when all four are blank or "[NULL]".
            Map(m => m.MagnitudeType).Convert(args =>
            {

                var row = args.Row;

                if (HasValue(row, "mw"))
                    return eMagnitudeType.Mw.GetDescription();

                if (HasValue(row, "ml"))
                    return eMagnitudeType.ML.GetDescription();

                if (HasValue(row, "ms"))
                    return eMagnitudeType.MS.GetDescription();

                if (HasValue(row, "mb"))
                    return eMagnitudeType.Mb.GetDescription();

                return string.Empty;
            });
            // Coordinates, distances, peaks and Arias values default to NaN, so a missing value
            // stays distinguishable from a real zero.
            Map(m => m.Latitude)
                .Name("st_latitude")
                .Default(double.NaN);
            Map(m => m.Longitude)
                .Name("st_longitude")
                .Default(double.NaN);
            Map(m => m.Elevation)
                .Name("st_elevation")
                .Default(double.NaN);
            Map(m => m.StartTime)
                .Name("event_time")
                .Default(DateTime.MinValue.ToString());
            Map(m => m.Channel)
                .Name("channel_code")
                .Default(string.Empty);
            Map(m => m.EpicentralDis)
                .Name("epi_dist")
                .Default(double.NaN);
            Map(m => m.JoynerBoorelDis)
                .Name("jb_dist")
                .Default(double.NaN);
            Map(m => m.HypocentralDis)
                .Name("hyp_dist")
                .Default(double.NaN);
            Map(m => m.Rrup)
                .Name("rup_dist")
                .Default(double.NaN);
            // The u_ and v_ columns feed the first and second horizontal components;
            // TryParseEvents rescales the PGA pair afterwards.
            Map(m => m.MaxAccelh1)
                .Name("u_pga")
                .Default(double.NaN);
            Map(m => m.MaxAccelh2)
                .Name("v_pga")
                .Default(double.NaN);
            Map(m => m.MaxVelh1)
                .Name("u_pgv")
                .Default(double.NaN);
            Map(m => m.MaxVelh2)
                .Name("v_pgv")
                .Default(double.NaN);
            Map(m => m.MaxAriash1)
                .Name("u_ia")
                .Default(double.NaN);
            Map(m => m.MaxAriash2)
                .Name("v_ia")
                .Default(double.NaN);
            Map(m => m.Vs30)
                .Name("preferred_vs30_m_s")
                .Default(double.NaN);
        }}
 
        #region Constants and Fields
        /// <summary>
        /// Scratch folder for downloaded archives, their extracted contents and the token file. The
        /// constructor creates it.
        /// </summary>
        private readonly string tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Zip");
        /// <summary>
        /// Used as the whole filter part of the query when the caller's filters produce nothing.
        /// </summary>
        private const string defaultFiltersStr = "network=A,A2";
        #endregion

        public eGroundMotionDatabase Database => eGroundMotionDatabase.fdsn;

        public eDatabaseAccessMethod AccessMethod => eDatabaseAccessMethod.UsernamePassword;

        public string Name => Database.GetDescription();

        public string Description => @"<FlowDocument xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><Paragraph>Lucia Luzi, Rodolfo Puglia, Emiliano Russo, Maria D'Amico, Chiara Felicetta, Francesca Pacor, Giovanni Lanzano, Ulubey Çeken, John Clinton, Giovanni Costa, Llambro Duni, Esmael Farzanegan, Philippe Gueguen, Constantin Ionescu, Ioannis Kalogeras, Haluk Özener, Damiano Pesaresi, Reinoud Sleeman, Angelo Strollo, Mehdi Zare; The Engineering Strong‐Motion Database: A Platform to Access Pan‐European Accelerometric Data. Seismological Research Letters 2016;; 87 (4): 987–997. doi: <Hyperlink NavigateUri=""https://doi.org/10.1785/0220150278"">https://doi.org/10.1785/0220150278</Hyperlink><LineBreak /><LineBreak />Link to the webpage: <Hyperlink NavigateUri=""https://esm-db.eu/#/waveform/search"">https://esm-db.eu/#/waveform/search</Hyperlink><LineBreak /><LineBreak />Use of this database/API is subject to the providers Terms of Use. Please review and comply with them before connecting.</Paragraph></FlowDocument>";
        /// <summary>
        /// Address of the service, protocol included. A setting may point it at another server;
        /// BaseURL and Protocol are read from it.
        /// </summary>
        public static string BaseUrl { get; set; } = @"https://esm-db.eu/esmws";

        public string BaseURL => BaseUrl[Protocol.Length..];
        public string RegisterURL => @"https://esm-db.eu/#/home";

        public string HomeSiteURL => @"https://esm-db.eu/#/waveform/search";

        public string Protocol => BaseUrl[..(BaseUrl.IndexOf("://") + 3)];

        public HttpClient httpClient { get; }

        public List<KeyValuePair<string, string>> References => new List<KeyValuePair<string, string>>(){
                        new ("https://pubs.geoscienceworld.org/ssa/srl/article-abstract/87/4/987/314138/The-Engineering-Strong-Motion-Database-A-Platform?redirectedFrom=fulltext", "The Engineering Strong‐Motion Database: A Platform to Access Pan‐European Accelerometric Data")
        };

        public List<KeyValuePair<string, string>> Images => new List<KeyValuePair<string, string>>(){
            new ("FDSN_Distribution", "Data distribution")
        };

        /// <summary>
        /// The HttpClient is created once and reused by every call, so each method clears its
        /// default headers first. Otherwise headers set by one call, such as AuthenticateAsync's
        /// user agent, would carry over. A request may run 360 seconds before it times out.
        /// </summary>
        public FDSNClient() {
            httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(360);

            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
        }

        /// <summary>
        /// Returns one MotionRequestInfo per CSV row. When a token file path is set, the file's
        /// text goes in the multipart field "message" of a POST; otherwise a plain GET is sent.
        /// onSearch runs before the request goes out.
        /// </summary>
        public async Task<List<MotionRequestInfo>> SearchEvents(IMetadataFilters filters, Action? onSearch = null) {
            httpClient.DefaultRequestHeaders.Clear();
            using var form = new MultipartFormDataContent();
  
            if (!string.IsNullOrWhiteSpace(this._tokenFilePath))
            {
                var authPart = new StringContent(await File.ReadAllTextAsync(this._tokenFilePath));
                form.Add(authPart, "message");
                // Removing the part's Content-Type header sends the token text as a bare form
                // field.
                authPart.Headers.ContentType = null;
            }

            onSearch?.Invoke();

            // Filter pairs written with "+LIKE+" become "=" pairs. A blank result falls back to
            // defaultFiltersStr.
            string? filtersStr = filters.ApplyFilters(Database, useDisplayAtr: true)
                                 .Replace("+LIKE+", "=") ?? defaultFiltersStr;
            if (string.IsNullOrWhiteSpace(filtersStr))
                filtersStr = defaultFiltersStr;
            
            // For filters "network=A" the query ends in
            // "flatfile/1/query?output-format=csv&network=A".
            var uriStr = $"{Protocol}{BaseURL}/flatfile/1/query?output-format=csv" +
                        $"&{filtersStr}";
            var uri = new Uri(uriStr);

            HttpResponseMessage res;
            string? retMsg;
            if (!string.IsNullOrWhiteSpace(this._tokenFilePath))
                (res, retMsg) = await GroundMotionDatabaseHelpers.TryGetResponseFromPostRequest(httpClient, uri, form);
            else
                (res,  retMsg) = await GroundMotionDatabaseHelpers.TryGetResponseFromRequest(httpClient, uri);

            // An error message from the helper takes precedence over the status code. A non-OK
            // status without a message throws with the status and reason phrase.
            if (!string.IsNullOrWhiteSpace(retMsg))
            {
                throw new Exception(retMsg);
            }
            else if (res.StatusCode == HttpStatusCode.OK)
            {
                return TryParseEvents(await res.Content.ReadAsStringAsync().ConfigureAwait(false),  Database);
            }
            else
            {
                throw new Exception($"Error: {res.StatusCode}, Details: {res.ReasonPhrase}");
            }
        }


        /// <summary>
        /// Static, so it can parse a response without a client. Blank content yields an empty list
        /// rather than an error.
        /// </summary>
        public static List<MotionRequestInfo> TryParseEvents(string responseContent, eGroundMotionDatabase database) {
            if (string.IsNullOrWhiteSpace(responseContent))
            {
                return new List<MotionRequestInfo>();
            }

            var requestInfos = new List<MotionRequestInfo>();
            // Semicolons separate fields, and values are trimmed. The null handlers stop missing
            // columns, malformed quoting and header mismatches from throwing, so such fields take
            // the class map defaults.
            var csv = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = ";",
                HasHeaderRecord = true,
                IgnoreBlankLines = true,
                MissingFieldFound = null,
                BadDataFound = null,
                HeaderValidated = null,
                TrimOptions = TrimOptions.Trim,
            };

            using (var sr = new StringReader(responseContent))
            using (var cr = new CsvReader(sr, csv))
            {
                cr.Context.RegisterClassMap<MotionRequestInfoMap>();

                requestInfos = cr.GetRecords<MotionRequestInfo>().ToList();
                foreach (var info in requestInfos)
                {
                    // Event "E1" at station "STA" becomes "E1_STA". Records of one event at
                    // different stations therefore get distinct ids.
                    info.Id = info.Id + "_" + info.Station;
                    info.Database = database.ToString();
                    // Acceleration.FromStandardGravity(1) is 980.665 cm/s², so the factor is
                    // 1/980.665. A value of 490.33 in cm/s² becomes 0.5 in g.
                    double ratioG2cm = 1 / Acceleration.FromStandardGravity(1).CentimeterPerSecondSquared;
                    info.MaxAccelh1 *= ratioG2cm;
                    info.MaxAccelh2 *= ratioG2cm;
                    // The Arias intensity fields are kept in the units the service reports, or NaN
                    // when the column was missing.
                    ratioG2cm = 1;
                    info.MaxAriash1 *= ratioG2cm;
                    info.MaxAriash2 *= ratioG2cm;
                }
                return requestInfos;
            }
        }
 
        /// <summary>
        /// Fetches the eventdata archive for one event and station in ASCII format, unpacks it into
        /// the temp folder, and parses every supported file into motions. The call succeeds only if
        /// exactly three motions result.
        /// </summary>
        public async Task<IList<IMotion>> DownloadWaveform(MotionRequestInfo input, IProvideUnits unitProvider){
            // The event id is the Id before its last underscore, so "E1_STA" gives "E1". An Id
            // without an underscore makes Substring throw ArgumentOutOfRangeException before the
            // empty check runs.
            string eventId = input.Id.Substring(0, input.Id.LastIndexOf('_'));
            string station = input.Station;
            if(string.IsNullOrWhiteSpace(eventId) || string.IsNullOrWhiteSpace(station)){
                throw new Exception("Event id or station of select motion " + input.Id + " is empty");
            }
            var uri = new Uri($"{Protocol}{BaseURL}/eventdata/1/query?eventid={eventId}&station={station}&format=ascii");
            httpClient.DefaultRequestHeaders.Clear();
            using var form = new MultipartFormDataContent();

            // Token handling matches SearchEvents: a POST with the token file's text, or a GET
            // when no path is set.
            if (!string.IsNullOrWhiteSpace(this._tokenFilePath))
            {
                var authPart = new StringContent(await File.ReadAllTextAsync(this._tokenFilePath));
                form.Add(authPart, "message");
                authPart.Headers.ContentType = null;
            }

            var results = new List<IMotion>();

            HttpResponseMessage res;
            string? retMsg;
            if (!string.IsNullOrWhiteSpace(this._tokenFilePath))
                (res, retMsg) = await GroundMotionDatabaseHelpers.TryGetResponseFromPostRequest(httpClient, uri, form);
            else
                (res, retMsg) = await GroundMotionDatabaseHelpers.TryGetResponseFromRequest(httpClient, uri);

            if (!string.IsNullOrWhiteSpace(retMsg))
            {
                throw new Exception(retMsg);
            }

            if (res.StatusCode == HttpStatusCode.OK){
                byte[] bytes = await res.Content.ReadAsByteArrayAsync();
                char[] invalidNameChars = Path.GetInvalidFileNameChars();
                // Characters the OS forbids in file names become '_'. For example, "E1/STA"
                // becomes "E1_STA_dataset" where '/' is invalid.
                string name = new string((input.Id + "_dataset")
                    .Select(c => Array.IndexOf(invalidNameChars, c) >= 0 ? '_' : c)
                    .ToArray());//sometime operated by the os, the file name cannot contain some special character
                string zipPath = Path.Combine(tempFolder, name + ".zip");
                string extractFolder = Path.Combine(tempFolder, name);
                await File.WriteAllBytesAsync(zipPath, bytes);
                try{
                    // Removing an earlier extraction with the same name keeps its files from being
                    // parsed together with this download.
                    if(Directory.Exists(extractFolder))
                        Directory.Delete(extractFolder, true);
                    ZipFile.ExtractToDirectory(zipPath, extractFolder, overwriteFiles:true );
                    IEnumerable<string> files = Directory.EnumerateFiles(extractFolder);
                    // Some archives wrap their files in folders. While the current folder holds no
                    // files, this descends into the first subdirectory and lists its files in name
                    // order. If there is no subdirectory, the loop stops with no files and the
                    // check below throws.
                    while(!files.Any()){
                        var subFolder = Directory.EnumerateDirectories(extractFolder).FirstOrDefault();
                        files = Directory.EnumerateFiles(subFolder ?? extractFolder)
                                .OrderBy(Path.GetFileName);
                        if(subFolder == null)
                            break;
                        extractFolder = subFolder;
                    }
                    var parser = new ASCIIParser();
                    bool isSupport = false;
                    foreach(var file in files){
                        // Unsupported files are skipped; one supported file may produce several
                        // motions.
                        if(!string.IsNullOrWhiteSpace(file) && parser.IsFileSupport(file)){
                            var motionFiles = parser.ConvertToMotionFiles(file, input);
                            results.AddRange(GroundMotionDatabaseHelpers.CreateNewMotions(motionFiles, input, unitProvider));
                            isSupport = true;
                        }
                    }

                    // Exactly three motions are required, because BuildCandidatePool reads
                    // motions[0], [1] and [2] as a triplet.
                    if(!isSupport || results.Count != 3){
                        throw new NotSupportedException("the format for this event " + input.Id + " is currently unsupported");
                    }
                }catch{
                    throw new NotSupportedException("failed to extract the waveform data");
                }finally{
                    // Cleanup is best effort, and its failures are ignored so they cannot replace
                    // the result or an earlier exception. By now extractFolder may point to the
                    // innermost subfolder reached by the loop.
                    try { File.Delete(zipPath); } catch { /* ignore */ }
                    try { Directory.Delete(extractFolder, recursive: true); } catch { /* ignore */ }
                }
                return results;
            }
            else
            {
                throw new Exception($"Error: {res.StatusCode}, Details: {res.ReasonPhrase}");
            }
        }

        /// <summary>
        /// Posts the username and password as JSON in the multipart field "message". The response
        /// body is saved as token.txt in the temp folder, overwriting any earlier token, and the
        /// file's path is returned. Other requests read the token by loading the file at a stored
        /// path, which is the kind of value this returns.
        /// </summary>
        public async Task<string> AuthenticateAsync(string username, string password, CancellationToken cancellationToken = default) {
            var uri = new Uri(Protocol + BaseURL + "/generate-signed-message/1/query");
            httpClient.DefaultRequestHeaders.Clear();
            // This user agent stays on the shared client until the next call clears the headers.
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("XY");

            using var form = new MultipartFormDataContent();
            var authData = new {username = username, password = password };

            string jsonData = JsonSerializer.Serialize(authData);
            form.Add(new StringContent(jsonData, Encoding.UTF8), "message");

            var (res, retMsg ) = await GroundMotionDatabaseHelpers.TryGetResponseFromPostRequest(httpClient, uri, form);
            if (!string.IsNullOrWhiteSpace(retMsg))
            {
                throw new Exception(retMsg);
            }

            if (res.StatusCode == HttpStatusCode.OK)
            {
                var content = await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                var filePath = Path.Combine(tempFolder, "token.txt");
                await File.WriteAllTextAsync(filePath, content, Encoding.UTF8, cancellationToken);
                return filePath;
            }
            else
            {
                throw new Exception($"Error: {res.StatusCode}, Details: {res.ReasonPhrase}");
            }
        }

        /// <summary>
        /// An empty value means requests are sent as GET without a token.
        /// </summary>
        private string _tokenFilePath = string.Empty;

        /// <summary>
        /// Stores a path to a token file, not the token text. The file is read on every later
        /// request, so it must still exist then.
        /// </summary>
        public void UpdateAccessToken(string token) => this._tokenFilePath = token;

        /// <summary>
        /// A field counts as present only when the column exists, is not blank, and is not the
        /// literal "[NULL]".
        /// </summary>
        private static bool HasValue(IReaderRow row, string name)
            => row.TryGetField<string>(name, out var v)
                && !string.IsNullOrWhiteSpace(v)
                && v != "[NULL]";

        /// <summary>
        /// Downloads records in parallel, computes ln geometric-mean spectral acceleration at the
        /// target periods, and stops once MaxCandidates records are accepted. The three results are
        /// aligned: pool[i], the triplet at i and row i of the matrix describe the same record.
        /// Their order is the order of acceptance, which depends on download timing and not on ix.
        /// </summary>
        public async Task<(List<MotionRequestInfo> rows,
                   List<MotionTriplet> MotionTriplets,
                   Matrix<double> rsMatrix)> BuildCandidatePool(
           IList<MotionRequestInfo> rows,
           List<double> targetPeriods,
           List<int> ix,
           RecordSelection.SelectionParams par,
           IProvideUnits unitProvider)
        {
            int nT = targetPeriods.Count;
            double damping = par.Damping;
            int maxCandidates = par.MaxCandidates;

            // Worker count follows the processor count but stays between 1 and 8: 4 cores give 4
            // workers, 16 give 8.
            int maxParallel = Math.Clamp(Environment.ProcessorCount, 1, 8);

            // Cancelling this source is how the worker that fills the pool stops the others. They
            // check its token before claiming more work and before publishing.
            using var poolCts = new CancellationTokenSource();
            var workerCt = poolCts.Token;

            // Thread-safe structures for results
            var pool = new List<MotionRequestInfo>();
            var waveCache = new List<MotionTriplet>();
            var lnRows = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();
            var poolLock = new object();

            // ix holds indexes into rows, and workers claim positions in ix through this shared
            // counter.
            int nextK = 0; // atomic work index for dynamic load balancing

            async Task Worker()
            {
                while (true)
                {
                    // Interlocked.Increment returns the new value, so the first claim gets k = 0.
                    // Each position in ix is claimed by exactly one worker.
                    int k = Interlocked.Increment(ref nextK) - 1;
                    // A worker ends once every position is claimed or the pool is full.
                    if (k >= ix.Count || workerCt.IsCancellationRequested)
                        break;

                    var info = rows[ix[k]];
                    // The triplet id falls back to TimeSeriesMetadataId, then to an empty string,
                    // when Id is null.
                    string gmId = info.Id ?? info.TimeSeriesMetadataId ?? string.Empty;

                    MotionTriplet trip;
                    try
                    {
                        // Throttle check outside download to save time
                        lock (poolLock)
                        {
                            // Checking before the download avoids starting one when the pool is
                            // already full. The check repeats under the lock at publish time,
                            // because other workers may fill the pool meanwhile.
                            if (pool.Count >= maxCandidates)
                            {
                                poolCts.Cancel();
                                break;
                            }
                        }

                        // -------------------- (1) Download--------------------
                        var motions = await DownloadWaveform(info, unitProvider);
                        trip = new MotionTriplet(gmId, motions[0], motions[1], motions[2]);
                        // The rate comes from the first horizontal component's time step: 0.005 s
                        // gives 200 Hz.
                        trip.SamplingRateHz = 1 / trip.h1.timeStep;
                    }
                    catch (Exception)
                    {
                        // Failed or unsupported downloads, including those rejected by
                        // DownloadWaveform's three-motion check, are skipped and do not count
                        // toward maxCandidates.
                        continue; // skip failed downloads
                    }

                    // Falls back to the metadata rate when the computed rate is not positive.
                    double fs = trip.SamplingRateHz > 0 ? trip.SamplingRateHz : info.SamplingRate;

                    // ---------------- (2) ln Sa(T) at your targets ----------------
                    var h1 = trip.h1.accelerationData.ToArray();
                    var h2 = trip.h2.accelerationData.ToArray();

                    // Records without a positive rate or with an empty horizontal component are
                    // skipped.
                    if (fs <= 0 || h1.Length == 0 || h2.Length == 0)
                        continue;

                    double dt = 1.0 / fs;

                    // Both components are evaluated at the same target periods and damping. Only
                    // Item2 is kept, one spectral value per period in targetPeriods order.
                    var sa1List = GroundMotionScalingCalculator.ComputeResponseSpectrum(h1, dt, damping, targetPeriods)
                        .Select(x => x.Item2).ToList();
                    var sa2List = GroundMotionScalingCalculator.ComputeResponseSpectrum(h2, dt, damping, targetPeriods)
                        .Select(x => x.Item2).ToList();

                    // Geometric-mean horizontal SA, then ln (guard log(0))
                    if (!RecordSelection.TryBuildLnGeoFromSa(sa1List, sa2List, out var lnVec))
                        continue;

                    // ---------------- (3) Publish results (thread safe) ----------------
                    lock (poolLock)
                    {
                        // A record finished after the pool filled or another worker cancelled is
                        // dropped here.
                        if (workerCt.IsCancellationRequested)
                            break;

                        if (pool.Count >= maxCandidates)
                        {
                            poolCts.Cancel();
                            break;
                        }

                        // Build a RecordInfo with the ACTUAL sampling rate
                        var stub = info;                // the metadata row
                        // Writes the rate actually used onto the row object taken from rows.
                        stub.SamplingRate = fs;         // overwrite to actual rate
                        
                        // The three additions happen together under the lock, so the lists keep
                        // matching indexes.
                        pool.Add(stub);
                        waveCache.Add(trip);
                        lnRows.Add(lnVec);

                        // Cancelling as soon as the last slot fills stops the remaining workers
                        // from claiming more work.
                        if (pool.Count >= maxCandidates)
                            poolCts.Cancel();
                    }
                }
            }

            // ---------------- (4) spawn + await the workers ----------------
            var workers = new Task[maxParallel];
            // Each Worker call starts its own loop; all loops share nextK, the lock and the result
            // lists.
            for (int i = 0; i < maxParallel; i++)
                workers[i] = Worker();
            await Task.WhenAll(workers).ConfigureAwait(false);

            // ---------------- (5) Build ln-Sa matrix in the same order as 'pool' ----------------
            var lnGeo = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(pool.Count, nT);
            for (int i = 0; i < pool.Count; i++)
                lnGeo.SetRow(i, lnRows[i]);

            return (pool, waveCache, lnGeo);
        }
    }
}
