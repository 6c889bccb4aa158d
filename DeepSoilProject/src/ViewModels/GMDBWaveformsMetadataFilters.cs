/*
 * Defines separate waveform and event filter classes, keyed by snake_case JSON names. Enumerated
 * choices are nullable enum properties rather than option lists. Every range uses the
 * parameterless FilterRange constructor, so no min or max prefixes are passed. Units in the
 * display text differ from the FDSN waveform filters, for example PGA in g rather than cm/s^2 and
 * Arias intensity in m/s rather than cm.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    public class GMDBWaveformsMetadataFilters : WaveformsMetadataFilters
    {
        /// <summary>
        /// Nullable, so an unset filter is null instead of the enum's default value 0. The same
        /// holds for ProcessingType, EventType and MagnitudeType.
        /// </summary>
        [JsonPropertyName("instrument_type")]
        public eInstrumentType? InstrumentType { get; set; }

        [DisplayProperty("Processing type")]
        [JsonPropertyName("processing_type")]
        public eProcessingType? ProcessingType { get; set; }

        [DisplayProperty("Sampling rate (hz)")]
        [JsonPropertyName("sampling_rate")]
        public FilterRange SamplingRate { get; set; } = new FilterRange();

        [DisplayProperty("Epicentral distance (km)")]
        [JsonPropertyName("epicentral_distance")]
        public FilterRange EpicentralDistance { get; set; } = new FilterRange();

        [DisplayProperty("Hypocentral distance (km)")]
        [JsonPropertyName("hypocentral_distance")]
        public FilterRange HypocentralDistance { get; set; } = new FilterRange();

        [DisplayProperty("Rjb (km)")]
        [JsonPropertyName("rjb")]
        public FilterRange Rjb { get; set; } = new FilterRange();

        [DisplayProperty("Rrup (km)")]
        [JsonPropertyName("rrup")]
        public FilterRange Rrup { get; set; } = new FilterRange();

        /// <summary>
        /// Each h1 and h2 measure gets its own range, set independently; nothing here ties PgaH1 to
        /// PgaH2, and the same goes for the PGV and Arias pairs below.
        /// </summary>
        [DisplayProperty("PGA h1 (g)")]
        [JsonPropertyName("pga_h1")]
        public FilterRange PgaH1 { get; set; } = new FilterRange();

        [DisplayProperty("PGA h2 (g)")]
        [JsonPropertyName("pga_h2")]
        public FilterRange PgaH2 { get; set; } = new FilterRange();

        [DisplayProperty("PGV h1 (cm/s)")]
        [JsonPropertyName("pgv_h1")]
        public FilterRange PgvH1 { get; set; } = new FilterRange();

        [DisplayProperty("PGV h2 (cm/s)")]
        [JsonPropertyName("pgv_h2")]
        public FilterRange PgvH2 { get; set; } = new FilterRange();

        [DisplayProperty("Max arias intensity h1 (m/s)")]
        [JsonPropertyName("ia_h1")]
        public FilterRange IaH1 { get; set; } = new FilterRange();

        [DisplayProperty("Max Arias intensity h2 (m/s)")]
        [JsonPropertyName("ia_h2")]
        public FilterRange IaH2 { get; set; } = new FilterRange();
    }

    /// <summary>
    /// Covers the same name, place, position, time and magnitude filters as
    /// FDSNEventsMetadataFilters, but under different keys, such as event_subdivision where that
    /// class uses event-province. It adds event type, magnitude type and time zone, and has no
    /// depth range.
    /// </summary>
    public class GMDBEventsMetadataFilters : EventsMetadataFilters
    {
        [DisplayProperty("Event type")]
        [JsonPropertyName("event_type_id")]
        public eEventType? EventType { get; set; }

        [DisplayProperty("Magnitude type")]
        [JsonPropertyName("magnitude_type")]
        public eMagnitudeType? MagnitudeType { get; set; }

        [JsonPropertyName("event_name")]
        public string EventName { get; set; } = string.Empty;

        [DisplayProperty("Country")]
        [JsonPropertyName("event_country")]
        public string Country { get; set; } = string.Empty;

        [DisplayProperty("Subdivision (e.g., state, province) ")]
        [JsonPropertyName("event_subdivision")]
        public string Subdivision { get; set; } = string.Empty;

        [DisplayProperty("Hypocenter longitude (e.g. 10.7)")]
        [JsonPropertyName("hypocenter_longitude")]
        public FilterRange HypocenterLongitude { get; set; } = new FilterRange();

        [DisplayProperty("Hypocenter latitude (e.g. 36.77)")]
        [JsonPropertyName("hypocenter_latitude")]
        public FilterRange HypocenterLatitude { get; set; } = new FilterRange();

        /// <summary>
        /// Built without the start and end prefixes the FDSN filter uses.
        /// </summary>
        [DisplayProperty("Date time")]
        [JsonPropertyName("datetime")]
        public FilterDateTimeRange DateTime { get; set; } = new FilterDateTimeRange();

        /// <summary>
        /// A free string next to the DateTime range, with no DisplayProperty text. As in the FDSN
        /// event filters, the DateTime property name hides the System.DateTime type inside this
        /// class.
        /// </summary>
        [JsonPropertyName("time_zone")]
        public string TimeZone { get; set; } = string.Empty;

        [DisplayProperty("Magnitude")]
        [JsonPropertyName("magnitude")]
        public FilterRange Magnitude { get; set; } = new FilterRange();
    }
}
