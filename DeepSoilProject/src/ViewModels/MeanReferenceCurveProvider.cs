/*
 * Supplies dynamic soil curves for a layer by combining a reference curve calculator's data with
 * the layer's effective stress and shear modulus at a chosen position in the layer. The modulus
 * comes from the layer's velocity, unit weight and the unit provider's gravity. For a mean-profile
 * layer, that velocity is read at the same position, interpolated from the layer's depth-varying
 * values by GetMeanVelocity.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilProject.Helpers;

namespace DeepSoilProject.ViewModels;

public class MeanReferenceCurveProvider(ISoilLayer soilLayer, ReferenceCurveCalculatorUCVM sourceCalculator, eEffectiveStressLocation effectiveStressLocation, IProvideUnits unitProvider) : ObservableObject, ISoilDynamicsProvider
{
    private ISoilLayer soilLayer { get; } = soilLayer;
    private IProvideUnits unitProvider { get; } = unitProvider;
    private ReferenceCurveCalculatorUCVM sourceCalculator { get; } = sourceCalculator;
    public eEffectiveStressLocation effectiveStressLocation { get; } = effectiveStressLocation;

    public IList<ISoilDynamics> GetDynamicsData()
    {
        // Without a source calculator there is no curve data, so an empty list is returned.
        if (sourceCalculator != null)
        {
            var vel = soilLayer.ShearWaveVelocity;
            // Mean-profile layers replace the single layer velocity with one read at
            // effectiveStressLocation.
            if (soilLayer is MeanProfileSoilLayerVM meanVM)
            {
                vel = GetMeanVelocity(meanVM, effectiveStressLocation);
            }
            var stress=SoilLayerHelpers.EstimatePositionEffectiveStress(soilLayer, effectiveStressLocation, unitProvider.WaterWeight);
            var shmod=SoilLayerHelpers.CalculateShearModulus(vel, soilLayer.UnitWeight, unitProvider.Gravity);
            var dynamics=SoilDynamicsCalculator.CreateDynamics(sourceCalculator.GetCurveData(), stress, shmod, unitProvider);
            List<ISoilDynamics> vals = [];
            vals.AddRange(dynamics.Select(x => new SoilLayerDynamicsVM(x)));
            return vals;
        }
        return [];
    }

    /// <summary>
    /// Calculates an approximate shear wave velocity at the given location of the layer
    /// </summary>
    public static double GetMeanVelocity(IMeanProfileSoilLayer meanLayer, eEffectiveStressLocation location)
    {
        // A constant velocity, or fewer than two points, leaves nothing to interpolate, so the
        // layer's own value is used.
        if (meanLayer.shearWaveVelocityVariation != DeepSoilFile.eVaryWithDepthOption.Vary_With_Depth || meanLayer.shearWaveValues.Count < 2)
        {
            return meanLayer.ShearWaveVelocity;
        }
        if (location == eEffectiveStressLocation.Top)
        {
            return meanLayer.shearWaveValues.First().Value;
        }
        if (location == eEffectiveStressLocation.Bottom)
        {
            return meanLayer.shearWaveValues.Last().Value;
        }
        // Locations other than Top and Bottom use the midpoint of the first and last listed depths
        // and interpolate between the first point at or below it and the point before, e.g. (0,
        // 100), (10, 200), (20, 300): midpoint 10 matches index 1, giving 100 +
        // (10-0)/(10-0)*(200-100) = 200.
        var location_depth = (meanLayer.shearWaveValues.First().Depth + meanLayer.shearWaveValues.Last().Depth) / 2;
        DeepSoilFile.VaryWithDepthValue previous = new();
        DeepSoilFile.VaryWithDepthValue current = new();
        for (int i = 1; i < meanLayer.shearWaveValues.Count; i++)
        {
            if (meanLayer.shearWaveValues[i].Depth >= location_depth)
            {
                current = meanLayer.shearWaveValues[i];
                previous = meanLayer.shearWaveValues[i - 1];
                break;
            }
        }
        // Equal depths would make the interpolation divide by zero, so the layer's overall
        // velocity is returned instead.
        if (current.Depth == previous.Depth)
        {
            return meanLayer.ShearWaveVelocity;
        }
        return previous.Value + ((location_depth - previous.Depth) / (current.Depth - previous.Depth) * (current.Value - previous.Value));
    }
}
