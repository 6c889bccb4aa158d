
namespace DeepSoilProject.Scripting;

// --- Motion Database ---

/// <summary>
/// Results of searching the motion database.
/// </summary>
/// <param name="Records">Matching database record metadata.</param>
internal readonly record struct SearchDatabaseRecordsComputation(
    System.Collections.Generic.IReadOnlyList<MotionManagerServiceDefinition.DatabaseRecordInfo> Records);

#pragma warning disable RSEXP0031 // Result type must have Display attribute on all properties
/// <summary>
/// Results of importing database records.
/// </summary>
/// <param name="ImportedMotionNames">Names of the imported motions.</param>
/// <param name="FailedRecordIds">IDs of records that failed to import.</param>
internal readonly record struct ImportDatabaseRecordsComputation(
    System.Collections.Generic.IReadOnlyList<string> ImportedMotionNames,
    System.Collections.Generic.IReadOnlyList<string> FailedRecordIds);
#pragma warning restore RSEXP0031

// --- Motion Matching ---

#pragma warning disable RSEXP0031 // Result type must have Display attribute on all properties
/// <summary>
/// Results of discovering motion pairs in a folder.
/// </summary>
/// <param name="FolderPath">The folder that was scanned.</param>
/// <param name="Pairs">The motion pairs found in the folder.</param>
internal readonly record struct DiscoverMotionPairsComputation(
    string FolderPath,
    System.Collections.Generic.IReadOnlyList<MotionServiceDefinition.MotionPairEntry> Pairs);

/// <summary>
/// Results of matching motions to target spectra.
/// </summary>
/// <param name="SavedMotionNames">Names of successfully imported motions.</param>
/// <param name="FailedPairIds">IDs of failed matching attempts.</param>
/// <param name="ScaleFactors">Name and scale factor for each motion.</param>
internal readonly record struct MatchToTargetSpectraComputation(
    System.Collections.Generic.IReadOnlyList<string> SavedMotionNames,
    System.Collections.Generic.IReadOnlyList<string> FailedPairIds,
    System.Collections.Generic.IReadOnlyList<(string MotionName, double ScaleFactor)> ScaleFactors);
#pragma warning restore RSEXP0031

// --- Target Spectra ---

/// <summary>
/// Results of getting target spectra.
/// </summary>
/// <param name="TargetSpectra">Target spectra data.</param>
internal readonly record struct GetTargetSpectraComputation(
    MotionManagerServiceDefinition.TargetSpectra TargetSpectra);
