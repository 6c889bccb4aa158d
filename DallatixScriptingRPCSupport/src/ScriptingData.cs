using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using System.Windows;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Provides an interface to store data useful for scripting and a method to pass in a lambda to be evaluated off the UI thread 
    /// (at the correct point in the execution of the program)
    /// </summary>
    public class ScriptingData
    {

        private SynchronizationContext _mainSyncContext;
        private ObjectReferences _objectReferences;
        /// <summary>
        /// True only while ExecuteScriptingMethod runs on the UI thread; UserNotifier reads it to
        /// choose between a dialog and a client report.
        /// </summary>
        private bool _isHandlingScriptingRequest;

        public ScriptingData(SynchronizationContext mainSyncContext)
        {
            _isHandlingScriptingRequest = false;
            LogMessages = new List<LogMessage>();
            RpcExceptions = new List<RpcException>();
            _objectReferences = new ObjectReferences();
            _mainSyncContext = mainSyncContext;
        }

        public bool IsHandlingScriptingRequest
        {
            get
            {
                return _isHandlingScriptingRequest;
            }
        }
        public List<LogMessage> LogMessages { get; }

        public List<RpcException> RpcExceptions { get; }

        public ObjectReferences ObjectReferences
        {
            get
            {
                return _objectReferences;
            }
        }

        /// <summary>
        /// Run a scripting command on the UI thread and wait for it to finish.
        /// </summary>
        /// <param name="toRun">The lambda to run</param>
        /// <typeparam name="ResponseType">The type of the scripting data you want to return from the lambda</typeparam>
        /// <returns>Scripting data that was written to by the lambda</returns>
        public Task<ResponseType> RunScriptingFunction<RequestType, ResponseType>(RequestType input, ServerCallContext context, Func<RequestType, ResponseType> toRun)
            where ResponseType : new()
        {
            // If toRun throws, this default instance is returned, and the error travels in
            // context.Status.
            ResponseType returnValue = new ResponseType();
            // Send blocks the gRPC thread until the lambda has run on the UI thread, so
            // returnValue is set before it is read.
            _mainSyncContext.Send(_ => ExecuteScriptingMethod(context, () =>
            {
                returnValue = toRun(input);
            }), null);
            return Task.FromResult(returnValue);
        }

        private void ExecuteScriptingMethod(ServerCallContext context, Action action)
        {
            _isHandlingScriptingRequest = true;
            try
            {
                action();
            }
            catch (RpcException ex)
            {
                // An RpcException thrown by the lambda carries its own status to the client.
                context.Status = ex.Status;
            }
            catch (Exception ex)
            {
                context.Status = new Status(StatusCode.Internal, "An exception occurred internally and was not handled by the service.\n" +
                    "Please contact customer support for assistance.\n\n" +
                    $"Error Message: {ex.Message}\n\nStack Trace: {ex.StackTrace}");
            }
            finally
            {
                // Messages are copied into trailers and then cleared, so none carry over into the
                // next request.
                foreach (LogMessage msg in LogMessages)
                {
                    context.ResponseTrailers.Add(new Metadata.Entry(msg.Type, msg.Message));
                }
                LogMessages.Clear();

                // A queued error replaces any status set by the catch blocks above.
                if (RpcExceptions.Any())
                {
                    //Only throw the first exception, since gRPC only allows 1 status to be sent through
                    context.Status = RpcExceptions.First().Status;
                    RpcExceptions.Clear();
                }
                // Reset in finally so a throwing lambda cannot leave later UI dialogs suppressed.
                _isHandlingScriptingRequest = false;
            }
        }

    }
}
