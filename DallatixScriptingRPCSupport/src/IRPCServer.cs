using System;
using Grpc.Core;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// GRPCServer implements this; ports outside the scripting range are rejected.
    /// </summary>
    public interface IRPCServer
    {
        /// <summary>
        /// Starts the scripting server on the given <paramref name="port"/>. 
        /// Errors will be returned in <paramref name="errorMessage"/>
        /// </summary>
        /// <returns>true if the server was successfully started on the given port</returns>
        bool StartServer(int port, out string errorMessage);

        /// <summary>
        /// Stops the scripting server.
        /// </summary>
        void StopServer();

        /// <returns>true if the scripting server is running</returns>
        bool IsServerRunning();

        /// <summary>
        /// Determines if scripting server is able to start on the given port.
        /// Note: If the server is already running on the given port, this will return true
        /// </summary>
        /// <returns>true if the port can be used for the scripting server</returns>
        bool IsPortAvailable(int port);

        /// <summary>
        /// Helper function to get the active port to the user.
        /// </summary>
        /// <returns>The current port the scripting server is hosted on.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the server is not running, since there is no active port</exception>
        int GetActivePort();
    }
}
