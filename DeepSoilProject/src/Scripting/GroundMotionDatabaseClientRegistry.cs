/*
 * Keeps a process-wide map from each ground-motion database to the client registered for it, with
 * one lock guarding access. Register adds a client or replaces one already there. Require returns
 * the client or throws Unauthenticated, so Register must run first for that database. Both reject
 * Unspecified with InvalidArgument. Clear removes every client.
 */
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Maps <see cref="MotionManagerServiceDefinition.GroundMotionDatabase"/> to an authenticated
/// <see cref="IGroundMotionDatabaseClient"/>.
/// </summary>
internal static class GroundMotionDatabaseClientRegistry
{
    /// <summary>
    /// Used as the status detail when Require finds no client.
    /// </summary>
    internal const string NotAuthenticatedMessage = "Database is not authenticated. Call authenticateDatabase first.";

    private static readonly object Sync = new();
    private static readonly Dictionary<MotionManagerServiceDefinition.GroundMotionDatabase, IGroundMotionDatabaseClient> Clients = new();

    public static void Register(MotionManagerServiceDefinition.GroundMotionDatabase database,
        IGroundMotionDatabaseClient client)
    {
        // A null client throws ArgumentNullException before the database check, not an
        // RpcException.
        ArgumentNullException.ThrowIfNull(client);
        if (database == MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "database is required."));
        }

        lock (Sync)
        {
            // A later registration for the same database replaces the earlier client.
            Clients[database] = client;
        }
    }

    public static IGroundMotionDatabaseClient Require(MotionManagerServiceDefinition.GroundMotionDatabase database)
    {
        if (database == MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "database is required."));
        }

        lock (Sync)
        {
            if (Clients.TryGetValue(database, out var client))
            {
                return client;
            }
        }

        // Thrown after the lock is released, when no client is registered for that database.
        throw new RpcException(new Status(StatusCode.Unauthenticated, NotAuthenticatedMessage));
    }

    /// <summary>Removes all registered clients.</summary>
    public static void Clear()
    {
        lock (Sync)
        {
            Clients.Clear();
        }
    }
}
