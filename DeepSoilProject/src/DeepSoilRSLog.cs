/*
 * Talks to a remote RSLog service over HTTP and reads exported JSON, then builds DeepSoil soil
 * profiles from the boreholes it gets. The borehole, piezometer, groundwater and project requests
 * each set a 30 second timeout where they can and rebuild the client's default headers. They send
 * their call and return the status with the raw body, turning any exception into BadRequest. Each
 * RequestAndParse method checks that status and turns the body into typed objects, and overloads
 * without an HttpClient create and dispose one per call. ConvertRSLogBoreholeToProfile maps
 * strata, samples and shear wave tests into soil layers, marks the water table, and may switch the
 * shared ProjectSettings to automatic profile generation.
 */
using DeepSoilFile;

using DeepSoilProject;
using DeepSoilProject.ViewModels;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Dallatix.ImportRSLog;

using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

using static Dallatix.ImportRSLog.WebCalls;

namespace DeepSoilProject
{
    /// <summary>
    /// Contains functions for working with RSLog files and DeeSoil data structures
    /// </summary>
    public class DeepSoilRSLog
    {
        //client ids for requesting tokens and projects
        public static string ClientID = "YOUR_CLIENT_ID";
        public static string ClientSecret = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// Header name used by the borehole and project requests, which build the header value by
        /// hand as "tokenType accessToken", for example "Bearer" followed by a space and the token.
        /// </summary>
        public static string Authorization = "Authorization";


        /// <summary>
        /// Shown by both prompts in ConvertRSLogBoreholeToProfile: one for several samples in a
        /// stratum, one for several shear wave tests.
        /// </summary>
        private const string autoProfileMessage = "Multiple tests were found in the borehole. Would you like to change the project to auto profile?";
        /// <summary>
        /// Static, so it is shared by every conversion: once either prompt has run, even with no
        /// dialog launcher to show it, no later layer or borehole is asked again, and nothing in
        /// this class resets it.
        /// </summary>
        public static bool autoProfileWarning = false;//stat variable for not spaming the user with warnings

        /// <summary>
        /// Called before each request in the borehole, piezometer, groundwater and project methods,
        /// so a client made by the overloads without an HttpClient always gets the 30 second limit.
        /// </summary>
        private static void SetRequestTimeout(HttpClient httpClient)
        {
            try
            {
                httpClient.Timeout = TimeSpan.FromSeconds(30);
            }
            catch (InvalidOperationException)
            {
                // the client has already sent a request, so its own timeout stays
            }
        }


        public static async Task<(HttpStatusCode, RSLogTokenResponse, string)> RequestLogin(HttpClient httpClient, string rsLogServer, string username, string password, string company, string? twoFactorCode = null)
        {
            try
            {
                // The token request goes through the shared RSLogApiClient wrapper on the caller's
                // client rather than through the header setup used by the other requests here.
                RSLogApiClient apiClient = new RSLogApiClient(httpClient);
                // twoFactorCode is passed on unchanged; null means no second factor is sent.
                var results = await apiClient.RequestToken(rsLogServer, company, username, password, twoFactorCode);
                return (HttpStatusCode.OK, results, "");
            }
            catch (Exception ex)
            {
                // Any failure, network or server, is reported as BadRequest with a null token, so
                // callers cannot tell a refused login from a lost connection by status alone.
                return (HttpStatusCode.BadRequest, null, "Request failed: " + ex.Message);
            }
        }

        public static async Task<RSLogTokenResponse?> RequestAndParseLoginResponse(HttpClient httpClient, string rsLogServer, string username, string password, string company, string? twoFactorCode = null)
        {
            // The error text is dropped here; callers that need it should call RequestLogin
            // directly.
            var (httpStatus, results, _) = await RequestLogin(httpClient, rsLogServer, username, password, company, twoFactorCode);

            if (IsSuccessful(httpStatus))
            {
                return results;
            }
            else
            {
                // A failed login yields null rather than an exception.
                return null;
            }
        }

