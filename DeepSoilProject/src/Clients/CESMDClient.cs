/*
 * Connects the application to a strong-motion web service that answers query strings with JSON
 * metadata or with zipped datasets. SearchEvents sends the user's filters and TryParseEvents
 * flattens the station/event JSON into MotionRequestInfo rows, one per event at a station with raw
 * or processed data. DownloadWaveform takes one of those rows, downloads a zip that holds further
 * zips, and unpacks it under a shared temp folder. GetDeepestMatchedFolder and
 * ExtractMotionDataZip locate the files, which the first matching parser turns into motions. The
 * email sent with downloads comes from UpdateAccessToken, so that call must come before
 * DownloadWaveform.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Web;
using Newtonsoft.Json.Linq;
using DeepSoilProject.ViewModels;
using DeepSoilFile;
using CommonCode;

namespace DeepSoilProject.Clients
{
    /// <summary>
    /// Both public requests go through the single HttpClient built in the constructor and reset its
    /// default headers before each call.
    /// </summary>
    public class CESMDClient : IGroundMotionDatabaseClient
    {
        /// <summary>
        /// Fallback query sent by SearchEvents when the filters produce a blank string, so a search
        /// never goes out with no filter at all.
        /// </summary>
        private const string defaultFiltersStr = "netid=08,AA,AK,AZ,BG";
        /// <summary>
        /// Parsers tried in list order for each downloaded file; the first whose IsFileSupport
        /// accepts the file handles it, so order decides which format wins when more than one could
        /// match.
        /// </summary>
        private readonly List<IRawRecordParser> dataParsers;
        private readonly string tempFolder;
        /// <summary>
        /// Holds whatever UpdateAccessToken last stored; DownloadWaveform sends it, escaped, as the
        /// email query parameter. It starts empty.
        /// </summary>
        private string _accessToken;

        public eGroundMotionDatabase Database => eGroundMotionDatabase.Cesmd;

        /// <summary>
        /// Matches AuthenticateAsync, which asks only for a username and returns it unchanged.
        /// </summary>
        public eDatabaseAccessMethod AccessMethod => eDatabaseAccessMethod.UsernameOnly;

        public string Name => Database.GetDescription();

        /// <summary>
        /// XAML FlowDocument markup rather than plain text, so it must stay well-formed XML with
        /// the presentation namespace to render.
        /// </summary>
        public string Description => "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>California Geological Survey and U.S. Geological Survey (2005). Center for Engineering Strong Motion Data (CESMD). U.S. Geological Survey <Hyperlink NavigateUri=\"https://doi.org/10.5066/P13HTZQS\">https://doi.org/10.5066/P13HTZQS</Hyperlink>.<LineBreak /><LineBreak />Link to the webpage: <Hyperlink NavigateUri=\"https://www.strongmotioncenter.org/index.html\">https://www.strongmotioncenter.org/index.html</Hyperlink><LineBreak /><LineBreak />Use of this database/API is subject to the provider’s Terms of Use. Please review and comply with them before connecting.</Paragraph></FlowDocument>";

        /// <summary>
        /// Address of the service, protocol included. A setting may point it at another server;
        /// BaseURL and Protocol are read from it.
        /// </summary>
        public static string BaseUrl { get; set; } = @"https://www.strongmotioncenter.org/wserv/records/query";

        public string BaseURL => BaseUrl[Protocol.Length..];

        public string RegisterURL => @"www.strongmotioncenter.org/cgi-bin/CESMD/register.pl";

        public HttpClient httpClient { get; }

        /// <summary>
        /// Same value as BaseURL, so it also lacks the protocol prefix.
        /// </summary>
        public string HomeSiteURL => BaseURL;

        public string Protocol => BaseUrl[..(BaseUrl.IndexOf("://") + 3)];

        /// <summary>
        /// Builds a new list on every access, so changes made by a caller are not kept.
        /// </summary>
        public List<KeyValuePair<string, string>> References => new(){
            new KeyValuePair<string, string>(@"https://doi.org/10.5066/P13HTZQS", "California Geological Survey and U.S. Geological Survey (2005). Center for Engineering Strong Motion Data (CESMD). U.S. Geological Survey"),
            new KeyValuePair<string, string>(@"https://www.strongmotioncenter.org/index.html ", "Link to the database")
        };

        /// <summary>
        /// Also rebuilt on each access; the keys look like resource names, the values are captions.
        /// </summary>
        public List<KeyValuePair<string, string>> Images => new(){
            new KeyValuePair<string, string>("CESMD_Database", "Center for Engineering Strong Motion Data"),
            new KeyValuePair<string, string>("CESMD_AAA", "Earthquake events for Europe, Africa, Asia and Australia"),
            new KeyValuePair<string, string>("CESMD_NA_CA", "Earthquake events for North and Central America"),
            new KeyValuePair<string, string>("CESMD_SA", "Earthquake events for South America"),
        };

        public CESMDClient()
        {
            this.dataParsers = new()
            {
                new CDMGParser(),
                new DATParser(),
                new COSMOSParser(),
                new SMCParser(),
                new CGSParser(),
                new NIEDParser(),
                new GNSParser()
            };

            // Shared by every download; each dataset gets its own zip file and subfolder here,
            // named after the motion id.
            tempFolder = Path.Combine(Path.GetTempPath(),"RSSeismic/Zip");

            _accessToken = string.Empty;
            httpClient = new HttpClient();
            // Six minutes, allowing slow dataset downloads to finish before the request is
            // cancelled.
            httpClient.Timeout = TimeSpan.FromSeconds(360);

            if (!Directory.Exists(tempFolder))
                Directory.CreateDirectory(tempFolder);
        }

        /// <summary>
        /// Throws if the helper reports an error or the status is anything other than 200; on
        /// success it returns the parsed rows, possibly empty.
        /// </summary>
        public async Task<List<MotionRequestInfo>> SearchEvents(IMetadataFilters filters, Action? onSearch = null)
        {
            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            onSearch?.Invoke();
            // Filters are rendered for this database and each "+LIKE+" is turned into "=", so a
            // clause like "a+LIKE+b" becomes the query parameter "a=b".
            var filterStr = filters.ApplyFilters(Database, true).Replace("+LIKE+", "=");
            if (string.IsNullOrWhiteSpace(filterStr))
                filterStr = defaultFiltersStr;
            
            // Asks for metadata only, as JSON, grouped by station and ordered by ascending PGA;
            // the filter string is appended last.
            string fullURL = Protocol + BaseURL
                              + "?orderby=pga-asc"
                              + "&rettype=metadata"
                              + "&format=json"
                              + "&groupby=station"
                              + "&nodata=404" // return 404 when no data is found
                              + $"&{filterStr}";

            var (response, errorStr) = await GroundMotionDatabaseHelpers.TryGetResponseFromRequest(httpClient, new Uri(fullURL));

            if (!string.IsNullOrWhiteSpace(errorStr))
                throw new Exception(errorStr);

            if (response.StatusCode == HttpStatusCode.OK) // 200
            {
                var resultStr = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return TryParseEvents(resultStr, Database);
            }
            else
            {
                // The 404 requested through nodata=404 ends up here when no record matches, unless
                // the helper has already reported it, so an empty search surfaces as an exception
                // rather than an empty list.
                throw new Exception($"Error: {response.StatusCode}, Details: {response.ReasonPhrase}");
            }
        }

        /// <summary>
        /// Static, so it can parse saved responses without a client. Blank input or a missing
        /// "results.stations" array gives an empty list; a station with no "events" array is
        /// skipped.
        /// </summary>
        public static List<MotionRequestInfo> TryParseEvents(string responseContent, eGroundMotionDatabase database)
        {
            if (string.IsNullOrWhiteSpace(responseContent))
                return new();

            var json = JObject.Parse(responseContent);
            var results = new List<MotionRequestInfo>();
            if (json.SelectToken("results.stations") is not JArray stations)
                return results;

            foreach (var station in stations)
            {
                var stationCode = station.Value<string>("code") ?? string.Empty;
                var stationName = station.Value<string>("name") ?? string.Empty;
                var networkCode = station.Value<string>("network") ?? string.Empty;
                var staLon = station.Value<double?>("longitude");
                var staLat = station.Value<double?>("latitude");
                var staElevation = station.Value<double?>("elevation");
                var staVs30 = station.Value<double?>("Vs30");

                if (station["events"] is not JArray events)
                    continue;

                foreach (var evt in events)
                {
                    // A missing "record" object becomes an empty one, so the channel, epidist and
                    // PGA lookups below fall back to their defaults instead of failing.
                    var record = evt["record"] as JObject ?? new JObject();
                    var dataAvail = record["data_availability"] as JObject;

                    bool hasRaw = false;
                    bool hasProcessed = false;

                    if (dataAvail != null)
                    {
                        // The flags are compared case-insensitively with "true"; an event with
                        // neither raw nor processed data is dropped at the next check.
                        hasRaw = string.Equals(dataAvail.Value<string>("raw"), "true", StringComparison.OrdinalIgnoreCase);
                        hasProcessed = string.Equals(dataAvail.Value<string>("processed"), "true", StringComparison.OrdinalIgnoreCase);
                    }

                    if (!hasRaw && !hasProcessed)
                        continue;

                    // The id joins the event id and station code with "-", e.g. "E1" and "ABC"
                    // give "E1-ABC"; DownloadWaveform splits it on "-" to recover both parts.
                    var id = (evt.Value<string>("id") ?? string.Empty) + "-" + stationCode;
                    var m = new MotionRequestInfo
                    {
                        Id = id,
                        NetworkCode = networkCode,
                        Station = stationName,
                        Location = evt.Value<string>("state") ?? string.Empty,
                        Country = evt.Value<string>("country") ?? string.Empty,
                        EventName = evt.Value<string>("title") ?? evt.Value<string>("place") ?? string.Empty,
                        EventType = evt.Value<string>("type") ?? string.Empty,
                        StartTime = evt.Value<string>("time") ?? string.Empty,
                        Channel = record.Value<string>("channel") ?? string.Empty,
                        Database = database.ToString()
                    };
                    // Event coordinates win and station coordinates are the fallback, then 0.0;
                    // elevation and Vs30 come only from the station.
                    m.Longitude = evt.Value<double?>("longitude") ?? staLon ?? 0.0;
                    m.Latitude = evt.Value<double?>("latitude") ?? staLat ?? 0.0;
                    m.Elevation = staElevation ?? 0.0;
                    m.MagnitudeType = evt.Value<string>("magType") ?? string.Empty;
                    m.Magnitude = evt.Value<double?>("mag") ?? 0.0;
                    m.EpicentralDis = record.Value<double?>("epidist") ?? 0.0;
                    m.MaxAccelh1 = record.Value<double?>("pgav1") ?? 0.0;
                    m.MaxAccelh2 = record.Value<double?>("pgav2") ?? 0.0;
                    m.Vs30 = staVs30 ?? 0.0;

                    results.Add(m);
                }
            }

            return results;
        }

        /// <summary>
        /// Returns an empty list when the expected folders or inner zip cannot be found, and throws
        /// when the request fails or the files do not produce exactly three motions.
        /// </summary>
        public async Task<IList<IMotion>> DownloadWaveform(MotionRequestInfo input, IProvideUnits unitProvider)
        {
            // Element 0 is the event id and element 1 the station code, following the id format
            // built in TryParseEvents.
            var eventId = input.Id.Split('-')[0];
            var stationCode = input.Id.Split('-')[1];
            if (string.IsNullOrWhiteSpace(eventId) || string.IsNullOrWhiteSpace(input.Station))
                throw new Exception($"Event id or station of select motion {input.Id} is empty");

            // The query uses the station name rather than the code, asks for the dataset with
            // download=P,R, and groups by event.
            var fullURL = Protocol + BaseURL
                                + $"?eventid={eventId}"
                                + $"&stname={input.Station}"
                                + "&orderby=pga-asc"
                                + "&rettype=dataset"
                                + "&download=P,R"
                                + $"&email={Uri.EscapeDataString(_accessToken)}"
                                + "&groupby=event"
                                + "&nodata=404";

            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            var results = new List<IMotion>();
            
            var (response, errorStr) = await GroundMotionDatabaseHelpers.TryGetResponseFromRequest(httpClient, new Uri(fullURL));

            if (!string.IsNullOrWhiteSpace(errorStr))
                throw new Exception(errorStr);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // This Step get zip in zip
                var resultBytes = await response.Content.ReadAsByteArrayAsync();

                // Generate temporary paths
                var zipFileName = input.Id + "_dataset";
                // The outer zip and its extraction folder sit side by side in the temp folder,
                // both named "<Id>_dataset".
                var zipPath = Path.Combine(tempFolder, zipFileName + ".zip");
                var tempFolderPath = Path.Combine(tempFolder, zipFileName);

                // Save the ZIP file temporarily
                await File.WriteAllBytesAsync(zipPath, resultBytes);

                // The finally block below deletes the zip and the extraction folder on every exit
                // path, including the early returns of an empty list.
                try
                {
                    // Clean up the previous extraction folder
                    if (Directory.Exists(tempFolderPath))
                        Directory.Delete(tempFolderPath, true);

                    // Extract the file
                    System.IO.Compression.ZipFile.ExtractToDirectory(zipPath, tempFolderPath, overwriteFiles: true);
                    
                    // Folders are matched by event id first and by station code only if that finds
                    // nothing.
                    string dataFolderPath = GetDeepestMatchedFolder(tempFolderPath,eventId);

                    if (string.IsNullOrWhiteSpace(dataFolderPath) || !Directory.Exists(dataFolderPath))
                        dataFolderPath = GetDeepestMatchedFolder(tempFolderPath, stationCode);

                    if (string.IsNullOrWhiteSpace(dataFolderPath) || !Directory.Exists(dataFolderPath))
                        return results;

                    // The inner archive is looked up the same way, event id first and then station
                    // code, and is extracted beside itself.
                    string motionFolderPath = ExtractMotionDataZip(dataFolderPath, eventId);
                    if (string.IsNullOrWhiteSpace(motionFolderPath) || !Directory.Exists(motionFolderPath))
                        motionFolderPath = ExtractMotionDataZip(dataFolderPath, stationCode);

                    if (string.IsNullOrWhiteSpace(motionFolderPath) || !Directory.Exists(motionFolderPath))
                        return results;

                    var rawFilePaths = Directory.EnumerateFiles(motionFolderPath);
                    // When the extracted folder holds only subfolders, the loop descends into the
                    // first subfolder at each level until it finds files or a level has no
                    // subfolders.
                    while (!rawFilePaths.Any()) {
                        var firstSubDir = Directory.EnumerateDirectories(motionFolderPath).FirstOrDefault();
                        if (firstSubDir == null)
                            break;
                        rawFilePaths = Directory.EnumerateFiles(firstSubDir ?? motionFolderPath).OrderBy(Path.GetFileName);
                        if (firstSubDir != null)
                            motionFolderPath = firstSubDir;
                    }

                    var isSupported = false;
                    foreach (var rawFilePath in rawFilePaths)
                    {
                        // Each file goes to at most one parser, the first one in dataParsers that
                        // accepts it; files no parser accepts are skipped.
                        foreach (var parser in dataParsers)
                        {
                            if (!string.IsNullOrWhiteSpace(rawFilePath) && parser.IsFileSupport(rawFilePath))
                            {
                                // Pass each channel file individually to the parser
                                var motionFilePaths = parser.ConvertToMotionFiles(rawFilePath, input);

                                results.AddRange(GroundMotionDatabaseHelpers.CreateNewMotions(motionFilePaths, input, unitProvider).ToList());

                                isSupported = true;
                                break;
                            }
                        }
                    }
                    // Fails unless at least one file was parsed and exactly three motions came out
                    // in total, so two or four motions are rejected too.
                    if (!isSupported || results.Count != 3) {
                        throw new NotSupportedException($"the format for this event {input.Id} is currently unsupported");
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Always clean up temporary files
                    try { File.Delete(zipPath); } catch { }
                    try { Directory.Delete(tempFolderPath, true); } catch { }
                }
            }
            else
            {
                throw new Exception($"Error: {response.StatusCode}, Details: {response.ReasonPhrase}");
            }
            
            return results;
        }

        /// <summary>
        /// Looks at most two levels below the starting folder. Example: root holds only "w", "w"
        /// holds "E1_x", and "E1_x" holds "E1_x_raw" and "z"; the search steps into "w", matches
        /// "E1_x", then returns "E1_x_raw".
        /// </summary>
        static string GetDeepestMatchedFolder(string rootFolder, string id)
        {
            // A blank path or id, or a folder that does not exist, returns null, and callers then
            // try another id or give up.
            if (string.IsNullOrWhiteSpace(rootFolder) || string.IsNullOrWhiteSpace(id) || !Directory.Exists(rootFolder))
                return null;

            var cmp = StringComparison.OrdinalIgnoreCase;

            // If root has only one subfolder, jump into it
            if (Directory.EnumerateDirectories(rootFolder).Count() == 1)
                rootFolder = Directory.EnumerateDirectories(rootFolder).First();

            // Find first subfolder that matches the id
            var firstMatched = Directory.EnumerateDirectories(rootFolder)
                                        .FirstOrDefault(d => Path.GetFileName(d).Contains(id, cmp));

            if (firstMatched == null)
                return null; // No matching folder

            // Start candidate with the first matched folder & its name
            string firstName = Path.GetFileName(firstMatched);

            // Look for a direct subfolder, shortest name first, whose name matches
            var deepestMatched = Directory.EnumerateDirectories(firstMatched)
                                            .OrderBy(d => Path.GetFileName(d).Length)
                                            .FirstOrDefault(d =>
                                            {
                                                string name = Path.GetFileName(d);
                                                // Candidates are tried shortest name first; a child
                                                // matches if it contains the id or starts with its
                                                // parent's name, case-insensitively.
                                                return name.Contains(id, cmp) || name.StartsWith(firstName, cmp);
                                            });

            // If nested found, return it; otherwise return the first matched folder
            return deepestMatched ?? firstMatched;
        }

        /// <summary>
        /// Only zips directly in the folder are considered, the first whose name contains the id
        /// case-insensitively; it is extracted to a sibling folder named after it, overwriting
        /// existing files.
        /// </summary>
        static string? ExtractMotionDataZip(string folder, string id)
        {
            if (!Directory.Exists(folder))
                return null;

            // Find first zip that contains "id"
            string foundZip = Directory.EnumerateFiles(folder, "*.zip", SearchOption.TopDirectoryOnly)
                                       .FirstOrDefault(f => Path.GetFileName(f).Contains(id, StringComparison.OrdinalIgnoreCase));

            if (foundZip == null)
                return null;

            string extractDir = Path.Combine(folder, Path.GetFileNameWithoutExtension(foundZip));
            Directory.CreateDirectory(extractDir);
            System.IO.Compression.ZipFile.ExtractToDirectory(foundZip, extractDir, overwriteFiles: true);

            return extractDir;
        }

        public void UpdateAccessToken(string token) => _accessToken = token;

        /// <summary>
        /// No network call is made and the password is ignored: the username itself is returned as
        /// the token.
        /// </summary>
        public Task<string> AuthenticateAsync(string username, string password, CancellationToken cancellationToken = default) => Task.FromResult(username);
    }
}
