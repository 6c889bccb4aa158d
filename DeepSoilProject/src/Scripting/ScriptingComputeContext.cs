/*
 * Tracks active compute sections with an atomic counter, so IsActive stays true until every Enter
 * is paired with an Exit.
 */
namespace DeepSoilProject.Scripting;

internal static class ScriptingComputeContext
{
    private static int _activeComputeCount;

    public static bool IsActive => Interlocked.CompareExchange(ref _activeComputeCount, 0, 0) > 0;

    public static void Enter() => Interlocked.Increment(ref _activeComputeCount);

    public static void Exit() => Interlocked.Decrement(ref _activeComputeCount);
}
