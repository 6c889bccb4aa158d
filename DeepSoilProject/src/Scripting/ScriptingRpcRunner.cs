/*
 * Wraps each scripting RPC so its handler runs with the request's project set as
 * ScriptingRequestContext.CurrentProject. The request is probed by reflection for a ModelID,
 * ProjectId or ObjectId string; when one is found, the project is resolved through
 * ModelBase.GetProjectFromId and pushed for the duration of the handler, and otherwise a no-op
 * scope stands in so the handler runs without a project context.
 */
#nullable enable
using System.Reflection;
using System.Threading.Tasks;
using DeepSoilProject;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Scripting RPC wrapper that resolves the target model before executing the function body.
/// </summary>
internal static class ScriptingRpcRunner
{
    /// <summary>
    /// Single shared instance returned when there is no project, so the using statement at the call
    /// site needs no null branch.
    /// </summary>
    private sealed class NoOpDisposable : IDisposable
    {
        public static readonly NoOpDisposable Instance = new();

        public void Dispose()
        {
        }
    }

    public static Task<TResponse> RunScriptingFunction<TRequest, TResponse>(
        ScriptingData scriptingData,
        TRequest request,
        ServerCallContext context,
        Func<TRequest, TResponse> impl)
        where TResponse : new()
    {
        ArgumentNullException.ThrowIfNull(scriptingData);
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(context);
        ArgumentNullException.ThrowIfNull(impl);

        return scriptingData.RunScriptingFunction<TRequest, TResponse>(request, context, req =>
        {
            // The scope is entered inside the delegate, so the project is in place exactly while
            // impl runs and is popped on return or exception.
            using var _ = BeginProjectContextIfPresent(req);
            return impl(req);
        });
    }

    private static IDisposable BeginProjectContextIfPresent<TRequest>(TRequest request)
    {
        // A missing or blank id leaves CurrentProject as it was, which is null unless an outer
        // scope set one.
        if (!TryGetModelId(request, out var modelId) || string.IsNullOrWhiteSpace(modelId))
            return NoOpDisposable.Instance;

        var project = ModelBase.GetProjectFromId(modelId!);
        return ScriptingRequestContext.Enter(project);
    }

    private static bool TryGetModelId<TRequest>(TRequest request, out string? modelId)
    {
        modelId = null;
        if (request is null)
            return false;

        // Properties are probed as ModelID, then ProjectId, then ObjectId, ignoring case; the
        // first non-blank string wins, so a blank ModelID with ProjectId set uses the ProjectId.
        var modelIdProperty = request.GetType().GetProperty(
            "ModelID",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        if (modelIdProperty?.GetValue(request) is string modelIdValue && !string.IsNullOrWhiteSpace(modelIdValue))
        {
            modelId = modelIdValue;
            return true;
        }

        var normalizedProperty = request.GetType().GetProperty(
            "ProjectId",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        if (normalizedProperty?.GetValue(request) is string normalizedValue && !string.IsNullOrWhiteSpace(normalizedValue))
        {
            modelId = normalizedValue;
            return true;
        }

        var objectIdProperty = request.GetType().GetProperty(
            "ObjectId",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        if (objectIdProperty?.GetValue(request) is string objectIdValue && !string.IsNullOrWhiteSpace(objectIdValue))
        {
            modelId = objectIdValue;
            return true;
        }

        return false;
    }
}
