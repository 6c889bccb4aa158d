/*
 * Defines the enumerations shared by the motion manager service messages: NSHMP and REXEL
 * target-spectrum choices, ground-motion database and processing selections, text conversion
 * layout and delimiter, event and magnitude types, and acceleration units. Each is a protobuf
 * enum, so its integer values are what travel on the wire, and its OriginalName attribute holds
 * the declared proto name that Google.Protobuf reflection uses for JSON text. Every enum keeps 0
 * for its unspecified member, which is what a proto3 field reads as when nothing was set. Several
 * enums mirror plain C# enums in the project that start at 0 with a real choice, so a plain
 * integer cast between the two lands one member off.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace MotionManagerServiceDefinition {
  #region Enums
  /// <summary>
  /// Values 1 to 6 follow the same order as eHazardModel, shifted up by one, so ConterminousUs2023
  /// is 3 here but Conterminous_US_2023 is 2 there. ConterminousUs20232 takes its name from the
  /// proto name ending in 2023_2, matching the 2023.R2 entry in eHazardModel.
  /// </summary>
  public enum NshmpHazardModel {
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_ALASKA_2023")] Alaska2023 = 1,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_CONTERMINOUS_US_2018")] ConterminousUs2018 = 2,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_CONTERMINOUS_US_2023")] ConterminousUs2023 = 3,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_CONTERMINOUS_US_2023_2")] ConterminousUs20232 = 4,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_HAWAII_2021")] Hawaii2021 = 5,
    [pbr::OriginalName("NSHMP_HAZARD_MODEL_PUERTO_RICO_VIRGIN_ISLANDS_2025")] PuertoRicoVirginIslands2025 = 6,
  }

  /// <summary>
  /// Values are ordinals, not the numbers in the names: NshmpAfe475 is 5 and NshmpAfe2475 is 8, so
  /// the number in a name cannot be read back from the value.
  /// </summary>
  public enum NshmpAnnualFrequencyOfExceedance {
    [pbr::OriginalName("NSHMP_AFE_UNSPECIFIED")] NshmpAfeUnspecified = 0,
    [pbr::OriginalName("NSHMP_AFE_50")] NshmpAfe50 = 1,
    [pbr::OriginalName("NSHMP_AFE_100")] NshmpAfe100 = 2,
    [pbr::OriginalName("NSHMP_AFE_200")] NshmpAfe200 = 3,
    [pbr::OriginalName("NSHMP_AFE_225")] NshmpAfe225 = 4,
    [pbr::OriginalName("NSHMP_AFE_475")] NshmpAfe475 = 5,
    [pbr::OriginalName("NSHMP_AFE_975")] NshmpAfe975 = 6,
    [pbr::OriginalName("NSHMP_AFE_1033")] NshmpAfe1033 = 7,
    [pbr::OriginalName("NSHMP_AFE_2475")] NshmpAfe2475 = 8,
    [pbr::OriginalName("NSHMP_AFE_10000")] NshmpAfe10000 = 9,
  }

  /// <summary>
  /// Renumbering or reusing a value in any enum here changes how already serialized messages
  /// decode, so a new member needs the next free number.
  /// </summary>
  public enum GroundMotionDatabase {
    [pbr::OriginalName("GROUND_MOTION_DATABASE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("GROUND_MOTION_DATABASE_GMDB")] Gmdb = 1,
    [pbr::OriginalName("GROUND_MOTION_DATABASE_CESMD")] Cesmd = 2,
    [pbr::OriginalName("GROUND_MOTION_DATABASE_FDSN")] Fdsn = 3,
  }

  public enum ProcessingType {
    [pbr::OriginalName("PROCESSING_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("PROCESSING_TYPE_PRE_PROCESSED")] PreProcessed = 1,
    [pbr::OriginalName("PROCESSING_TYPE_MANUAL")] Manual = 2,
    [pbr::OriginalName("PROCESSING_TYPE_SEMI_AUTOMATED")] SemiAutomated = 3,
    [pbr::OriginalName("PROCESSING_TYPE_FULL_AUTOMATED")] FullAutomated = 4,
  }

  public enum MotionConvertLayout {
    [pbr::OriginalName("MOTION_CONVERT_LAYOUT_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MOTION_CONVERT_LAYOUT_ACCELERATION_ONLY")] AccelerationOnly = 1,
    [pbr::OriginalName("MOTION_CONVERT_LAYOUT_TIME_AND_ACCELERATION")] TimeAndAcceleration = 2,
  }

  /// <summary>
  /// The value is not the separator character: Comma is 3. Turning a member into a char takes a
  /// separate mapping.
  /// </summary>
  public enum MotionConvertDelimiter {
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_SPACE")] Space = 1,
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_TAB")] Tab = 2,
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_COMMA")] Comma = 3,
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_SEMICOLON")] Semicolon = 4,
    [pbr::OriginalName("MOTION_CONVERT_DELIMITER_COLON")] Colon = 5,
  }

  /// <summary>
  /// Undetermined (6) sits between Induced and StableContinental, so numeric comparisons on these
  /// values do not group the tectonic settings.
  /// </summary>
  public enum EventType {
    /// <summary>
    /// Unspecified
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// Active Shallow Crustal
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_SHALLOW_CRUSTAL")] ShallowCrustal = 1,
    /// <summary>
    /// Subduction Interface
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_INTERFACE")] Interface = 2,
    /// <summary>
    /// Subduction Intraslab
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_INTRASLAB")] Intraslab = 3,
    /// <summary>
    /// Outer Rise (pacific NW)
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_OUTER_RISE")] OuterRise = 4,
    /// <summary>
    /// Induced
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_INDUCED")] Induced = 5,
    /// <summary>
    /// Undetermined
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_UNDETERMINED")] Undetermined = 6,
    /// <summary>
    /// Stable Continental (central and Eastern US)
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_STABLE_CONTINENTAL")] StableContinental = 7,
  }

  /// <summary>
  /// Only the unit choice is encoded here. G = 1 and Mps2 = 2 carry no conversion factor between
  /// the units.
  /// </summary>
  public enum MotionAccelerationUnit {
    [pbr::OriginalName("MOTION_ACCELERATION_UNIT_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MOTION_ACCELERATION_UNIT_G")] G = 1,
    [pbr::OriginalName("MOTION_ACCELERATION_UNIT_MPS2")] Mps2 = 2,
    [pbr::OriginalName("MOTION_ACCELERATION_UNIT_CMPS2")] Cmps2 = 3,
    [pbr::OriginalName("MOTION_ACCELERATION_UNIT_FTPS2")] Ftps2 = 4,
  }

  public enum MagnitudeType {
    [pbr::OriginalName("MAGNITUDE_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MAGNITUDE_TYPE_MW")] Mw = 1,
    [pbr::OriginalName("MAGNITUDE_TYPE_ML")] Ml = 2,
    [pbr::OriginalName("MAGNITUDE_TYPE_MS")] Ms = 3,
    [pbr::OriginalName("MAGNITUDE_TYPE_MB")] Mb = 4,
    [pbr::OriginalName("MAGNITUDE_TYPE_U")] U = 5,
  }

  public enum RexelHazardModel {
    [pbr::OriginalName("REXEL_HAZARD_MODEL_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_HAZARD_MODEL_PEER")] Peer = 1,
    [pbr::OriginalName("REXEL_HAZARD_MODEL_SHARE2014")] Share2014 = 2,
    [pbr::OriginalName("REXEL_HAZARD_MODEL_ESHM20")] Eshm20 = 3,
  }

  /// <summary>
  /// Letters A to E take values 1 to 5, one above the matching eSoilClass member, where A is 0.
  /// </summary>
  public enum RexelSoilClass {
    /// <summary>
    /// Unspecified
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// A: Rock
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_A")] A = 1,
    /// <summary>
    /// B: Very Stiff Soil
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_B")] B = 2,
    /// <summary>
    /// C: Stiff Soil
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_C")] C = 3,
    /// <summary>
    /// D: Soft Soil
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_D")] D = 4,
    /// <summary>
    /// E: Very Soft Soil
    /// </summary>
    [pbr::OriginalName("REXEL_SOIL_CLASS_E")] E = 5,
  }

  /// <summary>
  /// T1 to T4 take values equal to their digit, while eTopographicClass numbers the same classes 0
  /// to 3.
  /// </summary>
  public enum RexelTopographicClass {
    /// <summary>
    /// Unspecified
    /// </summary>
    [pbr::OriginalName("REXEL_TOPOGRAPHIC_CLASS_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// T1: Level Surface (Steepest Slope &lt;15 Degrees)
    /// </summary>
    [pbr::OriginalName("REXEL_TOPOGRAPHIC_CLASS_T1")] T1 = 1,
    /// <summary>
    /// T2: Gentle Slope (Slope 15 to 30 Degrees)
    /// </summary>
    [pbr::OriginalName("REXEL_TOPOGRAPHIC_CLASS_T2")] T2 = 2,
    /// <summary>
    /// T3: Moderate Slope (Slope 30 to 40 Degrees)
    /// </summary>
    [pbr::OriginalName("REXEL_TOPOGRAPHIC_CLASS_T3")] T3 = 3,
    /// <summary>
    /// T4: Steep Slope (Steepest Slope &gt;40 Degrees)
    /// </summary>
    [pbr::OriginalName("REXEL_TOPOGRAPHIC_CLASS_T4")] T4 = 4,
  }

  /// <summary>
  /// Higher is 1 and Lower is 2 here, while eEC8SpectrumType numbers HigherLevel 0 and LowerLevel
  /// 1.
  /// </summary>
  public enum RexelSpectrumType {
    /// <summary>
    /// Unspecified
    /// </summary>
    [pbr::OriginalName("REXEL_SPECTRUM_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// Higher Seismic Hazard
    /// </summary>
    [pbr::OriginalName("REXEL_SPECTRUM_TYPE_HIGHER")] Higher = 1,
    /// <summary>
    /// Lower Seismic Hazard
    /// </summary>
    [pbr::OriginalName("REXEL_SPECTRUM_TYPE_LOWER")] Lower = 2,
  }

  /// <summary>
  /// Names keep the proto digits without the decimal point, so REXEL_POE_0_01 becomes RexelPoe001
  /// with value 1 and REXEL_POE_0_5 becomes RexelPoe05 with value 6. The probability lives only in
  /// the name, and eProbabilityOfExceedance lists the same six levels from 0.
  /// </summary>
  public enum RexelProbabilityOfExceedance {
    [pbr::OriginalName("REXEL_POE_UNSPECIFIED")] RexelPoeUnspecified = 0,
    [pbr::OriginalName("REXEL_POE_0_01")] RexelPoe001 = 1,
    [pbr::OriginalName("REXEL_POE_0_02")] RexelPoe002 = 2,
    [pbr::OriginalName("REXEL_POE_0_05")] RexelPoe005 = 3,
    [pbr::OriginalName("REXEL_POE_0_1")] RexelPoe01 = 4,
    [pbr::OriginalName("REXEL_POE_0_39")] RexelPoe039 = 5,
    [pbr::OriginalName("REXEL_POE_0_5")] RexelPoe05 = 6,
  }

  /// <summary>
  /// Same five codes in the same order as eSeismicCode, one value higher: Ntc18 is 1 here and NTC18
  /// is 0 there.
  /// </summary>
  public enum RexelSeismicCode {
    [pbr::OriginalName("REXEL_SEISMIC_CODE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_SEISMIC_CODE_NTC18")] Ntc18 = 1,
    [pbr::OriginalName("REXEL_SEISMIC_CODE_EC8_IT")] Ec8It = 2,
    [pbr::OriginalName("REXEL_SEISMIC_CODE_EC8_EU")] Ec8Eu = 3,
    [pbr::OriginalName("REXEL_SEISMIC_CODE_EC8_EU_EFEHR")] Ec8EuEfehr = 4,
    [pbr::OriginalName("REXEL_SEISMIC_CODE_EFEHR_UHS")] EfehrUhs = 5,
  }

  /// <summary>
  /// Slo (1) to Slc (4) follow eLimitState's order. Neither enum stores the percentage that
  /// eLimitState shows in its display text.
  /// </summary>
  public enum RexelLimitState {
    [pbr::OriginalName("REXEL_LIMIT_STATE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// Operational
    /// </summary>
    [pbr::OriginalName("REXEL_LIMIT_STATE_SLO")] Slo = 1,
    /// <summary>
    /// Damage
    /// </summary>
    [pbr::OriginalName("REXEL_LIMIT_STATE_SLD")] Sld = 2,
    /// <summary>
    /// Life Safety
    /// </summary>
    [pbr::OriginalName("REXEL_LIMIT_STATE_SLV")] Slv = 3,
    /// <summary>
    /// Collapse
    /// </summary>
    [pbr::OriginalName("REXEL_LIMIT_STATE_SLC")] Slc = 4,
  }

  public enum RexelBuildingFunctional {
    [pbr::OriginalName("REXEL_BUILDING_FUNCTIONAL_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_BUILDING_FUNCTIONAL_1")] _1 = 1,
    [pbr::OriginalName("REXEL_BUILDING_FUNCTIONAL_2")] _2 = 2,
    [pbr::OriginalName("REXEL_BUILDING_FUNCTIONAL_3")] _3 = 3,
    [pbr::OriginalName("REXEL_BUILDING_FUNCTIONAL_4")] _4 = 4,
  }

  /// <summary>
  /// Values are ordinals, not years: _50 is 2 and _100 is 3.
  /// </summary>
  public enum RexelNominalLife {
    [pbr::OriginalName("REXEL_NOMINAL_LIFE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_NOMINAL_LIFE_10")] _10 = 1,
    [pbr::OriginalName("REXEL_NOMINAL_LIFE_50")] _50 = 2,
    [pbr::OriginalName("REXEL_NOMINAL_LIFE_100")] _100 = 3,
  }

  /// <summary>
  /// Values 1 to 6 follow the label order 0.05, 0.15, Mean, Median, 0.85, 0.95, the same order
  /// eAggregationLevel uses from 0.
  /// </summary>
  public enum RexelAggregationLevel {
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_0_05")] _005 = 1,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_0_15")] _015 = 2,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_MEAN")] Mean = 3,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_MEDIAN")] Median = 4,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_0_85")] _085 = 5,
    [pbr::OriginalName("REXEL_AGGREGATION_LEVEL_0_95")] _095 = 6,
  }

  public enum RexelMeanType {
    [pbr::OriginalName("REXEL_MEAN_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("REXEL_MEAN_TYPE_LOGARITHMIC")] Logarithmic = 1,
    [pbr::OriginalName("REXEL_MEAN_TYPE_LINEAR")] Linear = 2,
  }
  #endregion

}

#endregion Designer generated code
