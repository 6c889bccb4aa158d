using System.Collections.Generic;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Internal helper result for importing boreholes from RSLog.
/// </summary>
internal readonly record struct RSLogImportBoreholesComputation(
    bool Success,
    string ErrorMessage,
    IReadOnlyList<string> ImportedProfileNames,
    IReadOnlyList<string> FailedBoreholeIds,
    IReadOnlyList<string> Warnings);
