/*
 * Pairs each value of four settings enumerations with a shared view-model instance that carries a
 * display label, and for two of them a LaTeX-style formula string, for use in option dialogs. Each
 * class follows one pattern: static instances created once, a List() that yields them in a fixed
 * order, a lookup that maps an enum value back to its instance through List(), and a switch that
 * supplies the label. Adding an enum value means adding a static field, a yield in List() and a
 * case in getLongName together.
 */
using System.Collections.Generic;
using System.Linq;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels;

public class shearModulusFormulationDialogVM
{
    /// <summary>
    /// Formula text is display markup only; backslashes are doubled because these are ordinary
    /// string literals, so the stored text holds single backslashes such as \left and \xi.
    /// </summary>
    public static shearModulusFormulationDialogVM FREQUENCY_INDEPENDENT = new shearModulusFormulationDialogVM(eComplexShearModulusFormulation.FREQUENCY_INDEPENDENT, "G* = G\\left(1 + 2i\\xi\\right)");
    public static shearModulusFormulationDialogVM FREQUENCY_DEPENDENT = new shearModulusFormulationDialogVM(eComplexShearModulusFormulation.FREQUENCY_DEPENDENT, "G* = G\\left(1 - 2i\\xi^2 + 2i\\xi\\sqrt{1 - \\xi^2}\\right)");
    public static shearModulusFormulationDialogVM SIMPLIFIED = new shearModulusFormulationDialogVM(eComplexShearModulusFormulation.SIMPLIFIED, "G* = G\\left(1 - 2i\\xi^2 + 2i\\xi\\right)");
    /// <summary>
    /// Both values are fixed at construction and exposed through getter-only properties, so an
    /// instance never changes after the static fields are built.
    /// </summary>
    public shearModulusFormulationDialogVM(eComplexShearModulusFormulation model, string formula)
    {
        this.model = model;
        this.formula = formula;
    }

    public eComplexShearModulusFormulation model { get; }
    public string formula { get; }

