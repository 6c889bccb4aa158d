/*
 * Declares four enums for setting up damping: Rayleigh damping matched either by two modes or by
 * two frequencies, frequency-independent or Rayleigh damping matrices, a mode-frequency count, and
 * whether the matrix is updated. Each enum starts with an Unspecified zero value, which is what an
 * unset enum field reads as. The OriginalName attributes record the protobuf name of each value.
 */
#region Designer generated code
#pragma warning disable CS0612, CS0618, CS1591, CS3021, IDE0079, IDE0209, IDE1006, RCS1036, RCS1057, RCS1085, RCS1192
namespace DampingFormulationServiceDefinition
{
  public enum RayleighDampingType
  {
    /// <summary>
    /// Zero
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("RAYLEIGH_DAMPING_TYPE_UNSPECIFIED")]
    Unspecified = 0,
    /// <summary>
    /// The user specifies two modes to match damping
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("RAYLEIGH_DAMPING_TYPE_MODES")]
    Modes = 1,
    /// <summary>
    /// The user specifies two frequencies to match damping
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("RAYLEIGH_DAMPING_TYPE_FREQUENCIES")]
    Frequencies = 2,
  }

  public enum DampingMatrixType
  {
    /// <summary>
    /// Zero
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("DAMPING_MATRIX_TYPE_UNSPECIFIED")]
    Unspecified = 0,
    [Google.Protobuf.Reflection.OriginalName("DAMPING_MATRIX_TYPE_FREQUENCY_INDEPENDENT")]
    FrequencyIndependent = 1,
    [Google.Protobuf.Reflection.OriginalName("DAMPING_MATRIX_TYPE_RAYLEIGH")]
    Rayleigh = 2,
  }

  public enum ModeFrequencyOption
  {
    /// <summary>
    /// Zero
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("MODE_FREQUENCY_OPTION_UNSPECIFIED")]
    Unspecified = 0,
    [Google.Protobuf.Reflection.OriginalName("MODE_FREQUENCY_OPTION_ONE")]
    One = 1,
    [Google.Protobuf.Reflection.OriginalName("MODE_FREQUENCY_OPTION_TWO")]
    Two = 2,
    /// <summary>
    /// Values jump from Two = 2 to Four = 4 with no 3, so casting 3 to this type gives a value with
    /// no named member.
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("MODE_FREQUENCY_OPTION_FOUR")]
    Four = 4,
  }

  public enum MatrixUpdateOption
  {
    /// <summary>
    /// Zero
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("MATRIX_UPDATE_OPTION_UNSPECIFIED")]
    Unspecified = 0,
    /// <summary>
    /// DoNotUpdate and Update are both nonzero, so zero means neither choice was made.
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("MATRIX_UPDATE_OPTION_DO_NOT_UPDATE")]
    DoNotUpdate = 1,
    [Google.Protobuf.Reflection.OriginalName("MATRIX_UPDATE_OPTION_UPDATE")]
    Update = 2,
  }

}

#pragma warning restore CS0612, CS0618, CS1591, CS3021, IDE0079, IDE0209, IDE1006, RCS1036, RCS1057, RCS1085, RCS1192
#endregion
