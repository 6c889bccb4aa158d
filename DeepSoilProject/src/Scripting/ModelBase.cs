/*
 * Exposes save, close, compute and profile-generation operations on a project to scripting
 * callers, each naming the project by an id that GetProjectFromId resolves through the shared
 * object-reference table. Failures are raised as RpcException statuses, while expected outcomes of
 * compute, generation and reset come back as result records. Work that touches view models is
 * marshalled onto the UI thread with a synchronous SynchronizationContext.Send, inside a
 * ScriptingRequestContext scope for the project. Close ends a project's use by unregistering it
 * from the registries.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.ViewModels;
using DeepSoil.ViewModels;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Outcome of GenerateProfiles. On failure, ErrorMessage says why, and ValidationErrors lists the
/// mean-profile problems. HasBeenGenerated reports the project's generated flag as it stands when
/// the call returns.
/// </summary>
public readonly record struct GenerateProfilesScriptingResult(
    bool Success,
    string ErrorMessage,
    IReadOnlyList<string> ValidationErrors,
    int ProfileCount,
    IReadOnlyList<string> ProfileNames,
    bool HasBeenGenerated);

/// <summary>
/// Outcome of ResetGeneratedProfiles. HasBeenGenerated is false after a successful reset and
/// otherwise holds the flag's current value.
/// </summary>
public readonly record struct ResetGeneratedProfilesScriptingResult(
    bool Success,
    string ErrorMessage,
    bool HasBeenGenerated);


/// <summary>
/// Static entry points that keep no state of their own. Every public method other than
/// GetProjectFromId resolves the id before touching the project, so a blank or unknown id fails
/// first.
/// </summary>
public class ModelBase
{
    private static readonly TimeSpan ComputeTimeout = TimeSpan.FromHours(24);

    /// <summary>
    /// Saves to the project's existing path. A project with no path is skipped silently when
    /// unmodified, but rejected with FailedPrecondition when it has changes, because there is
    /// nowhere to write them. Any save error is rewrapped as Internal and keeps the original
    /// message.
    /// </summary>
    internal static void TrySaveProject(Project project)
    {
        if (String.IsNullOrEmpty(project.FileName))
        {
            if (project.isModified)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "Some files opened outside of scripting have unsaved changes and cannot be saved automatically. Please save them manually before closing the program."));
            }

            return;
        }

        try
        {
            project.SaveFile();
        }
        catch (Exception exception)
        {
            throw new RpcException(new Status(StatusCode.Internal, "Unable to save the project. " + exception.Message));
        }
    }

    public static void Save(string projectId)
    {
        TrySaveProject(GetProjectFromId(projectId));
    }

    /// <summary>
    /// Writes to newLocation whether or not the project already has a path. Errors become Internal,
    /// with the target path in the message.
    /// </summary>
    public static void SaveAs(string projectId, string newLocation)
    {
        var project = GetProjectFromId(projectId);
        try
        {
            project.SaveFileToPath(newLocation);
        }
        catch (Exception exception)
        {
            throw new RpcException(new Status(StatusCode.Internal, "Unable to save the project at " + newLocation + ". Details: " + exception.Message));
        }
    }

    public static void Close(string projectId, bool saveProject)
    {
        var project = GetProjectFromId(projectId);

        // Asking to save a project that has no path throws before any unregistering, so the
        // project stays registered.
        if (saveProject && !String.IsNullOrWhiteSpace(project.FileName))
        {
            TrySaveProject(project);
        }
        else if (saveProject)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Cannot save before close: project has no file path."));
        }

        // Teardown order is the project's own registrations, then the scripting registry entry,
        // then any element test layers kept for this id.
        project.Unregister();
        ScriptingProjectRegistry.Unregister(projectId);
        ElementTestLayerRegistry.ClearModel(projectId);
    }

    /// <summary>
    /// Validates the project, prepares tasks on the UI thread, then runs them as a batch and
    /// converts the batch outcome. A missing context, a missing file path or failed validation
    /// throws FailedPrecondition. A preparation error or an empty task list comes back as an
    /// unsuccessful result instead.
    /// </summary>
    public static RunComputeScriptingResult RunCompute(string projectId, SynchronizationContext uiSynchronizationContext)
    {
        if (uiSynchronizationContext == null)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "UI synchronization context is required."));
        }

        var project = GetProjectFromId(projectId);

        if (string.IsNullOrWhiteSpace(project.FileName))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Project has no file path. Use SaveAs with a file path before RunCompute."));
        }

        using (ScriptingRequestContext.Enter(project))
        {
            if (!ValidateProjectForCompute(project, out var validationError))
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, validationError));
            }

            // The compute scope is entered only after validation passes. The finally block always
            // leaves it, even when preparation fails or the batch runner throws.
            ScriptingComputeContext.Enter();
            try
            {
                IList<IComputeTask>? computeActions = null;
                Exception? prepareException = null;

                // PrepareComputeActions runs on the UI context.
                uiSynchronizationContext.Send(_ =>
                {
                    // Exceptions are caught inside the delegate and handed back through
                    // prepareException, so the message can be returned in a result instead of
                    // escaping from Send.
                    try
                    {
                        computeActions = project.PrepareComputeActions();
                    }
                    catch (Exception exception)
                    {
                        prepareException = exception;
                    }
                }, null);

                if (prepareException != null)
                {
                    return new RunComputeScriptingResult(false, false, prepareException.Message);
                }

                if (computeActions == null || computeActions.Count == 0)
                {
                    return new RunComputeScriptingResult(false, false, "No compute tasks were prepared for this project.");
                }

                var messenger = WeakReferenceMessenger.Default;
                var pref = messenger.Send(new PreferencesRequestMessage<DeepSoilPreferences>()).Response;
                // Without a preferences response, the limit falls back to the processor count; for
                // example, an 8-core machine allows 8 concurrent engine runs.
                var maxConcurrentEngineRuns = pref?.GetEffectiveMaxConcurrentAnalyses() ?? Environment.ProcessorCount;
                return DeepSoilProject.Scripting.ScriptingConverters.ToRunComputeScriptingResult(
                    DeepSoilProject.Results.ComputeBatchRunner.Run(
                        computeActions,
                        new DeepSoilProject.Results.ComputeBatchRunnerOptions
                        {
                            MaxConcurrentEngineRuns = maxConcurrentEngineRuns,
                            MaxLicenseRetryCount = 2,
                        }));
            }
            finally
            {
                ScriptingComputeContext.Exit();
            }
        }
    }

    /// <summary>
    /// Checks each profile's layer set as a whole, then each layer on its own, and stops at the
    /// first failure with the profile name prefixed. When every profile passes, or there are none,
    /// the motion provider's check decides the result and supplies its error.
    /// </summary>
    private static bool ValidateProjectForCompute(Project project, out string? error)
    {
        error = string.Empty;

        foreach (var profile in project.profileList)
        {
            if (!DeepSoilProject.Helpers.SoilLayerHelpers.ValidateSoilLayers(profile.soilLayers, project.units, out error))
            {
                error = FormatProfileValidationError(profile.Name, error);
                return false;
            }

            foreach (var soilLayer in profile.soilLayers)
            {
                if (!soilLayer.Validate(out var layerError))
                {
                    error = FormatProfileValidationError(profile.Name, layerError);
                    return false;
                }
            }
        }

        return project.motionProvider.Validate(project.projectSettings, out error);
    }

    /// <summary>
    /// Example: the name "Site A" and the message "Layer too thin" give "Profile 'Site A': Layer
    /// too thin". A blank or null name returns the message unchanged.
    /// </summary>
    private static string FormatProfileValidationError(string? profileName, string? message)
    {
        return string.IsNullOrWhiteSpace(profileName)
            ? message
            : $"Profile '{profileName}': {message}";
    }

    /// <summary>
    /// Any failure while clearing is reported as a generic Internal status, without the underlying
    /// exception's details.
    /// </summary>
    public static void ClearResults(string projectId)
    {
        var project = GetProjectFromId(projectId);
        try
        {
            project.ClearResults();
        }
        catch
        {
            throw new RpcException(new Status(StatusCode.Internal, "Unable to clear results."));
        }
    }

    /// <summary>
    /// Runs in three steps: mean-profile preparation and validation on the UI thread, generation on
    /// the calling thread, then replacement of the profile list on the UI thread. Validation
    /// problems and an empty generation return failed results and leave the project's profiles
    /// unchanged.
    /// </summary>
    public static GenerateProfilesScriptingResult GenerateProfiles(
        string projectId,
        long seed,
        SynchronizationContext uiSynchronizationContext)
    {
        if (uiSynchronizationContext == null)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "UI synchronization context is required."));
        }

        var project = GetProjectFromId(projectId);

        using (ScriptingRequestContext.Enter(project))
        {
            ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(project.settings);

            List<string>? validationErrors = null;
            uiSynchronizationContext.Send(_ =>
            {
                // The layers are pushed to the model and the reference curves ensured before the
                // check, so validation sees the current mean profile.
                project.meanProfile.soilLayersToModel();
                AutoProfileGenerationFunctions.EnsureMeanProfileReferenceCurves(
                    project.meanProfile,
                    project.projectSettings,
                    project.units);

                if (!MeanProfileViewVM.CheckMeanProfile(project.meanProfile, project.projectSettings, out var validationMessages))
                {
                    // A failed check that returns no messages still yields one generic error, so
                    // ValidationErrors is never empty on this path.
                    validationErrors = validationMessages.Count > 0
                        ? validationMessages.ToList()
                        : ["Mean profile has no soil layers or is not configured."];
                }
            }, null);

            if (validationErrors != null)
            {
                return new GenerateProfilesScriptingResult(
                    false,
                    "Mean profile validation failed.",
                    validationErrors,
                    0,
                    [],
                    project.settings.profileGenerationSettings.HasBeenGenerated);
            }

            var dataFactory = project.DefaultDataFactory;
            var settings = project.settings.profileGenerationSettings;
            var unitsVM = project.units;
            var meanProfile = project.meanProfile;
            var autoProfileVM = new AutoProfileGenerationUCVM(settings, unitsVM);
            // A seed of 0 is replaced by Int32.MaxValue; any other value is cast to int before
            // seeding.
            IRandomNumberGenerator rng = seed == 0
                ? new RandomNumberGenerator(Int32.MaxValue)
                : new RandomNumberGenerator((int)seed);
            var generatedProfiles = AutoProfileGenerationFunctions.CreateProfiles(
                dataFactory,
                autoProfileVM,
                meanProfile,
                rng,
                unitsVM);

            if (generatedProfiles.Count == 0)
            {
                return new GenerateProfilesScriptingResult(
                    false,
                    "Profile generation produced no profiles.",
                    [],
                    0,
                    [],
                    project.settings.profileGenerationSettings.HasBeenGenerated);
            }

            GenerateProfilesScriptingResult? result = null;
            uiSynchronizationContext.Send(_ =>
            {
                ApplyGeneratedProfiles(project, generatedProfiles);
                // Names are read from the project's list after replacement, with null names
                // reported as empty strings, so ProfileCount always equals the number of names
                // returned.
                var profileNames = project.profileList
                    .Select(profile => profile.Name ?? string.Empty)
                    .ToList();
                result = new GenerateProfilesScriptingResult(
                    true,
                    string.Empty,
                    [],
                    profileNames.Count,
                    profileNames,
                    true);
            }, null);

            // result stays null only if the UI delegate did not reach its assignment.
            return result ?? new GenerateProfilesScriptingResult(
                false,
                "Profile generation finished without applying results.",
                [],
                0,
                [],
                project.settings.profileGenerationSettings.HasBeenGenerated);
        }
    }

    /// <summary>
    /// Clears the generated flag and raises the notifications on the UI thread; the profile list
    /// itself is left as it is.
    /// </summary>
    public static ResetGeneratedProfilesScriptingResult ResetGeneratedProfiles(
        string projectId,
        SynchronizationContext uiSynchronizationContext)
    {
        if (uiSynchronizationContext == null)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "UI synchronization context is required."));
        }

        var project = GetProjectFromId(projectId);

        using (ScriptingRequestContext.Enter(project))
        {
            ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(project.settings);

            ResetGeneratedProfilesScriptingResult? result = null;
            uiSynchronizationContext.Send(_ =>
            {
                project.settings.profileGenerationSettings.HasBeenGenerated = false;
                ScriptingNotifierHelper.NotifyAutomaticProfileGenerationState(project, false);
                ScriptingNotifierHelper.NotifyProjectModified(project);
                result = new ResetGeneratedProfilesScriptingResult(true, string.Empty, false);
            }, null);

            return result ?? new ResetGeneratedProfilesScriptingResult(
                false,
                "Reset generated profiles finished without applying results.",
                project.settings.profileGenerationSettings.HasBeenGenerated);
        }
    }

    /// <summary>
    /// Swaps the project's profiles for the generated models and marks generation as done. It then
    /// raises the profile, generation-state and modified notifications in that order. An empty
    /// model list leaves the project untouched.
    /// </summary>
    private static void ApplyGeneratedProfiles(Project project, IList<IProfile> generatedProfiles)
    {
        var profileModels = GetProfileModelsFromGenerated(generatedProfiles);
        if (profileModels.Count == 0)
        {
            return;
        }

        project.ReplaceProfileListFromModels(profileModels);
        project.settings.profileGenerationSettings.HasBeenGenerated = true;
        ScriptingNotifierHelper.NotifyProfilesChanged(project, profileModels);
        ScriptingNotifierHelper.NotifyAutomaticProfileGenerationState(project, true);
        ScriptingNotifierHelper.NotifyProjectModified(project);
    }

    /// <summary>
    /// Syncs each profile's layers into its model before collecting it. A profile that is not a
    /// ProfileVM aborts the whole conversion with InvalidOperationException, so the result holds
    /// every model or none.
    /// </summary>
    private static IList<DeepSoilFile.Profile> GetProfileModelsFromGenerated(IList<IProfile> generatedProfiles)
    {
        var profileModels = new List<DeepSoilFile.Profile>();
        foreach (var profile in generatedProfiles)
        {
            profile.soilLayersToModel();

            if (profile is ProfileVM generatedProfile)
            {
                profileModels.Add(generatedProfile.model);
            }
            else
            {
                throw new InvalidOperationException(
                    "Generated profiles must be ProfileVM instances.");
            }
        }

        return profileModels;
    }

    /// <summary>
    /// A blank id gives InvalidArgument, and an id with no Project reference in the shared table
    /// gives NotFound.
    /// </summary>
    public static Project GetProjectFromId(string projectId)
    {
        if (string.IsNullOrWhiteSpace(projectId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "modelID is required."));
        }

        Project? project;
        RPCHelpers.GetObjectReferences().TryGetReference<Project>(projectId, out project);
        if (project == null)
        {
            throw new RpcException(new Status(StatusCode.NotFound, "Unable to find the reference to the project. Call OpenFile before using this modelID."));
        }

        return project;
    }
}
