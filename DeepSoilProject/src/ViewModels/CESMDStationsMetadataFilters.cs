/*
 * Extends StationsMetadataFilters with two station filters: a network-code choice list and a
 * free-text station name. Each carries DisplayProperty text and the JSON key that System.Text.Json
 * reads and writes it under. The network choices come from one static list of code and label
 * pairs, built once for the type and handed to each new instance's option list.
 */
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    public class CESMDStationsMetadataFilters : StationsMetadataFilters
    {
        /// <summary>
        /// Runs once per new instance and reads the static NetIds field. This works although NetIds
        /// is declared further down, because static field initializers finish before any instance
        /// initializer runs. It passes true for mutipleSelections.
        /// </summary>
        [DisplayProperty("Network code")]
        [JsonPropertyName("netid")]
        public FilterOptionsList<(string key, string value)> NetworkCode { get; set; } = new(NetIds, mutipleSelections: true);

        /// <summary>
        /// Defaults to an empty string rather than null, so a freshly built instance serializes
        /// stname as "" until something assigns another value.
        /// </summary>
        [DisplayProperty("Station name")]
        [JsonPropertyName("stname")]
        public string StationName { get; set; } = string.Empty;


        /// <summary>
        /// Entries follow ordinal key order, in which '_' sorts after the capital letters, so C_
        /// comes after CU and the _C entries come last. Keys repeat: JP appears five times, _C four
        /// times and TU twice, each time with a different label. Because of this the pairs are kept
        /// as a list, and a key alone does not single out one entry.
        /// </summary>
        static List<(string key, string value)> NetIds = new List<(string key, string value)>
        {
            ( "08", "Hokkaido University"),
            ( "AA", "Anchorage Strong Motion Network"),
            ( "AK", "University of Alaska Geophysical Institute"),
            ( "AZ", "Anza"),
            ( "BG", "Berkeley Geysers Network"),
            ( "BK", "Berkeley Digital Seismic Network"),
            ( "C1", "Red Sismologica Nacional"),
            ( "CB", "Institute of Geophysics China Earthquake Administration (IGP)"),
            ( "CE", "California Strong Motion Instrumentation Program"),
            ( "CF", "Red Acelerografica Nacional de la Comision Federal de Electr"),
            ( "CI", "California Institute of Technology"),
            ( "CU", "Albuquerque Seismological Laboratory"),
            ( "C_", "C&GS"),
            ( "EC", "Ecuador Seismic Network"),
            ( "ES", "Spanish Digital Seismic Network"),
            ( "GI", "Red Sismologica Nacional-Guatemala"),
            ( "G_", "GEOSCOPE"),
            ( "HV", "Hawaiian Volcano Observatory Network"),
            ( "IT", "Italian Strong Motion Network"),
            ( "IU", "GSN - IRIS/USGS"),
            ( "IV", "Istituto Nazionale di Geofisica e Vulcanologia"),
            ( "JP", "BRI"),
            ( "JP", "ERI"),
            ( "JP", "KIKNET"),
            ( "JP", "KNET"),
            ( "JP", "PARI"),
            ( "LA", "Los Angeles Basin Seismic Network"),
            ( "MN", "Mediterranean Very Broadband Seismographic Network"),
            ( "NC", "USGS Northern California Regional Network"),
            ( "ND", "New Caledonia Broadband Seismic Network (SismoCal)"),
            ( "NM", "New Madrid Seismic Network"),
            ( "NN", "Nevada Seismic Network"),
            ( "NP", "National Strong Motion Project"),
            ( "NZ", "New Zealand"),
            ( "OK", "Oklahoma Geological Survey"),
            ( "OV", "Observatorio Vulcanologico y Sismologico de Costa Rica"),
            ( "PA", "Observatorio Sismico del Occidente de Panamá"),
            ( "PG", "PEER Ground Motion"),
            ( "PR", "Puerto Rico Strong Motion Program (PRSMP)"),
            ( "TO", "Caltech Tectonic Observatory"),
            ( "TU", "Turkey Strong Motion Network"),
            ( "TU", "National Seismic Network of Turkey"),
            ( "US", "National Earthquake Information Center"),
            ( "UW", "PNSN"),
            ( "WR", "California Department of Water Resources"),
            ( "_C", "NMI"),
            ( "_C", "_C"),
            ( "_C", "University of Chile Santiago"),
            ( "_C", "Chileed National Seismic Network")
        };
    }
}
