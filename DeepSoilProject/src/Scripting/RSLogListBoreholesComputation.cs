using System.Collections.Generic;
using RSLogServiceDefinition;

namespace DeepSoilProject.Scripting;

/// <summary>Internal helper result for listing boreholes in an RSLog project.</summary>
internal readonly record struct RSLogListBoreholesComputation(
    bool Success,
    string ErrorMessage,
    IReadOnlyList<RSLogBoreholeInfo> Boreholes);
