/*
 * Holds the user's filter values for a station metadata search. Each value is tied to a JSON field
 * name for serialization, and most also carry a label for display. Text filters start as empty
 * strings and range filters start as new range objects, so no filter is null before the user edits
 * it.
 */
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    public class GMDBStationsMetadataFilters : StationsMetadataFilters
    {
        [DisplayProperty("Network code")]
        [JsonPropertyName("network_code")]
        public string NetworkCode { get; set; } = string.Empty;

        [DisplayProperty("Station code")]
        [JsonPropertyName("station_code")]
        public string StationCode { get; set; } = string.Empty;

        [DisplayProperty("Station name")]
        [JsonPropertyName("station_name")]
        public string StationName { get; set; } = string.Empty;

        /// <summary>
        /// The installation and removal date ranges have no display label, unlike the text and
        /// numeric filters around them.
        /// </summary>
        [JsonPropertyName("installation_date")]
        public FilterDateTimeRange InstallDate { get; set; } = new();

        [JsonPropertyName("removal_date")]
        public FilterDateTimeRange RemoveDate { get; set; } = new();

        /// <summary>
        /// This is a numeric range for longitude, and its label gives a sample decimal value.
        /// </summary>
        [DisplayProperty("Station longitude (e.g. 10.7)")]
        [JsonPropertyName("station_longitude")]
        public FilterRange Longitude { get; set; } = new();

        [DisplayProperty("Station latitude (e.g. 36.77)")]
        [JsonPropertyName("station_latitude")]
        public FilterRange Latitude { get; set; } = new();

        /// <summary>
        /// The reference is a free-text filter with no display label, while the Vs30 value itself
        /// is filtered as a numeric range below.
        /// </summary>
        [JsonPropertyName("vs30_ref")]
        public string Vs30Reference { get; set; } = string.Empty;

        [DisplayProperty("Vs30 (m/s)")]
        [JsonPropertyName("vs30")]
        public FilterRange Vs30 { get; set; } = new();
    }
}
