/*
 * Keeps one process-wide RSLog session behind a lock. Register replaces it, Require returns it or
 * fails with a gRPC Unauthenticated error, and Clear drops it so later Require calls fail again.
 */
using Grpc.Core;
using Dallatix.ImportRSLog;

namespace DeepSoilProject.Scripting;

internal sealed class RSLogSession
{
    public required string Server { get; init; }

    public required Dallatix.ImportRSLog.ImportRSLog.Login Login { get; init; }
}

internal static class RSLogSessionRegistry
{
    internal const string NotAuthenticatedMessage =
        "RSLog is not authenticated. Call Authenticate (and VerifyTwoFactor if required) first.";

    private static readonly object Sync = new();

    private static RSLogSession? Session;

    public static void Register(RSLogSession session)
    {
        ArgumentNullException.ThrowIfNull(session);

        lock (Sync)
        {
            // A later Register overwrites any earlier session, since only one is kept.
            Session = session;
        }
    }

    /// <summary>Gets the active session or throws when the caller is not authenticated.</summary>
    public static RSLogSession Require()
    {
        lock (Sync)
        {
            if (Session is not null)
            {
                return Session;
            }
        }

        // Reached only when nothing is registered, either before any Register or after Clear.
        throw new RpcException(new Status(StatusCode.Unauthenticated, NotAuthenticatedMessage));
    }

    public static void Clear()
    {
        lock (Sync)
        {
            Session = null;
        }
    }
}
