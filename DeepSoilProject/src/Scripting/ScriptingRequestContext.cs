#nullable enable
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using DeepSoilProject;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Maps project ids to open projects. Every access to the map goes through Sync, so registration
/// from several threads stays consistent.
/// </summary>
internal static class ScriptingProjectRegistry
{
    private static readonly object Sync = new();
    private static readonly Dictionary<string, Project> OpenProjects = new(StringComparer.Ordinal);

    public static void Register(string projectId, Project project)
    {
        if (string.IsNullOrWhiteSpace(projectId))
            throw new ArgumentException("projectId is required.", nameof(projectId));

        lock (Sync)
        {
            // Registering an id that is already present replaces the earlier project instead of
            // throwing.
            OpenProjects[projectId] = project;
        }
    }

    public static void Unregister(string projectId)
    {
        // A blank id can never have been registered, so there is nothing to remove.
        if (string.IsNullOrWhiteSpace(projectId))
            return;

        lock (Sync)
        {
            OpenProjects.Remove(projectId);
        }
    }
}

public static class ScriptingRequestContext
{
    /// <summary>
    /// AsyncLocal gives each async flow its own stack, so concurrent requests never see each
    /// other's project. The stack is immutable, so a child flow's Enter makes its own copy instead
    /// of pushing onto its parent's. Nested Enter calls stack, and the innermost one wins.
    /// </summary>
    private static readonly AsyncLocal<ImmutableStack<Project>?> _projectStack = new();

    public static Project? CurrentProject
    {
        get
        {
            var stack = _projectStack.Value;
            return stack is { IsEmpty: false } ? stack.Peek() : null;
        }
    }

    public static IDisposable Enter(Project project)
    {
        ArgumentNullException.ThrowIfNull(project);

        _projectStack.Value = (_projectStack.Value ?? ImmutableStack<Project>.Empty).Push(project);

        return new Scope();
    }

    private sealed class Scope : IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            // A second Dispose must not pop the scope that an outer caller still holds.
            if (_disposed)
                return;

            _disposed = true;
            var stack = _projectStack.Value;
            // Guards against a flow that never pushed onto its stack, such as one whose stack was
            // created elsewhere.
            if (stack is { IsEmpty: false })
            {
                _projectStack.Value = stack.Pop();
            }
        }
    }
}
