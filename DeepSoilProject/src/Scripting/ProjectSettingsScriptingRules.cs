/*
 * Keeps scripted project settings consistent. ApplyProjectSettingsCoupling runs after a property
 * has been set. It first adjusts the fields tied to the changed property (analysis mode, solver
 * type, automatic profile generation). It then runs the FEM soil model coupling, clears
 * mode-dependent flags and forces the FEM-specific values on every call. Only when
 * inputMotionConfiguration changed does it go on to resync the motion provider's pairs or
 * triplets. ValidateProjectSettings runs before a value is installed, checks it against the
 * current settings and throws RpcException from its own checks. ApplyProjectSettingsCommit trims
 * the profile list to its first entry when multiple profiles are off.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommonMessages;
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class ProjectSettingsScriptingRules
{
    /// <summary>
    /// Used when switching to Nonlinear mode from a Linear or Points default soil model.
    /// </summary>
    private const eSoilModel DefaultNonlinearSoilModel = eSoilModel.GQ_H;
    /// <summary>
    /// Feature labels passed to RequireNonlinearTimeDomain and placed at the start of its error
    /// messages.
    /// </summary>
    private const string EquivalentLinearComplementaryLabel = "Equivalent linear complementary analysis";
    private const string NonlinearTotalStressComplementaryLabel = "Nonlinear total stress complementary analysis";

    /// <summary>
    /// Applies coupled side-effects after a ProjectSettings property has been set.
    /// </summary>
    public static void ApplyProjectSettingsCoupling(Project project, string propertyName)
    {
        var settings = project.settings;
        var defaultFactory = project.DefaultDataFactory;

        // Names are compared ignoring case, so "AnalysisMode" also triggers this branch. Each
        // branch tests a different name, so at most one of these three branches runs per call.
        if (propertyName.Equals(nameof(ProjectSettings.analysisMode), StringComparison.OrdinalIgnoreCase))
            ApplyAnalysisModeCoupling(settings);

        if (propertyName.Equals(nameof(ProjectSettings.solverType), StringComparison.OrdinalIgnoreCase))
            ApplySolverTypeCoupling(settings);

        if (propertyName.Equals(nameof(ProjectSettings.automaticProfileGeneration), StringComparison.OrdinalIgnoreCase))
        {
            // The settings are ensured before the mean profile is seeded. Both helpers return
            // early when automaticProfileGeneration is false, so switching it off leaves existing
            // generation settings and layers in place.
            EnsureProfileGenerationSettings(settings, defaultFactory);
            EnsureDefaultMeanProfileSoilLayerIfEmpty(project);
        }

        // Runs on every call, whatever property changed.
        FemScriptingRules.ApplyFemSoilModelCoupling(settings);

        // Sanitizing comes after the couplings so it sees the final analysisMode. The FEM block
        // below must follow it, because sanitizing clears nonlinearTotalStress outside Nonlinear
        // mode and the FEM block sets it back to true.
        SanitizeModeDependentSettings(settings);
        if (settings.IsFemSolver())
        {
            settings.nonlinearTotalStress = true;
            settings.bottomProfilePermeable = false;
        }

        // With fixed step control and zero-padded interpolation, maxStrainIncrement is forced to 0
        // after every property change, not only when one of these two properties is set.
        if (settings.stepControl == eStepControl.FIXED &&
            settings.timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.ZERO_PADDED)
            settings.maxStrainIncrement = 0;

        // Motion resync is done only for this property. When ApplySolverTypeCoupling resets
        // inputMotionConfiguration, propertyName is solverType, so no resync happens here.
        if (!propertyName.Equals(nameof(ProjectSettings.inputMotionConfiguration), StringComparison.OrdinalIgnoreCase))
            return;
        // Any other motion provider type skips the resync.
        if (project.motionProvider is not DeepSoilProject.ViewModels.MotionProvider motionProvider)
            return;
        // Motions not in any pair or triplet are deselected before the groups are rebuilt.
        // UniDirectional and any other value fall through with no change.
        switch (project.settings.inputMotionConfiguration)
        {
            case eInputMotionConfiguration.BiDirectional:
                motionProvider.DeselectMotionsNotInAnyPair();
                motionProvider.UpdateMotionPairs();
                break;
            case eInputMotionConfiguration.TriDirectional:
                motionProvider.DeselectMotionsNotInAnyTriplet();
                motionProvider.UpdateMotionTriplets();
                break;
        }
    }

    /// <summary>
    /// Existing profileGenerationSettings are kept. Defaults are created only when generation is on
    /// and the field is null.
    /// </summary>
    private static void EnsureProfileGenerationSettings(ProjectSettings settings, LORRAVIA.CommonCode.DefaultFactory? defaultFactory)
    {
        if (!settings.automaticProfileGeneration || settings.profileGenerationSettings is not null)
            return;

        // Factory fallback order: the project's factory, then the factory returned by a messenger
        // request, then a new DeepSoilDefaultsProvider built with a null argument.
        defaultFactory ??= CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default
                               .Send(new DefaultsProviderRequestMessage())
                               .Response
                           ?? new DeepSoilDefaultsProvider(null).DefaultsFactory;

        settings.profileGenerationSettings = defaultFactory.GetDefault<AutoProfileGenerationSettings>();
    }

    /// <summary>
    /// Seeds one layer into an empty mean profile so that automatic generation has a layer to work
    /// from. A profile that already has layers is left untouched.
    /// </summary>
    private static void EnsureDefaultMeanProfileSoilLayerIfEmpty(Project project)
    {
        if (!project.settings.automaticProfileGeneration)
            return;

        var meanProfile = project.meanProfile;
        if (meanProfile.soilLayers.Count > 0)
            return;

        // The layer is created against the mean profile's own list and then added to that list.
        // The commit call comes after the Add so that it sees the new layer.
        var layer = project.CreateNewSoilLayer(meanProfile.soilLayers, meanProfile);
        layer.waterTableAtTop = true;
        meanProfile.soilLayers.Add(layer);
        SoilLayerScriptingRules.CommitProfileLayerChanges(meanProfile);
    }

    private static void ApplyAnalysisModeCoupling(ProjectSettings settings)
    {
        // Linear changes only the soil model and leaves solutionType as it was. EquivalentLinear
        // forces FrequencyDomain and replaces only a Linear model with GQ_H, keeping Points.
        // Nonlinear forces TimeDomain and replaces both Linear and Points. For example, moving to
        // EquivalentLinear with defaultSoilModel Linear gives GQ_H and FrequencyDomain.
        switch (settings.analysisMode)
        {
            case eAnalysisMode.Linear:
                settings.defaultSoilModel = eSoilModel.Linear;
                break;
            case eAnalysisMode.EquivalentLinear:
                settings.solutionType = eSolutionType.FrequencyDomain;
                if (settings.defaultSoilModel is eSoilModel.Linear)
                    settings.defaultSoilModel = eSoilModel.GQ_H;
                break;
            case eAnalysisMode.Nonlinear:
                settings.solutionType = eSolutionType.TimeDomain;
                if (settings.defaultSoilModel is eSoilModel.Linear or eSoilModel.Points)
                    settings.defaultSoilModel = DefaultNonlinearSoilModel;
                break;
        }
    }

    private static void ApplySolverTypeCoupling(ProjectSettings settings)
    {
        // For FEM, EquivalentLinear is moved to Nonlinear here without running
        // ApplyAnalysisModeCoupling, so defaultSoilModel is not changed by this method.
        if (settings.IsFemSolver())
        {
            settings.solutionType = eSolutionType.TimeDomain;
            if (settings.analysisMode == eAnalysisMode.EquivalentLinear)
                settings.analysisMode = eAnalysisMode.Nonlinear;

            settings.nonlinearTotalStress = true;
            settings.bottomProfilePermeable = false;
        }
        else
        {
            // Leaving FEM always resets input motion to UniDirectional, whatever the previous
            // configuration was.
            settings.inputMotionConfiguration = eInputMotionConfiguration.UniDirectional;
        }
    }

    /// <summary>
    /// Resets analysis-mode-dependent fields to a consistent state.
    /// </summary>
    private static void SanitizeModeDependentSettings(ProjectSettings settings)
    {
        // Each level clears everything that depends on the one it fails. Outside Nonlinear, all
        // PWP and permeability flags drop. In Nonlinear without excess PWP, dissipation and
        // permeability drop. With PWP but no dissipation, only the permeability flags drop.
        if (settings.analysisMode != eAnalysisMode.Nonlinear)
        {
            settings.equivalentLinear = false;
            settings.nonlinearTotalStress = false;
            settings.generateExcessPWP = false;
            settings.enableDissipation = false;
            settings.topProfilePermeable = false;
            settings.bottomProfilePermeable = false;
            return;
        }

        // Under FEM, nonlinearTotalStress survives here even without PWP, matching the FEM block
        // in ApplyProjectSettingsCoupling that sets it true.
        if (!settings.generateExcessPWP)
        {
            if (!settings.IsFemSolver())
                settings.nonlinearTotalStress = false;
            settings.enableDissipation = false;
            settings.topProfilePermeable = false;
            settings.bottomProfilePermeable = false;
            return;
        }

        if (!settings.enableDissipation)
        {
            settings.topProfilePermeable = false;
            settings.bottomProfilePermeable = false;
        }
    }

    /// <summary>
    /// Keeps only the first profile when multiple profiles are disabled and notifies subscribers.
    /// </summary>
    public static void ApplyProjectSettingsCommit(Project project)
    {
        // Does nothing when multiple profiles are allowed or at most one profile exists. Otherwise
        // only profileList[0] is kept.
        if (!project.settings.multipleProfiles && project.profileList.Count > 1)
        {
            // Casts the first entry to ProfileVM to get its model, so profileList entries must be
            // ProfileVM instances.
            var profilesToKeep = new List<Profile> { ((DeepSoilProject.ViewModels.ProfileVM)project.profileList[0]).model };
            project.ReplaceProfileListFromModels(profilesToKeep);
            // Subscribers are notified only after the list has been replaced, so they see the
            // trimmed list.
            ScriptingNotifierHelper.NotifyProfilesChanged(project, profilesToKeep);
            ScriptingNotifierHelper.NotifyProjectModified(project);
        }
    }

    /// <summary>
    /// Validates project setting conditional dependencies before install.
    /// </summary>
    public static void ValidateProjectSettings(string propertyName, PropertyValue value, ProjectSettings settings)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
            throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));

        // Unlike the coupling method, this switch matches names exactly and case-sensitively.
        // Names not listed pass with no check. Checks read the current settings, so dependent
        // values must be set in order: for example, analysisMode Nonlinear, then generateExcessPWP
        // true, then enableDissipation true.
        switch (propertyName)
        {
            case nameof(ProjectSettings.equivalentLinear):
                RPCHelpers.RequireBoolValue(value, propertyName);
                // Setting a boolean to false is always accepted once its type is confirmed. Only
                // enabling is checked.
                if (value.BoolValue)
                    RequireNonlinearTimeDomain(settings, EquivalentLinearComplementaryLabel);
                break;

            case nameof(ProjectSettings.nonlinearTotalStress):
                RPCHelpers.RequireBoolValue(value, propertyName);
                if (value.BoolValue)
                {
                    RequireNonlinearTimeDomain(settings, NonlinearTotalStressComplementaryLabel);
                    // The PWP check comes after the mode and solution-type checks, so those
                    // messages take priority.
                    if (!settings.generateExcessPWP)
                        throw Invalid(
                            $"{NonlinearTotalStressComplementaryLabel} requires generateExcessPWP to be enabled.");
                }

                break;

            case nameof(ProjectSettings.generateExcessPWP):
                RPCHelpers.RequireBoolValue(value, propertyName);
                if (value.BoolValue && settings.analysisMode != eAnalysisMode.Nonlinear)
                    throw Invalid("Generate excess pore water pressure is only available for nonlinear analysis.");
                break;

            case nameof(ProjectSettings.enableDissipation):
                RPCHelpers.RequireBoolValue(value, propertyName);
                if (value.BoolValue &&
                    (settings.analysisMode != eAnalysisMode.Nonlinear || !settings.generateExcessPWP))
                    throw Invalid(
                        "Enable dissipation requires nonlinear analysis with generateExcessPWP enabled.");
                break;

            case nameof(ProjectSettings.topProfilePermeable):
            case nameof(ProjectSettings.bottomProfilePermeable):
                RPCHelpers.RequireBoolValue(value, propertyName);
                if (value.BoolValue && !IsTopBottomPermeableContextValid(settings))
                    throw Invalid(
                        $"'{propertyName}' requires nonlinear analysis with generateExcessPWP and enableDissipation enabled.");
                break;

            case nameof(ProjectSettings.solutionType):
                ValidateSolutionTypeSet(value, settings);
                break;

            case nameof(ProjectSettings.defaultSoilModel):
                ValidateDefaultSoilModelSet(value, settings);
                break;

            case nameof(ProjectSettings.hystereticFormulation):
                ValidateHystereticFormulationSet(value, settings);
                break;

            case nameof(ProjectSettings.analysisMode):
                var analysisMode = RPCHelpers.ParseEnumValue<eAnalysisMode>(value, propertyName);
                FemScriptingRules.ValidateAnalysisModeForFem(settings, analysisMode);
                break;

            case nameof(ProjectSettings.solverType):
                // Only the enum value is parsed here. Solver-dependent effects are handled by
                // ApplySolverTypeCoupling after the value is set.
                RPCHelpers.ParseEnumValue<eSolverType>(value, propertyName);
                break;

            case nameof(ProjectSettings.inputMotionConfiguration):
                RPCHelpers.ParseEnumValue<eInputMotionConfiguration>(value, propertyName);
                FemScriptingRules.RequireFemSolver(settings, propertyName);
                break;

            case nameof(ProjectSettings.femCflFactor):
                RPCHelpers.RequireDoubleValue(value, propertyName);
                FemScriptingRules.RequireFemSolver(settings, propertyName);
                break;
        }
    }

    private static void ValidateSolutionTypeSet(PropertyValue value, ProjectSettings settings)
    {
        // Linear mode accepts any solution type. EquivalentLinear accepts only FrequencyDomain,
        // and Nonlinear accepts only TimeDomain, matching what ApplyAnalysisModeCoupling sets.
        var solutionType = RPCHelpers.ParseEnumValue<eSolutionType>(value, "solutionType");
        FemScriptingRules.ValidateSolutionTypeForFem(settings, solutionType);
        if (settings.analysisMode == eAnalysisMode.EquivalentLinear && solutionType != eSolutionType.FrequencyDomain)
            throw Invalid("Equivalent linear analysis requires frequency domain solution type. " +
                          "Change analysisMode or set solutionType to FrequencyDomain.");

        if (settings.analysisMode == eAnalysisMode.Nonlinear && solutionType != eSolutionType.TimeDomain)
            throw Invalid("Nonlinear analysis requires time domain solution type. " +
                          "Change analysisMode or set solutionType to TimeDomain.");
    }

    private static void ValidateDefaultSoilModelSet(PropertyValue value, ProjectSettings settings)
    {
        var soilModel = RPCHelpers.ParseEnumValue<eSoilModel>(value, "defaultSoilModel");
        FemScriptingRules.ValidateDefaultSoilModelForFem(settings, soilModel);
        // Allowed models per mode: Linear accepts only Linear, Nonlinear rejects Points, and
        // EquivalentLinear rejects Linear.
        if (settings.analysisMode == eAnalysisMode.Linear && soilModel != eSoilModel.Linear)
            throw Invalid("Linear analysis requires the Linear default soil model.");

        if (settings.analysisMode == eAnalysisMode.Nonlinear && soilModel == eSoilModel.Points)
            throw Invalid("Discrete points default soil model is not available for nonlinear analysis.");

        if (settings.analysisMode == eAnalysisMode.EquivalentLinear && soilModel == eSoilModel.Linear)
            throw Invalid("Linear default soil model is not available for equivalent linear analysis.");
    }

    private static void ValidateHystereticFormulationSet(PropertyValue value, ProjectSettings settings)
    {
        // The value is parsed first, so a malformed enum fails before the mode and soil model
        // checks.
        RPCHelpers.ParseEnumValue<eHystereticFormulation>(value, "hystereticFormulation");
        if (settings.analysisMode == eAnalysisMode.Linear)
            throw Invalid("Hysteretic formulation is not used for linear analysis.");

        if (settings.defaultSoilModel == eSoilModel.Points)
            throw Invalid(
                "Hysteretic formulation is not available when the default soil model is Discrete points.");
    }

    private static void RequireNonlinearTimeDomain(ProjectSettings settings, string featureName)
    {
        // The mode is checked before the solution type, so a non-Nonlinear project always gets the
        // mode message.
        if (settings.analysisMode != eAnalysisMode.Nonlinear)
            throw Invalid($"{featureName} is only available for nonlinear analysis.");

        if (settings.solutionType != eSolutionType.TimeDomain)
            throw Invalid($"{featureName} requires time domain solution type.");
    }

    /// <summary>
    /// The same three conditions under which SanitizeModeDependentSettings keeps the permeability
    /// flags.
    /// </summary>
    private static bool IsTopBottomPermeableContextValid(ProjectSettings settings)
    {
        return settings.analysisMode == eAnalysisMode.Nonlinear &&
               settings.generateExcessPWP &&
               settings.enableDissipation;
    }

    /// <summary>
    /// Returns the exception rather than throwing it, so callers write "throw Invalid(...)".
    /// </summary>
    private static RpcException Invalid(string detail)
    {
        return new RpcException(new Status(StatusCode.InvalidArgument, detail));
    }
}
