/*
 * Extends StationsMetadataFilters with station filters keyed by hyphenated JSON names. Network
 * codes and soil classes are multi-select option lists, station code and name are free text, and
 * longitude and latitude are ranges created with min- and max- prefixes. Both option lists take
 * their choices from static fields, so each instance starts from the same shared codes and labels.
 * Static fields are initialized before any instance exists, which is why the property initializers
 * can use fields declared below them.
 */
using QuasaLia;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Has its own NetIds list, separate from the one in CESMDStationsMetadataFilters. Both are
    /// private static fields of different classes, so editing one leaves the other unchanged.
    /// </summary>
    public class FDSNStationsMetadataFilters : StationsMetadataFilters
    {
        /// <summary>
        /// Built from the NetIds pairs with mutipleSelections set to true. Its JSON key is network,
        /// while CESMDStationsMetadataFilters uses netid for its property of the same name.
        /// </summary>
        [DisplayProperty("Network code")]
        [JsonPropertyName("network")]
        public FilterOptionsList<(string key, string value)> NetworkCode { get; set; } = new(NetIds, mutipleSelections: true);

        /// <summary>
        /// Kept apart from StationName: the code and the name are separate strings under their own
        /// keys, station and station-name.
        /// </summary>
        [DisplayProperty("Station code")]
        [JsonPropertyName("station")]
        public string StationCode { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty string rather than null, like StationCode, so both keys serialize as
        /// "" on a new instance.
        /// </summary>
        [DisplayProperty("Station name")]
        [JsonPropertyName("station-name")]
        public string StationName { get; set; } = string.Empty;

        /// <summary>
        /// Longitude and Latitude are independent ranges, each with its own key. The display text
        /// gives decimal examples such as 10.7 and 36.77, and how the min- and max- prefixes are
        /// applied is left to FilterRange.
        /// </summary>
        [DisplayProperty("Station longitude (e.g. 10.7)")]
        [JsonPropertyName("station-longitude")]
        public FilterRange Longitude { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        /// <summary>
        /// Built exactly like Longitude, with the same prefixes. Nothing here links the two ranges,
        /// so either can be set without the other.
        /// </summary>
        [DisplayProperty("Station latitude (e.g. 36.77)")]
        [JsonPropertyName("station-latitude")]
        public FilterRange Latitude { get; set; } = new(minPrefix: "min-", maxPrefix: "max-");

        /// <summary>
        /// Unlike NetworkCode, the choices are plain strings, not pairs, so each choice has no
        /// separate label: the single letter is both what is shown and what is held. It also allows
        /// several selections.
        /// </summary>
        [DisplayProperty("Soil class")]
        [JsonPropertyName("soil-class")]
        public FilterOptionsList<string> SoilClass { get; set; } = new(SoilClasses, mutipleSelections: true);



        /// <summary>
        /// Holds five classes, A through E in order. The collection expression builds a
        /// List&lt;string&gt; that all instances share and that stays mutable. Any change to it
        /// alters the choices every instance built afterwards starts from.
        /// </summary>
        static List<string> SoilClasses = ["A", "B", "C", "D", "E"];


        /// <summary>
        /// Unlike the CESMD list, no key repeats here, and keys follow ordinal order: digit-led
        /// codes first, then letter codes, with one-letter codes such as A, E, G and S ahead of
        /// their two-character neighbours. Temporary deployments append an underscore and a year,
        /// so YD_2003 and YD_2018, or 3H_2009 and 3H_2010, are separate entries sharing a code.
        /// Labels include non-ASCII characters such as accented letters, curly apostrophes and
        /// typographic hyphens and dashes. An ordinal comparison against text typed with plain
        /// ASCII hyphens or apostrophes will not match those labels.
        /// </summary>
        static List<(string key, string value)> NetIds = new List<(string key, string value)>
        {
            ( "1E_2018", "GSC-BCOGC Induced Seismicity Study (2018)"),
            ( "1J_2021", "FocusX temporary land-network (FXland)"),
            ( "1V_2003", "Temporary Accelerometric Network in Basilicata region for Site Effect studies (MARCO_BAS)"),
            ( "2A_2007", "COGEAR Temporary Deployments, Valais, Switzerland"),
            ( "2D_2008", "INGV Temporary Seismic Network for Parma 2008 Sequence (ITSNP2008)"),
            ( "2I_2024", "INGV temporary seismic network of Osservatorio Vesuviano (Mobile Seismic Network OV)"),
            ( "2J_2011", "INGV Temporary Seismic Network for Montefeltro 2011 Sequence (ITSNM11)"),
            ( "3A_2016", "Centro di microzonazione sismica Network – 2016 Central Italy seismic sequence (CentroMZ)"),
            ( "3C_2019", "M5 Le Teil 2019 Post‑Seismic experiment"),
            ( "3D_2021", "INGV temporary network for seismic monitoring of Vulcano Island (VITN)"),
            ( "3H_2009", "Norcia basin (Italy) temporary network"),
            ( "3H_2010", "INGV Temporary Seismic Network for Fermo–Macerata area (ITSNFM10)"),
            ( "3Q_2022", "XVIII‑INGV SISMIKO Emergency Seismic Network"),
            ( "4A_2009", "Emersito Seismic Network for Site Effect Studies in L’Aquila (ESSEA)"),
            ( "4C_2011", "NERA‑JRA1‑A"),
            ( "4P_2022", "INGV / UniTwente / Geo3Bcn‑CSIC contribution to AdriaArray"),
            ( "5G_2012", "INGV Temporary Seismic Network for Emilia 2012 Sequence (ITSNES12)"),
            ( "5H_2009", "INGV Temporary Seismic Network for Frusinate 2009 Sequence (ITSNF2009)"),
            ( "6N_2022", "Emersito Seismic Network"),
            ( "7C_2021", "Urban Seismic Network (RUSN‑CAL‑INGV)"),
            ( "7F_2021", "Snow Avalanche Seismic Monitoring around Mount Sibilla (Snowbilla)"),
            ( "8C_2019", "Mont‑Blanc seismic experiment"),
            ( "8H_2009", "INGV Temporary Seismic Network for L’Aquila 2009 Sequence (ITSNAQ2009S)"),
            ( "8P_2016", "INGV SISMIKO Emergency Seismic Network for 2016 Central Italy (ISESNCIS)"),
            ( "9A_2013", "East Texas Earthquake Monitoring (ETXEQ)"),
            ( "9K_2013", "INGV Temporary Seismic Network for Matese 2013 Sequence (ITSNM2013)"),
            ( "9N_2011", "INGV Temporary Seismic Network for Pollino 2011 Sequence (ITSNP2011)"),
            ( "9S_2012", "Temporary deployments in Switzerland associated with landslides"),
            ( "A", "Generic Asian Strong Motion Network"),
            ( "A2", "Armenian Seismological Network (ARMNET)"),
            ( "AB", "National Seismic Network of Azerbaijan"),
            ( "AC", "Albanian Seismological Network"),
            ( "AE", "Arizona Broadband Seismic Network (ABSN)"),
            ( "BA", "UniBAS"),
            ( "BG", "Berkeley Geysers Network"),
            ( "BS", "National Seismic Network of Bulgaria"),
            ( "BW", "BayernNetz"),
            ( "C4", "CERN Seismic Network"),
            ( "CA", "Catalan Seismic Network"),
            ( "CH", "Swiss Seismological Network"),
            ( "CL", "Corinth Rift Laboratory Network (CRLNET)"),
            ( "CM", "Colombian National Seismological Network"),
            ( "CQ", "Cyprus Broadband Seismological Network"),
            ( "CR", "Croatian Seismograph Network"),
            ( "CZ", "Czech Regional Seismic Network"),
            ( "E", "ENEA Seismic Network"),
            ( "EB", "Ebre Observatory Regional Seismic Network"),
            ( "EG", "EUROSEISTEST Strong Motion Network"),
            ( "ES", "Spanish Digital Seismic Network"),
            ( "EU", "Generic European Strong Motion Network"),
            ( "FC", "Generic African Strong Motion Network"),
            ( "FO", "French Associated Seismological Network"),
            ( "FR", "RESIF – French permanent seismic networks"),
            ( "G", "GEOSCOPE"),
            ( "G2", "GEOBEST Switzerland"),
            ( "GE", "GEOFON"),
            ( "GO", "National Seismic Network of Georgia"),
            ( "GQ", "German Strong Earthquake Network"),
            ( "GR", "German Regional Seismic Network"),
            ( "GU", "Regional Seismic Network of North‑Western Italy"),
            ( "GX", "GFZ Affiliated Stations"),
            ( "HA", "Hellenic Seismological Network – University of Athens"),
            ( "HC", "Seismological Network of Crete"),
            ( "HI", "ITSAK Strong Motion Network"),
            ( "HL", "National Observatory of Athens Seismic Network"),
            ( "HP", "University of Patras Seismological Laboratory Network"),
            ( "HT", "Aristotle University of Thessaloniki Seismological Network"),
            ( "II", "Global Seismograph Network (IRIS / IDA)"),
            ( "IP", "Instituto Superior Técnico Broadband Seismic Network"),
            ( "IS", "Israel National Seismic Network"),
            ( "IT", "Italian Strong Motion Network (RAN)"),
            ( "IU", "Global Seismograph Network (IRIS / USGS)"),
            ( "IV", "Italian National Seismic Network (INSN)"),
            ( "IX", "Irpinia Seismic Network (ISNet)"),
            ( "IY", "Rete Sismica Unical"),
            ( "K3", "KM3NeT Seismic Network"),
            ( "KF", "ARGONET"),
            ( "KO", "Kandilli Observatory and Earthquake Research Institute"),
            ( "LC", "Laboratorio Subterraneo di Canfranc Seismic Network"),
            ( "LE", "Landeserdbebendienst Baden‑Württemberg"),
            ( "MA", "Macedonian Seismological Network"),
            ( "MD", "Moldova Digital Seismic Network"),
            ( "ME", "Montenegrin Seismic Network"),
            ( "ML", "Malta Seismic Network"),
            ( "MN", "Mediterranean Very Broadband Seismographic Network (MedNet)"),
            ( "MP", "Iraqi Seismic Observatory"),
            ( "MT", "French Landslide Observatory – OMIV"),
            ( "NI", "North‑East Italy Broadband Network"),
            ( "NL", "Netherlands Seismic and Acoustic Network (KNMI / ORFEUS)"),
            ( "NS", "University of Bergen Seismic Network"),
            ( "OE", "Austrian Seismic Network"),
            ( "OI", "Oceania International"),
            ( "OQ", "Oklahoma Structural and Site Effects Network (OKSSEN)"),
            ( "OT", "OTRIONS"),
            ( "OX", "North‑East Italy Seismic Network"),
            ( "RA", "Réseau Accélérométrique Permanent (RAP)"),
            ( "RF", "Friuli Venezia Giulia Accelerometric Network"),
            ( "RO", "Romanian Seismic Network (NIEP)"),
            ( "RQ", "National Seismic Network of URBAN‑INCERC"),
            ( "RR", "RACSI – Italian historical‑center accelerometric networks"),
            ( "S", "Seismographs in Schools Network"),
            ( "S2", "IceSMN – Icelandic Strong Motion Network"),
            ( "S5", "Slovenian Karst NFO Network"),
            ( "S8", "SensorEra Seismic Network"),
            ( "SI", "Province of South Tyrol Seismic Network"),
            ( "SL", "Seismic Network of the Republic of Slovenia"),
            ( "SM", "Icelandic Strong Motion Network"),
            ( "ST", "Trentino Seismic Network"),
            ( "TH", "Thüringen Seismological Network"),
            ( "TJ", "Tajikistan National Seismic Network"),
            ( "TK", "Turkish National Strong Motion Network"),
            ( "TV", "INGV experimental networks"),
            ( "UZ", "Uzbekistan Digital Seismic Network"),
            ( "VM", "Marche Seismic Network"),
            ( "WM", "Western Mediterranean Seismic Network"),
            ( "X3_2020", "INGV SISMIKO emergency seismic network for Salemi (Italy)"),
            ( "XE_2022", "POLLINO Near‑Fault Observatory"),
            ( "XK_2020", "Temporary seismic network in Central Calabria (TeCC)"),
            ( "XO_2016", "Seismic Network for Site‑Effect Studies in the Amatrice area (SESAA)"),
            ( "XP_2023", "AdriaArray Temporary Network – MACIV backbone"),
            ( "XY_2010", "RAMP response for the 2010 Chile earthquake"),
            ( "Y1_2022", "XVII‑INGV SISMIKO Emergency Seismic Network"),
            ( "Y3_2008", "Wells (Nevada) aftershock recording experiment"),
            ( "YB_2010", "Haiti Earthquake Aftershock Experiment (HEART)"),
            ( "YD_2003", "Calabria–Appennine–Tyrrhenian/Subduction‑Collision‑Accretion Network (CATSCAN)"),
            ( "YD_2018", "INGV SISMIKO Emergency Seismic Network for Molise"),
            ( "YI_2003", "RETREAT – Northern Apennines tectonics experiment"),
            ( "YK_2019", "Pocrisc seismic experiment"),
            ( "YN_2010", "San Jacinto Fault Zone Experiment (SJFZ)"),
            ( "YP_2014", "Argostoli earthquake aftershock experiment"),
            ( "YX_2008", "Seismology Rapid Response Test – SoSAF ShakeOut"),
            ( "Z3_2015", "AlpArray"),
            ( "ZH_2022", "INGV SISMIKO Emergency Seismic Network for Chianti Fiorentino"),
            ( "ZM_2017", "Ischia seismic emergency network (SEISk)"),
            ( "ZN_2004", "SISMOVALP"),
            ( "ZO_2021", "Dynamic Planet multiparametric Northern Italy seismic network (PDNET)")
        };
    }
}
