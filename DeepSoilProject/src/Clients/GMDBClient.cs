/*
 * Connects to a ground-motion database web API: AuthenticateAsync trades a username and password
 * for a token, and the caller must pass that token to UpdateAccessToken before searches or table
 * queries will run. SearchEvents sends the user's filters to the flatfile endpoint and turns the
 * columnar JSON reply into MotionRequestInfo rows. For record selection, BuildCandidatePool takes
 * those rows in batches and fetches their spectral rows from the psaH1 and psaH2 tables. Waveforms
 * are downloaded only for the records that selection finally picks, in EnsureWaveformsForSelected.
 * Every request first clears and then resets the default headers of the one shared HttpClient, so
 * each request carries whatever headers were set last.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using MathNet.Numerics.LinearAlgebra;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using static DeepSoilProject.GroundMotionDatabaseHelpers;

namespace DeepSoilProject.Clients;

/// <summary>
/// Implements both the search-and-download client and the candidate-pool builder, so one instance
/// with one login serves both roles.
/// </summary>
public class GMDBClient : IGroundMotionDatabaseClient, IBuildCandidatePoolForSelection
{
	public eGroundMotionDatabase Database => eGroundMotionDatabase.Gmdatabase;

	public eDatabaseAccessMethod AccessMethod => eDatabaseAccessMethod.UsernamePassword;

	public string Name => Database.GetDescription();

	/// <summary>
	/// Returned as XAML FlowDocument markup, so any ampersand in the text must stay escaped as
	/// &amp;amp; for the markup to parse.
	/// </summary>
	public string Description => "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
		+ "<Paragraph>"
		+ "Buckreis, T. E., Nweke, C. C., Wang, P., Brandenberg, S. J., Ramos-Sepulveda, M. E., Shams, R., ... &amp; Stewart, J. P. (2023). Web portal for the global earthquake ground motion relational database. John Garrick Institute for the Risk Sciences."
		+ "<LineBreak />"
		+ "<LineBreak />"
		+ "Link to the webpage: <Hyperlink NavigateUri=\"https://nga-gm.org/\">https://nga-gm.org/</Hyperlink>"
		+ "<LineBreak />"
		+ "<LineBreak />"
		+ "Use of this database/API is subject to the providers Terms of Use. Please review and comply with them before connecting."
		+ "</Paragraph>"
		+ "</FlowDocument>";

	/// <summary>
	/// Address of the service, protocol included. A setting may point it at another server;
	/// BaseURL and Protocol are read from it.
	/// </summary>
	public static string BaseUrl { get; set; } = @"https://nga-gm.org";

	public string BaseURL => BaseUrl[Protocol.Length..];

	public string RegisterURL => "nga-gm.org/users/add";

	public string HomeSiteURL => BaseURL;

	public string Protocol => BaseUrl[..(BaseUrl.IndexOf("://") + 3)];

	/// <summary>
	/// One client per instance with a 60-second timeout, shared by every request this class makes.
	/// </summary>
	public HttpClient httpClient { get; }

	public List<KeyValuePair<string, string>> References => [new KeyValuePair<string, string>(@"https://journals.sagepub.com/doi/pdf/10.1177/87552930251344978", "A Global Application Programming Interface\nEnabled Earthquake Ground Motion Relational Database for Engineering Applications"),];

	public List<KeyValuePair<string, string>> Images => [new KeyValuePair<string, string>("GMDB_CEUS", "Data distribution CEUS"), new KeyValuePair<string, string>("GMDB_Mediterranean", "Data distribution Mediterranean"), new KeyValuePair<string, string>("GMDB_WUS", "Data distribution for WUS"), new KeyValuePair<string, string>("GMDB_Database", "Distribution of database records")];


	/// <summary>
	/// Builds the column list once: the headers of the three filter types, plus the time-series
	/// metadata id and the event type, which the parsing code reads from every row.
	/// </summary>
	public GMDBClient()
	{
		httpClient = new HttpClient();
		httpClient.Timeout = TimeSpan.FromSeconds(60);
		_includeHeaders = [];
		_includeHeaders.AddRange(BaseMetadataFiltersVM.GetAllHeaders(typeof(GMDBWaveformsMetadataFilters)));
		_includeHeaders.AddRange(BaseMetadataFiltersVM.GetAllHeaders(typeof(GMDBEventsMetadataFilters)));
		_includeHeaders.AddRange(BaseMetadataFiltersVM.GetAllHeaders(typeof(GMDBStationsMetadataFilters)));
		_includeHeaders.Add("time_series_metadata_id");
		_includeHeaders.Add("event_type");
	}

	/// <summary>
	/// Serves as the select list of every flatfile query and as the expected column set when the
	/// reply is parsed into a DataTable.
	/// </summary>
	private List<string> _includeHeaders { get; }

	/// <summary>
	/// Start of the token's lifetime, reset by UpdateAccessToken; searches compare the current time
	/// against it.
	/// </summary>
	private DateTime loginTime = DateTime.Now;
	/// <summary>
	/// Token lifetime in seconds (7200 s = 2 h); once it has passed, SearchEvents returns null and
	/// GetRawDataFromTable returns an empty list.
	/// </summary>
	private const int _tokenTime = 7200;
	/// <summary>
	/// Row limit sent with each flatfile query; a result shorter than this tells
	/// SearchEventsWithGMDBProcessor that extra id queries may still find rows.
	/// </summary>
	private const int _eventsLimit = 3000;
	private string _accessToken = string.Empty;
	/// <summary>
	/// Capacity for the three component motions (h1, h2, v) that DownloadWaveform returns.
	/// </summary>
	private const int resultFileNum = 3;
	private const string outputFileExt = "txt";

	/// <summary>
	/// The only place _accessToken is set, so searches stay disabled until the caller stores the
	/// token returned by AuthenticateAsync here.
	/// </summary>
	public void UpdateAccessToken(string token)
	{
		_accessToken = token;
		loginTime = DateTime.Now;
	}
	/// <summary>
	/// Sends a GET to the login endpoint with Basic credentials and returns the "token" field of
	/// the JSON reply; it does not store the token itself.
	/// </summary>
	public async Task<string> AuthenticateAsync(string username, string password, CancellationToken cancellationToken = default)
	{
		var uri = new Uri(Protocol + BaseURL + "/users/login");

		// The shared client may still hold a Bearer header from an earlier search, so the headers
		// are cleared before the Basic header is set.
		httpClient.DefaultRequestHeaders.Clear();
		// Set headers for the request
		httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

		httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("XY");
		// Manually create the Basic Auth header by encoding the username and password
		var authValue = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}"));
		httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authValue);


		// Send the GET request to the API
		(var response, var r) = await httpClient.TryGetResponseFromRequest(uri);
		// The helper reports transport failures as text instead of throwing; any non-blank text is
		// raised as an exception here.
		if (!string.IsNullOrWhiteSpace(r))
		{
			throw new Exception(r);
		}

		// Check if the request was successful
		if (response.StatusCode == HttpStatusCode.OK)
		{
			// Read the response content
			string responseContent = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			// Parse the response JSON to extract the token
			string tokenValue;

			// Use System.Text.Json to parse the response body and extract the token
			try
			{
				// GetProperty throws KeyNotFoundException when the reply has no "token" field, and
				// the catch below turns that into a credentials message.
				using var jsonDoc = JsonDocument.Parse(responseContent);
				tokenValue = jsonDoc.RootElement.GetProperty("token").GetString() ?? string.Empty;
			}
			catch (KeyNotFoundException)
			{
				throw new Exception("Invalid username or password. Please try again.");
			}

			// A null or blank token in an OK reply still counts as a failed login.
			if (string.IsNullOrWhiteSpace(tokenValue))
			{
				throw new Exception("Login failed. please check your username/password.");
			}
			return tokenValue;
		}
		else
		{
			throw new Exception($"Error: {response.StatusCode}, Details: {response.ReasonPhrase}");
		}
	}


	/// <summary>
	/// Returns null rather than an empty list when there is no token or it has expired, so callers
	/// must check for null; onSearch runs only after that check passes.
	/// </summary>
	public async Task<List<MotionRequestInfo>> SearchEvents(IMetadataFilters filters, Action onSearch = null)
	{
		// search only runs if user has authenticated themselves and has not reached time out
		if (string.IsNullOrWhiteSpace(_accessToken) || (DateTime.Now - loginTime).TotalSeconds > _tokenTime)
		{
			// Unable to authenticate
			return null;
		}
		httpClient.DefaultRequestHeaders.Clear();
		httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

		onSearch?.Invoke();

		List<MotionRequestInfo> infos = new List<MotionRequestInfo>();
		// The filters produce the where fragment for this database; a null fragment is treated as
		// empty.
		var queryPost = filters.ApplyFilters(Database, true);
		var query = queryPost ?? string.Empty;

		// For example, with no filter text the URI becomes
		// .../flatfile?select=col1,col2,...&limit=3000&where=public_time_series>=1, so only public
		// time series are ever requested; filter text is appended after the AND keyword.
		string requestStr = $"{Protocol}{BaseURL}/flatfile?select={string.Join(",", _includeHeaders)}&limit={_eventsLimit}&where=public_time_series>=1" + (string.IsNullOrWhiteSpace(query) ? "" : DatabaseMetadataFiltersVM.AND_KEYWORD + query);
		Uri uri = new Uri(requestStr);
		// The first attempt uses an allow list whose fields are all null, so each row is kept only
		// if filters.Validate accepts it; any exception falls back to the processor path with the
		// same URI.
		try
		{
			infos = await TryGetAndParseEvents(uri, filters, new GMDBFiltersProcessor.MotionAllowList(null, null, null, null, null));
		}
		catch
		{
			infos = await SearchEventsWithGMDBProcessor(uri, requestStr, filters);
		}


		return infos;
	}

	/// <summary>
	/// Fetches an allow list of ids from the filter processor and reruns the query; when the result
	/// is under the row limit and the list still holds ids, it queries again per id type.
	/// </summary>
	public async Task<List<MotionRequestInfo>> SearchEventsWithGMDBProcessor(Uri uri, string requestStr, IMetadataFilters filters)
	{
		var motionAllowList = await GMDBFiltersProcessor.GetAllowListFromFilters(httpClient, filters, Database, Protocol + BaseURL);

		List<MotionRequestInfo> infos = await TryGetAndParseEvents(uri, filters, motionAllowList);

		// Extra steps:
		if (infos.Count < _eventsLimit && motionAllowList?.HasValue() == true)
		{
			//Processor allowList not empty and results are less that limit
			// this might mean that not all ids were downloaded;
			// So add them specifically with a query

			foreach ((string idname, HashSet<string> ids) in new[]
			{
					("event_id",motionAllowList?.eventIds),
					("station_id",motionAllowList?.stationIds),
					("path_id",motionAllowList?.pathIds)
			})
			{
				// Id sets must hold integer strings, because int.Parse throws otherwise and this
				// line is outside the try; for event ids {"12","7","30"}, lowest is 7 and the
				// request gets "&event_id>=7&sort=event_id" appended.
				if (ids is null || ids.Any())
				{
					int? lowest = ids?.Select(int.Parse).Min();
					string customRequest = $"{requestStr}&{idname}>={lowest}&sort={idname}";
					uri = new Uri(customRequest);
					List<MotionRequestInfo> results = [];
					// A failing extra query is ignored and adds nothing, so the rows already found
					// are still returned; results are appended without checking for rows seen
					// before.
					try
					{
						results = await TryGetAndParseEvents(uri, filters, motionAllowList);
					}
					catch { }
					infos.AddRange(results);
				}
			}
		}
		return infos;
	}

	/// <summary>
	/// Parses the columnar JSON into a DataTable over the include headers plus the four id columns.
	/// A row is kept when the allow list validates its ids or, failing that, the filters accept the
	/// row.
	/// </summary>
	private async Task<List<MotionRequestInfo>> TryGetAndParseEvents(Uri uri, IMetadataFilters filters, GMDBFiltersProcessor.MotionAllowList motionAllowList = null)
	{
		(HttpResponseMessage responseMssg, string errMessg) = await httpClient.TryGetResponseFromRequest(uri);
		if (!string.IsNullOrEmpty(errMessg))
		{
			throw new Exception(errMessg);
		}
		if (responseMssg.StatusCode == HttpStatusCode.OK)
		{

			string responseContent = await responseMssg.Content.ReadAsStringAsync().ConfigureAwait(false);

			DataTable df = responseContent.ColumnarJsonToDataTable(_includeHeaders.Concat(["motion_id", "event_id", "station_id", "path_id"]));

			List<MotionRequestInfo> results = new List<MotionRequestInfo>(df.Rows.Count);
			foreach (DataRow row in df.Rows)
			{
				string targetTsmetaId = row.GetDataRowStringSafe("time_series_metadata_id");
				string motionId = row.GetDataRowStringSafe("motion_id");
				string eventId = row.GetDataRowStringSafe("event_id");
				string stationId = row.GetDataRowStringSafe("station_id");
				string pathId = row.GetDataRowStringSafe("path_id");
				if (motionAllowList?.Validate(targetTsmetaId, motionId, eventId, stationId, pathId) == true || filters.Validate(row))
				{
					// Matched ids are removed from the allow list, with an empty string passed as
					// the event id.
					motionAllowList?.TryRemoveIds(timeSeriesMetadataId: targetTsmetaId, motionId: motionId, eventId: string.Empty, stationId: stationId, pathId: pathId);
					// The TryParse results are discarded, so a missing or unparsable value becomes
					// 0; the invariant culture makes "1.5" parse the same under any locale, and
					// NumberStyles.Any also accepts exponents and group separators.
					_ = double.TryParse(row.GetDataRowStringSafe("magnitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out double magnitude);
					_ = double.TryParse(row.GetDataRowStringSafe("epicentral_distance"), NumberStyles.Any, CultureInfo.InvariantCulture, out double epicentralDis);
					_ = double.TryParse(row.GetDataRowStringSafe("hypocentral_distance"), NumberStyles.Any, CultureInfo.InvariantCulture, out double hypocentralDis);
					_ = double.TryParse(row.GetDataRowStringSafe("rrup"), NumberStyles.Any, CultureInfo.InvariantCulture, out double rrup);
					_ = double.TryParse(row.GetDataRowStringSafe("rjb"), NumberStyles.Any, CultureInfo.InvariantCulture, out double rjb);

					_ = double.TryParse(row.GetDataRowStringSafe("pga_h1"), NumberStyles.Any, CultureInfo.InvariantCulture, out double pgaH1);
					_ = double.TryParse(row.GetDataRowStringSafe("pga_h2"), NumberStyles.Any, CultureInfo.InvariantCulture, out double pgaH2);
					_ = double.TryParse(row.GetDataRowStringSafe("pgv_h1"), NumberStyles.Any, CultureInfo.InvariantCulture, out double pgvH1);
					_ = double.TryParse(row.GetDataRowStringSafe("pgv_h2"), NumberStyles.Any, CultureInfo.InvariantCulture, out double pgvH2);
					_ = double.TryParse(row.GetDataRowStringSafe("ia_h1"), NumberStyles.Any, CultureInfo.InvariantCulture, out double iaH1);
					_ = double.TryParse(row.GetDataRowStringSafe("ia_h2"), NumberStyles.Any, CultureInfo.InvariantCulture, out double iaH2);
					_ = double.TryParse(row.GetDataRowStringSafe("sampling_rate"), NumberStyles.Any, CultureInfo.InvariantCulture, out double fs);
					_ = double.TryParse(row.GetDataRowStringSafe("hypocenter_latitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out double lat);
					_ = double.TryParse(row.GetDataRowStringSafe("hypocenter_longitude"), NumberStyles.Any, CultureInfo.InvariantCulture, out double lng);
					_ = double.TryParse(row.GetDataRowStringSafe("vs30"), NumberStyles.Any, CultureInfo.InvariantCulture, out double vs30);


					results.Add(new MotionRequestInfo
					{
						Database = Database.ToString(),
						Id = row.GetDataRowStringSafe("motion_id"),
						NetworkCode = row.GetDataRowStringSafe("network_code"),
						Station = row.GetDataRowStringSafe("station_name"),
						EventName = row.GetDataRowStringSafe("event_name"),
						EventType = row.GetDataRowStringSafe("event_type"),
						Country = row.GetDataRowStringSafe("event_country"),
						Location = row.GetDataRowStringSafe("event_subdivision"),
						StartTime = row.GetDataRowStringSafe("datetime"),
						EndTime = row.GetDataRowStringSafe("datetime"),
						MagnitudeType = row.GetDataRowStringSafe("magnitude_type"),
						Magnitude = magnitude,
						EpicentralDis = epicentralDis,
						HypocentralDis = hypocentralDis,
						Rrup = rrup,
						Rjb = rjb,
						MaxAccelh1 = pgaH1,
						MaxAccelh2 = pgaH2,
						MaxVelh1 = pgvH1,
						MaxVelh2 = pgvH2,
						MaxAriash1 = iaH1,
						MaxAriash2 = iaH2,
						SamplingRate = fs,
						Latitude = lat,
						Longitude = lng,
						Vs30 = vs30,
						TimeSeriesMetadataId = targetTsmetaId
					});
				}
			}
			// Rows come back in the same order as the reply, holding only those that passed
			// validation.
			return results;
		}
		else
		{
			throw new Exception($"Error: {responseMssg.StatusCode}, Details: {responseMssg.ReasonPhrase}");
		}
	}

	/// <summary>
	/// POSTs the record id to the unscaled-motions endpoint for the three acceleration components,
	/// writes one text file per component and returns three MotionVMs in the fixed order h1, h2, v.
	/// This method does not check whether the token has expired.
	/// </summary>
	public async Task<IList<IMotion>> DownloadWaveform(MotionRequestInfo input, IProvideUnits unitProvider)
	{
		var uri = new Uri(Protocol + BaseURL + "/unscaled-motions");
		httpClient.DefaultRequestHeaders.Clear();

		// Set headers for the request
		httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);


		// Create the request body object
		var requestBody = new
		{
			records = new[] { input.Id },
			format = "json",
			components = "acc_h1,acc_h2,acc_v"
		};
		// Serialize the request body to JSON
		var jsonContent = new StringContent(JsonSerializer.Serialize(requestBody), System.Text.Encoding.UTF8, "application/json");

		List<IMotion> results = new(resultFileNum);
		(HttpResponseMessage responseMssg, string errMessg) = await httpClient.TryGetResponseFromPostRequest(uri, jsonContent);
		if (!string.IsNullOrWhiteSpace(errMessg))
		{
			throw new Exception(errMessg);
		}
		if (responseMssg.StatusCode == HttpStatusCode.OK)
		{
			// A failure while reading the body is raised as NotSupportedException carrying the
			// original message.
			string responseContent = string.Empty;
			try
			{
				responseContent = await responseMssg.Content.ReadAsStringAsync().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw new NotSupportedException(e.Message);
			}

			// Creates the output folder when it is missing, before any component file is written.
			if (!Directory.Exists(input.outputFolder))
				Directory.CreateDirectory(input.outputFolder);

			List<double> ls_h1 = new();
			List<double> ls_h2 = new();
			List<double> ls_v = new();

			using (var doc = JsonDocument.Parse(responseContent))
			{
				var root = doc.RootElement;

				// Ensure the root contains the "output" array
				if (!root.TryGetProperty("output", out var outputs) || outputs.ValueKind != JsonValueKind.Array || outputs.GetArrayLength() == 0)
				{
					throw new NotSupportedException("Waveform data for " + input.Id + " was not found on the server");
				}

				// Only one record id is sent, so only the first output element is read.
				var firstWaveformElement = outputs[0];

				// try access results
				if (firstWaveformElement.TryGetProperty("acc_h1", out var accELement) && accELement.ValueKind == JsonValueKind.Array)
				{
					// GetDouble throws if an array element is not a number; a component absent
					// from the reply leaves its list empty, and its file is still written.
					ls_h1 = accELement.EnumerateArray().Select(x => x.GetDouble()).ToList();
				}
				if (firstWaveformElement.TryGetProperty("acc_h2", out var accELement2) && accELement2.ValueKind == JsonValueKind.Array)
				{
					ls_h2 = accELement2.EnumerateArray().Select(x => x.GetDouble()).ToList();
				}
				if (firstWaveformElement.TryGetProperty("acc_v", out var accVElement) && accVElement.ValueKind == JsonValueKind.Array)
				{
					ls_v = accVElement.EnumerateArray().Select(x => x.GetDouble()).ToList();
				}

			}

			// write to file location

			string GMName = input.Database + "_motion_" + input.Id + "_h1";
			string GMPath = Path.Combine(input.outputFolder, GMName + ".txt");
			// The sampling rate comes from the search row and is 0 if the flatfile value could not
			// be parsed.
			SaveMotionData(input.SamplingRate, ls_h1, GMPath);
			results.Add(new MotionVM(new Motion { Name = GMName, Color = System.Drawing.Color.White, FileName = GMPath, Folder = input.outputFolder }, unitProvider, GMPath));

			GMName = input.Database + "_motion_" + input.Id + "_h2";
			GMPath = Path.Combine(input.outputFolder, GMName + ".txt");
			SaveMotionData(input.SamplingRate, ls_h2, GMPath);
			results.Add(new MotionVM(new Motion { Name = GMName, Color = System.Drawing.Color.White, FileName = GMPath, Folder = input.outputFolder }, unitProvider, GMPath));

			GMName = input.Database + "_motion_" + input.Id + "_v";
			GMPath = Path.Combine(input.outputFolder, GMName + ".txt");
			SaveMotionData(input.SamplingRate, ls_v, GMPath);
			results.Add(new MotionVM(new Motion { Name = GMName, Color = System.Drawing.Color.White, FileName = GMPath, Folder = input.outputFolder }, unitProvider, GMPath));
			return results;
		}
		else
		{
			throw new Exception($"Error: {responseMssg.StatusCode}, Details: {responseMssg.ReasonPhrase}");
		}
	}

	/// <summary>
	/// Walks rows in the order given by ix, batching their time-series metadata ids and querying
	/// both PSA tables per batch. It keeps rows that have an H1 row, an H2 row and a log vector
	/// that builds. It returns the pool, a matching list of null waveform slots and one matrix row
	/// per kept record.
	/// </summary>
	public async Task<(List<MotionRequestInfo> rows, List<MotionTriplet> MotionTriplets, Matrix<double> rsMatrix)> BuildCandidatePool(IList<MotionRequestInfo> rows, List<double> targetPeriods, List<int> ix, RecordSelection.SelectionParams par, IProvideUnits unitProvider)
	{
		int nPeriods = targetPeriods.Count;
		double damping = par.Damping;
		int maxCandidates = par.MaxCandidates;

		int psaBatchSize = par.PsaBatchSize;
		int psaLimit = par.PsaPostLimit;

		var mapping = GMDBHelpers.BuildCatalogMapping(targetPeriods);

		// ---- PSA Pool Building ---
		var pool = new List<MotionRequestInfo>();
		var waveCache = new List<MotionTriplet>(); // waves downloaded later if only needed.
		// Sized for the maximum pool; only the first accepted rows are filled, and the rest are
		// trimmed at the end.
		var sampleBigLog = Matrix<double>.Build.Dense(maxCandidates, nPeriods);

		int accepted = 0;
		// Clamped to at least 1 so the inner loop can always take a row.
		psaBatchSize = Math.Max(1, psaBatchSize);
		int k = 0;
		while ((pool.Count < maxCandidates) && (k < ix.Count))
		{
			var batchRows = new List<MotionRequestInfo>(psaBatchSize);
			var tsmetaIds = new List<string>();
			var seenMetaIds = new HashSet<string>();

			// accumulate a batch
			while ((k < ix.Count) && (pool.Count < maxCandidates) && (tsmetaIds.Count < psaBatchSize))
			{
				var row = rows[ix[k]];
				string tsMetaId = row.TimeSeriesMetadataId;
				string id = row.Id;

				if (!string.IsNullOrWhiteSpace(tsMetaId) && !string.IsNullOrWhiteSpace(id))
				{
					batchRows.Add(row);
					if (seenMetaIds.Add(tsMetaId))
						tsmetaIds.Add(tsMetaId);
				}
				// The index moves forward on every row, skipped or not, so each row of ix is
				// looked at exactly once and the outer loop ends.
				++k; // ALWAYS move forward
			}

			// Skips a batch that has no usable ids; k has already moved past it.
			if (!tsmetaIds.Any())
				continue;

			// query GMDB for the batch
			List<RawFlatfileRow> rowsH1 = new();
			List<RawFlatfileRow> rowsH2 = new();
			string whereQuery = GMDBHelpers.GenerateTsmIdsAndDampingQuery(tsmetaIds, damping);
			// Any exception drops the whole batch, and its rows never enter the pool; an expired
			// token gives empty tables, so no row of the batch is accepted.
			try
			{
				rowsH1 = await GetRawDataFromTable("psaH1", GMDBHelpers.GetPsaH1Headers(mapping), whereQuery, psaLimit);
				rowsH2 = await GetRawDataFromTable("psaH2", GMDBHelpers.GetPsaH2Headers(mapping), whereQuery, psaLimit);
			}
			catch (Exception) // network/parse hiccup, skip batch
			{
				continue;
			}

			// Index by Time series metadata Id
			var byTsH1 = GMDBHelpers.GetRowsTsmIdMap(rowsH1);
			var byTsH2 = GMDBHelpers.GetRowsTsmIdMap(rowsH2);

			// Build pool in the original order of the batch
			foreach (var rowsArray in batchRows)
			{
				// Stops once the pool is full, even if later rows of the batch would match.
				if (pool.Count >= maxCandidates) break;

				string tsMetaId = rowsArray.TimeSeriesMetadataId;

				if (byTsH1.TryGetValue(tsMetaId, out var h1Row) &&
					byTsH2.TryGetValue(tsMetaId, out var h2Row) &&
					RecordSelection.TryBuildLnGeoFromPsaRows(h1Row, h2Row, mapping, out Vector<double> bigLogVector))
				{

					pool.Add(rowsArray);
					// A null slot keeps waveCache indexed like pool, which
					// EnsureWaveformsForSelected relies on to fill slots by pool index.
					waveCache.Add(null); // wave data to be downloaded when dispatched for record selection
					// accepted always equals pool.Count here, so matrix row i belongs to pool[i].
					sampleBigLog.SetRow(accepted, bigLogVector);
					++accepted;
				}
			}
		}

		// critical: only take rows that filled to avoid zero-rows biasing medians 
		
		var usedSamples = sampleBigLog.SubMatrix(0, accepted, 0, nPeriods);

		return (pool, waveCache, usedSamples);
	}

	/// <summary>
	/// POSTs a select, where and limit body to the named table endpoint and wraps each JSON object
	/// in a RawFlatfileRow; unlike SearchEvents, it returns an empty list rather than null when not
	/// authenticated.
	/// </summary>
	public async Task<List<RawFlatfileRow>> GetRawDataFromTable(string endpoint, string selectQuery, string whereQuery, int rowlimit)
	{
		// search only runs if user has authenticated themselves and has not reached time out
		if (string.IsNullOrWhiteSpace(_accessToken) || (DateTime.Now - loginTime).TotalSeconds > _tokenTime)
		{
			// Unable to authenticate
			return new List<RawFlatfileRow>();
		}

		// Set headers for the request
		httpClient.DefaultRequestHeaders.Clear();
		httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

		// Create the request body object
		var requestBody = new
		{
			select = selectQuery,
			where = whereQuery,
			limit = rowlimit
		};
		// Serialize the request body to JSON
		var jsonContent = new StringContent(JsonSerializer.Serialize(requestBody), System.Text.Encoding.UTF8, "application/json");

		// The endpoint name is appended directly to the base address, for example "psaH1" gives
		// .../psaH1.
		var uri = new Uri(Protocol + BaseURL + "/" + endpoint);

		(HttpResponseMessage responseMessg, string errMessg) = await httpClient.TryGetResponseFromPostRequest(uri, jsonContent);
		if (!string.IsNullOrWhiteSpace(errMessg))
		{
			throw new Exception(errMessg);
		}

		if (responseMessg.StatusCode == HttpStatusCode.OK)
		{
			string responseContent = await responseMessg.Content.ReadAsStringAsync().ConfigureAwait(false);

			var jsonObjects = RowsFromJsonArrayOfObjects(responseContent);
			return jsonObjects.Select(x => new RawFlatfileRow { Fields = x }).ToList();
		}
		else
		{
			throw new Exception($"Error: {responseMessg.StatusCode}, Details: {responseMessg.ReasonPhrase}");
		}
	}

	/// <summary>
	/// Downloads, one after another, the waveforms of the first nGm selected pool indices; negative
	/// or out-of-range indices are skipped, and the done set stops a record picked twice from being
	/// downloaded twice.
	/// </summary>
	public async Task EnsureWaveformsForSelected(IList<MotionRequestInfo> pool, IList<MotionTriplet> waveCache, RecordSelection.SelectionState st, int nGm, IProvideUnits unitProvider)
	{
		var done = new HashSet<int>();
		for (int i = 0; i < nGm; i++)
		{
			int pidx = st.RecId[i];
			if (pidx >= 0 && pidx < pool.Count && done.Add(pidx))
			{
				// if waveform not cached download it
				var mt = waveCache[pidx];
				// Downloads when the slot is still the null placeholder from BuildCandidatePool,
				// or when its h1 data is empty.
				if (mt == null || !mt.h1.seismicData.Any() ||!mt.h1.seismicData.Any())
				{
					var row = pool[pidx];
					var motionOuts = await DownloadWaveform(row, unitProvider);
					// Depends on DownloadWaveform returning h1, h2 and v in that order; a download
					// that throws leaves the slots filled so far in place.
					var newMt =  new MotionTriplet(row.Id,
						motionOuts[0],motionOuts[1],motionOuts[2]);
					// Takes the sampling rate from the search row, the same value used when the
					// component files were written.
					newMt.SamplingRateHz = row.SamplingRate;
					waveCache[pidx] = newMt;
				}
			}
		}
	}
}
