/*
 * Extends WaveformsMetadataFilters with numeric ranges for distance and for each motion measure,
 * all created with min- and max- prefixes. It also adds two option lists: instrument type, which
 * allows one choice, and processing type, which allows several. Both lists draw their code and
 * label pairs from static fields declared below.
 */
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    public class FDSNWaveformsMetadataFilters : WaveformsMetadataFilters
    {
        [DisplayProperty("Epicentral distance (km)")]
        [JsonPropertyName("epicentral-distance")]
        public FilterRange EpicentralDistance { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("Joyner-Boore distance (km)")]
        [JsonPropertyName("joynerboore-distance")]
        public FilterRange JoynerbooreDistance { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("pga (cm/s^2)")]
        [JsonPropertyName("pga")]
        public FilterRange Pga { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("pgv (cm/s)")]
        [JsonPropertyName("pgv")]
        public FilterRange Pgv { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [JsonPropertyName("pgd")]
        public FilterRange Pgd { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("Arias intensity (cm)")]
        [JsonPropertyName("arias-intensity")]
        public FilterRange AriasIntensity { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [JsonPropertyName("housner-intensity")]
        public FilterRange HousnerIntensity { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        [DisplayProperty("T90 (cm)")]
        [JsonPropertyName("t90")]
        public FilterRange T90 { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        /// <summary>
        /// Passes false for mutipleSelections, the only option list in these filters that does. Its
        /// ALL entry is labelled as covering both analog and digital.
        /// </summary>
        [DisplayProperty("Instrument type")]
        [JsonPropertyName("instrument-type")]
        public FilterOptionsList<(string key, string value)> InstrumentType { get; set; } = new(InstrumentTypes, mutipleSelections: false);

        /// <summary>
        /// Its JSON key uses an underscore, unlike the hyphenated keys beside it, and is the same
        /// key that GMDBWaveformsMetadataFilters uses for its ProcessingType.
        /// </summary>
        [DisplayProperty("Processing type")]
        [JsonPropertyName("processing_type")]
        public FilterOptionsList<(string key, string value)> ProcessingType { get; set; } = new(ProcessingTypes, mutipleSelections: true);



        static List<(string key, string value)> InstrumentTypes = new List<(string key, string value)>
        {
            ( "A", "Analog"),
            ( "D", "Digital"),
            ( "U", "Unknown"),
            ( "ALL", "Analog and digital")
        };

        /// <summary>
        /// Three processing codes: by their labels, MP and AP differ only in manual versus
        /// automatic processing, and MB names a different procedure.
        /// </summary>
        static List<(string key, string value)> ProcessingTypes = new List<(string key, string value)>
        {
            ( "MP", "Manually processed using Paolucci et al. (2011)"),
            ( "AP", "Automatically processed using Paolucci et al. (2011)"),
            ( "MB", "Manually processed with eBASCO procedure")
        };
    }
}