        public static async Task<RSLogTokenResponse?> RequestAndParseLoginResponse(string rsLogServer, string username, string password, string company, string? twoFactorCode = null)
        {
            // The client is disposed only after the awaited call finishes, because the await sits
            // inside the using scope.
            using var httpClient = new HttpClient();
            return await RequestAndParseLoginResponse(httpClient, rsLogServer, username, password, company, twoFactorCode);
        }

        public static async Task<(HttpStatusCode, string)> RequestBoreholeList(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string projectID)
        {
            var uri = new Uri(RSLogApiClient.Protocol + rsLogServer + "/v3/export/rsseismic/boreholes");
            // Asks for one page only: up to 100 boreholes of the single given project, from offset
            // 0, sorted by name.
            var payload = new { Projects = new string[] { projectID }, Limit = 100, Offset = 0, Sort = "Name" };
            var json = JsonConvert.SerializeObject(payload);
            try
            {
                // Timeout can only be changed before the client's first request. On a client that
                // has already been used, the client's own timeout stays in place.
                SetRequestTimeout(httpClient);
                // Clearing first removes headers left on a shared client by earlier calls,
                // including an older Authorization value; without it the Add calls below would
                // stack duplicate headers.
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add(RSLogApiClient.User_Agent, RSLogApiClient.RSSeismic_Client);

                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // The token goes into the default headers, so it also stays on the client for any
                // later request made with the same client.
                httpClient.DefaultRequestHeaders.Add(Authorization, tokenType + " " + accessToken);
                var response = await httpClient.PostAsync(uri, content);
                var responseContent = await response.Content.ReadAsStringAsync();
                return (response.StatusCode, responseContent);
            }
            catch (Exception ex)
            {
                // A local exception and a real 400 reply carry the same status here; only the body
                // text, starting with "Request failed:", tells them apart.
                return (HttpStatusCode.BadRequest, "Request failed: " + ex.Message);
            }
        }

        public static async Task<List<RSLogBorehole>?> RequestAndParseBoreholeListResponse(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string projectID)
        {
            var (httpStatus, str) = await RequestBoreholeList(httpClient, rsLogServer, tokenType, accessToken, projectID);

            if (IsSuccessful(httpStatus)) // 2xx
            {
                // A 2xx body that is not a JSON array makes JArray.Parse throw, and this method
                // does not catch it, so the exception reaches the caller.
                JArray arr = JArray.Parse(str);

                // An empty array returns null, the same as a failed request, not an empty list.
                if (arr?.Count > 0)
                {
                    var boreholes = new List<RSLogBorehole>(arr.Count);
                    foreach (var item in arr)
                    {
                        var borehole = ParseBorehole(item);
                        // Array items that deserialize to null are skipped, so the list can be
                        // shorter than the array.
                        if (borehole != null)
                            boreholes.Add(borehole);
                    }
                    return boreholes;
                }
            }

            return null;
        }

        public static async Task<(HttpStatusCode, string)> RequestBoreholeList(string rsLogServer, string tokenType, string accessToken, string projectID)
        {
            using var httpClient = new HttpClient();
            return await RequestBoreholeList(httpClient, rsLogServer, tokenType, accessToken, projectID);
        }

        public static async Task<List<RSLogBorehole>?> RequestAndParseBoreholeListResponse(string rsLogServer, string tokenType, string accessToken, string projectID)
        {
            using var httpClient = new HttpClient();
            return await RequestAndParseBoreholeListResponse(httpClient, rsLogServer, tokenType, accessToken, projectID);
        }

        public static RSLogBorehole? ParseBorehole(JToken token)
        {
            // A null token yields null; a token whose shape does not fit RSLogBorehole makes
            // ToObject throw.
            return token?.ToObject<RSLogBorehole>();
        }


        #region piezometers

