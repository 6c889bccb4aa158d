/*
 * Turns errors into the "[StatusCode] message" strings that scripting responses carry in their
 * ErrorMessage fields. An RpcException keeps its own status code, and any other exception is
 * reported as Internal. Free-text compute failures are mapped to a status by their wording.
 */
using System;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class ScriptingServiceErrors
{
    /// <summary>
    /// When the status detail is blank, the code name is used as the message. A NotFound status
    /// with empty detail therefore gives "[NotFound] NotFound".
    /// </summary>
    public static string FromRpcException(RpcException ex)
    {
        var message = string.IsNullOrWhiteSpace(ex.Status.Detail)
            ? ex.Status.StatusCode.ToString()
            : ex.Status.Detail;

        return Format(ex.Status.StatusCode, message);
    }

    public static string FromException(Exception ex)
    {
        if (ex is RpcException rpcException)
        {
            return FromRpcException(rpcException);
        }

        return Internal(ex.Message);
    }

    public static string InvalidArgument(string message) => Format(StatusCode.InvalidArgument, message);
    public static string NotFound(string message) => Format(StatusCode.NotFound, message);
    public static string FailedPrecondition(string message) => Format(StatusCode.FailedPrecondition, message);
    public static string Internal(string message) => Format(StatusCode.Internal, message);

    /// <summary>
    /// Blank text maps to Internal with a fixed message. Text containing "timed out" in any case
    /// maps to DeadlineExceeded, and all other text maps to Aborted. "timed out" is tested first,
    /// so text containing both phrases maps to DeadlineExceeded.
    /// </summary>
    public static string FormatComputeFailure(string message)
    {
        if (string.IsNullOrWhiteSpace(message))
        {
            return Internal("Compute finished without a result.");
        }

        if (message.Contains("timed out", StringComparison.OrdinalIgnoreCase))
        {
            return Format(StatusCode.DeadlineExceeded, message);
        }

        if (message.Contains("cancelled", StringComparison.OrdinalIgnoreCase))
        {
            return Format(StatusCode.Aborted, message);
        }

        return Format(StatusCode.Aborted, message);
    }

    /// <summary>
    /// Format(StatusCode.InvalidArgument, "x") gives "[InvalidArgument] x".
    /// </summary>
    public static string Format(StatusCode statusCode, string message) =>
        $"[{statusCode}] {message}";
}
