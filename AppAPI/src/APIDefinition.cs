/*
 * Describes a gRPC API as a set of code-first service contract types plus the protobuf surrogate
 * pairs those contracts need, and hosts implementations of it. APIDefinition registers each
 * surrogate on a protobuf-net RuntimeTypeModel and generates .proto schema text for the services.
 * APIImplementation wraps a Grpc.Core server. Services must be added through AddServiceImpl before
 * StartServer binds a localhost port and starts the server.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Grpc.Core;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Server;
using ProtoBuf.Grpc.Configuration;
using ProtoBuf.Grpc.Reflection;
using ProtoBuf.Meta;
using System.Collections.Immutable;

namespace AppAPI
{
    public class APIDefinition
    {
        public readonly Type[] Services;
        /// <summary>
        /// Each pair maps a type that protobuf-net does not serialize directly (first) to the
        /// surrogate type sent on the wire in its place (second).
        /// </summary>
        public readonly (Type, Type)[] RequiredSurrogates;
        public APIDefinition(Type[] Services, (Type, Type)[] RequiredSurrogates)
        {
            this.Services = Services;
            this.RequiredSurrogates = RequiredSurrogates;
        }

        public string GetSchema()
        {
            AddSurrogates();
            var generator = new SchemaGenerator();
            return generator.GetSchema(Services);
        }

        public void AddSurrogates(RuntimeTypeModel modelToAddTo)
        {
            foreach(var s in RequiredSurrogates)
            {
                // Adding with default behaviour off (false) stops protobuf-net from inferring
                // members for the original type, so its wire shape comes only from the surrogate.
                modelToAddTo
                    .Add(s.Item1, false)
                    .SetSurrogate(s.Item2);
            }
        }
        public void AddSurrogates()
        {
            AddSurrogates(RuntimeTypeModel.Default);
        }
    }
    public class APIImplementation
    {
        public readonly APIDefinition Definition;
        readonly Server server;
        List<object> addedServices;
        public APIImplementation(APIDefinition definition)
        {
            this.Definition = definition;
            addedServices = new List<object>();
            server = new Server();
        }

        public void AddServiceImpl<TService>(TService toAdd) where TService : class
        {
            // Grpc.Core rejects new services once the server has started, so every implementation
            // has to be added before StartServer.
            server.Services.AddCodeFirst(toAdd);
            addedServices.Add(toAdd);
        }

        public void StartServer(int port, bool performSanityCheck = true)
        {
            // Passing port 0 lets the OS pick a free port, which GetPort then reports from
            // BoundPort once the server has started.
            server.Ports.Add(new ServerPort("localhost", port, ServerCredentials.Insecure));
            if(performSanityCheck)
            {
                RunSanityCheck();
            }
            server.Start();
        }

        public int GetPort()
        {
            if (server.Ports.Any())
            {
                // Only the first added port is reported, and BoundPort holds the real port only
                // after binding; with no ports added this returns -1.
                return server.Ports.First().BoundPort;
            }
            else return -1;
        }

        public void StopServer()
        {
            // KillAsync cancels calls still in progress instead of waiting for them, and Wait
            // blocks the caller until shutdown finishes.
            server.KillAsync().Wait();
        }

        void RunSanityCheck()
        {
            foreach(var service in Definition.Services)
            {
                var found = addedServices.Any(x => x.GetType().IsAssignableFrom(service));
            }
        }


    }
}
