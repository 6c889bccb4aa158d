/*
 * Defines the filter models specific to CESMD: one set for waveform metadata and one for event
 * metadata. Each property carries a display label and a JSON name. GenericFilterVM reflects over
 * every public property that has a non-blank DisplayProperty label and builds one editable filter
 * row for it. That row then mutates these property objects in place or assigns them. Every
 * property is initialized to a non-null value, and the country and state choices come from fixed
 * static lists.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using QuasaLia;
namespace DeepSoilProject.ViewModels;


public class CESMDWaveformsMetadataFilters : WaveformsMetadataFilters
{
    /// <summary>
    /// Because this property is a FilterRange, it becomes a Range filter whose From and To are
    /// overwritten together whenever either bound changes in the UI.
    /// </summary>
    [DisplayProperty("Epicentral distance (km)")]
    [JsonPropertyName("epidist")]
    public FilterRange EpicentralDistance { get; set; } = new("min", "max");

    [DisplayProperty("PGA (g)")]
    [JsonPropertyName("pga")]
    public FilterRange Pga { get; set; } = new("min", "max");
}

public class CESMDEventsMetadataFilters : EventsMetadataFilters
{
    /// <summary>
    /// A plain string property, so it maps to a String filter; clearing the row resets it to an
    /// empty string.
    /// </summary>
    [DisplayProperty("Event name")]
    [JsonPropertyName("evname")]
    public string EventName { get; set; } = string.Empty;

    [DisplayProperty("Country")]
    [JsonPropertyName("country")]
    public FilterOptionsList<string> Country { get; set; } = new(Countries, false);

    [DisplayProperty("State (for US)")]
    [JsonPropertyName("state")]
    public FilterOptionsList<string> State { get; set; } = new(States, false);

    [DisplayProperty("Hypocenter longitude (e.g. 10.7)")]
    [JsonPropertyName("lon")]
    public FilterRange HypocenterLongitude { get; set; } = new("emin", "emax");

    [DisplayProperty("Hypocenter latitude (e.g. 36.77)")]
    [JsonPropertyName("lat")]
    public FilterRange HypocenterLatitude { get; set; } = new("emin", "emax");

    /// <summary>
    /// The property name shadows System.DateTime inside this class; its FilterDateTimeRange type
    /// maps it to a DateTimeRange filter.
    /// </summary>
    [DisplayProperty("Date time")]
    [JsonPropertyName("date")]
    public FilterDateTimeRange DateTime { get; set; } = new("start", "end", false);

    [DisplayProperty("Magnitude")]
    [JsonPropertyName("mag")]
    public FilterRange Magnitude { get; set; } = new("min", "max");



    /// <summary>
    /// These lists are static, so they are initialized before any instance initializer passes them
    /// to FilterOptionsList.
    /// </summary>
    private static List<string> Countries = ["US",
"British Virgin Islands",
"Canada",
"Chile",
"Costa Rica",
"Cuba",
"Ecuador",
"Guatemala",
"Haiti",
"Indonesia",
"Italy",
"Japan",
"Kermadec Islands",
"Mexico",
"Nepal",
"New Zealand",
"Papua New Guinea",
"Puerto Rico",
"Solomon Islands",
"Spain",
"Taiwan",
"Tonga",
"Turkey",
"Vanuatu"];

    private static List<string> States = ["AK",
"AR",
"CA",
"DE",
"HI",
"ID",
"IL",
"KS",
"MT",
"NV",
"OK",
"OR",
"SC",
"VA",
"WA"];
}
