/*
 * Serves gRPC calls that get or set one named profile generation setting of a project. Both calls
 * go through ScriptingRpcRunner with the shared ScriptingData. The project is found from ObjectId,
 * automatic profile generation must be on, and the property name is checked before anything else
 * happens. A set validates the value, applies it and then reports the project as modified. A get
 * first calls SyncSettingsForGet with the project's units and then reads the named property by
 * reflection-style lookup through PropertyServiceUtility.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using CommonMessages;
using DeepSoilFile;

namespace DeepSoilProject.Scripting;

public class ProfileGenerationSettingsServiceImpl : ProfileGenerationSettingsServiceDefinition.ProfileGenerationSettingsService.ProfileGenerationSettingsServiceBase
{
	public ProfileGenerationSettingsServiceImpl(ScriptingData scriptingData)
	{
		ScriptingData = scriptingData;
	}

	private ScriptingData ScriptingData { get; }

	/// <summary>
	/// Names that SetProperty rejects, matched without regard to case. GetProperty still reads
	/// them.
	/// </summary>
	private static readonly HashSet<string> BlockedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
	{
		"HasBeenGenerated"
	};

	public override Task<SetPropertyResponse> SetProperty(
		SetPropertyRequest request,
		ServerCallContext context)
	{
		return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetPropertyImpl);
	}

	public override Task<GetPropertyResponse> GetProperty(
		GetPropertyRequest request,
		ServerCallContext context)
	{
		return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetPropertyImpl);
	}

	private static SetPropertyResponse SetPropertyImpl(SetPropertyRequest request)
	{
		var project = ModelBase.GetProjectFromId(request.ObjectId);
		// These checks run before any value work, so a project without automatic generation fails
		// even for a well-formed request.
		ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(project.settings);
		ValidateSetPropertyAccess(request.PropertyName);

		// The project is reported as modified only after both validation and apply return without
		// throwing.
		ProfileGenerationSettingsScriptingRules.ValidatePropertySet(project, request.PropertyName, request.Value);
		ProfileGenerationSettingsScriptingRules.ApplyPropertySet(project, request.PropertyName, request.Value);
		ScriptingNotifierHelper.NotifyProjectModified(project);

		return new SetPropertyResponse();
	}

	private static GetPropertyResponse GetPropertyImpl(GetPropertyRequest request)
	{
		var project = ModelBase.GetProjectFromId(request.ObjectId);
		ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(project.settings);
		ValidateGetPropertyAccess(request.PropertyName);

		var settings = project.settings.profileGenerationSettings;
		// Called with project.units before GetValue reads the property.
		ProfileGenerationSettingsScriptingRules.SyncSettingsForGet(settings, project.units);

		return new GetPropertyResponse
		{
			Value = PropertyServiceUtility.GetValue(settings, request.PropertyName)
		};
	}

	private static void ValidateGetPropertyAccess(string propertyName)
	{
		// Null, empty and whitespace names are all rejected with InvalidArgument.
		if (string.IsNullOrWhiteSpace(propertyName))
		{
			throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));
		}
	}

	private static void ValidateSetPropertyAccess(string propertyName)
	{
		// Set reuses the get check, so a blank name fails before the block list is consulted.
		ValidateGetPropertyAccess(propertyName);

		if (BlockedPropertyNames.Contains(propertyName))
		{
			throw new RpcException(new Status(
				StatusCode.InvalidArgument,
				$"Property '{propertyName}' is not available through SetProperty. {GetBlockedPropertyHint(propertyName)}"));
		}
	}

	private static string GetBlockedPropertyHint(string propertyName)
	{
		// HasBeenGenerated gets a specific hint that points to the ModelService calls; any other
		// blocked name gets the generic text.
		if (propertyName.Equals("HasBeenGenerated", StringComparison.OrdinalIgnoreCase))
		{
			return "HasBeenGenerated is read-only. Use ModelService GenerateProfiles or ResetGeneratedProfiles to change it.";
		}

		return "This property is not supported for scripting.";
	}
}
