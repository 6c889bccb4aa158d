using System.Collections.Generic;
using ResultsServiceDefinition;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject.Scripting;

/// <summary>Result for loading profile results into a <see cref="DataTable"/>.</summary>
public sealed class ScriptingProfileResultsLoadResult
{
    /// <summary>
    /// Defaults to an empty table so callers never see null when loading produced nothing.
    /// </summary>
    public DataTable Table { get; init; } = new();

    /// <summary>
    /// Never null; an empty array means the load raised no warnings.
    /// </summary>
    public IReadOnlyList<string> Warnings { get; init; } = System.Array.Empty<string>();
}

/// <summary>Layer row for scripting property snapshots.</summary>
public sealed class ScriptingResultLayerEntry
{
    /// <summary>
    /// Starts at 1, not 0, as the name states.
    /// </summary>
    public int Index1Based { get; init; }

    public string LayerId { get; init; } = string.Empty;

    public string Name { get; init; } = string.Empty;

    public bool IsTopOfRock { get; init; }
}

/// <summary>Motion queue entry; <see cref="SourceMotionName"/> is empty when not applicable.</summary>
public sealed class ScriptingResultMotionEntry
{
    public eMotionVMType MotionType { get; init; }

    public string MotionName { get; init; } = string.Empty;

    /// <summary>
    /// Empty rather than null when the motion has no source, so callers test for empty.
    /// </summary>
    public string SourceMotionName { get; init; } = string.Empty;
}
