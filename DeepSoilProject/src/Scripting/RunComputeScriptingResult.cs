/*
 * Holds the outcome of a scripted compute run: success and partial-success flags plus an error
 * message.
 */
namespace DeepSoilProject.Scripting;

public readonly record struct RunComputeScriptingResult(bool Success, bool PartialSuccess, string ErrorMessage);
