using System;
using System.Collections.Generic;
using System.IO;
using Grpc.Core;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// GRPC interface using C#
    /// </summary>
    public class GRPCServer : IRPCServer
    {
        private Server _server;
        private bool _isRunning;
        private int _activePort;
        /// <summary>
        /// Scripting ports are limited to 49152–65535; StartServer and IsPortAvailable reject
        /// anything outside this range.
        /// </summary>
        public const int MinScriptingPort = 49152;
        public const int MaxScriptingPort = 65535;
        /// <summary>
        /// Services are kept here so each call to StartServer can rebuild a fresh Server with all
        /// of them.
        /// </summary>
        private List<ServerServiceDefinition> _services;
        public GRPCServer()
        {
            _isRunning = false;
            _activePort = 0;
            _server = new Server();
            _services = new List<ServerServiceDefinition>();
        }

        /// <summary>
        /// Services added while the server runs are only picked up at the next StartServer.
        /// </summary>
        public void AddServices(IEnumerable<ServerServiceDefinition> newServices)
        {
            foreach (ServerServiceDefinition service in newServices)
            {
                _services.Add(service);
            }
        }

        public bool StartServer(int port, out string errorMessage)
        {
            errorMessage = "";
            // Returns false before any new Server is created, so the running instance is never
            // replaced.
            if (_isRunning)
            {
                errorMessage = "The server is already running.";
                return false;
            }

            if (port < MinScriptingPort || port > MaxScriptingPort)
            {
                errorMessage = $"The port number must be between {MinScriptingPort} and {MaxScriptingPort}. The server will not be started.";
                return false;
            }

            // A new Server is built on each start because a Server that has been shut down is not
            // restarted here.
            _server = new Server();

            foreach (ServerServiceDefinition serviceDefinition in _services)
            {
                _server.Services.Add(serviceDefinition);
            }

            // Binding to localhost without credentials keeps the server reachable from this
            // machine only.
            _server.Ports.Add(new ServerPort("localhost", port, ServerCredentials.Insecure));

            try
            {
                _server.Start();
            }
            catch (IOException e)
            {
                // Only an IOException is caught here; any other exception from Start propagates to
                // the caller.
                errorMessage = $"The server could not be started on port {port.ToString()}. \n Full error: {e.ToString()}";
                return false;
            }
            // The running flag and port are set only after Start succeeds, so a failed start
            // leaves the earlier state unchanged.
            _isRunning = true;
            _activePort = port;
            return true;
        }

        public void StopServer()
        {
            // Blocks until gRPC shutdown finishes; _activePort is kept, but GetActivePort throws
            // once _isRunning is false.
            _server.ShutdownAsync().Wait();
            _isRunning = false;
        }

        public bool IsServerRunning()
        {
            return _isRunning;
        }

        /// <returns>true if the port is available</returns>
        /// <remarks>according to https://grpc.github.io/grpc/csharp/api/Grpc.Core.Server.html, Start() throws IOException if the server can't be 
        /// started on the given port
        /// </remarks>
        public bool IsPortAvailable(int portToCheck)
        {

            //check to see if the port number is in range
            if (portToCheck < MinScriptingPort || portToCheck > MaxScriptingPort)
            {
                return false;
            }

            // special case for our server's port
            if (_activePort == portToCheck && _isRunning == true)
            {
                // Our own server holds this port, so a test bind would fail even though the port
                // is usable by us.
                return true;
            }


            //Attempt to start our server on the port
            Server checkServer = new Server();
            // Binds a short-lived server to the port to check it; the port is free again only
            // after this shutdown completes.
            checkServer.Ports.Add(new ServerPort("localhost", portToCheck, ServerCredentials.Insecure));
            try
            {
                checkServer.Start();
                //if we get here it means the server could be started, so now stop it
                checkServer.ShutdownAsync().Wait();
            }
            catch (IOException)
            {
                //if we catch this exception, the port could not be used
                return false;
            }
            return true;
        }

        public int GetActivePort()
        {
            if (IsServerRunning())
            {
                return _activePort;
            }

            // Callers should check IsServerRunning first; after StopServer there is no active port
            // to return.
            throw new InvalidOperationException("The server is not running, therefore there is no active port.");
        }
    }
}
