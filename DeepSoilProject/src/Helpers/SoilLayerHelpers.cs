using DeepSoilFile;
using DeepSoilProject.ViewModels;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Helper class for working with Soil Layers. 
    /// Static so that no memory is held by the class reference itself.
    /// Not a good idea to create a new one for heavy-use methods.
    /// </summary>
    public static class SoilLayerHelpers
    {
        /// <summary>
        /// Soil Variables -> Stain and Plasticity (IP) Methods
        /// see Darendeli Urbana. 2001. pp. 256-261 for more.
        /// </summary>
        private static double TOP_STRESS_FACTOR = 0.25;
        /// <summary>
        /// Middle of a layer is half its thickness. The factors multiply the layer's own buoyant
        /// weight per unit area.
        /// </summary>
        private static double MIDDLE_STRESS_FACTOR = 0.50; //0.5  Updated on Nov 9, 2022
        private static double BOTTOM_STRESS_FACTOR = 1.00;
        const string DISPLAY_FORMAT = "0.####";

        /// <summary>
        /// Set the bedrock thickness to a tenth of the total soil column thickness.
        /// </summary>
        /// <param name="profile">Profile holding the soil layers and the bedrock layer.</param>
        public static void UpdateBedrockThickness(IProfile profile)
        {
            // For example, soil layers of 10 and 20 give a bedrock thickness of 3.0.
            profile.bedrockLayer.Thickness = profile.soilLayers.Sum(layer => layer.Thickness) * 0.1;
        }

        #region Strain Path Methods

        public static IList<ISoilStrain> GetSoilStrains(IList<IStrainPath> strainPathData)
        {
            var strainsList = new List<SoilStrainRecord>();
            int totalStrainCounter = 0;

            // pre-size
            int projectedCounts = strainPathData.Sum(x => x.Increments + 2);
            // The estimate is Increments + 2 per path, which covers the intermediates plus the
            // start and end points.
            if (projectedCounts > 0) strainsList.Capacity = projectedCounts;

            foreach (var strainPath in strainPathData)
            {
                if (!strainPath.Validate()) continue;

                // Only the first path contributes its StartingStrain. Each later path starts from
                // the previous path's EndingStrain. If the first path fails Validate, no start
                // point is added at all.
                if (strainPath == strainPathData.First())
                {
                    strainsList.Add(new SoilStrainRecord(step: totalStrainCounter,
                        strain: strainPath.StartingStrain));
                }

                int itsIncrements = strainPath.Increments;
                if (itsIncrements >= 1)
                {
                    // For example, going from 0.1 to 0.5 in 4 increments gives a step of 0.1,
                    // intermediates 0.2, 0.3 and 0.4, then the end 0.5.
                    double strainScale = (strainPath.EndingStrain - strainPath.StartingStrain) / itsIncrements;

                    for (int i = 1; i < itsIncrements; i++)
                    {
                        totalStrainCounter++;
                        double intermediateStrain = strainPath.StartingStrain + (strainScale * i);
                        strainsList.Add(new SoilStrainRecord(step: totalStrainCounter,
                            strain: intermediateStrain));
                    }

                    // The counter moves on for the end point only when increments exist. With 0
                    // increments, the end point reuses the current index.
                    totalStrainCounter++;
                }

                strainsList.Add(new SoilStrainRecord(step: totalStrainCounter,
                    strain: strainPath.EndingStrain));
            }

            return strainsList.ToList<ISoilStrain>();
        }

        #endregion

        #region Property Calculations

        public static double CalculateShearModulus(double velocity, double unitWeight, double gravity)
        {
            return (unitWeight / gravity) * Math.Pow(velocity, 2); //SD*(velocity^2)/g
        }

        /// <summary>
        /// Calculate the friction angle, in degrees, from the shear strength and
        /// effective vertical stress.
        /// </summary>
        /// <param name="shearStrength">Mobilized shear strength.</param>
        /// <param name="effectiveVerticalStress">Effective vertical stress.</param>
        /// <returns>Friction angle, in degrees. NaN if outside of the allowable range</returns>
        public static double CalculateFrictionAngleInDegrees(double shearStrength, double effectiveVerticalStress)
        {
            // Zero or negative stress is rejected here to avoid division by zero and ratios with
            // the wrong sign.
            if (effectiveVerticalStress <= 0) return double.NaN;
            if (shearStrength < 0) return double.NaN;
            return CalculateFrictionAngleInDegrees(shearStrength / effectiveVerticalStress);
        }

        /// <summary>
        /// Calculate the friction angle, in degrees, from the mobilized stress ratio.
        /// </summary>
        /// <param name="shearStressRatio">Mobilized stress ratio.</param>
        /// <returns>Friction angle, in degrees. NaN if outside of the allowable range</returns>
        /// <remarks>
        /// φ = atan(Ratio)
        /// </remarks>
        public static double CalculateFrictionAngleInDegrees(double shearStressRatio)
        {
            if (shearStressRatio < 0) return double.NaN;
            // For example, a ratio of 1.0 gives 45 degrees. The result is always within 0 to 90
            // degrees for valid input.
            return Math.Atan(shearStressRatio) * (180.0 / Math.PI);
        }

        /// <summary>
        /// Calculate the effective vertical stress for an individual layer.
        /// </summary>
        /// <param name="Layers">Collection of layers.</param>
        /// <param name="layerIndex">Index of the layer to calculate its effective stress.</param>
        /// <param name="location">Location of the layer to calculate the effective vertical stress of.</param>
        /// <param name="unitProvider">Provider of WaterWeight unit</param>
        /// <param name="layerThickness">Thickness of the layer to calculate the stress for.</param>
        /// <param name="layerUnitWeight">Unit weight of the layer to calculate the stress for.</param>
        /// <returns>Effective overburden stress.</returns>
        /// <remarks>Should not run while user is typing thickness or unit weight.</remarks>
        /// <remarks>
        /// By not running on user typing, the results are always consistent with the values in 
        /// the view.If updated, an unstable situation may occur where the results are from a 
        /// different time than the input, which would not be valid. This is enforced by the 
        /// calling method (APCDataContext::UpdateSoilTableAttributes )
        /// </remarks>
        public static double CalculateEffectiveStress(
            IList<ISoilLayer> Layers,
            int layerIndex,
            eEffectiveStressLocation location,
            IProvideUnits unitProvider,
            double? layerThickness = null,
            double? layerUnitWeight = null)
        {
            double weightOfWater = unitProvider.WaterWeight;
            double effectiveStress = 0.0;

            // The full buoyant weight of every layer above layerIndex is summed. Layers below
            // groundwater use unit weight minus the weight of water.
            for (int idx = 0; idx < layerIndex; idx++)
            {
                var layer = Layers[idx];
                effectiveStress += layer.Thickness * (layer.UnitWeight - (layer.isBelowGroundwater ? weightOfWater : 0.0));
            }

            // The override values let a caller test unsaved thickness or unit weight. Groundwater
            // status always comes from the stored layer.
            double thisThickness = layerThickness ?? Layers[layerIndex].Thickness;
            double thisUnitWeight = layerUnitWeight ?? Layers[layerIndex].UnitWeight;
            bool isBelowGroundwater = Layers[layerIndex].isBelowGroundwater;
            double stressFactor = 0;
            switch (location)
            {
                case eEffectiveStressLocation.Top:
                    // Top adds a quarter of the layer only for the first layer. For deeper layers
                    // the factor stays 0, so the top equals the overlying weight.
                    if (layerIndex == 0)
                        stressFactor = TOP_STRESS_FACTOR;
                    break;
                case eEffectiveStressLocation.Middle:
                    stressFactor = MIDDLE_STRESS_FACTOR;
                    break;
                case eEffectiveStressLocation.Bottom:
                    stressFactor = BOTTOM_STRESS_FACTOR;
                    break;
            }

            effectiveStress += thisThickness * stressFactor * (thisUnitWeight - (isBelowGroundwater ? weightOfWater : 0.0));
            return effectiveStress;
        }
        /// <summary>
        /// This is the best method to estimate the effective stress from known data.
        /// </summary>
        /// <param name="soilLayer"></param>
        /// <param name="location">Location of the stress to approximate</param>
        /// <param name="weightOfWater"></param>
        /// <returns>Status at 1/4, 1/2, and 1/4 of the layer.</returns>
        /// <remarks>
        /// Although there is no straight-forward way to know the values, the velocity profile section 
        /// can offer the user an interpolation tool for the unit weight, and with a known soil model, 
        /// the shear strength and mobilized friction angle can be calculated (represendatively for the 
        /// passive window). With that, Overburden Stress, OCR, Plasticity IP, and some other values can 
        /// be estimated using the mobilized friction angle and our layers, assuming that the rest of layers
        /// were there initially and deposited over the years.
        /// </remarks>
        public static double EstimatePositionEffectiveStress(
            ISoilLayer soilLayer,
            eEffectiveStressLocation location,
            double weightOfWater)
        {
            // Middle returns the stored stress unchanged, because the stored value is the
            // mid-layer stress.
            if (location == eEffectiveStressLocation.Middle)
                return soilLayer.EffectiveVerticalStress;

            double denseWeightOfLayer = soilLayer.UnitWeight -
                (soilLayer.isBelowGroundwater ? weightOfWater : 0.0);
            double layerContributionDenseWeight = soilLayer.Thickness * denseWeightOfLayer;

            double stressFactor = 0;
            switch (location)
            {
                case eEffectiveStressLocation.Top:
                    stressFactor = (soilLayer.Index1Based == 1) ? SoilLayerHelpers.TOP_STRESS_FACTOR : 0.0;
                    break;
                default:
                    stressFactor = SoilLayerHelpers.BOTTOM_STRESS_FACTOR;
                    break;
            }

            // The estimate moves from the middle by (0.5 − factor) times the layer weight. For
            // example, with a stored 100 and a layer weight of 40, Bottom gives 100 − (−0.5·40) =
            // 120. A non-first Top gives 100 − 0.5·40 = 80.
            double approximatedEstimateAtPosition = soilLayer.EffectiveVerticalStress -
                ((SoilLayerHelpers.MIDDLE_STRESS_FACTOR - stressFactor) * layerContributionDenseWeight);
            return approximatedEstimateAtPosition;
        }

        /// <summary>
        /// Update the reference strain before reduction factor calculations.
        /// </summary>
        /// <param name="layer">SoilLayer to alter.</param>
        /// <param name="unitProvider">Unit Provider for atmoshpehric pressure</param>
        /// <remarks>Done after estimated effective stress calculations.</remarks>
        public static void CalculateReferenceStrain(ISoilLayer layer, IProvideUnits unitProvider)
        {
            if (layer.soilModel == eSoilModel.GQ_H)
            {
                // Hard coded equivalent linear
                layer.ReferenceStrain = layer.ShearStrength / layer.ShearModulus;
                //eq(3) slac , bardet 1997
            }
            else if (layer.soilModel == eSoilModel.MKZ)
            {
                // Hard coded hyperbolic (Unload-Reload-Modulus)
                layer.ReferenceStrain *= Math.Pow(layer.EffectiveVerticalStress / layer.ReferenceStress, layer.b);
                //eq(4) slac , bardet 1997
            }
        }

        /// <summary>
        /// Calculate the effective vertical stress for each soil layer in the collection.
        /// </summary>
        /// <param name="Layers">Collection of layers.</param>
        /// <param name="unitProvider">Water weight unit</param>
        /// <remarks>Should not run while user is typing thickness or unit weight.</remarks>
        /// By not running on user typing, the results are always consistent with the values in 
        /// the view.If updated, an unstable situation may occur where the results are from a 
        /// different time than the input, which would not be valid. This is enforced by the 
        /// calling method (APCDataContext::UpdateSoilTableAttributes )
        /// <remarks>Based on equations 4.1 and 4.2 in user manual, combining together gives below.</remarks>
        public static void CalculateAllEffectiveStress(IList<ISoilLayer> Layers, IProvideUnits unitProvider)
        {
            if (!Layers.Any()) return;
            
            double weightOfWater = unitProvider.WaterWeight;

            // Each layer's stress is taken at its mid-depth. The running sum adds half of the
            // layer above plus half of the current layer. For example, layer weights of 20 and 40
            // give 10, then 10 + 10 + 20 = 40.
            double stress0 = 0.5 * Layers[0].Thickness * (Layers[0].UnitWeight - (Layers[0].isBelowGroundwater ? weightOfWater : 0.0));
            Layers[0].EffectiveVerticalStress = stress0;

            for (int idx = 1; idx < Layers.Count; idx++)
            {
                stress0 += (0.5 * Layers[idx - 1].Thickness * (Layers[idx - 1].UnitWeight - (Layers[idx - 1].isBelowGroundwater ? weightOfWater : 0.0))) +
                    (0.5 * Layers[idx].Thickness * (Layers[idx].UnitWeight - (Layers[idx].isBelowGroundwater ? weightOfWater : 0.0)));
                Layers[idx].EffectiveVerticalStress = stress0;
            }
        }

        /// <summary>
        /// Create points in stress-ratio vs. depth space.
        /// </summary>
        /// <param name="Layers">Collection of out soil layers.</param>
        /// <param name="mobilizedStressRatioData">Collection of the stress ratio for each soil layer.</param>
        /// <returns>List of tuples representing  depth, mobilized stress, stress ratio, and friction angle. </returns>
        /// <remarks>not thread-safe</remarks>
        public static IList<(double depth, double mobilizedStress, double stressRatio, double frictionAngle)>
            CreateStepMobilizedStressProfile(IList<ISoilLayer> Layers, IList<double> mobilizedStressRatioData)
        {
            if (Layers == null ||
                Layers.Count == 0 ||
                mobilizedStressRatioData == null ||
                mobilizedStressRatioData.Count == 0)
            {
                return new List<(double, double, double, double)>();
            }

            // Mismatched lengths return an empty profile instead of pairing the wrong ratios with
            // layers.
            if (Layers.Count != mobilizedStressRatioData.Count)
            {
                return new List<(double, double, double, double)>();
            }

            // Lists were synced - ideal path
            double depth = 0.0;
            var coordinates = new List<(double, double, double, double)>
            {
                // The surface point uses the first layer's mid-layer stress, not zero, so the
                // profile is a step per layer.
                new (depth, Layers[0].EffectiveVerticalStress * mobilizedStressRatioData[0], mobilizedStressRatioData[0], CalculateFrictionAngleInDegrees(mobilizedStressRatioData[0]))
            };
            coordinates.Capacity = Layers.Count * 2;

            // Two points are added at each interface, with the same depth, so the plot steps
            // between layer values.
            for (int idx = 0; idx <= Layers.Count - 2; idx++)
            {
                var currentLayer = Layers[idx];
                depth += currentLayer.Thickness;
                
                // Bottom of current layer
                double stressBottomCurrentLayer = currentLayer.EffectiveVerticalStress;
                double mobSBottomCurrentLayer = mobilizedStressRatioData[idx];
                coordinates.Add((
                    depth,
                    stressBottomCurrentLayer * mobSBottomCurrentLayer,
                    mobSBottomCurrentLayer,
                    CalculateFrictionAngleInDegrees(mobSBottomCurrentLayer)
                    ));

                // Top of the next layer
                double stressTopNextLayer = Layers[idx + 1].EffectiveVerticalStress;
                double mobSTopNextLayer = mobilizedStressRatioData[idx + 1];
                coordinates.Add((
                    depth,
                    stressTopNextLayer * mobSTopNextLayer,
                    mobSTopNextLayer,
                    CalculateFrictionAngleInDegrees(mobSTopNextLayer)
                    ));
            }

            // Bottom of the last layer
            var lastLayer = Layers.Last();
            double deepestStress = lastLayer.EffectiveVerticalStress;
            double deepestStressRatio = mobilizedStressRatioData.Last();
            depth += lastLayer.Thickness;
            coordinates.Add((
                depth,
                deepestStress * deepestStressRatio,
                deepestStressRatio,
                CalculateFrictionAngleInDegrees(deepestStressRatio)
                ));

            return coordinates;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Resize the output data holders of every soil layer (and of the bedrock when deconvolution is output)
        /// to the given number of entries.
        /// </summary>
        /// <param name="profile">Profile holding the layers to resize.</param>
        /// <param name="newSize">The new storage size.</param>
        /// <param name="projectSettings">Settings deciding which holders are in use.</param>
        public static void ResizeDataHolders(IProfile profile, int newSize, IProjectSettings projectSettings)
        {
            if (projectSettings == null)
                return;

            SolutionType solutionType = projectSettings.solutionType;
            foreach (var layer in profile.soilLayers)
            {
                // ResizeList returns new lists, so the holders are reassigned rather than changed
                // in place.
                layer.output.acceleration = ResizeList(layer.output.acceleration, newSize);
                layer.output.strain = ResizeList(layer.output.strain, newSize);
                layer.output.stressRatio = ResizeList(layer.output.stressRatio, newSize);
                layer.output.relVel = ResizeList(layer.output.relVel, newSize);
                layer.output.relDis = ResizeList(layer.output.relDis, newSize);

                // The pore-pressure ratio is resized only for time- or strain-domain runs with
                // excess pore water pressure enabled. Otherwise it keeps its old length.
                if (solutionType == SolutionType.TimeDomain || solutionType == SolutionType.StrainDomain)
                {
                    if (projectSettings.generateExcessPWP)
                        layer.output.pwpRatio = ResizeList(layer.output.pwpRatio, newSize);
                }
            }

            if (projectSettings.bedrockOutputDeconvolution)
            {
                profile.bedrockLayer.output.acceleration = ResizeList(profile.bedrockLayer.output.acceleration, newSize);
            }
        }

        /// <summary>
        /// Check if two line segments intersect. Used to determine sigmaV0 and shearStressVmax.
        /// </summary>
        /// <param name="prevStrain"></param>
        /// <param name="currentStrain"></param>
        /// <param name="prevStress1"></param>
        /// <param name="newStress1"></param>
        /// <param name="prevStress2"></param>
        /// <param name="newStress2"></param>
        /// <returns>True if the together straight-lines cross the forms an X-shape.</returns>
        public static bool CheckIntersection(double prevStrain, double currentStrain, double prevStress1, double newStress1, double prevStress2, double newStress2)
        {
            double v1 = currentStrain - prevStrain;
            double u1 = newStress1 - prevStress1;
            double u2 = newStress2 - prevStress2;
            double v2 = newStress2 - newStress1;
            // The order of arguments to PerpDot differs between calls. The sign of w decides which
            // bound check applies, and w1 and w2 must stay within 0..w in w's sign for the result
            // to be true.
            double w = PerpDot(v1, v1, u1, u2);
            if (w == 0)
                return false;
            double w1 = PerpDot(v1, 0.0f, u1, v2);
            double w2 = PerpDot(v1, 0.0f, u2, v2);

            if (w < 0)
            {
                if (w1 > 0) return false;
                if (w2 > 0) return false;
                if (w1 < w) return false;
                if (w2 < w) return false;
            }
            else
            {
                if (w1 < 0) return false;
                if (w2 < 0) return false;
                if (w1 > w) return false;
                if (w2 > w) return false;
            }
            return true;
        }

        /// <summary>
        /// If the current vector shrinks, the top values are truncated, i.e. Vector-New = Vector-Old[?:new]
        /// If the current vector grows, the new values are defaulted = 0.
        /// </summary>
        /// <param name="original">Original Vector to resize, without changes.</param>
        /// <param name="newSize">The new vector storage size.</param>
        /// <returns></returns>
        public static Vector<double> ResizeVector(Vector<double> original, int newSize)
        {
            // The padding is applied before the Take, so one expression both grows and truncates.
            // For example, [1,2] resized to 4 gives [1,2,0,0], and resized to 1 gives [1].
            return Vector<double>.Build.Dense(original
                .Concat(Enumerable.Repeat(0.0, Math.Max(0, newSize - original.Count))) // pad up to newSize
                .Take(newSize) // truncate if longer
                .ToArray());
        }
        /// <summary>
        /// If the current list shrinks, the top values are truncated, i.e. List-New = List-Old[?:new]
        /// If the current list grows, the new values are defaulted = defaultValue.
        /// </summary>
        /// <param name="list">Original list to resize, without changes.</param>
        /// <param name="newSize">The new list storage size.</param>
        public static IList<double> ResizeList(IList<double> list, int newSize, double defaultValue = 0.0)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            // Copy to a new List<double>
            var result = list.ToList();

            int currentSize = result.Count;

            if (newSize < currentSize)
            {
                result.RemoveRange(newSize, currentSize - newSize);
            }
            else if (newSize > currentSize)
            {
                // Add default values
                result.AddRange(Enumerable.Repeat(defaultValue, newSize - currentSize));
            }

            return result;
        }




        /// <summary>
        /// If min is greater than max, this returns min.
        /// </summary>
        public static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(value, max));
        }

        public static bool InvalidDouble(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value);
        }

        #endregion

        #region SoilLayer Validation

        /// <summary>
        /// Generate all points for each layer in the collection. If this method returns false, 
        /// dynamic properties cannot be calculated.
        /// </summary>
        /// <returns>true if all layers created their dynamic points successfully, false if one didn't.</returns>
        /// <remarks>
        /// This method was created when there was no way to tell when the dynamic points are created in the ProfileViewModel.
        /// As of 02/16/2023, it has been replaced by each SoilLayer viewmodel, and this method was moved 
        /// into the Helpers class specifically for validation of input, since the cutomized
        /// discrete predictor requires valid data, and some individual values aren't enforced (i.e. able to leave Dmin blank).
        /// </remarks>
        public static bool ValidateSoilLayers(IList<ISoilLayer> layerCollection, IProvideUnits unitProvider, out string error)
        {
            error = string.Empty;
            for (int i = 0; i < layerCollection.Count; i++)
            {
                // Only the error string is checked. A null points result from NaN discrete values
                // still counts as valid here.
                GenerateAllPoints(layerCollection, i, unitProvider, out error);
                if (!string.IsNullOrWhiteSpace(error))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Generate points representing Shear Strain vs. GGmax and Damping to plot on a graphical representation.
        /// </summary>
        /// <param name="layerIndex">The index of the layer to create dynamic points of.</param>
        /// <param name="unitProvider">Unit Provider for atmoshpehric pressure</param>
        public static List<SoilDynamicPoint> GenerateAllPoints(IList<ISoilLayer> layerCollection, int layerIndex, IProvideUnits unitProvider, out string error)
        {
            error = string.Empty;
            var points = new List<SoilDynamicPoint>();
            if (layerIndex < 0 || layerIndex >= layerCollection.Count)
                return points;

            ISoilLayer thisLayer = layerCollection[layerIndex];
            double sigma_v0 = thisLayer.EffectiveVerticalStress;
            double shearModulus = thisLayer.ShearModulus;
            if (thisLayer.soilModel == eSoilModel.Linear)//default
            {
                // Strains are in percent, hence the 0.010 factor when converting to stress. G/Gmax
                // is fixed at 1, so this is a linear curve.
                double[] strainList = [0.0001, 0.0003, 0.001, 0.003, 0.010, 0.030, 0.100, 0.300, 0.700, 1.0, 3.0, 7.0, 10.0];
                points.Capacity = strainList.Length;

                foreach (var strain in strainList)
                {
                    double shearStrength = shearModulus * strain * 0.010;
                    double frictionAngle = Math.Atan(shearStrength / sigma_v0) * (180.0 / Math.PI);
                    points.Add(new SoilDynamicPoint(strain, 1.0, thisLayer.DMin, shearStrength, frictionAngle));
                }
            }
            else if (thisLayer.soilModel == eSoilModel.Points)
            {
                // Custom Conditions
                points.Capacity = thisLayer.DiscretePoints.Count;

                for (int i = 0; i < thisLayer.DiscretePoints.Count; i++)
                {
                    DiscretePoint p = thisLayer.DiscretePoints[i];

                    //Seen in VB version of code.
                    if (double.IsNaN(p.Strain)
                        || double.IsNaN(p.Ggmax)
                        || double.IsNaN(p.Damping))
                    {
                        // This returns null rather than an empty list. Callers must handle both.
                        return null;
                    }

                    double strain = p.Strain;
                    double gGmax = p.Ggmax;
                    double damping = p.Damping;

                    double shearStrength = shearModulus * gGmax * strain * 0.010;
                    double frictionAngle = Math.Atan(shearStrength / sigma_v0) * (180.0 / Math.PI);

                    points.Add(new SoilDynamicPoint(strain, gGmax, damping, shearStrength, frictionAngle));
                }
            }
            else
            {
                //Array of gammas: we will use it later
                double[] gammaArray = { 0.0, 0.00002, 0.00004, 0.00006, 0.00008, 0.0001, 0.00014, 0.00018, 0.00022, 0.00026, 0.0003, 0.00044, 0.00058, 0.00072, 0.00086, 0.0010, 0.0014, 0.0018, 0.0022, 0.0026, 0.0030, 0.0044, 0.0058, 0.0072, 0.0086, 0.0100, 0.0140, 0.0180, 0.0220, 0.0260, 0.0300, 0.0440, 0.0580, 0.0720, 0.0860, 0.1000, 0.1400, 0.1800, 0.2200, 0.2600, 0.3000, 0.3800, 0.4600, 0.5400, 0.6200, 0.7000, 0.7600, 0.8200, 0.8800, 0.9400, 1.00, 1.40, 1.80, 2.20, 2.60, 3.00, 3.80, 4.60, 5.40, 6.20, 7.00, 7.60, 8.20, 8.80, 9.40, 10.0 };

                double[] ggmaxArray = new double[gammaArray.Length];
                double[] dampingArray = new double[gammaArray.Length];
                ggmaxArray[0] = 1;
                dampingArray[0] = 0;

                double dt = 0.0;
                double dMin = thisLayer.DMin;

                if (thisLayer.soilModel == eSoilModel.MKZ)
                {
                    // Hard coded hyperbolic (Unload-Reload-Modulus)   
                    dt = thisLayer.ReferenceStrain * Math.Pow(sigma_v0 / thisLayer.ReferenceStress, thisLayer.b);
                    // DMin is divided by sigma_v0 raised to the power d, so the result depends on
                    // the stress units.
                    dMin /= Math.Pow(sigma_v0, thisLayer.d);
                    for (int i = 1; i < gammaArray.Length; i++)
                    {
                        ggmaxArray[i] = 1d / (1d + thisLayer.Beta * Math.Pow(gammaArray[i] / dt, thisLayer.S));
                    }
                }
                else if (thisLayer.soilModel == eSoilModel.GQ_H)
                {

                    // Hard coded equivalent linear
                    dt = (100d * thisLayer.ShearStrength / shearModulus);
                    for (int i = 1; i < gammaArray.Length; i++)
                    {
                        double gammar = gammaArray[i] / dt;
                        double th = thisLayer.Theta1 + thisLayer.Theta2 * thisLayer.Theta4 * Math.Pow(gammar, thisLayer.Theta5) / (Math.Pow(thisLayer.Theta3, thisLayer.Theta5) + Math.Pow(gammar, thisLayer.Theta5));
                        // Theta above 1 would make the value under the square root able to turn
                        // negative, so the curve is rejected with a message instead.
                        if (th > 1)
                        {
                            error = $"Layer {layerIndex + 1}: error at strain of {(gammar * dt).ToString(DISPLAY_FORMAT)}%. " +
                                $"Theta = {th.ToString(DISPLAY_FORMAT)}.\n" +
                                $"Please adjust the shear strength or nonlinear parameters and try again.";
                            return new List<SoilDynamicPoint>();
                        }
                        ggmaxArray[i] = 2 / (1 + gammar + Math.Sqrt(Math.Pow(1 + gammar, 2) - 4 * th * gammar));
                    }
                }
                else if (thisLayer.soilModel == eSoilModel.Yee)
                {
                    // Hard coded general hyperbolic (GapNL) 
                    for (int i = 1; i < gammaArray.Length; i++)
                    {
                        if (gammaArray[i] < thisLayer.gamma1)
                        {
                            ggmaxArray[i] = 1.0d / (1.0d + Math.Pow(gammaArray[i] / thisLayer.ReferenceStrain, thisLayer.S));
                        }
                        else
                        {
                            var tempShear = shearModulus * 0.01d * thisLayer.gamma1 / (1.0d + Math.Pow(thisLayer.gamma1 / thisLayer.ReferenceStrain, thisLayer.S));
                            var tempTan = shearModulus * ((1.0d + (1.0d - thisLayer.S) * Math.Pow(thisLayer.gamma1 / thisLayer.ReferenceStrain, thisLayer.S)) / Math.Pow(1.0d + Math.Pow(thisLayer.gamma1 / thisLayer.ReferenceStrain, thisLayer.S), 2.0d));
                            var tempGamma = 0.01d * (gammaArray[i] - thisLayer.gamma1);
                            var tempDetaGamma = Math.Abs(thisLayer.ShearStrength - tempShear) / tempTan;
                            var tempTau = tempShear + tempTan * tempGamma / (1 + tempGamma / tempDetaGamma);
                            ggmaxArray[i] = tempTau / (shearModulus * gammaArray[i] * 0.01d);
                        }

                    }
                }
                else 
                {
                    //set to 1 or some unknown value
                    for (int i = 1; i < gammaArray.Length; i++)
                    {
                        ggmaxArray[i] = 1d;
                    }
                }

                // Hard coded reduction factor for the damping calculation
                double dampingRaceInitial = 0.0;
                double ratioInitial = 0.0;
                double reductionFactor = 1.0;
                for (int i = 1; i < gammaArray.Length; i++)
                {
                    double thisTan = shearModulus * ggmaxArray[i] * gammaArray[i] * 0.01;
                    // The running area under the stress-strain curve is built with the trapezoid
                    // rule. Index 0 is strain 0 with zero stress.
                    ratioInitial += (dampingRaceInitial + thisTan) * 0.5 * 0.01 * (gammaArray[i] - gammaArray[i - 1]);

                    if (thisLayer.reductionFactorFormulation == eReductionFactorFormulation.MRDF_Darendeli)
                    {
                        reductionFactor = thisLayer.P1 * Math.Pow(ggmaxArray[i], thisLayer.P2);
                    }
                    else if (thisLayer.reductionFactorFormulation == eReductionFactorFormulation.MRDF_UIUC)
                    {
                        // Any formulation other than NonMasing1 or Original keeps the previous
                        // factor, which starts at 1.0.
                        reductionFactor = thisLayer.P1 - thisLayer.P2 * Math.Pow(1- ggmaxArray[i], thisLayer.P3);
                    }
                    // Hyperbolic Stress-Strain Behavior,
                    //  Damping ratio was corrected based on Masing (1926) rules
                    //  (Ishibashi and Zhang, 1993)

                    dampingArray[i] = reductionFactor * 100 * ( 4d / Math.PI * ratioInitial / (thisTan * 0.01 * gammaArray[i]) - (2d / Math.PI)) + dMin;
                    dampingRaceInitial = thisTan;
                }

                // Strain vs. GGMax and Strain vs. Damping on 12 points which means 13
                for (int j = 0; j <= 12; j++)
                {
                    // And then we sweep every 5, 
                    //  by using one extra index (plus 5) to get the 12 points from 13
                    int k = 5 * j + 5;
                    if (k < gammaArray.Length)
                    {
                        double shearStrength = shearModulus * ggmaxArray[k] * gammaArray[k] * 0.01;
                        double frictionAngle = Math.Atan(shearStrength / sigma_v0) * (180.0 / Math.PI);
                        points.Add(new SoilDynamicPoint(gammaArray[k], ggmaxArray[k], dampingArray[k], shearStrength, frictionAngle));
                    }
                }
            }

            return points;
        }
        #endregion

        #region Misc.

        public static void UpdateLayerIndices(IList<ISoilLayer> layers)
        {
            int count = 1;
            foreach (var ly in layers)
            {
                // Indices start at 1, matching the Index1Based == 1 check for the top layer.
                ly.Index1Based = count++;
            }
        }

        /// <summary>
        /// Application Detail: Function that calculates the STDEVD. 
        /// We use this to calculate the plus/minus curves in dynamic properties
        /// standard deviation to be used experimentally.
        /// </summary>
        /// <param name="MeanPoints"></param>
        /// <param name="CurrentSigma"></param>
        /// <param name="stdevbd"></param>
        /// <returns></returns>
        public static IList<Tuple<double, double, double, double, double>> GenerateSTDEVBoundaryPoints(IList<ISoilDynamics> MeanPoints,
            IList<RandomizedDynamicCurve> CurrentSigma, double stdevbd)
        {
            List<Tuple<double, double, double, double, double>> res = new();

            // CurrentSigma must have at least as many entries as MeanPoints. Both are matched by
            // index.
            for (int i = 0; i < MeanPoints.Count; i++)
            {
                res.Add(Tuple.Create(MeanPoints[i].Strain,
                    MeanPoints[i].Ggmax + stdevbd * CurrentSigma[i].SigmaMod,
                    MeanPoints[i].Ggmax - stdevbd * CurrentSigma[i].SigmaMod,
                    MeanPoints[i].Damping + stdevbd * CurrentSigma[i].SigmaDamp,
                    MeanPoints[i].Damping - stdevbd * CurrentSigma[i].SigmaDamp));
            }
            return res;
        }

        public static double[] SubtractArrays(int n, double[] a, double[] b)   //:calculates c =a - b, both arrays having n number of elements..
        {
            double[] c = new double[n];
            for (int i = 0; i < n; i++) { c[i] = a[i] - b[i]; }
            return c;
        }

        public static double PerpDot(double x1, double x2, double y1, double y2)
        {
            return y1 * x2 - x1 * y2;
        }


        /// <summary>
        /// Helper by following the rules of DeepSoil Layer selections.
        /// </summary>
        /// <param name="layerOutputSetting"></param>
        /// <param name="outputDepths"></param>
        /// <param name="layers"></param>
        public static void UpdateLayerWantResultOutput(eLayerOutputSetting layerOutputSetting, IList<double> outputDepths, IList<ISoilLayer> layers)
        {
            if (layers == null || layers.Count == 0)
                return;

            switch (layerOutputSetting)
            {
                case eLayerOutputSetting.SURFACE_ONLY:
                    foreach (var layer in layers)
                        layer.wantResultOutput = false;

                    // Enable only the first.
                    if (layers.Count > 0)
                        layers.First().wantResultOutput = true;
                    break;

                case eLayerOutputSetting.ALL_LAYERS:
                    foreach (var layer in layers)
                        layer.wantResultOutput = true;
                    break;

                case eLayerOutputSetting.SPECIFIC_DEPTH:
                    foreach (var layer in layers)
                        layer.wantResultOutput = false;

                    // Negative depths are dropped and the rest are sorted, so a single forward
                    // pass over the layers is enough.
                    var depths = outputDepths.Where(d => d >= 0).OrderBy(d => d).ToList();

                    int di = 0; // index into depths
                    double layerTop = 0.0;

                    foreach (var layer in layers)
                    {
                        double layerBot = layerTop + layer.Thickness;

                        // Advance past depths below this layer's top
                        for (; di < depths.Count && depths[di] < layerBot; di++)
                        {
                            if (depths[di] >= layerTop)
                            {
                                layer.wantResultOutput = true;
                                break;
                            }
                        }

                        layerTop = layerBot;
                    }
                    break;
            }
        }

        #endregion

        public class SoilDynamicPoint
        {
            public double StrainPercent { get; set; } // [%]
            public double GGmax { get; set; } // [%]
            public double DampingPercent { get; set; } // [%]

            public double Strength { get; set; } // Shear strength [kilopascal]
            public double FrictionAngle { get; set; } // Friction angle [degree]


            /// <summary>
            /// Create a point of the dynamic soil curves.
            /// </summary>
            /// <param name="strainPercent">Strain [percent of shear strain]</param>
            /// <param name="gGmax">Ratio of G/Gmax [fraction]</param>
            /// <param name="dampingPercent">Damping ratio [percent of critical]</param>
            /// <param name="strength">Shear strength [kilopascal]</param>
            /// <param name="frictionAngle">Friction angle [degree]</param>
            public SoilDynamicPoint(double strainPercent, double gGmax, double dampingPercent, double strength, double frictionAngle)
            {
                StrainPercent = strainPercent;
                GGmax = gGmax;
                DampingPercent = dampingPercent;
                Strength = strength;
                FrictionAngle = frictionAngle;
            }
        }
    }
}
