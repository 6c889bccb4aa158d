using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeepSoilProject.ViewModels.Motions;

/// <summary>
/// Tracks errors during workflow execution in a thread-safe manner.
/// Errors are organized by profile name and motion name.
/// </summary>
/// <remarks>
/// Primary input: Error messages from workflow status items
/// Primary output: Formatted error summary for logging or display
/// Dependencies: None
/// </remarks>
public class ResultsErrorTracker
{
    /// <summary>
    /// Keyed profile name, then motion name, then the set of distinct messages. Every access goes
    /// through _lock because none of these collections is thread-safe.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, HashSet<string>>> _errorMap = new();
    private readonly object _lock = new();

    /// <summary>
    /// Logs an error for a specific profile and motion combination.
    /// </summary>
    /// <param name="profileName">The name of the profile.</param>
    /// <param name="motionName">The name of the motion.</param>
    /// <param name="errorMessage">The error message.</param>
    public void Log(string profileName, string motionName, string errorMessage)
    {
        lock (_lock)
        {
            // Inner containers are created on the first error for a key, so no profile or motion
            // ever maps to an empty set.
            if (!_errorMap.TryGetValue(profileName, out var motionDict))
            {
                motionDict = new Dictionary<string, HashSet<string>>();
                _errorMap[profileName] = motionDict;
            }

            if (!motionDict.TryGetValue(motionName, out var errorSet))
            {
                errorSet = new HashSet<string>();
                motionDict[motionName] = errorSet;
            }

            // HashSet drops a message already logged for this profile and motion, so repeated
            // failures appear once.
            errorSet.Add(errorMessage);
        }
    }

    /// <summary>
    /// Gets a value indicating whether any errors have been logged.
    /// </summary>
    public bool HasErrors
    {
        get
        {
            lock (_lock)
            {
                return _errorMap.Count > 0;
            }
        }
    }

    /// <summary>
    /// Gets a copy of all errors organized by profile and motion.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IReadOnlyCollection<string>>> Errors
    {
        get
        {
            lock (_lock)
            {
                // The outer and inner dictionaries are new, but each message set is handed out as
                // the same live HashSet, so a caller enumerating it while Log adds to it can hit a
                // collection-modified exception.
                return _errorMap.ToDictionary(
                    profile => profile.Key,
                    profile => (IReadOnlyDictionary<string, IReadOnlyCollection<string>>)
                        profile.Value.ToDictionary(
                            motion => motion.Key,
                            motion => (IReadOnlyCollection<string>)motion.Value));
            }
        }
    }

    /// <summary>
    /// Gets a formatted string summary of all errors.
    /// </summary>
    /// <returns>A multi-line string containing all errors, or empty string if no errors.</returns>
    public string GetSummary(string headerMessage)
    {
        lock (_lock)
        {
            // HasErrors takes _lock again; this works because C# lock is reentrant on the same
            // thread.
            if (!HasErrors)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.AppendLine(headerMessage);
            sb.AppendLine();

            // Dictionary enumeration order is not guaranteed, so profiles, motions and messages
            // may not appear in the order they were logged.
            foreach (var profile in _errorMap)
            {
                sb.AppendLine($"Profile '{profile.Key}':");
                foreach (var motion in profile.Value)
                {
                    sb.AppendLine($"  Motion '{motion.Key}':");
                    foreach (var error in motion.Value)
                    {
                        sb.AppendLine($"    - {error}");
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
