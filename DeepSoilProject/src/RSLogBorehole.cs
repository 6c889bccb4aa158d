using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoilProject
{
    /// <summary>
    /// Represents the root object containing all RSLog borehole data.
    /// </summary>
    public class RSLogBorehole
    {
        /// <summary>
        /// Gets or sets the unique identifier of the borehole.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the borehole.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the depth of the borehole.
        /// </summary>
        [JsonProperty("depth")]
        public double? Depth { get; set; }

        /// <summary>
        /// Gets or sets the latitude of the borehole in WGS84 coordinate system.
        /// </summary>
        [JsonProperty("latitude")]
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of the borehole in WGS84 coordinate system.
        /// </summary>
        [JsonProperty("longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the easting of the borehole.
        /// </summary>
        [JsonProperty("easting")]
        public double? Easting { get; set; }

        /// <summary>
        /// Gets or sets the northing of the borehole.
        /// </summary>
        [JsonProperty("northing")]
        public double? Northing { get; set; }

        /// <summary>
        /// Gets or sets the elevation of the borehole.
        /// </summary>
        [JsonProperty("elevation")]
        public double? Elevation { get; set; }

        /// <summary>
        /// Gets or sets the drilling method used.
        /// </summary>
        [JsonProperty("testHoleType")]
        public string TestHoleType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the list of samples retrieved from the borehole.
        /// </summary>
        [JsonProperty("samples")]
        public List<Sample> Samples { get; set; } = [];

        /// <summary>
        /// Gets or sets the list of shear wave velocity field test results.
        /// </summary>
        [JsonProperty("shearWaveVelocityFieldTest")]
        public List<ShearWaveVelocityFieldTest> ShearWaveVelocityFieldTests { get; set; }

        /// <summary>
        /// Gets or sets the list of soil layers encountered during drilling.
        /// </summary>
        [JsonProperty("stratigraphy")]
        public List<Stratigraphy> Stratigraphy { get; set; } = [];

        /// <summary>
        /// Gets or sets the drilling groundwater level information.
        /// </summary>
        [JsonProperty("drillingGroundwaterLevels")]
        public DrillingGroundWaterLevels DrillingGroundWaterLevels { get; set; } = new();

        /// <summary>
        /// This property and Piezometers carry no JsonProperty attribute, so Newtonsoft.Json
        /// matches them to incoming keys by member name, case-insensitively ("groundwaterDepth" or
        /// "piezometers"). Renaming either property changes which JSON key fills it. Unlike the
        /// other collections, Piezometers has no initializer, so it stays null when the key is
        /// absent and callers must check for null before iterating. GroundwaterDepth is a separate
        /// value from DrillingGroundWaterLevels.GroundwaterDepth; nothing in this class copies one
        /// into the other, so a reader must pick which one it uses.
        /// </summary>
        public double? GroundwaterDepth { get; set; }
        /// <summary>
        /// Null when the payload has no piezometers key, because there is no default list here; an
        /// empty JSON array gives an empty list instead.
        /// </summary>
        public List<Piezometer> Piezometers { get; set; } 
    }

    /// <summary>
    /// Represents a soil or rock sample.
    /// </summary>
    public class Sample
    {
        /// <summary>
        /// Gets or sets the unique identifier of the sample.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the sample number.
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the sample type name (e.g., "SPT").
        /// </summary>
        [JsonProperty("typeName")]
        public string TypeName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the sample type identifier.
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the URL of the sample type icon.
        /// </summary>
        [JsonProperty("typeIconUrl")]
        public string TypeIconUrl { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the sample color indicator.
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the top depth of the sample.
        /// </summary>
        [JsonProperty("fromDepth")]
        public double? FromDepth { get; set; }

        /// <summary>
        /// Gets or sets the bottom depth of the sample.
        /// </summary>
        [JsonProperty("toDepth")]
        public double? ToDepth { get; set; }

        /// <summary>
        /// Gets or sets the sample description.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the laboratory tests performed on this sample.
        /// </summary>
        [JsonProperty("labTests")]
        public LabTests LabTests { get; set; } = new();
    }

    /// <summary>
    /// Represents laboratory test results for a sample.
    /// </summary>
    public class LabTests
    {
        /// <summary>
        /// Gets or sets the list of index tests performed.
        /// </summary>
        [JsonProperty("indexTests")]
        public List<IndexTest> IndexTests { get; set; } = [];

        /// <summary>
        /// Gets or sets the list of strength tests performed.
        /// </summary>
        [JsonProperty("strengthTests")]
        public List<StrengthTest> StrengthTests { get; set; } = [];
    }

    /// <summary>
    /// Represents index test results.
    /// </summary>
    public class IndexTest
    {
        /// <summary>
        /// Gets or sets the plastic index.
        /// </summary>
        [JsonProperty("plasticIndex")]
        public double? PlasticIndex { get; set; }
    }

    /// <summary>
    /// Represents strength test results.
    /// </summary>
    public class StrengthTest
    {
        /// <summary>
        /// Gets or sets the unconfined compression strength.
        /// </summary>
        [JsonProperty("unconfinedCompression")]
        public double? UnconfinedCompression { get; set; }
    }
    
    /// <summary>
    /// Represents shear wave velocity field test results.
    /// </summary>
    public class ShearWaveVelocityFieldTest
    {
        /// <summary>
        /// Gets or sets the depth at which the shear wave velocity was measured.
        /// </summary>
        [JsonProperty("Depth")]
        public double? Depth { get; set; }

        /// <summary>
        /// Gets or sets the shear wave velocity value.
        /// </summary>
        [JsonProperty("Vs")]
        public double? Vs { get; set; }
    }

    /// <summary>
    /// Represents a soil layer in the stratigraphy.
    /// </summary>
    public class Stratigraphy
    {
        /// <summary>
        /// Gets or sets the unique identifier for this stratigraphy item.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the title or name of the soil layer.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the depth from the surface where this layer starts.
        /// </summary>
        [JsonProperty("fromDepth")]
        public double? FromDepth { get; set; }

        /// <summary>
        /// Gets or sets the depth from the surface where this layer ends.
        /// </summary>
        [JsonProperty("toDepth")]
        public double? ToDepth { get; set; }

        /// <summary>
        /// Gets or sets the thickness of this soil layers.
        /// </summary>
        [JsonProperty("thickness")]
        public double? Thickness { get; set; }

        /// <summary>
        /// Gets or sets the detailed description of the soil layer.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the unit weight of the soil layer.
        /// </summary>
        [JsonProperty("unitWeight")]
        public double? UnitWeight { get; set; }

        /// <summary>
        /// Gets or sets the soil type symbol.
        /// </summary>
        [JsonProperty("soilSymbol")]
        public string SoilSymbol { get; set; } = string.Empty;
    }

    /// <summary>
    /// Represents drilling groundwater level measurements.
    /// </summary>
    public class DrillingGroundWaterLevels
    {
        /// <summary>
        /// Gets or sets the groundwater depth measured during drilling.
        /// </summary>
        [JsonProperty("groundwaterDepth")]
        public double? GroundwaterDepth { get; set; }

        /// <summary>
        /// Gets or sets the groundwater depth measured after short term.
        /// </summary>
        [JsonProperty("groundwaterDepthAfterShortTerm")]
        public double? GroundwaterDepthAfterShortTerm { get; set; }

        /// <summary>
        /// Gets or sets the groundwater depth measured after long term.
        /// </summary>
        [JsonProperty("groundwaterDepthAfterLongTerm")]
        public double? GroundwaterDepthAfterLongTerm { get; set; }

        /// <summary>
        /// Gets or sets the date when the groundwater depth was measured.
        /// </summary>
        [JsonProperty("groundwaterDate")]
        public string GroundwaterDepthDate { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the date when the groundwater depth was measured after short term.
        /// </summary>
        [JsonProperty("groundwaterDateAfterShortTerm")]
        public string GroundwaterDepthDateAfterShortTerm { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the date when the groundwater depth was measured after long term.
        /// </summary>
        [JsonProperty("groundwaterDateAfterLongTerm")]
        public string GroundwaterDepthDateAfterLongTerm { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the time when the groundwater depth was measured.
        /// </summary>
        [JsonProperty("groundwaterTime")]
        public string GroundwaterDepthTime { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the time when the groundwater depth was measured after short term.
        /// </summary>
        [JsonProperty("groundwaterTimeAfterShortTerm")]
        public string GroundwaterDepthTimeAfterShortTerm { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the time when the groundwater depth was measured after long term.
        /// </summary>
        [JsonProperty("groundwaterTimeAfterLongTerm")]
        public string GroundwaterDepthTimeAfterLongTerm { get; set; } = string.Empty;
    }
    
    /// <summary>
    /// Represents a piezometer measurement.
    /// </summary>
    public class Piezometer
    {
        /// <summary>
        /// Gets or sets the date and time when the measurement was taken.
        /// </summary>
        [JsonProperty("creationTime")]
        public DateTime creationTime { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for this piezometer measurement.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the piezometer number.
        /// </summary>
        [JsonProperty("piezometerNo")]
        public string No { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the borehole ID where this piezometer is located.
        /// </summary>
        [JsonProperty("boreholeId")]
        public string BoreholeId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the list of groundwater IDs.
        /// </summary>
        [JsonProperty("groundWaterIds")]
        public List<string> GroundwaterIds { get; set; }
        
        /// <summary>
        /// Gets or sets the list of groundwater measurements.
        /// </summary>
        public List<GroundwaterMeasurement> GroundwaterList { get; set; } = [];
    }
    
    /// <summary>
    /// Represents a groundwater level measurement.
    /// </summary>
    public class GroundwaterMeasurement
    {
        /// <summary>
        /// Gets or sets the date when the measurement was taken.
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gets or sets whether the water level is present.
        /// </summary>
        [JsonProperty("waterLevelPresent")]
        public bool WaterLevelPresent { get; set; }

        /// <summary>
        /// Gets or sets the depth from ground surface to water level.
        /// </summary>
        [JsonProperty("depth")]
        public double Depth { get; set; }

        /// <summary>
        /// Gets or sets the weather condition during the measurement.
        /// </summary>
        [JsonProperty("weatherCondition")]
        public string WeatherCondition { get; set; }
    }
}