        public static async Task<(HttpStatusCode, string)> RequestPiezometerList(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string boreholeID)
        {
            // The borehole id is inserted into the path as given, without escaping.
            var uri = new Uri($"{RSLogApiClient.Protocol}{rsLogServer}/api/v1/byborehole/{boreholeID}/peizometers");

            try
            {
                //configure client
                SetRequestTimeout(httpClient);
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add("User-Agent", RSLogApiClient.RSSeismic_Client);
                // Builds the same "scheme token" Authorization header as the manual string in the
                // borehole request, through the typed header property.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);

                //send request
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                var responseContent = await response.Content.ReadAsStringAsync();
                return (response.StatusCode, responseContent);
            }
            catch (Exception ex)
            {
                return (HttpStatusCode.BadRequest, "Request failed: " + ex.Message);
            }

        }

        /// <summary>
        /// Same shape as the borehole parser: null on a failed request or an empty array, and an
        /// exception from JArray.Parse if the body is not an array.
        /// </summary>
        public static async Task<List<Piezometer>?> RequestAndParsePiezometerListResponse(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string boreholeID)
        {
            var (httpStatus, str) = await RequestPiezometerList(httpClient, rsLogServer, tokenType, accessToken, boreholeID);

            if (IsSuccessful(httpStatus))//2xx
            {
                JArray arr = JArray.Parse(str);

                if (arr?.Count > 0)
                {
                    List<Piezometer> piezometers = new(arr.Count);
                    foreach (var item in arr)
                    {
                        var piezometer = ParsePiezometer(item);
                        if (piezometer != null) piezometers.Add(piezometer);
                    }
                    return piezometers;
                }
            }

            return null;
        }

        public static async Task<(HttpStatusCode, string)> RequestPiezometerList(string rsLogServer, string tokenType, string accessToken, string boreholeID)
        {
            using var httpClient = new HttpClient();
            return await RequestPiezometerList(httpClient, rsLogServer, tokenType, accessToken, boreholeID);
        }

        public static async Task<List<Piezometer>?> RequestAndParsePiezometerListResponse(string rsLogServer, string tokenType, string accessToken, string boreholeID)
        {
            using var httpClient = new HttpClient();
            return await RequestAndParsePiezometerListResponse(httpClient, rsLogServer, tokenType, accessToken, boreholeID);
        }

        public static Piezometer? ParsePiezometer(JToken token)
        {
            return token?.ToObject<Piezometer>();
        }

        #endregion

        #region groundwater

        /// <summary>
        /// Makes two calls on one client. It fetches the piezometer, takes its groundwater ids,
        /// then posts those ids to the measurements endpoint and returns that second reply.
        /// </summary>
        public static async Task<(HttpStatusCode, string)> RequestGroundwaterMeasurementList(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string piezometerId)
        {
            var uri = new Uri(RSLogApiClient.Protocol + rsLogServer + "/api/v1/piezometer/" + piezometerId);

            try
            {
                //configure client
                SetRequestTimeout(httpClient);
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add("User-Agent", RSLogApiClient.RSSeismic_Client);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);

                //send request
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                var responseContent = await response.Content.ReadAsStringAsync();

                // A failed piezometer lookup is returned as is, so the caller sees the server's
                // own status and body.
                if (!response.IsSuccessStatusCode)
                {
                    return (response.StatusCode, responseContent);
                }

                // Deserialize to extract groundwater IDs
                var piezo = JsonConvert.DeserializeObject<Piezometer>(responseContent, RSLogApiClient.JsonSettings);
                if (piezo is null)
                {
                    // Happens when the 2xx body deserializes to null, for example a literal
                    // "null"; it is reported as a server error.
                    return (HttpStatusCode.InternalServerError, $"Failed to deserialize piezometer response for id={piezometerId}");
                }

                var ids = piezo.GroundwaterIds;
                if (ids is null || ids.Count == 0)
                {
                    // Nothing to fetch, avoid hitting measurements endpoint
                    return (HttpStatusCode.NoContent, string.Empty);
                }

                // Prepare body
                string body = JsonConvert.SerializeObject(ids);

                //switch to groundwater-measurements endpoint
                uri = new Uri(RSLogApiClient.Protocol + rsLogServer + "/api/v1/groundwater-measurements");
                using var content = new StringContent(body, Encoding.UTF8, "application/json");
                // Headers set above, including Authorization, still apply because they are client
                // defaults.
                response = await httpClient.PostAsync(uri, content);
                responseContent = await response.Content.ReadAsStringAsync();
                return (response.StatusCode, responseContent);
            }
            catch (Exception ex)
            {
                return (HttpStatusCode.BadRequest, "Request failed: " + ex.Message);
            }

        }