    /// <summary>
    /// Any enum value without a case falls to default and yields the empty string rather than
    /// throwing.
    /// </summary>
    public static string getLongName(eComplexShearModulusFormulation model)
    {
        string value = string.Empty;
        switch (model)
        {
            case eComplexShearModulusFormulation.FREQUENCY_INDEPENDENT:
                value = "Frequency independent (recommended)";
                break;
            case eComplexShearModulusFormulation.FREQUENCY_DEPENDENT:
                value = "Frequency dependent (use with caution)";
                break;
            case eComplexShearModulusFormulation.SIMPLIFIED:
                value = "Simplified";
                break;
            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// Searches List() in order and returns the shared static instance, so a result compares equal
    /// by reference to the matching item the dialog enumerated; a value that List() does not yield
    /// gives null.
    /// </summary>
    public static shearModulusFormulationDialogVM shearModulusFormulationDialogVMFromModel(eComplexShearModulusFormulation model)
    {
        return List().FirstOrDefault(x => x.model == model);
    }

    /// <summary>
    /// Computed on each read from the immutable model, so it needs no change notification.
    /// </summary>
    public string longName => shearModulusFormulationDialogVM.getLongName(model);

    /// <summary>
    /// The yield order is the order the options come out of List(); an instance left out here is
    /// never found by the lookup above, which then returns null.
    /// </summary>
    public static IEnumerable<shearModulusFormulationDialogVM> List()
    {
        yield return FREQUENCY_INDEPENDENT;
        yield return FREQUENCY_DEPENDENT;
        yield return SIMPLIFIED;
    }
}

public class integrationSchemeDialogVM
{
    /// <summary>
    /// The beta 0.25 and gamma 0.5 appear here only as label text; nothing in this class feeds them
    /// to a computation.
    /// </summary>
    public static integrationSchemeDialogVM IMPLICIT_NEWMARK = new integrationSchemeDialogVM(eIntegrationScheme.IMPLICIT_NEWMARK, "\\left(\\beta=0.25, \\gamma=0.5\\right)");
    public static integrationSchemeDialogVM EXPLICIT_HEUN = new integrationSchemeDialogVM(eIntegrationScheme.EXPLICIT_HEUN, "\\left(P\\left(EC\\right)^{nE}\\right)");
    public integrationSchemeDialogVM(eIntegrationScheme model, string formula)
    {
        this.model = model;
        this.formula = formula;
    }

    public eIntegrationScheme model { get; }
    public string formula { get; }

    public static string getLongName(eIntegrationScheme model)
    {
        string value = string.Empty;
        switch (model)
        {
            case eIntegrationScheme.IMPLICIT_NEWMARK:
                value = "Implicit: Newmark Beta method (recommended)";
                break;
            case eIntegrationScheme.EXPLICIT_HEUN:
                value = "Explicit: Heun's method";
                break;
            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// Same lookup rule as the formulation class: the shared instance on a match, null otherwise.
    /// </summary>
    public static integrationSchemeDialogVM integrationSchemeDialogVMFromModel(eIntegrationScheme model)
    {
        return List().FirstOrDefault(x => x.model == model);
    }

    public string longName => integrationSchemeDialogVM.getLongName(model);

    public static IEnumerable<integrationSchemeDialogVM> List()
    {
        yield return IMPLICIT_NEWMARK;
        yield return EXPLICIT_HEUN;
    }
}

/// <summary>
/// Same pattern with no formula text, so each instance holds only its enum value and the label
/// comes from getLongName.
/// </summary>
public class timeHistoryInterpolationMethodDialogVM
{
    public static timeHistoryInterpolationMethodDialogVM LINEAR = new timeHistoryInterpolationMethodDialogVM(eTimeHistoryInterpolationMethod.LINEAR);
    public static timeHistoryInterpolationMethodDialogVM ZERO_PADDED = new timeHistoryInterpolationMethodDialogVM(eTimeHistoryInterpolationMethod.ZERO_PADDED);
    public timeHistoryInterpolationMethodDialogVM(eTimeHistoryInterpolationMethod model)
    {
        this.model = model;
    }

    public eTimeHistoryInterpolationMethod model { get; }

    public static string getLongName(eTimeHistoryInterpolationMethod model)
    {
        string value = string.Empty;
        switch (model)
        {
            case eTimeHistoryInterpolationMethod.LINEAR:
                value = "Linear in time domain";
                break;
            case eTimeHistoryInterpolationMethod.ZERO_PADDED:
                value = "Zero-padded in frequency domain";
                break;
            default:
                break;
        }
        return value;
    }

    public static timeHistoryInterpolationMethodDialogVM timeHistoryInterpolationMethodDialogVMFromModel(eTimeHistoryInterpolationMethod model)
    {
        return List().FirstOrDefault(x => x.model == model);
    }

    public string longName => timeHistoryInterpolationMethodDialogVM.getLongName(model);

    public static IEnumerable<timeHistoryInterpolationMethodDialogVM> List()
    {
        yield return LINEAR;
        yield return ZERO_PADDED;
    }
}

/// <summary>
/// Four output choices; List() yields them in the order the static fields are declared.
/// </summary>
public class LayerOutputSettingDialogVM
{
    public static LayerOutputSettingDialogVM SURFACE_ONLY = new LayerOutputSettingDialogVM(eLayerOutputSetting.SURFACE_ONLY);
    public static LayerOutputSettingDialogVM ALL_LAYERS = new LayerOutputSettingDialogVM(eLayerOutputSetting.ALL_LAYERS);
    public static LayerOutputSettingDialogVM SPECIFIC_DEPTH = new LayerOutputSettingDialogVM(eLayerOutputSetting.SPECIFIC_DEPTH);
    public static LayerOutputSettingDialogVM SPECIFIC_LAYERS = new LayerOutputSettingDialogVM(eLayerOutputSetting.SPECIFIC_LAYERS);
    public LayerOutputSettingDialogVM(eLayerOutputSetting model)
    {
        this.model = model;
    }

    public eLayerOutputSetting model { get; }

    public static string getLongName(eLayerOutputSetting model)
    {
        string value = string.Empty;
        switch (model)
        {
            case eLayerOutputSetting.SURFACE_ONLY:
                value = "Surface only";
                break;
            case eLayerOutputSetting.ALL_LAYERS:
                value = "All layers";
                break;
            case eLayerOutputSetting.SPECIFIC_DEPTH:
                value = "At specific depths";
                break;
            case eLayerOutputSetting.SPECIFIC_LAYERS:
                value = "At specific layers";
                break;
            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// Returns one of the four shared instances, or null for an enum value not yielded by List().
    /// </summary>
    public static LayerOutputSettingDialogVM LayerOutputSettingDialogVMFromModel(eLayerOutputSetting model)
    {
        return List().FirstOrDefault(x => x.model == model);
    }

    public string longName => LayerOutputSettingDialogVM.getLongName(model);

    public static IEnumerable<LayerOutputSettingDialogVM> List()
    {
        yield return SURFACE_ONLY;
        yield return ALL_LAYERS;
        yield return SPECIFIC_DEPTH;
        yield return SPECIFIC_LAYERS;
    }
}
