/*
 * Turns the ground-motion database metadata filters into a MotionAllowList by sending one filtered
 * GET per table (intensity measures, time-series metadata, events, networks, sites, stations,
 * paths) and collecting the ID column from each JSON reply. GetAllowListFromFilters runs the
 * sequence, GetIdsFromFilters builds each where clause and request, and ExtractIdsFromResponse
 * reads the IDs. Network and site results feed the station query, so those two requests must
 * finish first. A null result means that table imposed no filter, while a non-null empty list
 * means it matched nothing and ends the whole build with null. The static AND_KEYWORD on
 * DatabaseMetadataFiltersVM is shared state and is set at the start of each build.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using static DeepSoilProject.ViewModels.DatabaseMetadataFiltersVM;

namespace DeepSoilProject
{
    public static class GMDBFiltersProcessor
    {
        /// <summary>
        /// Names of the ID properties read from each endpoint's JSON rows; the one passed to
        /// GetIdsFromFilters decides which property ExtractIdsFromResponse collects.
        /// </summary>
        public const string motion_id_header = "motion_id";
        public const string event_id_header = "event_id";
        public const string site_id_header = "site_id";
        public const string network_id_header = "network_id";
        public const string station_id_header = "station_id";
        public const string path_id_header = "path_id";
        public const string time_series_metadata_id_header = "time_series_metadata_id";

        /// <summary>
        /// Sent as the limit query parameter on every request; one request is made per table and no
        /// further rows are fetched.
        /// </summary>
        private const int limit = 4000;
        /// <summary>
        /// Lower bound on time_series_metadata_id, joined into both waveform queries.
        /// </summary>
        private const int publicMinId = 15278;

        /// <summary>
        /// Builds the motion allow list from the given metadata filters.
        /// Returns null if no filters should be applied (no API filters possible),
        /// or if filters yield strictly zero matches.
        /// </summary>
        public static async Task<MotionAllowList> GetAllowListFromFilters(
            HttpClient httpClient,
            IMetadataFilters filters,
            eGroundMotionDatabase database,
            string url)
        {
            // AND_KEYWORD is a static shared with DatabaseMetadataFiltersVM and read by
            // GetIdsFromFilters and the station clause below, so it is set before any where clause
            // in this call is built.
            DatabaseMetadataFiltersVM.AND_KEYWORD = "+AND+";

            // Filters of another type, or filters that report nothing for this database, give null
            // so callers skip allow-list checks entirely.
            if (filters is not DatabaseMetadataFiltersVM fullDbFilters || !fullDbFilters.HasFilters(database))
            {
                return null;
            }

            // Each sub-filter must be the GMDB-specific type; any other type also yields null.
            var waveformsMetadata = fullDbFilters.WaveformsMetadata;
            if (waveformsMetadata is not GMDBWaveformsMetadataFilters gmdbWaveformsMetadataFilters)
            {
                return null;
            }

            var eventsMetadata = fullDbFilters.EventsMetadata;
            if (eventsMetadata is not GMDBEventsMetadataFilters gmdbEventMetadataFilters)
            {
                return null;
            }

            var stationsMetadata = fullDbFilters.StationsMetadata;
            if (stationsMetadata is not GMDBStationsMetadataFilters gmdbStationsMetadataFilters)
            {
                return null;
            }

            string extraFilterStr = string.Empty;

            // Don't apply filters to public Ids by default, only apply for private Ids (ID>=15278)
            //  Client side filtering should not be required, but they exist to ensure that the allow list filter is eventually applied
            extraFilterStr = $"time_series_metadata_id>={publicMinId}";
            // The waveform filters are split by table: intensity-measure ranges here, sampling and
            // type fields next. Passing false for checkExtraFilterStr makes the query return null
            // when none of these filters is set, so the ID bound alone never triggers a request.
            var timeSeriesMetadataIds = await GetIdsFromFilters(
                httpClient,
                new IntensityMeasureMetadataFilters(gmdbWaveformsMetadataFilters),
                database,
                url + "/intensityMeasures",
                time_series_metadata_id_header,
                extraFilterStr,
                false
            );
            // A non-null empty list (no rows, or a non-OK status) aborts the whole build with
            // null; a null list lets it continue with this category unrestricted.
            if (AppliedButNoMatch(timeSeriesMetadataIds)) { return null; }

            // Unless all motions are selected, private must always be false.
            extraFilterStr = $"time_series_metadata_id>={publicMinId}{AND_KEYWORD}public_time_series>=1";
            // Same pattern against timeSeriesMetadata, e.g. the extra clause becomes
            // time_series_metadata_id>=15278+AND+public_time_series>=1 and is appended after the
            // user's filter.
            var motionIds = await GetIdsFromFilters(
                httpClient,
                new TimeseriesMetadataFilters(gmdbWaveformsMetadataFilters),
                database,
                url + "/timeSeriesMetadata",
                motion_id_header,
                extraFilterStr,
                false
            );
            if (AppliedButNoMatch(motionIds)) { return null; }

            // Events
            gmdbEventMetadataFilters.ignoreProps = new List<string> { "datetime" };
            // ignoreProps holds datetime only for this call and is reset to an empty list right
            // after it, before the early-return check, so the events filter object does not keep
            // it on any path.
            var eventIds = await GetIdsFromFilters(
                httpClient,
                gmdbEventMetadataFilters,
                database,
                url + "/events",
                event_id_header
            );
            gmdbEventMetadataFilters.ignoreProps = new List<string>();
            if (AppliedButNoMatch(eventIds)) { return null; }


            // Stations
            extraFilterStr = string.Empty;
            // Network and site queries take no extra clause and the default check, so each returns
            // null when its own filters are empty.
            var networkIds = await GetIdsFromFilters(
                httpClient,
                new NetworkFilters(gmdbStationsMetadataFilters),
                database,
                url + "/networks",
                network_id_header
            );
            var siteIds = await GetIdsFromFilters(
                httpClient,
                new SiteFilters(gmdbStationsMetadataFilters),
                database,
                url + "/sites",
                site_id_header
            );

            // Both are checked before the station clause is built, since an empty match in either
            // means no station can qualify.
            if (AppliedButNoMatch(networkIds) || AppliedButNoMatch(siteIds)) { return null; }

            // Builds the station where clause from the network and site matches, e.g. networkIds
            // [3,7] and siteIds [12] give network_id+IN+(3,7)+AND+site_id+IN+(12); with only one
            // of them the separator is left out.
            if (HasValues(networkIds))
            {
                extraFilterStr += $"network_id+IN+({string.Join(",", networkIds ?? new List<int>())})";
                if (HasValues(siteIds))
                {
                    extraFilterStr += AND_KEYWORD; // no site id column in stations table
                }
            }

            if (HasValues(siteIds))
            {
                extraFilterStr += $"site_id+IN+({string.Join(",", siteIds ?? new List<int>())})";
            }

            // These four station properties are placed in ignoreProps for the stations query, and
            // the list stays on the stations filter object after this method returns.
            gmdbStationsMetadataFilters.ignoreProps = new List<string> { "network_code", "installation_date", "removal_date", "vs30" };
            // The default checkExtraFilterStr lets the network/site clause alone send this request
            // even when no station filter is set.
            var stationIds = await GetIdsFromFilters(
                httpClient,
                gmdbStationsMetadataFilters,
                database,
                url + "/stations",
                station_id_header,
                extraFilterStr
            );
            if (AppliedButNoMatch(stationIds)) { return null; }

            // Paths
            var pathIds = await GetIdsFromFilters(
                httpClient,
                new PathMetadataFilters(gmdbWaveformsMetadataFilters),
                database,
                url + "/paths",
                path_id_header
            );
            // Categories that came back null become empty sets in MotionAllowList, which Validate
            // treats as unrestricted.
            if (AppliedButNoMatch(pathIds)) { return null; }

            // Form allow list
            return new MotionAllowList(timeSeriesMetadataIds, motionIds, eventIds, stationIds, pathIds);
        }

        /// <summary>
        /// Returns null when there is nothing to filter on or the reply cannot be parsed, an empty
        /// list on a non-OK status, and otherwise the IDs found under the id property. With
        /// checkExtraFilterStr true an extra clause alone is enough to send the request; with false
        /// the user filters alone decide.
        /// </summary>
        public static async Task<List<int>> GetIdsFromFilters(
            HttpClient httpClient,
            IMetadataFilters filters,
            eGroundMotionDatabase database,
            string url,
            string id,
            string extraFilterStr = null,
            bool checkExtraFilterStr = true)
        {
            var Ids = new List<int>();
            string appliedFilter = filters.ApplyFilters(database, true);
            // Apply filters directly
            if (checkExtraFilterStr)
            {
                if (string.IsNullOrWhiteSpace(appliedFilter) && string.IsNullOrWhiteSpace(extraFilterStr))
                {
                    return null;
                }
            }
            else if(string.IsNullOrWhiteSpace(appliedFilter) && !checkExtraFilterStr)
            {
                return null;
            }

            // Joins the parts with AND_KEYWORD only when both are present: applied A and extra B
            // give A+AND+B, and a blank applied filter gives B alone.
            var finalFilter = appliedFilter;
            if (!string.IsNullOrWhiteSpace(extraFilterStr))
            {
                if (!string.IsNullOrWhiteSpace(finalFilter))
                {
                    finalFilter += AND_KEYWORD;
                }
                finalFilter += extraFilterStr;
            }

            // Example: url ending in /events with filter F gives /events?limit=4000&where=F.
            Uri uri = new Uri($"{url}?limit={limit}&where={finalFilter}");
            HttpResponseMessage response;
            (response, var usedGetAttempts) = await GroundMotionDatabaseHelpers.TryGetResponseFromRequest(httpClient, uri);

            // Only an OK reply is read; any other status returns an empty list, which the caller
            // treats as matched-nothing.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Invalid JSON, or a root that is not an array of objects, throws while reading,
                // and the catch turns it into null, the same value as no filter.
                try
                {
                    var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Ids.AddRange(ExtractIdsFromResponse(responseContent, id));
                    return Ids;
                }
                catch { return null; }
            }
            else
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Keeps each array element whose header property is a number that fits in Int32 and skips
        /// the rest, e.g. [{"motion_id":5},{"motion_id":"6"}] with header motion_id gives [5].
        /// </summary>
        private static List<int> ExtractIdsFromResponse(string responseContent, string header)
        {
            if (responseContent == null) { return new List<int>(); }

            using var jsonDoc = JsonDocument.Parse(responseContent);
            var ids = new List<int>();

            // Each top-level element in the array is expected to be a JSON object
            var root = jsonDoc.RootElement;
            foreach (var element in root.EnumerateArray())
            {
                if (element.TryGetProperty(header, out var idElement)
                    && idElement.ValueKind == JsonValueKind.Number
                    && idElement.TryGetInt32(out var idValue))
                {
                    ids.Add(idValue);
                }
            }

            return ids;
        }

        /// <summary>
        /// AppliedButNoMatch tells a query that ran and found nothing apart from a null, unapplied
        /// one; HasValues is true only for a non-null, non-empty list.
        /// </summary>
        private static bool AppliedButNoMatch(IList<int> ids) => ids != null && !ids.Any();
        private static bool HasValues(IList<int> ids) => ids != null && ids.Any();

        /// <summary>
        /// Concrete allow-list produced by GetAllowListFromFilters.
        /// Null means no filters should be applied (wildcard/pass-all).
        /// </summary>
        public class MotionAllowList
        {
            /// <summary>
            /// IDs are kept as strings so callers test them with string values; an empty set means
            /// that category is not restricted.
            /// </summary>
            public HashSet<string> timeSeriesMetadataIds { get; set; } = new();
            public HashSet<string> motionIds { get; set; } = new();
            public HashSet<string> eventIds { get; set; } = new();
            public HashSet<string> stationIds { get; set; } = new();
            public HashSet<string> pathIds { get; set; } = new();

            /// <summary>
            /// A null list becomes an empty set, leaving that category unrestricted; duplicate IDs
            /// collapse into one entry.
            /// </summary>
            public MotionAllowList(List<int> timeSeriesMetadataIds,
                                   List<int> motionIds,
                                   List<int> eventIds,
                                   List<int> stationIds,
                                   List<int> pathIds)
            {
                this.timeSeriesMetadataIds = new HashSet<string>(
                    timeSeriesMetadataIds?.Select(id => id.ToString() ) ?? Array.Empty<string>()
                );
                this.motionIds = new HashSet<string>(
                    motionIds?.Select(id => id.ToString()) ?? Array.Empty<string>());
                this.eventIds = new HashSet<string>(
                    eventIds?.Select(id => id.ToString()) ?? Array.Empty<string>());
                this.stationIds = new HashSet<string>(
                    stationIds?.Select(id => id.ToString()) ?? Array.Empty<string>());
                this.pathIds = new HashSet<string>(
                    pathIds?.Select(id => id.ToString()) ?? Array.Empty<string>());
            }

            /// <summary>
            /// Removes each given ID from its set when the set is non-empty; an ID not present is
            /// ignored. A set emptied by removals stops restricting its category in Validate.
            /// </summary>
            public void TryRemoveIds(string timeSeriesMetadataId, string motionId, string eventId, string stationId, string pathId)
            {

                if (timeSeriesMetadataIds.Count > 0) { timeSeriesMetadataIds.Remove(timeSeriesMetadataId); }
                if (motionIds.Count > 0) { motionIds.Remove(motionId); }
                if (eventIds.Count > 0) { eventIds.Remove(eventId); }
                if (stationIds.Count > 0) { stationIds.Remove(stationId); }
                if (pathIds.Count > 0) { pathIds.Remove(pathId); }
            }

            /// <summary>
            /// True while at least one category still holds an ID.
            /// </summary>
            public bool HasValue()
            {
                return timeSeriesMetadataIds.Any()
                    || motionIds.Any()
                    || eventIds.Any()
                    || stationIds.Any()
                    || pathIds.Any();
            }

            /// <summary>
            /// A record passes when, for every category, the set is empty or contains its ID.
            /// Example: motionIds {5} and eventIds empty: motion 5 with any event passes, motion 6
            /// fails.
            /// </summary>
            public bool Validate(string timeSeriesMetadataId, string motionId, string eventId, string stationId, string pathId)
            {
                return (!(timeSeriesMetadataIds.Count > 0) || timeSeriesMetadataIds.Contains(timeSeriesMetadataId))
                    && (!(motionIds.Count > 0) || motionIds.Contains(motionId))
                    && (!(eventIds.Count > 0) || eventIds.Contains(eventId))
                    && (!(stationIds.Count > 0) || stationIds.Contains(stationId))
                    && (!(pathIds.Count > 0) || pathIds.Contains(pathId));
            }
        }

        /// <summary>
        /// Carries only the four distance ranges from the waveform filters for the paths query;
        /// JsonPropertyName sets each property's serialized name.
        /// </summary>
        private class PathMetadataFilters : BaseMetadataFiltersVM
        {
            public PathMetadataFilters(GMDBWaveformsMetadataFilters waveformsMetadataFilters)
            {
                EpicentralDistance = new FilterRange(waveformsMetadataFilters.EpicentralDistance);
                HypocentralDistance = new FilterRange(waveformsMetadataFilters.HypocentralDistance);
                Rjb = new FilterRange(waveformsMetadataFilters.Rjb);
                Rrup = new FilterRange(waveformsMetadataFilters.Rrup);
            }

            [JsonPropertyName("epicentral_distance")]
            public FilterRange EpicentralDistance { get; set; }

            [JsonPropertyName("hypocentral_distance")]
            public FilterRange HypocentralDistance { get; set; }

            [JsonPropertyName("rjb")]
            public FilterRange Rjb { get; set; }

            [JsonPropertyName("rrup")]
            public FilterRange Rrup { get; set; }
        }

        /// <summary>
        /// Carries only the six pga, pgv and ia ranges from the waveform filters for the
        /// intensityMeasures query.
        /// </summary>
        private class IntensityMeasureMetadataFilters : BaseMetadataFiltersVM
        {
            public IntensityMeasureMetadataFilters(GMDBWaveformsMetadataFilters waveformsMetadataFilters)
            {
                PgaH1 = new FilterRange(waveformsMetadataFilters.PgaH1);
                PgaH2 = new FilterRange(waveformsMetadataFilters.PgaH2);
                PgvH1 = new FilterRange(waveformsMetadataFilters.PgvH1);
                PgvH2 = new FilterRange(waveformsMetadataFilters.PgvH2);
                IaH1 = new FilterRange(waveformsMetadataFilters.IaH1);
                IaH2 = new FilterRange(waveformsMetadataFilters.IaH2);
            }

            [JsonPropertyName("pga_h1")]
            public FilterRange PgaH1 { get; set; }

            [JsonPropertyName("pga_h2")]
            public FilterRange PgaH2 { get; set; }

            [JsonPropertyName("pgv_h1")]
            public FilterRange PgvH1 { get; set; }

            [JsonPropertyName("pgv_h2")]
            public FilterRange PgvH2 { get; set; }

            [JsonPropertyName("ia_h1")]
            public FilterRange IaH1 { get; set; }

            [JsonPropertyName("ia_h2")]
            public FilterRange IaH2 { get; set; }
        }

        /// <summary>
        /// Sampling-rate range plus the instrument and processing type choices for the
        /// timeSeriesMetadata query; the two enum values are assigned as they are and may be null.
        /// </summary>
        private class TimeseriesMetadataFilters : BaseMetadataFiltersVM
        {
            public TimeseriesMetadataFilters(GMDBWaveformsMetadataFilters waveformsMetadataFilters)
            {
                SamplingRate = new FilterRange(waveformsMetadataFilters.SamplingRate);
                InstrumentType = waveformsMetadataFilters.InstrumentType;
                ProcessingType = waveformsMetadataFilters.ProcessingType;
            }

            [JsonPropertyName("sampling_rate")]
            public FilterRange SamplingRate { get; set; }

            [JsonPropertyName("instrument_type")]
            public eInstrumentType? InstrumentType { get; set; }

            [JsonPropertyName("processing_type")]
            public eProcessingType? ProcessingType { get; set; }
        }

        /// <summary>
        /// Carries only the network code for the networks query.
        /// </summary>
        private class NetworkFilters : BaseMetadataFiltersVM
        {
            public NetworkFilters(GMDBStationsMetadataFilters stationsMetadataFilters)
            {
                NetworkCode = stationsMetadataFilters.NetworkCode;
            }

            [JsonPropertyName("network_code")]
            public string NetworkCode { get; set; }
        }

        /// <summary>
        /// Vs30 reference and range for the sites query; the stations query lists vs30 in
        /// ignoreProps.
        /// </summary>
        private class SiteFilters : BaseMetadataFiltersVM
        {
            public SiteFilters(GMDBStationsMetadataFilters stationsMetadataFilters)
            {
                Vs30Reference = stationsMetadataFilters.Vs30Reference;
                Vs30 = new FilterRange(stationsMetadataFilters.Vs30);
            }

            [JsonPropertyName("vs30_ref")]
            public string Vs30Reference { get; set; }

            [JsonPropertyName("vs30")]
            public FilterRange Vs30 { get; set; }
        }
    }
}
