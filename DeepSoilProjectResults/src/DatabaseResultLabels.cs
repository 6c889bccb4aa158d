/*
 * Defines fixed sets of label objects whose strings name the SQLite tables and columns that
 * DatabaseResultReader queries. Each subclass has a private constructor, so its only instances are
 * its public static fields. Table names are kept as separate TableFileString strings rather than
 * label instances. Per-layer column names are formed by DatabaseLabelResolver, which joins
 * LayerLabel.Layer, a layer number and a column label, for example LAYER3_STRAIN.
 */
namespace DeepSoilProject.Results;

/// <summary>
/// Base type for the enum-like database label types used by result files.
/// </summary>
public abstract class FileLabel
{
    /// <summary>
    /// The string is fixed at construction and is copied verbatim into SQL text built by
    /// DatabaseResultReader, so editing it changes the queried identifier.
    /// </summary>
    protected FileLabel(string fileString) => FileString = fileString;

    public string FileString { get; }
}

/// <summary>
/// Labels used for layer-specific time-history data columns.
/// </summary>
public class LayerLabel : FileLabel
{
    private LayerLabel(string fileString) : base(fileString) { }

    /// <summary>
    /// Prefix for every per-layer column; layer 2 with ACCEL resolves to LAYER2_ACCEL.
    /// </summary>
    public static readonly LayerLabel Layer = new("LAYER");
}

/// <summary>
/// Labels used for the time-history table and its data columns.
/// </summary>
public class TimeHistoryTableLabel : FileLabel
{
    private TimeHistoryTableLabel(string fileString) : base(fileString) { }

    /// <summary>
    /// Kept as a plain string rather than a label instance, so it is not one of the column labels
    /// of this type.
    /// </summary>
    public static readonly string TableFileString = "TIME_HISTORIES";

    /// <summary>
    /// TIME is selected without a prefix, while the other labels here get a LAYERn_ prefix when
    /// queried.
    /// </summary>
    public static readonly TimeHistoryTableLabel Time = new("TIME");
    public static readonly TimeHistoryTableLabel Acceleration = new("ACCEL");
    public static readonly TimeHistoryTableLabel Velocity = new("VEL");
    public static readonly TimeHistoryTableLabel Displacement = new("DISP");
    public static readonly TimeHistoryTableLabel Arias = new("ARIAS");
    public static readonly TimeHistoryTableLabel Strain = new("STRAIN");
    public static readonly TimeHistoryTableLabel Stress = new("STRESS");
    /// <summary>
    /// Selected only when the reader is told that pore-water pressure was generated.
    /// </summary>
    public static readonly TimeHistoryTableLabel PoreWaterPressure = new("PWP");
}

/// <summary>
/// Labels used for response spectra table columns.
/// </summary>
public class ResponseSpectraTableLabel : FileLabel
{
    private ResponseSpectraTableLabel(string fileString) : base(fileString) { }

    public static readonly string TableFileString = "RESPONSE_SPECTRA";

    /// <summary>
    /// PERIOD is shared by all layers; RS is prefixed per layer, as in LAYER1_RS.
    /// </summary>
    public static readonly ResponseSpectraTableLabel Period = new("PERIOD");
    public static readonly ResponseSpectraTableLabel RS = new("RS");
}

/// <summary>
/// Labels used for Fourier amplitude spectra table columns.
/// </summary>
public class FourierAmplitudeSpectraTableLabel : FileLabel
{
    private FourierAmplitudeSpectraTableLabel(string fileString) : base(fileString) { }

    public static readonly string TableFileString = "FOURIER_AMPLITUDE_SPECTRA";

    /// <summary>
    /// FREQUENCY is shared, while FAS and FAS_RATIO are prefixed per layer.
    /// </summary>
    public static readonly FourierAmplitudeSpectraTableLabel Frequency = new("FREQUENCY");
    public static readonly FourierAmplitudeSpectraTableLabel FAS = new("FAS");
    public static readonly FourierAmplitudeSpectraTableLabel FASRatio = new("FAS_RATIO");
}

/// <summary>
/// Labels used for profile table columns.
/// </summary>
public class ProfileTableLabel : FileLabel
{
    private ProfileTableLabel(string fileString) : base(fileString) { }

    public static readonly string TableFileString = "PROFILES";

    /// <summary>
    /// Profile columns are read without a layer prefix; each table row describes one layer.
    /// </summary>
    public static readonly ProfileTableLabel DepthLayerTop = new("DEPTH_LAYER_TOP");
    public static readonly ProfileTableLabel PGATotal = new("PGA_TOTAL");
    public static readonly ProfileTableLabel MinDispRelative = new("MIN_DISP_RELATIVE");
    public static readonly ProfileTableLabel MaxDispRelative = new("MAX_DISP_RELATIVE");
    public static readonly ProfileTableLabel DepthLayerMid = new("DEPTH_LAYER_MID");
    public static readonly ProfileTableLabel InitialEffectiveStress = new("INITIAL_EFFECTIVE_STRESS");
    public static readonly ProfileTableLabel MaxStrain = new("MAX_STRAIN");
    public static readonly ProfileTableLabel MaxStressRatio = new("MAX_STRESS_RATIO");
    /// <summary>
    /// Left out of the profile query unless pore-water pressure was generated.
    /// </summary>
    public static readonly ProfileTableLabel MaxPWPRatio = new("MAX_PWP_RATIO");
}

/// <summary>
/// Labels for the VEL_DISP table, where TIME is shared and DISP_RELATIVE is prefixed for each layer
/// in a requested range.
/// </summary>
public class RealTimeDisplacementTableLabel : FileLabel
{
    private RealTimeDisplacementTableLabel(string fileString) : base(fileString) { }

    public static readonly string TableFileString = "VEL_DISP";

    /// <summary>
    /// Same text as TimeHistoryTableLabel.Time, but it is a distinct instance of a different type.
    /// </summary>
    public static readonly RealTimeDisplacementTableLabel Time = new("TIME");
    public static readonly RealTimeDisplacementTableLabel DispRelative = new("DISP_RELATIVE");
}
