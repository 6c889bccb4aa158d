/*
 * Turns a soil profile into depth series for velocity, natural frequency, damping, strength,
 * normalized strength and friction-angle plots. CalculateAllProfilePlotData first runs
 * effective-stress calculations over the non-bedrock layers. It then walks the layers top-down,
 * adding each layer's value at the depth of its top and writing its shear modulus back onto the
 * layer. After the loop, each non-empty series gets a closing point at the total depth that
 * repeats its last value, so the deepest layer's value reaches the bottom. When the bedrock is an
 * elastic half-space with defined values, its velocities and damping are appended over the bedrock
 * thickness in the same way.
 */
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.Calculators
{
    /// <summary>
    /// Calculate all data needed for Vs, Damping, Strength profile plots.
    /// </summary>
    public class ProfilePlotCalculator
    {
        /// <summary>
        /// Each series holds (value, depth) pairs in top-down order: one point per layer at its top
        /// depth, then a closing point at the profile bottom.
        /// </summary>
        public IList<(double Velocity, double Depth)> VelocityData { get; set; } = [];

        public IList<(double Velocity, double Depth)> PWaveVelocityData { get; set; } = [];

        public IList<(double Frequency, double Depth)> FrequencyData { get; set; } = [];

        public IList<(double Damping, double Depth)> DampingData { get; set; } = [];

        public IList<(double Damping, double Depth)> DminVolumetricData { get; set; } = [];

        public IList<(double Strength, double Depth)> StrengthData { get; set; } = [];

        public IList<(double NormalizedStrength, double Depth)> NormStrengthData { get; set; } = [];

        public IList<(double Angle, double Depth)> FrictionAngleData { get; set; } = [];

        /// <summary>
        /// Calculates profile plot data from soil layer list.
        /// </summary>
        /// <param name="soilLayersRetriever">Soil layer object.</param>
        /// <returns>ProfilePlotCalculator with calculated data.</returns>
        public static ProfilePlotCalculator CalculateAllProfilePlotData(ISoilLayersRetriever soilLayersRetriever, IBedrockLayer bedrockLayer, IProvideUnits unitProvider)
        {
            // ProfilePlotCalculator with calculated data
            ProfilePlotCalculator profilePlotCalculator = new();
            // Running depth of the current layer's top; it ends as the total soil thickness.
            double depth = 0;
            // Bedrock is excluded here and handled separately after the loop.
            IList<ISoilLayer> layerList = soilLayersRetriever.soilLayersNoBedrock;
            // Runs once over the whole list before any per-layer value is read.
            SoilLayerHelpers.CalculateAllEffectiveStress(layerList, unitProvider); 
            // Cycle through each soil layer in list
            for (int i = 0; i < layerList.Count; i++)
            {
                // Get the soil layer object
                ISoilLayer soilLayer = layerList[i];

                // Stored on the layer object itself, so the caller's layers carry the updated
                // shear modulus after this call.
                soilLayer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(soilLayer.ShearWaveVelocity, soilLayer.UnitWeight, unitProvider.Gravity);
                
                // Add point to vs plot
                profilePlotCalculator.VelocityData.Add((soilLayer.ShearWaveVelocity, depth));
                profilePlotCalculator.PWaveVelocityData.Add((soilLayer.PWaveVelocity, depth));

                // Add point to frequency plot
                profilePlotCalculator.FrequencyData.Add((soilLayer.ShearWaveVelocity / (4 * soilLayer.Thickness), depth));

                // Add point to damping plot
                profilePlotCalculator.DampingData.Add((soilLayer.DMin, depth));
                profilePlotCalculator.DminVolumetricData.Add((soilLayer.Dmin_volumetric, depth));

                // Calculate list of soil dynamic points (Strength vs Strain)

                var generatedPoints = SoilLayerHelpers.GenerateAllPoints([.. layerList], i, unitProvider, out var _);
                // A null result aborts the whole calculation. An empty list only skips the
                // strength, normalized-strength and friction-angle points for this layer, so those
                // series can have fewer entries than the velocity series.
                if (generatedPoints == null)
                {
                    throw new InvalidOperationException($"Fail to calculate dynamic data for soil layers.");
                }

                else if (generatedPoints.Count > 0)
                {
                    // Strength is the largest value among the generated points, not a value at a
                    // fixed strain.
                    var maxStrength = generatedPoints.Max(x => x.Strength);
                    // Add point to strength plot
                    profilePlotCalculator.StrengthData.Add((maxStrength, depth));

                    // Add point to normalized strength plot
                    double effectiveStress = SoilLayerHelpers.CalculateEffectiveStress(new List<ISoilLayer>(layerList), i, eEffectiveStressLocation.Middle, unitProvider);
                    // Divides by the effective stress at the layer middle; for example, 50 over
                    // 100 gives 0.5. A zero stress gives infinity or NaN under double division.
                    var normalizedStrength = maxStrength / effectiveStress;
                    profilePlotCalculator.NormStrengthData.Add((normalizedStrength, depth));

                    // Add points to friction angle plot
                    var maximumFrictionAngle = generatedPoints.Max(x => x.FrictionAngle);
                    profilePlotCalculator.FrictionAngleData.Add((maximumFrictionAngle, depth));
                }

                // Increment depth
                depth += soilLayer.Thickness;
            }


            // Add last point to Velocity plot
            if (profilePlotCalculator.VelocityData.Count > 0)
            {
                // Repeats the last layer's velocity at the total depth so that layer's value
                // extends to the bottom of the profile.
                profilePlotCalculator.VelocityData.Add((profilePlotCalculator.VelocityData.Last().Velocity, depth));
            } else
            {
                // With no soil layers there is no velocity point, so an empty profile fails here.
                throw new Exception("VelocityData is empty");
            }
            // The P-wave, volumetric-damping and strength series get a closing point only when
            // they are non-empty, and never throw.
            if (profilePlotCalculator.PWaveVelocityData.Count > 0)
            {
                profilePlotCalculator.PWaveVelocityData.Add((profilePlotCalculator.PWaveVelocityData.Last().Velocity, depth));
            }


            // Add last point to Frequency plot
            if (profilePlotCalculator.FrequencyData.Count > 0)
            {
                profilePlotCalculator.FrequencyData.Add((profilePlotCalculator.FrequencyData.Last().Frequency, depth));
            }
            else
            {
                throw new Exception("FrequencyData is empty");
            }
            
            // Add last point to Damping plot
            if (profilePlotCalculator.DampingData.Count > 0)
            {
                profilePlotCalculator.DampingData.Add((profilePlotCalculator.DampingData.Last().Damping, depth));
            }
            else
            {
                throw new Exception("DampingData is empty");
            }
            if (profilePlotCalculator.DminVolumetricData.Count > 0)
            {
                profilePlotCalculator.DminVolumetricData.Add((profilePlotCalculator.DminVolumetricData.Last().Damping, depth));
            }

            // Add last point to Strength plot
            if (profilePlotCalculator.StrengthData.Count > 0)
            {
                profilePlotCalculator.StrengthData.Add((profilePlotCalculator.StrengthData.Last().Strength, depth));
            }

            // Add last point to Normalized Strength plot
            if (profilePlotCalculator.NormStrengthData.Count > 0)
            {
                profilePlotCalculator.NormStrengthData.Add((profilePlotCalculator.NormStrengthData.Last().NormalizedStrength, depth));
            }

            // Add last point to Friction angle plot
            if (profilePlotCalculator.FrictionAngleData.Count > 0)
            {
                profilePlotCalculator.FrictionAngleData.Add((profilePlotCalculator.FrictionAngleData.Last().Angle, depth));
            }

            // Add bedrock layer velocity/damping
            if (bedrockLayer != null)
            {
                // The bedrock section runs from the soil bottom down to depth plus this thickness.
                double bedrockThickness = soilLayersRetriever.BedrockThickness;

                // Velocity and damping are added together or not at all, so those two series stay
                // in step. A NaN in either value skips both.
                if(bedrockLayer.ElasticHalfSpace && !double.IsNaN(bedrockLayer.ShearWaveVelocity) && !double.IsNaN(bedrockLayer.DampingRatio))
                {
                    profilePlotCalculator.VelocityData.Add((bedrockLayer.ShearWaveVelocity, depth));
                    profilePlotCalculator.DampingData.Add((bedrockLayer.DampingRatio, depth));
                }
                // P-wave velocity has its own condition, so it can be plotted while the shear
                // velocity or damping is NaN, and the reverse.
                if (bedrockLayer.ElasticHalfSpace && !double.IsNaN(bedrockLayer.PWaveVelocity))
                {
                    profilePlotCalculator.PWaveVelocityData.Add((bedrockLayer.PWaveVelocity, depth));
                }

                // Increment depth
                depth += bedrockThickness;

                // Uses the same condition as above, so the bottom point is added only when the top
                // point was, extending the bedrock value over its thickness.
                if (bedrockLayer.ElasticHalfSpace && !double.IsNaN(bedrockLayer.ShearWaveVelocity) && !double.IsNaN(bedrockLayer.DampingRatio))
                {
                    profilePlotCalculator.VelocityData.Add((profilePlotCalculator.VelocityData.Last().Velocity, depth));
                    profilePlotCalculator.DampingData.Add((profilePlotCalculator.DampingData.Last().Damping, depth));
                }
                if (bedrockLayer.ElasticHalfSpace && !double.IsNaN(bedrockLayer.PWaveVelocity)
                        && profilePlotCalculator.PWaveVelocityData.Count > 0)
                {
                    profilePlotCalculator.PWaveVelocityData.Add((profilePlotCalculator.PWaveVelocityData.Last().Velocity, depth));
                }
            }
            // Each call builds a new instance, so repeated calls do not accumulate points in
            // earlier results.
            return profilePlotCalculator;
        }

    }
}
