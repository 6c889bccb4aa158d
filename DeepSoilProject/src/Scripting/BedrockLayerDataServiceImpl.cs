/*
 * Exposes one bedrock layer of a project to scripting clients over gRPC, for reading and writing
 * its properties and its color. Each public RPC passes the shared ScriptingData, the request, the
 * call context and a private handler to ScriptingRpcRunner. Each handler first checks that the
 * nested request is present, then resolves the project, profile, bedrock model and layer from the
 * project and object IDs. A property write runs in a fixed order: a blocklist check, rule checks
 * against project settings and bedrock flags, the write, re-linking of selectedLayerID with
 * MotionRecordedSoilLayerIndex, and a project-modified notification. Bad input is reported by
 * throwing RpcException with InvalidArgument.
 */
using CommonMessages;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting;

public class BedrockLayerDataServiceImpl : BedrockLayerDataServiceDefinition.BedrockLayerDataService.BedrockLayerDataServiceBase
{
    /// <summary>
    /// The stored state has two uses here: it is passed to ScriptingRpcRunner, and its
    /// ObjectReferences are used to resolve the bedrock from the request IDs.
    /// </summary>
    public BedrockLayerDataServiceImpl(ScriptingData scriptingData)
    {
        ScriptingData = scriptingData;
    }

    private ScriptingData ScriptingData { get; }