        public static async Task<List<GroundwaterMeasurement>?> RequestAndParseGroundwaterMeasurementListResponse(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken, string piezometerId)
        {
            var (httpStatus, str) = await RequestGroundwaterMeasurementList(httpClient, rsLogServer, tokenType, accessToken, piezometerId);

            // Both checks are needed: a 204 with an empty body passes the status test, and
            // JArray.Parse would throw on an empty string.
            if (IsSuccessful(httpStatus) && !string.IsNullOrEmpty(str))//2xx
            {
                JArray arr = JArray.Parse(str);

                if (arr?.Count > 0)
                {
                    List<GroundwaterMeasurement> measurements = new List<GroundwaterMeasurement>(arr.Count);
                    foreach (var item in arr)
                    {
                        var measurement = ParseGroundwaterMeasurement(item);
                        if (measurement != null) measurements.Add(measurement);
                    }
                    return measurements;
                }
            }

            return null;
        }

        public static async Task<(HttpStatusCode, string)> RequestGroundwaterMeasurementList(string rsLogServer, string tokenType, string accessToken, string piezometerId)
        {
            using var httpClient = new HttpClient();
            return await RequestGroundwaterMeasurementList(httpClient, rsLogServer, tokenType, accessToken, piezometerId);
        }

        public static async Task<List<GroundwaterMeasurement>?> RequestAndParseGroundwaterMeasurementListResponse(string rsLogServer, string tokenType, string accessToken, string piezometerId)
        {
            using var httpClient = new HttpClient();
            return await RequestAndParseGroundwaterMeasurementListResponse(httpClient, rsLogServer, tokenType, accessToken, piezometerId);
        }

        public static GroundwaterMeasurement? ParseGroundwaterMeasurement(JToken token)
        {
            return token?.ToObject<GroundwaterMeasurement>();
        }
        #endregion

        #region project
        /// <summary>
        /// Lists every project the token can see; unlike the borehole list, no paging values are
        /// sent.
        /// </summary>
        public static async Task<(HttpStatusCode, string)> RequestProjectList(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken)
        {
            var uri = new Uri(RSLogApiClient.Protocol + rsLogServer + "/v3/export/all-projects");

            try
            {
                //configure client
                SetRequestTimeout(httpClient);
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add(Authorization, tokenType + " " + accessToken);
                httpClient.DefaultRequestHeaders.Add(RSLogApiClient.User_Agent, RSLogApiClient.RSSeismic_Client);

                //send request
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                var responseContent = await response.Content.ReadAsStringAsync();
                return (response.StatusCode, responseContent);
            }
            catch (Exception ex)
            {
                return (HttpStatusCode.BadRequest, "Request failed: " + ex.Message);
            }
        }

