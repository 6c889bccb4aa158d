/*
 * Validates and applies scripted changes to the automatic profile generation settings stored in
 * project.settings.profileGenerationSettings. RequireAutomaticProfileGeneration rejects all access
 * while automatic generation is off. ValidatePropertySet holds the per-property rules, rejecting
 * out-of-range counts, non-positive sizes, an inverted thickness range, curve randomization while
 * mean profile curves are not Darendeli, and velocity parameters outside UserDefined mode;
 * ApplyPropertySet performs the write and checks nothing itself. The velocity input method is
 * written through AutoProfileGenerationUCVM rather than directly, and SyncSettingsForGet runs that
 * view model's constructor before a read. Every rejection is an InvalidArgument RpcException.
 */
#nullable enable
using System.Linq;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Validation rules for profile generation settings scripting.
/// </summary>
internal static class ProfileGenerationSettingsScriptingRules
{
    public static void RequireAutomaticProfileGeneration(ProjectSettings settings)
    {
        // The message points the caller to ProjectSettingsDataService, the place where this flag
        // is turned on.
        if (!settings.automaticProfileGeneration)
        {
            throw Invalid(
                "Profile generation settings are only available when automaticProfileGeneration is enabled. Enable it through ProjectSettingsDataService first.");
        }
    }

    public static void ValidatePropertySet(
        Project project,
        string propertyName,
        CommonMessages.PropertyValue value)
    {
        var settings = project.settings.profileGenerationSettings;
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(AutoProfileGenerationSettings), propertyName);
        // The switch below compares ordinally, so it relies on the reflected Name rather than the
        // caller's spelling.
        propertyName = runtimeProperty.Name;

