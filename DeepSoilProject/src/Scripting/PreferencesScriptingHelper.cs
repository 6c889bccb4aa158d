/*
 * Reads and writes application preferences for scripting RPCs through a preferences object
 * obtained with a WeakReferenceMessenger request. Each setter fetches the preferences, changes one
 * field, saves, and returns the value read back from the object. All accessors except
 * GetMaxConcurrentAnalyses fail with FailedPrecondition when no preferences come back.
 */
using CommunityToolkit.Mvvm.Messaging;
using Grpc.Core;
using System;
using CommonMessages;
using System.IO;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Shared helpers for preferences RPCs.
/// </summary>
internal static class PreferencesScriptingHelper
{
    public static bool GetIsMetric() => RequirePreferences().isMetric;

    public static bool SetIsMetric(bool isMetric)
    {
        var preferences = RequirePreferences();
        preferences.isMetric = isMetric;
        preferences.SavePreferences();
        return preferences.isMetric;
    }

    public static int GetMaxConcurrentAnalyses()
    {
        // Unlike the other accessors, this one does not fail without preferences; it falls back to
        // the machine's processor count.
        return TryGetPreferences()?.GetEffectiveMaxConcurrentAnalyses() ?? Environment.ProcessorCount;
    }

    public static int SetMaxConcurrentAnalyses(int maxConcurrentAnalyses)
    {
        var preferences = RequirePreferences();
        // Clamped to the range 1 through 256 before storing, so 0 becomes 1 and 1000 becomes 256.
        // The return value is the effective value as the preferences compute it, not the clamped
        // input.
        var clamped = Math.Clamp(maxConcurrentAnalyses, 1, 256);
        preferences.maxConcurrentAnalyses = clamped;
        preferences.SavePreferences();
        return preferences.GetEffectiveMaxConcurrentAnalyses();
    }

    public static string GetWorkingDirectory() => RequirePreferences().workingDirectory ?? string.Empty;

    public static string SetWorkingDirectory(string workingDirectory)
    {
        var preferences = RequirePreferences();
        var normalized = NormalizeWorkingDirectory(workingDirectory);
        preferences.workingDirectory = normalized;
        preferences.SavePreferences();
        return preferences.workingDirectory ?? string.Empty;
    }

    private static DeepSoilPreferences? TryGetPreferences()
    {
        // Null when the reply carries no preferences; callers choose whether to fall back or to
        // throw.
        return WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
    }

    private static DeepSoilPreferences RequirePreferences()
    {
        var preferences = TryGetPreferences();
        if (preferences is null)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "RSSeismic preferences are not available."));
        }

        return preferences;
    }

    private static string NormalizeWorkingDirectory(string? workingDirectory)
    {
        // Blank input clears the setting by storing an empty string instead of failing.
        if (string.IsNullOrWhiteSpace(workingDirectory))
        {
            return string.Empty;
        }

        // A relative path resolves against the process's current directory. The stored value is
        // the trimmed absolute path, and that directory must already exist.
        var fullPath = System.IO.Path.GetFullPath(workingDirectory.Trim());
        if (!System.IO.Directory.Exists(fullPath))
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Working directory does not exist: {fullPath}"));
        }

        return fullPath;
    }
}
