/*
 * Serves gRPC calls that read and set three preferences: metric units, the maximum number of
 * concurrent analyses, and the working directory. Each public override passes its request to a
 * matching synchronous Impl method and wraps the result in an already completed Task. The Impl
 * method calls PreferencesScriptingHelper and, on success, returns Success = true together with
 * the value the helper returned. Any exception is caught and turned into a response with Success =
 * false and an error message through the Failure helpers. The caller therefore learns of an error
 * from the response body, not from a gRPC error status.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Threading.Tasks;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using CommonMessages;

namespace DeepSoilProject.Scripting;

/// <summary>
/// The six calls follow one pattern. A new preference needs an override, an Impl method and a
/// Failure helper of its own.
/// </summary>
public class PreferencesServiceImpl : PreferencesServiceDefinition.PreferencesService.PreferencesServiceBase
{
	public PreferencesServiceImpl(ScriptingData scriptingData)
	{
		ScriptingData = scriptingData;
	}

	private ScriptingData ScriptingData { get; }

	public override Task<PreferencesServiceDefinition.GetIsMetricResponse> GetIsMetric(
		PreferencesServiceDefinition.GetIsMetricRequest request,
		ServerCallContext context)
	{
		// The Impl method runs on the calling thread before the task is returned, so the reply is
		// already complete when the method exits.
		return Task.FromResult(GetIsMetricImpl());
	}

	public override Task<PreferencesServiceDefinition.SetIsMetricResponse> SetIsMetric(
		PreferencesServiceDefinition.SetIsMetricRequest request,
		ServerCallContext context)
	{
		return Task.FromResult(SetIsMetricImpl(request));
	}

	public override Task<PreferencesServiceDefinition.GetMaxConcurrentAnalysesResponse> GetMaxConcurrentAnalyses(
		PreferencesServiceDefinition.GetMaxConcurrentAnalysesRequest request,
		ServerCallContext context)
	{
		return Task.FromResult(GetMaxConcurrentAnalysesImpl());
	}

	public override Task<PreferencesServiceDefinition.SetMaxConcurrentAnalysesResponse> SetMaxConcurrentAnalyses(
		PreferencesServiceDefinition.SetMaxConcurrentAnalysesRequest request,
		ServerCallContext context)
	{
		return Task.FromResult(SetMaxConcurrentAnalysesImpl(request));
	}

	public override Task<PreferencesServiceDefinition.GetWorkingDirectoryResponse> GetWorkingDirectory(
		PreferencesServiceDefinition.GetWorkingDirectoryRequest request,
		ServerCallContext context)
	{
		return Task.FromResult(GetWorkingDirectoryImpl());
	}

	public override Task<PreferencesServiceDefinition.SetWorkingDirectoryResponse> SetWorkingDirectory(
		PreferencesServiceDefinition.SetWorkingDirectoryRequest request,
		ServerCallContext context)
	{
		return Task.FromResult(SetWorkingDirectoryImpl(request));
	}

	private static PreferencesServiceDefinition.GetIsMetricResponse GetIsMetricImpl()
	{
		try
		{
			// Success and the value are set only if the helper call returns; if it throws, no
			// partial response is built.
			return new PreferencesServiceDefinition.GetIsMetricResponse
			{
				Success = true,
				IsMetric = PreferencesScriptingHelper.GetIsMetric()
			};
		}
		catch (RpcException rpcException)
		{
			return FailureGetIsMetric(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			// Every other exception is caught too, so no exception from the helper leaves the
			// service method.
			return FailureGetIsMetric(ScriptingServiceErrors.FromException(ex));
		}
	}

	private static PreferencesServiceDefinition.SetIsMetricResponse SetIsMetricImpl(
		PreferencesServiceDefinition.SetIsMetricRequest request)
	{
		try
		{
			return new PreferencesServiceDefinition.SetIsMetricResponse
			{
				Success = true,
				IsMetric = PreferencesScriptingHelper.SetIsMetric(request.IsMetric)
			};
		}
		catch (RpcException rpcException)
		{
			return FailureSetIsMetric(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			return FailureSetIsMetric(ScriptingServiceErrors.FromException(ex));
		}
	}

	private static PreferencesServiceDefinition.GetMaxConcurrentAnalysesResponse GetMaxConcurrentAnalysesImpl()
	{
		try
		{
			return new PreferencesServiceDefinition.GetMaxConcurrentAnalysesResponse
			{
				Success = true,
				MaxConcurrentAnalyses = PreferencesScriptingHelper.GetMaxConcurrentAnalyses()
			};
		}
		catch (RpcException rpcException)
		{
			return FailureGetMaxConcurrentAnalyses(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			return FailureGetMaxConcurrentAnalyses(ScriptingServiceErrors.FromException(ex));
		}
	}

	private static PreferencesServiceDefinition.SetMaxConcurrentAnalysesResponse SetMaxConcurrentAnalysesImpl(
		PreferencesServiceDefinition.SetMaxConcurrentAnalysesRequest request)
	{
		try
		{
			return new PreferencesServiceDefinition.SetMaxConcurrentAnalysesResponse
			{
				Success = true,
				MaxConcurrentAnalyses = PreferencesScriptingHelper.SetMaxConcurrentAnalyses(request.MaxConcurrentAnalyses)
			};
		}
		catch (RpcException rpcException)
		{
			return FailureSetMaxConcurrentAnalyses(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			return FailureSetMaxConcurrentAnalyses(ScriptingServiceErrors.FromException(ex));
		}
	}

	private static PreferencesServiceDefinition.GetWorkingDirectoryResponse GetWorkingDirectoryImpl()
	{
		try
		{
			return new PreferencesServiceDefinition.GetWorkingDirectoryResponse
			{
				Success = true,
				WorkingDirectory = PreferencesScriptingHelper.GetWorkingDirectory()
			};
		}
		catch (RpcException rpcException)
		{
			return FailureGetWorkingDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			return FailureGetWorkingDirectory(ScriptingServiceErrors.FromException(ex));
		}
	}

	private static PreferencesServiceDefinition.SetWorkingDirectoryResponse SetWorkingDirectoryImpl(
		PreferencesServiceDefinition.SetWorkingDirectoryRequest request)
	{
		try
		{
			return new PreferencesServiceDefinition.SetWorkingDirectoryResponse
			{
				Success = true,
				WorkingDirectory = PreferencesScriptingHelper.SetWorkingDirectory(request.WorkingDirectory)
			};
		}
		catch (RpcException rpcException)
		{
			return FailureSetWorkingDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
		}
		catch (Exception ex)
		{
			return FailureSetWorkingDirectory(ScriptingServiceErrors.FromException(ex));
		}
	}

	/// <summary>
	/// A null error becomes an empty string because protobuf-generated string setters throw on
	/// null. IsMetric keeps its default of false, so a caller has to check Success before trusting
	/// it.
	/// </summary>
	private static PreferencesServiceDefinition.GetIsMetricResponse FailureGetIsMetric(string error)
	{
		return new PreferencesServiceDefinition.GetIsMetricResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}

	private static PreferencesServiceDefinition.SetIsMetricResponse FailureSetIsMetric(string error)
	{
		return new PreferencesServiceDefinition.SetIsMetricResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}

	/// <summary>
	/// MaxConcurrentAnalyses keeps its default of 0 in a failure response.
	/// </summary>
	private static PreferencesServiceDefinition.GetMaxConcurrentAnalysesResponse FailureGetMaxConcurrentAnalyses(string error)
	{
		return new PreferencesServiceDefinition.GetMaxConcurrentAnalysesResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}

	private static PreferencesServiceDefinition.SetMaxConcurrentAnalysesResponse FailureSetMaxConcurrentAnalyses(string error)
	{
		return new PreferencesServiceDefinition.SetMaxConcurrentAnalysesResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}

	/// <summary>
	/// WorkingDirectory stays empty in a failure response.
	/// </summary>
	private static PreferencesServiceDefinition.GetWorkingDirectoryResponse FailureGetWorkingDirectory(string error)
	{
		return new PreferencesServiceDefinition.GetWorkingDirectoryResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}

	private static PreferencesServiceDefinition.SetWorkingDirectoryResponse FailureSetWorkingDirectory(string error)
	{
		return new PreferencesServiceDefinition.SetWorkingDirectoryResponse
		{
			Success = false,
			ErrorMessage = error ?? string.Empty
		};
	}
}
