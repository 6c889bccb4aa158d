/*
 * Lists the ways a geometric-mean spectrum can be computed, as a protobuf enum whose 0 value means
 * no choice. Its numbering differs from SpectralPlotOptions: FrequencyDomain is 1 here but 5
 * there, and SmoothedFAS has no counterpart.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace MotionServiceDefinition {


  #region Enums
  public enum GeometricMeanSpectralType {
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_FREQUENCY_DOMAIN")] FrequencyDomain = 1,
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_DUHAMEL")] Duhamel = 2,
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_DUHAMEL_CORR")] DuhamelCorr = 3,
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_NEWMARK")] Newmark = 4,
    [pbr::OriginalName("GEOMETRIC_MEAN_SPECTRAL_TYPE_NEWMARK_CORR")] NewmarkCorr = 5,
  }

  #endregion

}

#endregion Designer generated code
