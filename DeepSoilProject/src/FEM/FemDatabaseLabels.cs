/*
 * Holds the table and column names used in the FEM results databases and builds per-layer column
 * names by joining a "LAYER" prefix, a layer index and a suffix. Three lookup methods turn a
 * motion component into a small record holding the names for that direction, so a caller chooses
 * X, Y or Z once and then reads named fields. Time-history and spectra lookups return suffixes
 * that still need GetLayerColumn, while the profile-peak lookup returns complete column names.
 */
namespace DeepSoilProject.FEM;

public static class FemDatabaseLabels
{
    /// <summary>
    /// Each row of this table names one shard database file and the inclusive first and last layer
    /// it stores; FemShardDatabaseAccessor reads it ordered by first layer.
    /// </summary>
    public const string ShardIndexTable = "SHARD_INDEX";

    public const string ShardFileColumn = "SHARD_FILE";

    public const string FirstLayerColumn = "FIRST_LAYER";

    public const string LastLayerColumn = "LAST_LAYER";

    public const string TimeHistoriesTable = "TIME_HISTORIES";

    public const string ResponseSpectraTable = "RESPONSE_SPECTRA";

    public const string FourierAmplitudeSpectraTable = "FOURIER_AMPLITUDE_SPECTRA";

    public const string ProfilesTable = "PROFILES";

    public const string TimeColumn = "TIME";

    public const string PeriodColumn = "PERIOD";

    public const string FrequencyColumn = "FREQUENCY";

    public const string LayerNumberColumn = "LAYER_NUMBER";

    public const string DepthLayerTopColumn = "DEPTH_LAYER_TOP";

    public const string PgaTotalXColumn = "PGA_TOTAL_X";

    public const string PgaTotalYColumn = "PGA_TOTAL_Y";

    public const string PgaTotalZColumn = "PGA_TOTAL_Z";

    public const string PgaTotalLegacyColumn = "PGA_TOTAL";

    public const string PgvRelativeXColumn = "PGV_RELATIVE_X";

    public const string PgvRelativeYColumn = "PGV_RELATIVE_Y";

    public const string PgvRelativeZColumn = "PGV_RELATIVE_Z";

    public const string MinDispRelativeXColumn = "MIN_DISP_RELATIVE_X";

    public const string MaxDispRelativeXColumn = "MAX_DISP_RELATIVE_X";

    public const string MinDispRelativeYColumn = "MIN_DISP_RELATIVE_Y";

    public const string MaxDispRelativeYColumn = "MAX_DISP_RELATIVE_Y";

    public const string MinDispRelativeZColumn = "MIN_DISP_RELATIVE_Z";

    public const string MaxDispRelativeZColumn = "MAX_DISP_RELATIVE_Z";

    public const string MinDispRelativeLegacyColumn = "MIN_DISP_RELATIVE";

    public const string MaxDispRelativeLegacyColumn = "MAX_DISP_RELATIVE";

    public const string DepthLayerMidColumn = "DEPTH_LAYER_MID";

    public const string InitialEffectiveStressColumn = "INITIAL_EFFECTIVE_STRESS";

    public const string MaxPwpRatioColumn = "MAX_PWP_RATIO";

    /// <summary>
    /// Suffixes are not full column names; they follow "LAYER{n}_". The X-direction motion suffixes
    /// carry no axis tag, while the Y and Z ones end in _Y or _Z.
    /// </summary>
    public const string AccelSuffix = "ACCEL";

    public const string AccelYSuffix = "ACCEL_Y";

    public const string AccelZSuffix = "ACCEL_Z";

    public const string VelSuffix = "VEL";

    public const string VelYSuffix = "VEL_Y";

    public const string VelZSuffix = "VEL_Z";

    public const string DispSuffix = "DISP";

    public const string DispYSuffix = "DISP_Y";

    public const string DispZSuffix = "DISP_Z";

    public const string AriasSuffix = "ARIAS";

    public const string AriasZSuffix = "ARIAS_Z";

    public const string StrainXzSuffix = "STRAIN_XZ";

    public const string StrainYzSuffix = "STRAIN_YZ";

    public const string StrainXySuffix = "STRAIN_XY";

    public const string StressXzSuffix = "STRESS_XZ";

    public const string StressYzSuffix = "STRESS_YZ";

    public const string StressXySuffix = "STRESS_XY";

    public const string PwpSuffix = "PWP";

    public const string EffStressVSuffix = "EFF_STRESS_V";

    public const string RsXSuffix = "RS_X";

    public const string RsYSuffix = "RS_Y";

    public const string RsZSuffix = "RS_Z";

