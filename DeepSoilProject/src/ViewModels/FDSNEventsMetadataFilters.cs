/*
 * Extends EventsMetadataFilters with event filters serialized under hyphenated JSON keys. It holds
 * free-text name, country and subdivision fields, and ranges for longitude, latitude, depth and
 * magnitude created with min- and max- prefixes, plus a date-time range.
 */
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    public class FDSNEventsMetadataFilters : EventsMetadataFilters
    {
        [JsonPropertyName("event-name")]
        public string EventName { get; set; } = string.Empty;

        [DisplayProperty("Country")]
        [JsonPropertyName("event-country")]
        public string Country { get; set; } = string.Empty;

        [DisplayProperty("Subdivision (e.g., state, province) ")]
        [JsonPropertyName("event-province")]
        public string Subdivision { get; set; } = string.Empty;

        [DisplayProperty("longitude (e.g. 10.7)")]
        [JsonPropertyName("event-longitude")]
        public FilterRange HypocenterLongitude { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("latitude (e.g. 36.77)")]
        [JsonPropertyName("event-latitude")]
        public FilterRange HypocenterLatitude { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        /// <summary>
        /// Unlike the numeric ranges here, this range is given start and end as prefixes, with no
        /// hyphen. Inside this class the simple name DateTime now means this property, so code
        /// added here that needs the System.DateTime type must qualify it.
        /// </summary>
        [DisplayProperty("Date time")]
        [JsonPropertyName("time")]
        public FilterDateTimeRange DateTime { get; set; } = new(minPrefix: "start", maxPrefix: "end");

        [DisplayProperty("Depth")]
        [JsonPropertyName("event-depth")]
        public FilterRange Depth { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("Magnitude")]
        [JsonPropertyName("magnitude")]
        public FilterRange Magnitude { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");
    }
}
