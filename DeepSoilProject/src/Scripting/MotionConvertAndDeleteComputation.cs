/*
 * Immutable result records: one holds a converted motion with its file path and name, the other
 * the motion names that were deleted or failed.
 */
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoil.ViewModels;

namespace DeepSoilProject.Scripting;

internal readonly record struct MotionConvertComputation(
    string FilePath,
    string MotionName,
    MotionVM Motion);

internal readonly record struct DeleteMotionsComputation(
    IReadOnlyList<string> DeletedMotionNames,
    IReadOnlyList<string> FailedMotionNames);
