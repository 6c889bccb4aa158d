/*
 * Downloads one processed strong-motion record for an event from the GeoNet volume-products web
 * folders and turns it into a text motion file the application can load. DownloadWaveform builds
 * the event's folder address from BaseUrl and the request's start time, then fetches the folder's
 * HTML listing. ParseDirectoryListing collects the V2A file names from that listing.
 * DownloadWaveform picks a file by station, downloads it to a temporary file, has V2AParser
 * convert it into a uniquely named text file in the output folder, and wraps that file in a
 * MotionVM. Searching and authentication do no work here and return empty results at once.
 */
using DeepSoilFile;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DeepSoilProject.Clients
{
    /// <summary>
    /// Reads/downloads waveform files from GeoNet strong-motion website.
    /// </summary>
    public class GeoNetClient : IGroundMotionDatabaseClient
    {
        public const string GEONET_NAME = "GeoNet";
        public const string GEONET_NETWORK_CODE = "";

        public eGroundMotionDatabase Database => eGroundMotionDatabase.GeoNet;
        public eDatabaseAccessMethod AccessMethod => eDatabaseAccessMethod.None;
        public string Name { get { return GEONET_NAME; } }
        public string Description { get { return string.Empty; } }
        /// <summary>
        /// Address of the service, protocol included. A setting may point it at another server;
        /// BaseURL is this address and Protocol is read from it.
        /// </summary>
        public static string BaseUrl { get; set; } = @"https://data.geonet.org.nz/seismic-products/strong-motion/volume-products";

        public string BaseURL { get { return BaseUrl; } }
        public string RegisterURL { get { return ""; } }
        public string HomeSiteURL { get { return ""; } }
        public string Protocol => BaseUrl[..(BaseUrl.IndexOf("://") + 3)];
        public System.Net.Http.HttpClient httpClient { get; }

        /// <summary>
        /// Builds a new empty list on every read, so items a caller adds are not kept; Images below
        /// behaves the same way.
        /// </summary>
        public List<KeyValuePair<string, string>> References => new List<KeyValuePair<string, string>>();

        public List<KeyValuePair<string, string>> Images => new List<KeyValuePair<string, string>>();

        public GeoNetClient()
        {
            httpClient = new System.Net.Http.HttpClient();
            // This 30-second timeout applies only to the client held by this property, because
            // DownloadWaveform creates its own client.
            httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        // returns MotionRequestInfo, this class holds information.
        public async Task<List<MotionRequestInfo>> SearchEvents(IMetadataFilters filters, Action onSearch = null)
        {
            // Awaits an already finished task only so the method can be async; the search always
            // yields an empty list.
            await Task.CompletedTask;
            return new List<MotionRequestInfo>();
        }
        

        public async Task<IList<IMotion>> DownloadWaveform(MotionRequestInfo input, DeepSoilProject.ViewModels.IProvideUnits unitProvider)
        {
            // A missing output folder or start time ends the download early with an empty list
            // rather than an exception. Every failure path below does the same, so callers cannot
            // tell a failure from an event with no data.
            if (string.IsNullOrWhiteSpace(input.outputFolder))
            {
                return new List<IMotion>();
            }

            if (string.IsNullOrWhiteSpace(input.StartTime))
            {
                return new List<IMotion>();
            }

            try
            {
                // Parse the start time to construct the URL
                if (!DateTime.TryParse(input.StartTime, out DateTime eventDateTime))
                {
                    return new List<IMotion>();
                }

                // Construct URL: https://data.geonet.org.nz/seismic-products/strong-motion/volume-products/2025/10_Oct/2025-10-16_212319/Vol2/data/
                // Parse directory names from the event date/time
                string year = eventDateTime.Year.ToString();
                // "MM_MMM" uses the invariant culture for the month abbreviation, so October gives
                // "10_Oct" whatever the current culture is.
                string monthFolder = eventDateTime.ToString("MM_MMM", System.Globalization.CultureInfo.InvariantCulture); // 10_Oct
                string dateFolder = eventDateTime.ToString("yyyy-MM-dd_HHmmss"); // 2025-10-16_212319
                
                // BaseURL has no trailing slash, so the parts are joined with '/'. The trailing
                // slash lets a file name be appended directly when it is downloaded.
                string url = $"{BaseURL}/{year}/{monthFolder}/{dateFolder}/Vol2/data/";

                // Ensure output directory exists
                if (!Directory.Exists(input.outputFolder))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(input.outputFolder);
                }

                // This local client shadows the httpClient property, so its timeout is the library
                // default rather than 30 seconds. It is disposed when the block ends.
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    // GetStringAsync throws HttpRequestException on a non-success status, such as
                    // a missing event folder; that is caught below and becomes an empty list.
                    string directoryListing = await httpClient.GetStringAsync(url);
                    if (string.IsNullOrWhiteSpace(directoryListing))
                    {
                        return new List<IMotion>();
                    }

                    // Parse V2A files from the directory listing
                    List<string> v2aFiles = ParseDirectoryListing(directoryListing);
                    if (v2aFiles.Count == 0)
                    {
                        return new List<IMotion>();
                    }

                    // Find matching file (case-insensitive matching)
                    string v2aFilename = null;
                    if (!string.IsNullOrWhiteSpace(input.Station))
                    {
                        // Takes the first listed file whose name contains the station code,
                        // ignoring case. A short code can match several files, and then the
                        // listing order decides which one is used.
                        v2aFilename = v2aFiles.FirstOrDefault(f => f.Contains(input.Station, StringComparison.OrdinalIgnoreCase));
                    }

                    // If no match, take the first file
                    if (string.IsNullOrEmpty(v2aFilename) && v2aFiles.Count > 0)
                    {
                        // When no station is given or none matches, the first file is used, so the
                        // result may belong to a different station than the one requested.
                        v2aFilename = v2aFiles[0];
                    }

                    if (string.IsNullOrEmpty(v2aFilename))
                    {
                        return new List<IMotion>();
                    }

                    // Download the V2A file directly from the data folder
                    string v2aUrl = url + v2aFilename;
                    
                    byte[] v2aData = await httpClient.GetByteArrayAsync(v2aUrl);
                    if (v2aData == null || v2aData.Length == 0)
                    {
                        return new List<IMotion>();
                    }

                    // Save V2A to temporary file
                    string tempV2APath = Path.Combine(Path.GetTempPath(), $"temp_{Guid.NewGuid()}.V2A");
                    File.WriteAllBytes(tempV2APath, v2aData);

                    // Convert V2A to text file
                    string outputFilename = $"{input.NetworkCode}_{input.Station}_{input.Channel}_{input.StartTime?.Replace(":", "-") ?? "unknown"}.txt";
                    // Sanitize filename
                    foreach (char c in Path.GetInvalidFileNameChars())
                    {
                        // The name is NetworkCode_Station_Channel_StartTime with colons turned
                        // into hyphens. Any remaining character not allowed in file names, such as
                        // '/' in a date, becomes '_'.
                        outputFilename = outputFilename.Replace(c, '_');
                    }

                    // Handle filename collisions by appending a number
                    string finalFilename = outputFilename;
                    string nameWithoutExt = Path.GetFileNameWithoutExtension(outputFilename);
                    string ext = Path.GetExtension(outputFilename);
                    int counter = 1;
                    string outputFilePath = Path.Combine(input.outputFolder, finalFilename);
                    
                    // Tries numbered names until one is free. If "A.txt" exists it tries "A
                    // (1).txt", then "A (2).txt", and so on, so an existing file is never
                    // overwritten.
                    while (File.Exists(outputFilePath))
                    {
                        finalFilename = $"{nameWithoutExt} ({counter}){ext}";
                        outputFilePath = Path.Combine(input.outputFolder, finalFilename);
                        counter++;
                    }

                    // The text file is written only here, and converted reports whether that
                    // worked.
                    bool converted = V2AParser.ConvertToTextFile(tempV2APath, outputFilePath);
                    
                    // Clean up temp file
                    if (File.Exists(tempV2APath))
                    {
                        // The temporary file is deleted whether or not the conversion succeeded.
                        File.Delete(tempV2APath);
                    }

                    var motions = new List<IMotion>(1);
                    if (converted)
                    {
                        // The motion is named after the final, possibly numbered, file name and
                        // points at the converted text file.
                        motions.Add(new DeepSoilProject.ViewModels.MotionVM(
                            new DeepSoilFile.Motion { Name = finalFilename, Color = Color.White, FileName = outputFilePath, Folder = input.outputFolder },
                            unitProvider,
                            outputFilePath));
                    }
                    return motions;
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                // HTTP errors, including a missing listing or a missing file, give an empty list.
                return new List<IMotion>();
            }
            catch (Exception)
            {
                // Any other exception, such as a timeout or a file-system error, is also turned
                // into an empty list.
                return new List<IMotion>();
            }
        }

        private List<string> ParseDirectoryListing(string html)
        {
            var files = new List<string>();
            
            try
            {
                // Parse HTML table rows to 'sniff' V2A files. Example anchor: <a href="NZ_HSES_20251016_212319.V2A">name</a>
                string pattern = @"<a\s+[^>]*href\s*=\s*[""']([^""']*\.V2A)[""'][^>]*>.*?</a>";
                // Captures the href value of each anchor whose link ends in .V2A, in any letter
                // case. Singleline lets the link text span several lines, and the lazy .*? stops
                // at the first closing tag.
                var matches = Regex.Matches(html, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                
                foreach (Match match in matches)
                {
                    if (match.Groups.Count > 1)
                    {
                        string filename = match.Groups[1].Value;
                        // Remove any URL encoding
                        filename = System.Uri.UnescapeDataString(filename);
                        // Percent-escapes in the href are decoded before the name is stored, so
                        // %20 becomes a space.
                        files.Add(filename);
                    }
                }

                // Alternative: Try to find V2A files in the raw HTML using a simpler pattern
                if (files.Count == 0)
                {
                    // Used only when no anchor matched. It scans the whole text for runs of
                    // letters, digits and underscores ending in .V2A, which also finds names
                    // outside links.
                    string simplePattern = @"([A-Z0-9_]+\.V2A)";
                    var simpleMatches = Regex.Matches(html, simplePattern, RegexOptions.IgnoreCase);
                    foreach (Match match in simpleMatches)
                    {
                        if (match.Groups.Count > 1)
                        {
                            files.Add(match.Groups[1].Value);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Distinct drops exact, case-sensitive repeats, such as a name the fallback scan finds
            // both in an href and in its link text. Errors during matching are swallowed, and
            // whatever was collected is returned.
            return files.Distinct().ToList();
        }

        #region IGroundMotionDatabaseClient

        /// <summary>
        /// No token or login is needed for this service: the token update does nothing, and
        /// authentication completes at once without a network call.
        /// </summary>
        public void UpdateAccessToken(string token) { }
        public Task<string> AuthenticateAsync(string username, string password, System.Threading.CancellationToken cancellationToken = default) { return Task.FromResult(string.Empty); }
        #endregion
    }
}
