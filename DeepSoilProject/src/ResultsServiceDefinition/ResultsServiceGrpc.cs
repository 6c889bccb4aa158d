#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace ResultsServiceDefinition {
  public static partial class ResultsService
  {
    /// <summary>
    /// This name is the service prefix of every method path, so clients and servers must agree on
    /// it exactly. Renaming the service or its package on only one side makes every call fail to
    /// match a registered method.
    /// </summary>
    static readonly string __ServiceName = "ResultsServiceDefinition.ResultsService";

    [grpc::BindServiceMethod(typeof(ResultsService), "BindService")]
    public abstract partial class ResultsServiceBase
    {
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetResultsRootResponse> GetResultsRoot(global::ResultsServiceDefinition.GetResultsRootRequest request, grpc::ServerCallContext context)
      {
        // Without an override, GetResultsRoot fails every call with status Unimplemented and an
        // empty detail string. The server stays up and only this call fails, so a subclass may
        // implement just the methods it needs.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.ListResultDatabasesResponse> ListResultDatabases(global::ResultsServiceDefinition.ListResultDatabasesRequest request, grpc::ServerCallContext context)
      {
        // A client sees Unimplemented here until ListResultDatabases is overridden. That status is
        // not the same as a response whose Success field is false. Callers should handle the two
        // cases apart: one means the method is absent, the other means it ran and reported a
        // failure.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetResultDatabasePathResponse> GetResultDatabasePath(global::ResultsServiceDefinition.GetResultDatabasePathRequest request, grpc::ServerCallContext context)
      {
        // GetResultDatabasePath keeps the same default as the other methods: an RpcException with
        // StatusCode.Unimplemented, thrown before any request field is read.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetLayerTimeHistoryTableResponse> GetLayerTimeHistoryTable(global::ResultsServiceDefinition.GetLayerTimeHistoryTableRequest request, grpc::ServerCallContext context)
      {
        // Until GetLayerTimeHistoryTable is overridden, its request's LayerID and other fields are
        // never looked at. An empty or unknown layer produces the same Unimplemented status as a
        // valid one.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetProfileResultsTableResponse> GetProfileResultsTable(global::ResultsServiceDefinition.GetProfileResultsTableRequest request, grpc::ServerCallContext context)
      {
        // Default for GetProfileResultsTable: the call is rejected with Unimplemented and no
        // response message is built, so the client receives no Table or Warnings.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetResultSeriesResponse> GetResultSeries(global::ResultsServiceDefinition.GetResultSeriesRequest request, grpc::ServerCallContext context)
      {
        // Default for GetResultSeries: the call fails with Unimplemented whatever Kind is set,
        // including the zero value of ResultSeriesKind.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetStrainConvergenceTableResponse> GetStrainConvergenceTable(global::ResultsServiceDefinition.GetStrainConvergenceTableRequest request, grpc::ServerCallContext context)
      {
        // Default for GetStrainConvergenceTable: an RpcException with Unimplemented, thrown to the
        // gRPC runtime instead of a faulted task being returned.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.GetRealTimeDisplacementTableResponse> GetRealTimeDisplacementTable(global::ResultsServiceDefinition.GetRealTimeDisplacementTableRequest request, grpc::ServerCallContext context)
      {
        // Default for GetRealTimeDisplacementTable: the call fails with Unimplemented, and the
        // empty string leaves the status detail blank.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.ListResultLayersResponse> ListResultLayers(global::ResultsServiceDefinition.ListResultLayersRequest request, grpc::ServerCallContext context)
      {
        // Default for ListResultLayers: the call is rejected with Unimplemented. A client cannot
        // tell this apart from a server that lacks the method.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.ListResultMotionsResponse> ListResultMotions(global::ResultsServiceDefinition.ListResultMotionsRequest request, grpc::ServerCallContext context)
      {
        // Default for ListResultMotions: the call fails with Unimplemented before ModelID is read.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::ResultsServiceDefinition.ExportReportToPdfResponse> ExportReportToPdf(global::ResultsServiceDefinition.ExportReportToPdfRequest request, grpc::ServerCallContext context)
      {
        // Default for ExportReportToPdf: the call fails with Unimplemented, and nothing is written
        // to OutputPath.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ResultsServiceBase serviceImpl)
    {
      // Each AddMethod pairs a method descriptor with the matching virtual on serviceImpl, so
      // every method of the service is registered even when it is not overridden. A method left
      // out of this chain would be unknown to the server, and would not fall back to the
      // Unimplemented default above. The chain ends in Build, which fixes the definition, so it
      // must be called once per implementation instance before the definition is registered with a
      // server.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_GetResultsRoot, serviceImpl.GetResultsRoot)
          .AddMethod(__Method_ListResultDatabases, serviceImpl.ListResultDatabases)
          .AddMethod(__Method_GetResultDatabasePath, serviceImpl.GetResultDatabasePath)
          .AddMethod(__Method_GetLayerTimeHistoryTable, serviceImpl.GetLayerTimeHistoryTable)
          .AddMethod(__Method_GetProfileResultsTable, serviceImpl.GetProfileResultsTable)
          .AddMethod(__Method_GetResultSeries, serviceImpl.GetResultSeries)
          .AddMethod(__Method_GetStrainConvergenceTable, serviceImpl.GetStrainConvergenceTable)
          .AddMethod(__Method_GetRealTimeDisplacementTable, serviceImpl.GetRealTimeDisplacementTable)
          .AddMethod(__Method_ListResultLayers, serviceImpl.ListResultLayers)
          .AddMethod(__Method_ListResultMotions, serviceImpl.ListResultMotions)
          .AddMethod(__Method_ExportReportToPdf, serviceImpl.ExportReportToPdf).Build();
    }
  }
}
#endregion