    public const string FasXSuffix = "FAS_X";

    public const string FasYSuffix = "FAS_Y";

    public const string FasZSuffix = "FAS_Z";

    public const string FasRatioXSuffix = "FAS_RATIO_X";

    public const string FasRatioYSuffix = "FAS_RATIO_Y";

    public const string FasRatioZSuffix = "FAS_RATIO_Z";

    /// <summary>
    /// Unlike the suffixes above, these per-direction peak names are complete column names and are
    /// used without a layer prefix.
    /// </summary>
    public const string MaxStrainXzColumn = "MAX_STRAIN_XZ";

    public const string MaxStrainYzColumn = "MAX_STRAIN_YZ";

    public const string MaxStrainXyColumn = "MAX_STRAIN_XY";

    public const string MaxStressRatioXzColumn = "MAX_STRESS_RATIO_XZ";

    public const string MaxStressRatioYzColumn = "MAX_STRESS_RATIO_YZ";

    public const string MaxStressRatioXyColumn = "MAX_STRESS_RATIO_XY";

    public const string LayerPrefix = "LAYER";

    /// <summary>
    /// The index is inserted exactly as given, with no padding and no range check; for example,
    /// layer 3 with suffix "ACCEL" gives "LAYER3_ACCEL", and layer 12 with "RS_X" gives
    /// "LAYER12_RS_X".
    /// </summary>
    public static string GetLayerColumn(int layerIndex, string suffix)
    {
        return $"{LayerPrefix}{layerIndex}_{suffix}";
    }

    /// <summary>
    /// Shear strain and stress follow the plane for each direction: X uses XZ, Y uses YZ and Z uses
    /// XY. Any component value other than X, Y or Z throws ArgumentOutOfRangeException.
    /// </summary>
    public static FemTimeHistoryColumns GetTimeHistoryColumns(FemMotionComponent component)
    {
        return component switch
        {
            FemMotionComponent.X => new(AccelSuffix, VelSuffix, DispSuffix, AriasSuffix, StrainXzSuffix, StressXzSuffix),
            FemMotionComponent.Y => new(AccelYSuffix, VelYSuffix, DispYSuffix, AriasSuffix, StrainYzSuffix, StressYzSuffix),
            FemMotionComponent.Z => new(AccelZSuffix, VelZSuffix, DispZSuffix, AriasZSuffix, StrainXySuffix, StressXySuffix),
            _ => throw new ArgumentOutOfRangeException(nameof(component))
        };
    }

    /// <summary>
    /// The fields come back as full column names, not suffixes, so passing them to GetLayerColumn
    /// would produce names that do not match these constants.
    /// </summary>
    public static FemProfilePeakColumns GetProfilePeakColumns(FemMotionComponent component)
    {
        return component switch
        {
            FemMotionComponent.X => new(MaxStrainXzColumn, MaxStressRatioXzColumn),
            FemMotionComponent.Y => new(MaxStrainYzColumn, MaxStressRatioYzColumn),
            FemMotionComponent.Z => new(MaxStrainXyColumn, MaxStressRatioXyColumn),
            _ => throw new ArgumentOutOfRangeException(nameof(component))
        };
    }

    /// <summary>
    /// Each direction gets its response-spectrum, Fourier-amplitude and Fourier-ratio suffixes, and
    /// each is meant to be combined with a layer index through GetLayerColumn.
    /// </summary>
    public static FemSpectraColumns GetSpectraColumns(FemMotionComponent component)
    {
        return component switch
        {
            FemMotionComponent.X => new(RsXSuffix, FasXSuffix, FasRatioXSuffix),
            FemMotionComponent.Y => new(RsYSuffix, FasYSuffix, FasRatioYSuffix),
            FemMotionComponent.Z => new(RsZSuffix, FasZSuffix, FasRatioZSuffix),
            _ => throw new ArgumentOutOfRangeException(nameof(component))
        };
    }
}

/// <summary>
/// Field order matches the positional arguments in GetTimeHistoryColumns, so reordering these
/// parameters silently swaps which suffix lands in which field.
/// </summary>
public readonly record struct FemTimeHistoryColumns(
    string Accel,
    string Velocity,
    string Displacement,
    string Arias,
    string Strain,
    string Stress);

/// <summary>
/// Holds complete column names for one direction's peak strain and peak stress ratio, as returned
/// by GetProfilePeakColumns.
/// </summary>
public readonly record struct FemProfilePeakColumns(
    string MaxStrain,
    string MaxStressRatio);

public readonly record struct FemSpectraColumns(
    string Rs,
    string Fas,
    string FasRatio);
