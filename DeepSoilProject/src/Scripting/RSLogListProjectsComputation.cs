using System.Collections.Generic;
using RSLogServiceDefinition;

namespace DeepSoilProject.Scripting;

/// <summary>Internal helper result for listing RSLog projects.</summary>
internal readonly record struct RSLogListProjectsComputation(
    bool Success,
    string ErrorMessage,
    IReadOnlyList<RSLogProjectInfo> Projects);