        public static async Task<List<RSLogProject>?> RequestAndParseProjectListResponse(HttpClient httpClient, string rsLogServer, string tokenType, string accessToken)
        {
            var (httpStatus, responseContent) = await RequestProjectList(httpClient, rsLogServer, tokenType, accessToken);

            if (IsSuccessful(httpStatus))//2xx
            {
                try
                {
                    // The whole body is deserialized in one step, so a 2xx reply that is an empty
                    // array gives an empty list, and a literal "null" gives null.
                    return JsonConvert.DeserializeObject<List<RSLogProject>>(responseContent, RSLogApiClient.JsonSettings);
                }
                catch (JsonException ex)
                {
                    // The JsonException is rewrapped as a plain Exception carrying only its
                    // message, and it propagates, unlike a non-2xx status, which returns null.
                    throw new Exception("Failed to parse project list response: " + ex.Message);
                }
            }

            return null;
        }

        public static async Task<(HttpStatusCode, string)> RequestProjectList(string rsLogServer, string tokenType, string accessToken)
        {
            using var httpClient = new HttpClient();
            return await RequestProjectList(httpClient, rsLogServer, tokenType, accessToken);
        }

        public static async Task<List<RSLogProject>?> RequestAndParseProjectListResponse(string rsLogServer, string tokenType, string accessToken)
        {
            using var httpClient = new HttpClient();
            return await RequestAndParseProjectListResponse(httpClient, rsLogServer, tokenType, accessToken);
        }

        #endregion

        #region profile

        /// <summary>
        /// reads a JSON file whose root is an array of tokens
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        /// <exception cref="InvalidDataException"></exception>
        public static JArray ReadJSONParseTokenArray(string filename)
        {
            // Load the JSON root token
            var root = JToken.Parse(File.ReadAllText(filename));

            // The root must be an array
            if (root is not JArray parentTokens)
                throw new InvalidDataException("Unexpected JSON root type.");

            // File read errors and invalid JSON are not caught here and reach the caller as thrown
            // by File.ReadAllText and JToken.Parse.
            return parentTokens;
        }

        /// <summary>
        /// as I read the json I need to mess with how the tokens are organized a little
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static JToken? GetProjectSection(JToken token)
        {
            if (token == null) return null;
            // Returns null when the token has no "project" property.
            return token["project"];
        }

        /// <summary>
        /// parses a project from its project token
        /// </summary>
        public static RSLogProject? ParseProjectFromProjectToken(JToken? projectToken)
        {
            return projectToken?.ToObject<RSLogProject>();
        }

        public static JToken? GetTestHoleTokenFromProjectID(JArray parentTokens, string projectID)
        {
            // Static object.Equals compares the id string with projectID and treats two nulls as
            // equal; items without a project section yield a null id and are passed over, and null
            // comes back when nothing matches.
            return parentTokens.FirstOrDefault(t => Equals(GetProjectSection(t)?["id"]?.Value<string>(), projectID));
        }

        public static List<RSLogBorehole>? ParseTestHoleList(JToken? token)
        {
            // Reads the "boreholes" property of the matched element; null when either the token or
            // that property is missing.
            var boreholesToken = token?["boreholes"];
            return boreholesToken?.ToObject<List<RSLogBorehole>>();
        }

        /// <summary>
        /// I dont know what good names looks like so we try a few
        /// </summary>
        public static string PickGoodName(in Stratigraphy layer)
        {
            // Tried in order Title, SoilSymbol, Description; whitespace-only values count as
            // missing. For example a stratum with Title "  " and SoilSymbol "CL" is named "CL",
            // and one with all three blank and Id "7" becomes "Stratum 7".
            if (!string.IsNullOrWhiteSpace(layer.Title)) return layer.Title!;
            if (!string.IsNullOrWhiteSpace(layer.SoilSymbol)) return layer.SoilSymbol!;
            if (!string.IsNullOrWhiteSpace(layer.Description)) return layer.Description!;
            return "Stratum " + (layer.Id ?? "Unknown");
        }

