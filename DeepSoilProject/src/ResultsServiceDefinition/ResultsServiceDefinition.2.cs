/*
 * Declares two protobuf enums, one for motion types and one for kinds of result series. Each
 * member pairs its wire number with, through OriginalName, the protobuf name that Google.Protobuf
 * JSON handling writes and reads. Numbers, not C# names, are what go into binary messages, so
 * renaming a member is compatible while renumbering is not.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace ResultsServiceDefinition {
  public enum MotionType {
    /// <summary>
    /// Unset MotionType fields read as Unspecified, so callers must treat 0 as "not chosen" rather
    /// than as a motion.
    /// </summary>
    [pbr::OriginalName("MOTION_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MOTION_TYPE_STANDARD")] Standard = 1,
    [pbr::OriginalName("MOTION_TYPE_COMPLEMENTARY_EQUIVALENT_LINEAR")] ComplementaryEquivalentLinear = 2,
    [pbr::OriginalName("MOTION_TYPE_COMPLEMENTARY_NONLINEAR_TOTAL_STRESS")] ComplementaryNonlinearTotalStress = 3,
  }

  /// <summary>
  /// Members keep the ResultSeries prefix in their C# names, while JSON uses the OriginalName
  /// strings. Code switching on a kind must use the full C# names.
  /// </summary>
  public enum ResultSeriesKind {
    /// <summary>
    /// Zero is the proto3 default, so an unset series kind arrives as this value and not as an
    /// error.
    /// </summary>
    [pbr::OriginalName("RESULT_SERIES_UNSPECIFIED")] ResultSeriesUnspecified = 0,
    [pbr::OriginalName("RESULT_SERIES_ACCELERATION")] ResultSeriesAcceleration = 1,
    [pbr::OriginalName("RESULT_SERIES_VELOCITY")] ResultSeriesVelocity = 2,
    [pbr::OriginalName("RESULT_SERIES_DISPLACEMENT")] ResultSeriesDisplacement = 3,
    [pbr::OriginalName("RESULT_SERIES_ARIAS")] ResultSeriesArias = 4,
    [pbr::OriginalName("RESULT_SERIES_SHEAR_STRAIN")] ResultSeriesShearStrain = 5,
    [pbr::OriginalName("RESULT_SERIES_SHEAR_STRESS_RATIO")] ResultSeriesShearStressRatio = 6,
    [pbr::OriginalName("RESULT_SERIES_PWP_RATIO")] ResultSeriesPwpRatio = 7,
    [pbr::OriginalName("RESULT_SERIES_RESPONSE_SPECTRA")] ResultSeriesResponseSpectra = 8,
    [pbr::OriginalName("RESULT_SERIES_FAS")] ResultSeriesFas = 9,
    [pbr::OriginalName("RESULT_SERIES_FAS_RATIO")] ResultSeriesFasRatio = 10,
    /// <summary>
    /// New kinds must take unused numbers so that stored or sent values keep decoding to the same
    /// member.
    /// </summary>
    [pbr::OriginalName("RESULT_SERIES_PGA")] ResultSeriesPga = 11,
    [pbr::OriginalName("RESULT_SERIES_PGD")] ResultSeriesPgd = 12,
    [pbr::OriginalName("RESULT_SERIES_MAX_STRAIN")] ResultSeriesMaxStrain = 13,
    [pbr::OriginalName("RESULT_SERIES_MAX_STRESS")] ResultSeriesMaxStress = 14,
    [pbr::OriginalName("RESULT_SERIES_MAX_PWP_RATIO")] ResultSeriesMaxPwpRatio = 15,
    [pbr::OriginalName("RESULT_SERIES_EFFECTIVE_STRESS")] ResultSeriesEffectiveStress = 16,
    [pbr::OriginalName("RESULT_SERIES_MOBILIZED_STRESS")] ResultSeriesMobilizedStress = 17,
    [pbr::OriginalName("RESULT_SERIES_NORMALIZED_STRESS")] ResultSeriesNormalizedStress = 18,
    [pbr::OriginalName("RESULT_SERIES_MOBILIZED_FRICTION_ANGLE")] ResultSeriesMobilizedFrictionAngle = 19,
    [pbr::OriginalName("RESULT_SERIES_EFFECTIVE_VERTICAL_STRESS")] ResultSeriesEffectiveVerticalStress = 20,
  }

}