        // Property names without a case here pass with no extra check.
        switch (propertyName)
        {
            case nameof(AutoProfileGenerationSettings.numProfiles):
                RPCHelpers.RequireIntValue(value, propertyName);
                // Both ends are inclusive: 1 and 1000 pass, 0 and 1001 throw.
                if (value.IntValue is < 1 or > 1000)
                    throw Invalid($"{nameof(AutoProfileGenerationSettings.numProfiles)} must be between 1 and 1000.");
                break;

            case nameof(AutoProfileGenerationSettings.MaximumFrequency):
                RPCHelpers.RequireDoubleValue(value, propertyName);
                if (value.DoubleValue <= 0)
                    throw Invalid($"{nameof(AutoProfileGenerationSettings.MaximumFrequency)} must be greater than zero.");
                break;

            case nameof(AutoProfileGenerationSettings.ThicknessRand_MinThickness):
            case nameof(AutoProfileGenerationSettings.ThicknessRand_MaxThickness):
                RPCHelpers.RequireDoubleValue(value, propertyName);
                if (value.DoubleValue <= 0)
                    throw Invalid($"{propertyName} must be greater than zero.");
                // Runs after the positivity check, so the range test only ever sees a positive
                // candidate value.
                ValidateThicknessRange(propertyName, value.DoubleValue, settings);
                break;

            case nameof(AutoProfileGenerationSettings.ThicknessRandomization):
            case nameof(AutoProfileGenerationSettings.VelocityRandomization):
            case nameof(AutoProfileGenerationSettings.DynamicCurveRandomization):
                RPCHelpers.RequireBoolValue(value, propertyName);
                // Only turning dynamic curve randomization on is checked; false always passes, as
                // do the other two flags.
                if (propertyName.Equals(nameof(AutoProfileGenerationSettings.DynamicCurveRandomization), StringComparison.OrdinalIgnoreCase)
                    && value.BoolValue
                    && MeanProfileHasNonDarendeliReferenceCurves(project))
                {
                    throw Invalid(
                        "Dynamic curve randomization requires all mean profile layers with reference curves to use Darendeli (2001). "
                        + "Update reference curves through ReferenceCurveDataService before enabling this setting.");
                }
                break;

            case nameof(AutoProfileGenerationSettings.VelocityRand_InputMethod):
                RPCHelpers.ParseEnumValue<eVelocityRandInputMethod>(value, propertyName);
                break;

            case nameof(AutoProfileGenerationSettings.VelocityRand_Sigma):
            case nameof(AutoProfileGenerationSettings.VelocityRand_Delta):
            case nameof(AutoProfileGenerationSettings.VelocityRand_b):
            case nameof(AutoProfileGenerationSettings.VelocityRand_Rho0):
            case nameof(AutoProfileGenerationSettings.VelocityRand_Rho200):
            case nameof(AutoProfileGenerationSettings.VelocityRand_h0):
                // The input-method check comes before the type check, so outside UserDefined mode
                // the caller gets the mode message even for a badly typed value.
                RequireUserDefinedVelocityInput(settings, propertyName);
                RPCHelpers.RequireDoubleValue(value, propertyName);
                break;
        }
    }

    /// <summary>
    /// Applies a setting value; the velocity input method is set through <see cref="AutoProfileGenerationUCVM"/>
    /// so dependent model fields sync alongside the UCVM.
    /// </summary>
    public static void ApplyPropertySet(
        Project project,
        string propertyName,
        CommonMessages.PropertyValue value)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(AutoProfileGenerationSettings), propertyName);
        propertyName = runtimeProperty.Name;

        var settings = project.settings.profileGenerationSettings;
        // A fresh view model is built on each call over the live settings object.
        var ucvm = new AutoProfileGenerationUCVM(settings, project.units);

        if (propertyName.Equals(nameof(AutoProfileGenerationSettings.VelocityRand_InputMethod), StringComparison.OrdinalIgnoreCase))
        {
            // The input method is assigned through the view model so that model fields depending
            // on it are updated together; the method then returns without calling SetValue.
            var option = RPCHelpers.ParseEnumValue<eVelocityRandInputMethod>(value, propertyName);
            ucvm.VelocityRand_InputMethod = CommonCode.EnumViewModel<eVelocityRandInputMethod, VelocityRandInputMethod>.FromEnumValue(option);
            return;
        }

        // Every other property is written straight onto the settings object.
        PropertyServiceUtility.SetValue(settings, propertyName, value);
    }

    public static void SyncSettingsForGet(AutoProfileGenerationSettings settings, IProvideUnits units)
    {
        // Only the AutoProfileGenerationUCVM constructor runs here; the instance is discarded, so
        // anything this method updates comes from that constructor.
        _ = new AutoProfileGenerationUCVM(settings, units);
    }

    private static bool MeanProfileHasNonDarendeliReferenceCurves(Project project)
    {
        // A null or empty layer list means there is nothing to conflict with, so enabling curve
        // randomization is allowed.
        if (project.meanProfile.soilLayers is null || !project.meanProfile.soilLayers.Any())
            return false;

        // Layers whose curve model is None are ignored; any other model except Darendeli_2001
        // makes this true.
        return project.meanProfile.soilLayers.Any(layer =>
            layer.ReferenceCurve.CurveModel != eCurveModel.Darendeli_2001 &&
            layer.ReferenceCurve.CurveModel != eCurveModel.None);
    }

    private static void ValidateThicknessRange(
        string propertyName,
        double newValue,
        AutoProfileGenerationSettings settings)
    {
        // The incoming value replaces whichever end is being set, and the stored value is used for
        // the other end.
        var min = propertyName.Equals(nameof(AutoProfileGenerationSettings.ThicknessRand_MinThickness), StringComparison.OrdinalIgnoreCase)
            ? newValue
            : settings.ThicknessRand_MinThickness;

        var max = propertyName.Equals(nameof(AutoProfileGenerationSettings.ThicknessRand_MaxThickness), StringComparison.OrdinalIgnoreCase)
            ? newValue
            : settings.ThicknessRand_MaxThickness;

        // Equal ends pass; example: stored min 2 and max 10, then setting max to 1 compares 2 with
        // 1 and throws.
        if (min > max)
        {
            throw Invalid(
                $"{nameof(AutoProfileGenerationSettings.ThicknessRand_MinThickness)} must be less than or equal to "
                + $"{nameof(AutoProfileGenerationSettings.ThicknessRand_MaxThickness)}.");
        }
    }

    private static void RequireUserDefinedVelocityInput(AutoProfileGenerationSettings settings, string propertyName)
    {
        // The parameters are only meaningful for a user-defined input; the message names both ways
        // to proceed.
        if (settings.VelocityRand_InputMethod != eVelocityRandInputMethod.UserDefined)
        {
            throw Invalid(
                $"Property '{propertyName}' is only available when VelocityRand_InputMethod is UserDefined. "
                + "Set VelocityRand_InputMethod to UserDefined or choose a preset input method.");
        }
    }

    private static RpcException Invalid(string detail) =>
        new(new Status(StatusCode.InvalidArgument, detail));
}
