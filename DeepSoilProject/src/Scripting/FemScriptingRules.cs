/*
 * Enforces which project settings the FEM solver allows when scripting edits a project, rejecting
 * bad combinations as gRPC InvalidArgument errors. IsFemSolver is the gate: the Require methods
 * throw unless it holds, while the Validate methods return silently for any other solver and only
 * check the given value under FEM. RequireFemPwpContext and RequireFemTriDirectionalInputMotion
 * run RequireFemSolver first, so a non-FEM project gets the solver message before the more
 * specific one. ApplyFemSoilModelCoupling writes instead of checking: it forces time-domain
 * solution and a default soil model that matches the analysis mode.
 */
#nullable enable
using System.Diagnostics.CodeAnalysis;
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Shared validation rules for scripting service FEM parity with the project settings UI.
/// </summary>
internal static class FemScriptingRules
{
    /// <summary>
    /// SoilLayer property names, matched case-insensitively; built with nameof, so renaming a
    /// SoilLayer property breaks compilation here instead of silently dropping the name from the
    /// set.
    /// </summary>
    public static readonly HashSet<string> FemOnlyLayerPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.K0_FEM),
        nameof(SoilLayer.PoissonRatio),
        nameof(SoilLayer.a0_FEM),
        nameof(SoilLayer.a1_FEM),
        nameof(SoilLayer.a2_FEM),
        nameof(SoilLayer.b_exp),
    };

    public static readonly HashSet<string> FemPwpLayerPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.A0_VolumetricResponse),
        nameof(SoilLayer.Eta_dsr),
        nameof(SoilLayer.Permeability_FEM),
        nameof(SoilLayer.Porosity_FEM),
    };

    public static readonly HashSet<string> FemTriDirectionalLayerPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.PWaveVelocity),
        nameof(SoilLayer.Dmin_volumetric),
    };

    public static bool IsFemSolver(this ProjectSettings settings) =>
        settings.solverType == eSolverType.FiniteElementMethod;

    /// <summary>
    /// True only when all three hold: FEM solver, generateExcessPWP and enableDissipation; either
    /// flag off gives false even under FEM.
    /// </summary>
    public static bool IsFemPwpContext(ProjectSettings settings) =>
        IsFemSolver(settings) && settings.generateExcessPWP && settings.enableDissipation;

    public static void RequireFemSolver(ProjectSettings settings, string propertyName)
    {
        if (!IsFemSolver(settings))
            throw Invalid($"Property '{propertyName}' is only available when solverType is FiniteElementMethod.");
    }

    public static void RequireFemPwpContext(ProjectSettings settings, string propertyName)
    {
        RequireFemSolver(settings, propertyName);
        // Reached only after the solver check passed, so this message always concerns the two
        // flags, and both must be on.
        if (!settings.generateExcessPWP || !settings.enableDissipation)
            throw Invalid($"Property '{propertyName}' requires generateExcessPWP and enableDissipation when using the FEM solver.");
    }

    public static void RequireFemTriDirectionalInputMotion(ProjectSettings settings, string propertyName)
    {
        RequireFemSolver(settings, propertyName);
        // Both conditions are required; a FEM project with any other input motion configuration is
        // rejected.
        if (settings.inputMotionConfiguration != eInputMotionConfiguration.TriDirectional)
        {
            throw Invalid($"Property '{propertyName}' is only available when inputMotionConfiguration is TriDirectional and solverType is FiniteElementMethod.");
        }
    }

    public static void ValidateLayerSoilModel(ProjectSettings settings, eSoilModel soilModel)
    {
        if (!IsFemSolver(settings))
            return;

        // Analysis modes not listed in this switch pass with no check.
        switch (settings.analysisMode)
        {
            case eAnalysisMode.Linear:
                if (soilModel != eSoilModel.Linear)
                    throw Invalid("FEM linear analysis requires the 'Linear' soil model.");
                break;
            case eAnalysisMode.Nonlinear:
                if (soilModel != eSoilModel.GQ_H)
                    throw Invalid("FEM nonlinear analysis requires the 'GQ_H & I-soil' soil model.");
                break;
            // Rejected whatever soil model is passed, because the mode itself is not allowed under
            // FEM.
            case eAnalysisMode.EquivalentLinear:
                throw Invalid("Equivalent linear analysis is not supported with the FEM solver.");
        }
    }

    public static void ValidateDefaultSoilModelForFem(ProjectSettings settings, eSoilModel soilModel)
    {
        if (!IsFemSolver(settings))
            return;

        // Same mode-to-model rules as ValidateLayerSoilModel, with messages worded for the
        // project's default soil model.
        switch (settings.analysisMode)
        {
            case eAnalysisMode.Linear:
                if (soilModel != eSoilModel.Linear)
                    throw Invalid("FEM linear analysis requires the Linear default soil model.");
                break;
            case eAnalysisMode.Nonlinear:
                if (soilModel != eSoilModel.GQ_H)
                    throw Invalid("FEM nonlinear analysis requires the I-soil default soil model.");
                break;
            case eAnalysisMode.EquivalentLinear:
                throw Invalid("Equivalent linear analysis is not supported with the FEM solver.");
        }
    }

    public static void ValidateSolutionTypeForFem(ProjectSettings settings, eSolutionType solutionType)
    {
        // Non-FEM projects accept any solution type; under FEM only TimeDomain passes.
        if (IsFemSolver(settings) && solutionType != eSolutionType.TimeDomain)
            throw Invalid("FEM analysis requires time domain solution type.");
    }

    public static void ValidateAnalysisModeForFem(ProjectSettings settings, eAnalysisMode analysisMode)
    {
        if (IsFemSolver(settings) && analysisMode == eAnalysisMode.EquivalentLinear)
            throw Invalid("Equivalent linear analysis is not supported with the FEM solver.");
    }

    public static void ApplyFemSoilModelCoupling(ProjectSettings settings)
    {
        if (!IsFemSolver(settings))
            return;

        // Set unconditionally under FEM, so a later ValidateSolutionTypeForFem on this value
        // passes.
        settings.solutionType = eSolutionType.TimeDomain;
        // Linear maps to Linear; every other mode, EquivalentLinear included, falls to GQ_H, so
        // this method never throws.
        settings.defaultSoilModel = settings.analysisMode switch
        {
            eAnalysisMode.Linear => eSoilModel.Linear,
            eAnalysisMode.Nonlinear => eSoilModel.GQ_H,
            _ => eSoilModel.GQ_H,
        };
    }

    /// <summary>
    /// InvalidArgument status makes the client see a rejected request rather than a server failure;
    /// the detail text is passed through unchanged.
    /// </summary>
    private static RpcException Invalid(string detail) =>
        new(new Status(StatusCode.InvalidArgument, detail));
}