        /// <summary>
        /// auto generates profile
        /// </summary>
        /// <param name="borehole">this tells me what site file is for</param>
        public static bool ConvertRSLogBoreholeToProfile(in RSLogBorehole borehole, LORRAVIA.CommonCode.DefaultFactory defaultFactory, ProjectSettings projectSettings, out Profile profile, LORRAVIA.CommonCode.IDialogLauncher dialogLauncher = null)
        {
            // Assigned before anything else, so the out parameter holds a profile on every return,
            // including a null borehole and any caught exception.
            profile = defaultFactory.GetDefault<Profile>();

            try
            {
                if (borehole == null)
                {
                    return false;
                }

                // --- Profile basic info ---
                double nan = double.NaN;
                profile.Name = borehole.Name ?? "Unknown";
                // Missing coordinates and elevation become NaN rather than 0, so absent values
                // stay distinguishable.
                profile.Latitude = borehole.Latitude ?? nan;
                profile.Longitude = borehole.Longitude ?? nan;
                profile.Easting = borehole.Easting ?? nan;
                profile.Northing = borehole.Northing ?? nan;
                profile.Elevation = borehole.Elevation ?? nan;


                // --- Soil layers ---
                double workingDepth = 0.0; // Track depth to bottom of layer
                // A borehole without stratigraphy still returns true with no layers, and the
                // groundwater step below then finds nothing to mark.
                if (borehole.Stratigraphy != null)
                {
                    int index = 1;
                    foreach (var stratum in borehole.Stratigraphy)
                    {
                        // Each layer gets its own fresh reference curve, so PI set on one layer
                        // does not leak into another.
                        ReferenceCurve referenceCurve = defaultFactory.GetDefault<ReferenceCurve>();
                        SoilLayer soilLayer = defaultFactory.GetDefault<SoilLayer>();

                        soilLayer.ReferenceCurve = referenceCurve;
                        soilLayer.Name = PickGoodName(stratum);

                        // Thickness & basic props
                        if (stratum.Thickness.HasValue)
                        {
                            // Negative thicknesses are made positive, so -2.5 becomes 2.5; only
                            // layers with a thickness add to workingDepth, which therefore equals
                            // the sum of stored thicknesses used by the water table walk below.
                            soilLayer.Thickness = Math.Abs(stratum.Thickness.Value);
                            workingDepth += soilLayer.Thickness;
                        }
                        else
                        {
                            soilLayer.Thickness = 0;
                        }

                        soilLayer.UnitWeight = stratum.UnitWeight ?? 0.0;
                        // Numbers layers 1, 2, 3 in stratigraphy order, regardless of their
                        // depths.
                        soilLayer.Index1Based = index++;
                        soilLayer.soilModel = projectSettings.defaultSoilModel;
                        // The colour is chosen by how many layers are already in the profile, so
                        // the first layer uses index 0.
                        soilLayer.Color = SoilLayerVM.GetNewSoilColor(profile.soilLayers.Count);
                        soilLayer.wantResultOutput = profile.soilLayers.Count == 0; // only first layer wants output

                        // --- Samples & index tests ---
                        var samplesInStrata = borehole.Samples?.Where((s) => s.FromDepth >= stratum.FromDepth && s.ToDepth <= stratum.ToDepth);
                        // Where never returns null, so this is false only when the borehole has no
                        // Samples list.
                        if (samplesInStrata is not null)
                        {
                            // Count() walks the filtered samples; the prompt runs only while
                            // automatic generation is off and no earlier prompt has run.
                            if (samplesInStrata.Count() > 1 && !projectSettings.automaticProfileGeneration && !autoProfileWarning)
                            {
                                //prompt use for auto profile generation
                                if (dialogLauncher != null && dialogLauncher.ShowYesNoMessageBox("Warning: Auto profile", autoProfileMessage, out bool res))
                                {
                                    // Only a true return from the dialog switches the shared
                                    // settings on; the out value res is not read. The change
                                    // persists for later layers and later boreholes.
                                    projectSettings.automaticProfileGeneration = true;
                                }
                                // Set even when no dialog launcher was given, so a silent call
                                // also prevents any later prompt.
                                autoProfileWarning = true;
                            }

                            foreach (var sample in samplesInStrata)
                            {
                                // Plasticity Index
                                if (sample.LabTests.IndexTests.Any())
                                {
                                    var indexTest = sample.LabTests.IndexTests[0];
                                    if (indexTest?.PlasticIndex != null)
                                    {
                                        soilLayer.ReferenceCurve.PI = (double)indexTest.PlasticIndex.Value;
                                    }
                                }
                                if (sample.LabTests.StrengthTests.Any())
                                {
                                    if (projectSettings.automaticProfileGeneration && sample.FromDepth != null && sample.ToDepth != null)
                                    {
                                        // Averages only tests that have an unconfined compression
                                        // value; if none has one, the nullable Average returns
                                        // null and the point below is stored with value 0.
                                        double? compressiveStrength = sample.LabTests.StrengthTests.Where(x => x.UnconfinedCompression is not null).Average(x => x.UnconfinedCompression);
                                        // Each sample gives one point at its mid-depth, for
                                        // example 2 to 4 gives depth 3.
                                        double depth = (sample.FromDepth.Value + sample.ToDepth.Value) / 2;
                                        if (soilLayer.shearStrengthValues == null)
                                        {
                                            soilLayer.shearStrengthValues = new List<VaryWithDepthValue>();
                                        }
                                        soilLayer.shearStrengthValues.Add(new VaryWithDepthValue() { Depth = depth, Value = compressiveStrength.GetValueOrDefault() });
                                    }
                                    else
                                    {
                                        // Outside automatic mode each sample overwrites
                                        // ShearStrength, so the last sample in the stratum that
                                        // has a value decides it.
                                        var strengthTest = sample.LabTests.StrengthTests[0];//assumes we get the first object in the list, but sorting is not gauranteed
                                        if (strengthTest?.UnconfinedCompression != null)
                                        {
                                            soilLayer.ShearStrength = (double)strengthTest.UnconfinedCompression.Value;
                                        }
                                    }
                                }
                            }
                        }

                        // The layer switches to depth-varying strength only when at least one
                        // point was collected.
                        if (projectSettings.automaticProfileGeneration && soilLayer.shearStrengthValues is not null && soilLayer.shearStrengthValues.Any())//after looking at each sample set the shear strength variation
                        {
                            soilLayer.shearStrengthVariation = eVaryWithDepthOption.Vary_With_Depth;
                        }
                        // --- Shear Wave Velocity (Peb01 / “shearWaveValues”) ---
                        // Get all Peb01 tests that fall within this layer's depth range
                        var shearTestsInStrata = borehole.ShearWaveVelocityFieldTests?.Where(
                            s => s.Depth != null && s.Depth >= stratum.FromDepth && s.Depth <= stratum.ToDepth
                        );

                        if (shearTestsInStrata?.Any() == true)
                        {
                            // With several tests and auto mode still off after the prompt, the
                            // layer takes the average of the tests' velocities.
                            if (shearTestsInStrata.Count() > 1)//we have seen some weirdness here so ask the user about manual strength mode
                            {
                                // The same once-only prompt as for samples; if it already ran for
                                // an earlier layer or borehole, the current setting is used as is.
                                if (!projectSettings.automaticProfileGeneration && !autoProfileWarning)
                                {
                                    //prompt user for auto profile generation
                                    if (dialogLauncher != null && dialogLauncher.ShowYesNoMessageBox("Warning: Auto profile", autoProfileMessage, out bool res))
                                    {
                                        projectSettings.automaticProfileGeneration = true;
                                    }
                                    autoProfileWarning = true;
                                }
                                if (projectSettings.automaticProfileGeneration)
                                {
                                    // take every shear wave velocity in this layer as a datapoint
                                    soilLayer.shearWaveValues = new List<VaryWithDepthValue>();

                                    foreach (var shearTest in shearTestsInStrata)
                                    {
                                        if (shearTest.Depth.HasValue && shearTest.Vs.HasValue)//can only really work for things that have depth AND Vs
                                        {
                                            soilLayer.shearWaveValues.Add(new VaryWithDepthValue()
                                            {
                                                Depth = shearTest.Depth.Value,
                                                Value = shearTest.Vs.Value
                                            });
                                        }
                                    }
                                    soilLayer.shearWaveVelocityVariation = eVaryWithDepthOption.Vary_With_Depth;
                                }
                                else
                                {
                                    // As the strength tests of a sample are averaged, tests without
                                    // a Vs value are left out; if none has one, nothing is set.
                                    double? averageVs = shearTestsInStrata.Average(x => x.Vs);
                                    if (averageVs != null)
                                    {
                                        soilLayer.ShearWaveVelocity = averageVs.Value;
                                    }
                                }


                            }
                            else if (shearTestsInStrata.Count() == 1)//single test takes priority to reduce data
                            {
                                var shearTest = shearTestsInStrata.FirstOrDefault();
                                if (shearTest?.Vs != null)
                                {
                                    soilLayer.ShearWaveVelocity = (double)shearTest.Vs.Value;
                                }
                            }
                        }

                        profile.soilLayers.Add(soilLayer);
                    }
                }

                //set groundwater height,
                bool waterTableAtTop = false;
                // With no groundwater depth, no layer is marked and applyWaterTable is switched
                // off below.
                if (borehole.GroundwaterDepth.HasValue)
                {

                    // A negative depth is ignored the same way as a missing one.
                    if (borehole.GroundwaterDepth >= 0 && profile.soilLayers.Any())
                    {

                        //set the groundwater level to the top of the layer above groundwater depth
                        //iterate backwards through the soil layers
                        for (int i = profile.soilLayers.Count - 1; i >= 0; i--)
                        {
                            // Walks up from the bottom, so after this step workingDepth is the top
                            // of layer i. Example: thicknesses 2, 3, 5 give a bottom of 10; with
                            // groundwater at 4, layer 2 has top 5 and is marked below groundwater,
                            // then layer 1 has top 2, which is less than 4, so layer 2 takes the
                            // water table at its top.
                            workingDepth -= profile.soilLayers[i].Thickness;
                            //check if the top of the layer is above the groundwater depth
                            if (workingDepth < borehole.GroundwaterDepth)
                            {
                                //set the water table to be at the top of the next layer down
                                if (i + 1 >= profile.soilLayers.Count)
                                    break; //means we got to the bottom without hitting groundwater so leave it as false
                                // The water table is placed at the top of the first layer whose
                                // top lies at or below the groundwater depth, not at the exact
                                // depth.
                                profile.soilLayers[i + 1].waterTableAtTop = true;
                                waterTableAtTop = true;
                                break;
                            }
                            else
                            {
                                // A layer whose top is at or below the groundwater depth is wholly
                                // below groundwater.
                                profile.soilLayers[i].isBelowGroundwater = true;
                                // Reached when every layer's top is at or below the depth, for
                                // example a depth of 0, so all layers are below groundwater and
                                // the surface layer holds the table.
                                if (i == 0)
                                {
                                    //groundwater at the surface, so the top layer takes the water table
                                    profile.soilLayers[0].waterTableAtTop = true;
                                    waterTableAtTop = true;
                                }
                            }
                        }
                    }
                }

                // Always overwrites the setting, so converting a borehole without a usable water
                // table turns it off even if it was on before.
                projectSettings.applyWaterTable = waterTableAtTop;

                return true;
            }
            catch (Exception)
            {
                // Any exception ends the conversion with false, leaving the profile partly filled
                // and any change already made to projectSettings in place.
                return false;
            }
        }

        #endregion
    }
}