    /// <summary>
    /// All four overrides have the same shape: the runner gets the shared state, the request, the
    /// call context and the matching synchronous handler, and returns that handler's response as a
    /// Task.
    /// </summary>
    public override Task<SetPropertyResponse> SetProperty(SetPropertyInProjectRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetPropertyImpl);
    }

    public override Task<GetPropertyResponse> GetProperty(GetPropertyInProjectRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetPropertyImpl);
    }

    public override Task<SetColorResponse> SetColor(SetColorInProjectRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetColorImpl);
    }

    public override Task<GetColorResponse> GetColor(GetColorInProjectRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetColorImpl);
    }

    private SetPropertyResponse SetPropertyImpl(SetPropertyInProjectRequest request)
    {
        // An absent nested request is rejected before any lookup, so the resolver is only reached
        // when an object ID is present.
        var setPropRequest = request.SetPropRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setPropRequest is required."));
        var resolved = SoilLayerScriptingResolver.ResolveBedrock(ScriptingData.ObjectReferences, request.ProjectId, setPropRequest.ObjectId);

        // Resolution runs first, so an unknown object is reported before a bad property name. Both
        // checks run before anything is written, so a rejected request leaves the bedrock model
        // unchanged.
        ValidatePropertyAccess(setPropRequest.PropertyName);
        ValidatePropertySet(
            setPropRequest.PropertyName,
            setPropRequest.Value,
            resolved.Project.projectSettings,
            resolved.Project.settings,
            resolved.Profile,
            resolved.Model);

        // selectedLayerID is a nullable GUID on the model, so it bypasses the generic setter.
        // SetSelectedLayerId parses the string and checks that the layer exists in this profile.
        if (setPropRequest.PropertyName.Equals("selectedLayerID", StringComparison.OrdinalIgnoreCase))
        {
            SetSelectedLayerId(resolved.Profile, resolved.Model, setPropRequest.Value);
        }
        else
        {
            // Any other name is handed unchanged to PropertyServiceUtility, which writes the value
            // onto the model by name.
            PropertyServiceUtility.SetValue(resolved.Model, setPropRequest.PropertyName, setPropRequest.Value);
        }

        // This must run after the write so it works from the stored values. It rebuilds the link
        // between selectedLayerID and MotionRecordedSoilLayerIndex.
        ApplyCoupling(resolved.Profile, resolved.Model, setPropRequest.PropertyName);
        // An exception thrown by any step above skips the notification.
        ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
        return new SetPropertyResponse();
    }

    private GetPropertyResponse GetPropertyImpl(GetPropertyInProjectRequest request)
    {
        var getPropRequest = request.GetPropRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getPropRequest is required."));
        var resolved = SoilLayerScriptingResolver.ResolveBedrock(ScriptingData.ObjectReferences, request.ProjectId, getPropRequest.ObjectId);

        // Reads only apply the blocklist. The settings-dependent rules in ValidatePropertySet
        // guard writes alone, so gated properties can still be read in any configuration.
        ValidatePropertyAccess(getPropRequest.PropertyName);
        // This mirrors the write path: the GUID is returned as a string, and an unset ID comes
        // back as an empty string, which is the same value SetSelectedLayerId accepts to clear it.
        if (getPropRequest.PropertyName.Equals("selectedLayerID", StringComparison.OrdinalIgnoreCase))
        {
            return new GetPropertyResponse
            {
                Value = new PropertyValue
                {
                    StringValue = resolved.Model.selectedLayerID?.ToString() ?? string.Empty
                }
            };
        }

        return new GetPropertyResponse
        {
            Value = PropertyServiceUtility.GetValue(resolved.Model, getPropRequest.PropertyName)
        };
    }

    private SetColorResponse SetColorImpl(SetColorInProjectRequest request)
    {
        var setColorRequest = request.SetColorRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setColorRequest is required."));
        var resolved = SoilLayerScriptingResolver.ResolveBedrock(ScriptingData.ObjectReferences, request.ProjectId, setColorRequest.ObjectId);

        // The parsed color is stored on the model and copied to the layer object so both hold the
        // same value. GetColorImpl reads it back from the model.
        resolved.Model.Color = RPCHelpers.ParseColor(setColorRequest.Value);
        resolved.Layer.Color = resolved.Model.Color;
        ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
        return new SetColorResponse();
    }

    private GetColorResponse GetColorImpl(GetColorInProjectRequest request)
    {
        var getColorRequest = request.GetColorRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getColorRequest is required."));
        var resolved = SoilLayerScriptingResolver.ResolveBedrock(ScriptingData.ObjectReferences, request.ProjectId, getColorRequest.ObjectId);

        return new GetColorResponse
        {
            Value = RPCHelpers.EncodeColor(resolved.Model.Color)
        };
    }

    /// <summary>
    /// Reads and writes both use this check. It rejects blank names and any name in
    /// BlockedPropertyNames, and GetBlockedPropertyHint adds a hint to the message. The lookup
    /// ignores case, so "color" is blocked just like "Color".
    /// </summary>
    private static void ValidatePropertyAccess(string propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));
        }

        if (BlockedPropertyNames.Contains(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Property '{propertyName}' is not available through SetProperty/GetProperty. {GetBlockedPropertyHint(propertyName)}"));
        }
    }

    /// <summary>
    /// Throws InvalidArgument when a property may not be written under the current project settings
    /// or bedrock flags. The checks run in sequence, and the first one that fails supplies the
    /// message. The value itself is only inspected for MotionRecordedSoilLayerIndex.
    /// </summary>
    private static void ValidatePropertySet(
        string propertyName,
        PropertyValue value,
        ProjectSettingsVM settings,
        ProjectSettings projectSettings,
        IProfile profile,
        BedrockLayer bedrock)
    {
        if (IsElasticProperty(propertyName) && !bedrock.ElasticHalfSpace)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"Property '{propertyName}' is only available when ElasticHalfSpace is true."));
        }

        // PWaveVelocity is also an elastic property, so it has to pass both the ElasticHalfSpace
        // check above and the FEM input-motion rule here.
        if (propertyName.Equals("PWaveVelocity", StringComparison.OrdinalIgnoreCase))
        {
            FemScriptingRules.RequireFemTriDirectionalInputMotion(projectSettings, "PWaveVelocity");
        }

        if (IsHalfspacePwpProperty(propertyName))
        {
            if (!AreHalfspaceOptionsEnabled(settings))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Property '{propertyName}' requires nonlinear analysis with generateExcessPWP and enableDissipation enabled."));
            }

            // HalfspaceCV is gated on the current UseLastLayerCV flag below. A script that wants
            // to set HalfspaceCV must first set UseLastLayerCV to false, with the bottom profile
            // permeable.
            if (propertyName.Equals("UseLastLayerCV", StringComparison.OrdinalIgnoreCase)
                && !settings.bottomProfilePermeable)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    "UseLastLayerCV cannot be changed when the bottom profile is not permeable."));
            }

            if (propertyName.Equals("HalfspaceCV", StringComparison.OrdinalIgnoreCase))
            {
                if (bedrock.UseLastLayerCV || !settings.bottomProfilePermeable)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument,
                        "HalfspaceCV is only available when UseLastLayerCV is false and the bottom profile is permeable."));
                }
            }
        }

        if (IsDeconvolutionProperty(propertyName))
        {
            if (settings.solutionType == SolutionType.TimeDomain)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Property '{propertyName}' is not available for time domain analysis."));
            }

            // Deconvolution itself can be toggled in any analysis that is not time domain. The
            // detail properties, including selectedLayerID, also require it to be on.
            if (IsDeconvolutionDetailProperty(propertyName) && !bedrock.Deconvolution)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Property '{propertyName}' requires Deconvolution to be enabled."));
            }

            // The index is 1-based and 0 means no layer, matching
            // SyncMotionRecordedLayerReference. With 5 soil layers the accepted range is 0 to 5.
            // Values that are not integers skip this check and go to the generic setter.
            if (propertyName.Equals("MotionRecordedSoilLayerIndex", StringComparison.OrdinalIgnoreCase)
                && value.ValueCase == PropertyValue.ValueOneofCase.IntValue)
            {
                var index = value.IntValue;
                if (index < 0 || index > profile.soilLayers.Count)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument,
                        $"MotionRecordedSoilLayerIndex must be between 0 and {profile.soilLayers.Count}."));
                }
            }
        }
    }

    /// <summary>
    /// Only the two layer-reference properties trigger a sync. Any other name leaves the bedrock
    /// untouched here.
    /// </summary>
    private static void ApplyCoupling(IProfile profile, BedrockLayer bedrock, string propertyName)
    {
        if (propertyName.Equals("selectedLayerID", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("MotionRecordedSoilLayerIndex", StringComparison.OrdinalIgnoreCase))
        {
            SyncMotionRecordedLayerReference(profile, bedrock);
        }
    }

    /// <summary>
    /// Only a string value is accepted. A blank string clears the ID; any other string must parse
    /// as a GUID of a soil layer in this profile. The model is written only after both checks pass.
    /// </summary>
    private static void SetSelectedLayerId(IProfile profile, BedrockLayer bedrock, PropertyValue value)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.StringValue)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "selectedLayerID requires a string value containing a soil layer GUID (or empty string to clear)."));
        }

        var layerId = ParseOptionalLayerId(value.StringValue);
        if (layerId is { } guid && SoilLayerScriptingResolver.FindSoilLayer(profile, guid) == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Soil layer '{layerId}' was not found in profile '{profile.Name}'."));
        }

        bedrock.selectedLayerID = layerId;
    }

    /// <summary>
    /// Keeps selectedLayerID and the 1-based MotionRecordedSoilLayerIndex pointing at the same soil
    /// layer. When a layer ID is set, the ID wins and the index is recomputed from it. The stored
    /// index is used to look up the ID only when the ID is null. Unmatched or out-of-range values
    /// reset both to none, meaning 0 and null.
    /// </summary>
    private static void SyncMotionRecordedLayerReference(IProfile profile, BedrockLayer bedrock)
    {
        if (bedrock.selectedLayerID is { } layerId)
        {
            var index = profile.soilLayers.ToList().FindIndex(layer => layer.ID == layerId);
            // Example: if the ID matches the third layer, FindIndex gives 2 and the stored index
            // becomes 3. If nothing matches, FindIndex gives -1, the index is stored as 0, and the
            // ID is cleared below.
            bedrock.MotionRecordedSoilLayerIndex = index >= 0 ? index + 1 : 0;
            if (index < 0)
            {
                bedrock.selectedLayerID = null;
            }
        }
        else if (bedrock.MotionRecordedSoilLayerIndex > 0)
        {
            // Example: a stored index of 1 maps to profile.soilLayers[0]. An index of 6 with 5
            // layers is past the end and resets both values.
            var index = bedrock.MotionRecordedSoilLayerIndex - 1;
            if (index < profile.soilLayers.Count)
            {
                bedrock.selectedLayerID = profile.soilLayers[index].ID;
            }
            else
            {
                bedrock.MotionRecordedSoilLayerIndex = 0;
                bedrock.selectedLayerID = null;
            }
        }
        else
        {
            bedrock.MotionRecordedSoilLayerIndex = 0;
            bedrock.selectedLayerID = null;
        }
    }

    /// <summary>
    /// All three conditions must hold before UseLastLayerCV or HalfspaceCV may be written.
    /// </summary>
    private static bool AreHalfspaceOptionsEnabled(ProjectSettingsVM settings)
    {
        return settings.analysisMode == AnalysisMode.Nonlinear
            && settings.generateExcessPWP
            && settings.enableDissipation;
    }

    /// <summary>
    /// These names are only writable when the bedrock is an elastic half-space.
    /// </summary>
    private static bool IsElasticProperty(string propertyName)
    {
        return propertyName.Equals("ShearWaveVelocity", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("PWaveVelocity", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("UnitWeight", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("DampingRatio", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsHalfspacePwpProperty(string propertyName)
    {
        return propertyName.Equals("UseLastLayerCV", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("HalfspaceCV", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsDeconvolutionProperty(string propertyName)
    {
        return propertyName.Equals("Deconvolution", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("MotionRecordedSoilLayerIndex", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("OutputMotionWithin", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("selectedLayerID", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsDeconvolutionDetailProperty(string propertyName)
    {
        return propertyName.Equals("MotionRecordedSoilLayerIndex", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("OutputMotionWithin", StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals("selectedLayerID", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Null, empty or whitespace text returns null, which clears the selection. Any other text that
    /// fails Guid.TryParse is rejected rather than treated as empty.
    /// </summary>
    private static Guid? ParseOptionalLayerId(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        if (!Guid.TryParse(value, out var guid))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "selectedLayerID must be a valid soil layer GUID."));
        }

        return guid;
    }

    /// <summary>
    /// Supplies the explanatory end of the blocked-property error. Blocked names without a specific
    /// case here get the generic sentence.
    /// </summary>
    private static string GetBlockedPropertyHint(string propertyName)
    {
        if (propertyName.Equals("Color", StringComparison.OrdinalIgnoreCase))
        {
            return "Use SetColor/GetColor instead.";
        }

        if (propertyName.Equals("Thickness", StringComparison.OrdinalIgnoreCase))
        {
            return "Bedrock thickness is computed from total soil layer thickness.";
        }

        if (propertyName.Equals("output", StringComparison.OrdinalIgnoreCase))
        {
            return "Layer output is populated by compute results.";
        }

        if (propertyName.Equals("HalfspaceOption", StringComparison.OrdinalIgnoreCase))
        {
            return "Use ElasticHalfSpace instead.";
        }

        if (propertyName.Equals("outputMotionOption", StringComparison.OrdinalIgnoreCase))
        {
            return "Use OutputMotionWithin instead.";
        }

        return "This property is not supported for scripting.";
    }

    /// <summary>
    /// The set is case-insensitive, so the membership test agrees with the OrdinalIgnoreCase
    /// comparisons used throughout this class.
    /// </summary>
    private static readonly HashSet<string> BlockedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "Thickness",
        "Index1Based",
        "Color",
        "output",
        "HalfspaceOption",
        "outputMotionOption",
        "UseLastLayerCVReadOnly",
        "selectedLayerName",
        "soilLayerList",
        "selectedLayer"
    };
}
