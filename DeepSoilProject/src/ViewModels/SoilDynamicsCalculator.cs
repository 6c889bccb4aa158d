using DeepSoilFile;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels;

public class SoilDynamicsCalculator
{
    public static double STRESS_TO_METRIC = 0.0478802589803; // psf to kPa
    public static eCurveModel[] NEED_CONVERT_STRESS = new eCurveModel[] { eCurveModel.Darendeli_2001, eCurveModel.Menq_2003 };

    /// <summary>
    /// Only these curve models receive a stress value converted to metric.
    /// </summary>
    public static bool NeedsStressConversion(eCurveModel model)
    {
        return NEED_CONVERT_STRESS.Contains(model);
    }

    public static IList<SoilDynamicsRecord> CreateDynamics(IReferenceCurve referenceCurve, double effectiveVerticalStress, double shearModulus, IProvideUnits units)
    {
        // For non-metric units the stress is scaled by STRESS_TO_METRIC (psf to kPa). A model that
        // needs no conversion receives the stress unchanged.
        var unitConvert = !units.isMetric ? STRESS_TO_METRIC : 1;
        double effectiveStress = NeedsStressConversion(referenceCurve.CurveModel) ? unitConvert : 1;
        // The stress and modulus are set on the reference curve before generation, so the curve
        // keeps these values after the call.
        referenceCurve.UpdateEffectiveStress(effectiveVerticalStress * effectiveStress);
        referenceCurve.UpdateModulus(shearModulus);
        var data = referenceCurve.GenerateReferenceCurve();
        List<SoilDynamicsRecord> result = new List<SoilDynamicsRecord>();
        //item 1 is shear strain, 2 is normalized Ggmax, 3 is damping, 4 is strength
        result.AddRange(data.Select(x => new SoilDynamicsRecord() { Strain = x.Item1, Ggmax = x.Item2, Damping = x.Item3, Strength = x.Item4 }));

        return result;
    }
}
