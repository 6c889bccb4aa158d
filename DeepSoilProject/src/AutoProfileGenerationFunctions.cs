/*
 * Builds a set of randomized soil profiles from one mean profile and fits a nonlinear soil model
 * to every layer of each. GenerateProfilesCore drives the work for each requested profile: it
 * randomizes a (depth, velocity) point list, randomizes the layer boundary depths, splits each
 * depth interval into thin sublayers with BuildRandomizedProfile, and fits model parameters with
 * Fitting. The global velocity and strength point lists are built once and read for every profile;
 * an optional randomized dynamic curve is stored on each layer's reference curve and later read
 * back by Fitting. Imperial values are converted to metric around the randomizer calls and
 * converted back afterwards.
 */
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Collections.ObjectModel;


namespace DeepSoilProject
{
    /// <summary>
    /// Stateless helpers: every method works only on its arguments, so profiles, layers and the
    /// random number generator passed in are the only shared state.
    /// </summary>
    public static class AutoProfileGenerationFunctions
    {
        /// <summary>
        /// Feet-to-metres factor; the randomizers are called with metric values and results are
        /// divided by this to return to imperial.
        /// </summary>
        private const double IMPERIAL_CONST = 0.3048;
        private const int PreLayersFittingNum = 1;
        public const string MeanProfileManualGenerateReferenceCurveWarning = "Mean profile layer: reference curves are regenerated automatically when you call GenerateProfiles. Manual generation is optional for preview only.";
        /// <summary>
        /// Filled with a 1-based profile number, both for status rows and for the final profile
        /// name.
        /// </summary>
        private const string ProfileNameTemplate = "Profile {0}";
        private const string GenerateLayersProfileMsg = "Generating layers profile";
        private const string GenerateCompletedMsg = "Completed";

        /// <summary>
        /// Returns the number of thicknesses produced, or 0 with an empty list when the randomizer
        /// rejects its arguments with ArgumentException; other exception types still propagate to
        /// the caller.
        /// </summary>
        public static int RandomizeThickness(int maxLayers, double totalThickness, double c1, double c2, double c3,
            double minThickness, double maxThickness, out IList<double> thicknessList, IRandomNumberGenerator rng)
        {
            try
            {
                DSRand.Toro_Thickness_Randomization(totalThickness, c1, c2, c3, minThickness, maxThickness, out thicknessList, rng);
            }
            catch (ArgumentException)
            {
                thicknessList = new List<double>();
                return 0;
            }

            return thicknessList.Count;
        }


        /// <summary>
        /// Returns sorted boundary depths starting at 0, in the caller's length unit. Without
        /// thickness randomization the result is just the cumulative layer bottoms, e.g. layers of
        /// 3 and 5 give [0, 3, 8]. With randomization the random boundaries are merged with those
        /// layer bottoms, so every input layer boundary is still a boundary of the generated
        /// profile.
        /// </summary>
        public static List<double> GenerateDepthProfile(IAutoProfileGenerationSettings settings,
            IList<ISoilLayer> soilLayers, bool isImperial, IRandomNumberGenerator rng)
        {

            var depthProfile = new List<double>() { 0 };

            // Total thickness of all input layers, in the caller's unit; it is converted to metres
            // only when randomization is used.
            var totalThickness = soilLayers.Sum(x => x.Thickness);

            if (settings.ThicknessRandomization)
            {
                if (isImperial)
                {
                    totalThickness *= IMPERIAL_CONST;
                }

                IList<double> thicknessList;
                // The first argument is the most layers possible at the minimum thickness, e.g. 20
                // m total with a 2 m minimum gives 10.
                RandomizeThickness((int)Math.Ceiling(totalThickness / settings.ThicknessRand_MinThickness), totalThickness,
                    settings.ThicknessRand_C1, settings.ThicknessRand_C2, settings.ThicknessRand_C3,
                    settings.ThicknessRand_MinThickness, settings.ThicknessRand_MaxThickness, out thicknessList, rng);

                foreach (var h in thicknessList)
                {
                    // Pieces thinner than 0.1 are not added at all, so every later depth in the
                    // list shifts up by the skipped thickness.
                    if (h >= 0.1)
                    {
                        depthProfile.Add(depthProfile.Last() + h);
                    }
                }

                // Convert back to Imperial
                if (isImperial)
                {
                    for (int i = 0; i < depthProfile.Count; i++)
                    {
                        depthProfile[i] = depthProfile[i] / IMPERIAL_CONST;
                    }
                }
            }

            // Set the marker in depths based on user-specified thicknesses
            var prevHeight = 0d;
            foreach (var a in soilLayers)
            {
                prevHeight += a.Thickness;
                // Contains is an exact double comparison, so a randomized depth differing only by
                // rounding from a layer bottom still adds a second, almost equal depth.
                if (!depthProfile.Contains(prevHeight))
                {
                    depthProfile.Add(prevHeight);
                }
            }

            // Sorting merges the randomized depths with the layer bottoms appended after them; the
            // starting 0 stays first.
            depthProfile.Sort();

            return depthProfile;
        }


        /// <summary>
        /// The randomized velocities come back through the out parameter. If the randomizer throws
        /// ArgumentException, the result is a copy of the input velocities.
        /// </summary>
        public static void RandomizeVelocity(double sigma, double rho0, double delta, double rho200, double h0,
            double b, IList<double> mids, IList<double> in_velocities, int numVelocities,
            out IList<double> randomizedVelocities)
        {
            // Allocated before the call, but the out argument replaces it on success, and the
            // catch block replaces it on failure.
            randomizedVelocities = new List<double>(numVelocities);
            try
            {
                // mids and numVelocities are passed twice, once as the depths of the input
                // velocities and once as the depths at which output is wanted, so there is one
                // randomized value per midpoint.
                DSRand.Toro_Velocity_Randomization(sigma, rho0, delta, rho200, h0, b, mids, in_velocities, numVelocities,
                    mids, numVelocities, out randomizedVelocities);
            }

            catch (ArgumentException)
            {
                randomizedVelocities = new List<double>(in_velocities);
                return;
            }

        }


        /// <summary>
        /// Expects (depth, velocity) points where two consecutive points at the same depth mark a
        /// step. When randomize is true each segment of nonzero length gets one random velocity,
        /// assigned to both of its end points, so the result is piecewise constant. Example:
        /// (0,200),(5,200),(5,300),(10,300) gives midpoints 2.5 and 7.5 with velocities 200 and
        /// 300; the zero-length 5-to-5 pair is skipped.
        /// </summary>
        public static List<(double, double)> GenerateVelocityProfile(IAutoProfileGenerationSettings settings,
            List<(double, double)> initialProfile, bool randomize, bool isImperial)
        {

            // Works on a copy, so the caller's list, which GenerateProfilesCore reuses for every
            // profile, is not changed.
            var updatedProfile = new List<(double, double)>(initialProfile);

            if (randomize)
            {
                var mids = new List<double>();
                var velocities = new List<double>();

                // Each nonzero segment is reduced to its midpoint depth and the mean of its two
                // end velocities, the input the randomizer expects.
                for (int i = 1; i < updatedProfile.Count; i++)
                {
                    if (updatedProfile[i - 1].Item1 != updatedProfile[i].Item1)
                    {
                        mids.Add(
                            0.5 * (updatedProfile[i - 1].Item1 + updatedProfile[i].Item1)
                            );

                        velocities.Add(
                            0.5 * (updatedProfile[i - 1].Item2 + updatedProfile[i].Item2)
                            );
                    }
                }


                if (isImperial)
                {
                    for (int i = 0; i < mids.Count; i++)
                    {
                        // Both the depth and the velocity are converted, since both are length
                        // based (feet and feet per second).
                        mids[i] *= IMPERIAL_CONST;
                        velocities[i] *= IMPERIAL_CONST;
                    }
                }

                IList<double> randomizedVelocities;
                RandomizeVelocity(
                        settings.VelocityRand_Sigma,
                        settings.VelocityRand_Rho0,
                        settings.VelocityRand_Delta,
                        settings.VelocityRand_Rho200,
                        settings.VelocityRand_h0,
                        settings.VelocityRand_b,
                        mids, velocities, mids.Count,
                        out randomizedVelocities
                );


                if (isImperial)
                {
                    for (int i = 0; i < randomizedVelocities.Count; i++)
                    {
                        randomizedVelocities[i] = randomizedVelocities[i] / IMPERIAL_CONST;
                    }
                }


                // Cursor into randomizedVelocities; it advances once for each nonzero segment, in
                // the same order in which the midpoints were collected.
                var previousH = 0;

                for (int i = 1; i < updatedProfile.Count; i++)
                {
                    if (updatedProfile[i - 1].Item1 != updatedProfile[i].Item1)
                    {
                        // The earlier point of a segment is overwritten here, and it may already
                        // have been set by the segment before it; for step profiles that earlier
                        // segment has zero length and is skipped.
                        updatedProfile[i - 1] = (updatedProfile[i - 1].Item1, randomizedVelocities[previousH]);
                        updatedProfile[i] = (updatedProfile[i].Item1, randomizedVelocities[previousH]);
                        previousH += 1;
                    }
                }
            }

            return updatedProfile;
        }


        /// <summary>
        /// Averages a (depth, velocity) point list over [depthAtTop, depthAtBottom] as a
        /// thickness-weighted geometric mean. Each segment crossed contributes the mean of the
        /// velocities interpolated at its covered ends. Example: (0,100),(4,100),(4,400),(8,400)
        /// over 2..6 gives 100 over 2 and 400 over 2, so exp((2 ln100 + 2 ln400)/4) = 200. Also
        /// returns the segment index where the bottom was found, so the caller can start the next
        /// search there.
        /// </summary>
        public static Tuple<int, double> GetAverageVelocity(IList<(double, double)> gVelProfile, double depthAtTop, double depthAtBottom, int previousSearchIndex = 0)
        {
            var newV = new List<double>();
            var newH = new List<double>();

            var heightAtTop = depthAtTop;

            // Searching starts at previousSearchIndex, so the caller's calls must move downwards;
            // points before that index are never looked at.
            for (int i = previousSearchIndex; i < gVelProfile.Count - 1; i++)
            {
                // Zero-length step segments are skipped, so no division by zero. The bounds are
                // inclusive, so a top lying exactly on a point matches the upper segment first.
                if (gVelProfile[i].Item1 != gVelProfile[i + 1].Item1 && heightAtTop >= gVelProfile[i].Item1 && heightAtTop <= gVelProfile[i + 1].Item1)
                {
                    // Linear interpolation of velocity at the current top. Example: segment
                    // (0,100)-(10,300) and top 2 give 2/10*200+100 = 140.
                    var t = (heightAtTop - gVelProfile[i].Item1) / (gVelProfile[i + 1].Item1 - gVelProfile[i].Item1) * (gVelProfile[i + 1].Item2 - gVelProfile[i].Item2) + gVelProfile[i].Item2;

                    // The bottom lies in this segment, so this is the last piece and the search
                    // stops.
                    if (depthAtBottom <= gVelProfile[i + 1].Item1)
                    {
                        var th = (depthAtBottom - gVelProfile[i].Item1) / (gVelProfile[i + 1].Item1 - gVelProfile[i].Item1) * (gVelProfile[i + 1].Item2 - gVelProfile[i].Item2) + gVelProfile[i].Item2;

                        newV.Add(0.5 * (t + th));
                        newH.Add(depthAtBottom - heightAtTop);

                        previousSearchIndex = i;

                        break;
                    }
                    else
                    {
                        // The bottom lies further down: this piece runs to the segment end, and
                        // the top moves there so the next segment continues from it.
                        var th = gVelProfile[i + 1].Item2;

                        newV.Add(0.5 * (t + th));
                        newH.Add(gVelProfile[i + 1].Item1 - heightAtTop);
                        heightAtTop = gVelProfile[i + 1].Item1;
                    }
                }
            }

            var temp1 = 0d;
            var totalThickness = 0d;
            for (int i = 0; i < newV.Count; i++)
            {
                temp1 += Math.Log(newV[i]) * newH[i];
                totalThickness += newH[i];
            }
            // Exponential of the thickness-weighted mean of logarithms: the geometric mean.
            temp1 = Math.Exp(temp1 / totalThickness);

            // With no matching segment both sums are 0 and 0/0 gives NaN; a velocity of 0 is
            // returned instead.
            if (double.IsNaN(temp1))
            {
                temp1 = 0d;
            }

            return Tuple.Create(previousSearchIndex, temp1);

        }


        /// <summary>
        /// Same search as GetAverageVelocity, but the result is the arithmetic thickness-weighted
        /// mean of the piece averages. If no segment matches, the division is 0/0 and the result is
        /// NaN, which is returned as is.
        /// </summary>
        public static Tuple<int, double> GetAverageStrength(IList<(double, double)> gStrengthProfile, double depthAtTop, double depthAtBottom, int previousSearchIndex = 0)
        {
            var newV = new List<double>();
            var newH = new List<double>();

            var heightAtTop = depthAtTop;

            for (int i = previousSearchIndex; i < gStrengthProfile.Count - 1; i++)
            {
                // The containment test here uses the original depthAtTop, while the interpolation
                // below uses the moving heightAtTop.
                if (gStrengthProfile[i].Item1 != gStrengthProfile[i + 1].Item1 && depthAtTop >= gStrengthProfile[i].Item1 && depthAtTop <= gStrengthProfile[i + 1].Item1)
                {
                    var t = (heightAtTop - gStrengthProfile[i].Item1) / (gStrengthProfile[i + 1].Item1 - gStrengthProfile[i].Item1) * (gStrengthProfile[i + 1].Item2 - gStrengthProfile[i].Item2) + gStrengthProfile[i].Item2;

                    if (depthAtBottom <= gStrengthProfile[i + 1].Item1)
                    {
                        var th = (depthAtBottom - gStrengthProfile[i].Item1) / (gStrengthProfile[i + 1].Item1 - gStrengthProfile[i].Item1) * (gStrengthProfile[i + 1].Item2 - gStrengthProfile[i].Item2) + gStrengthProfile[i].Item2;

                        newV.Add(0.5 * (t + th));
                        newH.Add(depthAtBottom - heightAtTop);

                        previousSearchIndex = i;
                        break;
                    }
                    else
                    {
                        var th = gStrengthProfile[i + 1].Item2;
                        newV.Add(0.5 * (t + th));
                        newH.Add(gStrengthProfile[i + 1].Item1 - heightAtTop);
                        heightAtTop = gStrengthProfile[i + 1].Item1;
                    }
                }
            }

            var temp1 = 0d;
            var totalThickness = 0d;
            for (int i = 0; i < newV.Count; i++)
            {
                temp1 += newV[i] * newH[i];
                totalThickness += newH[i];
            }
            temp1 = temp1 / totalThickness;

            return Tuple.Create(previousSearchIndex, temp1);
        }


        /// <summary>
        /// Concatenates the velocity points of every mean-profile layer into one (depth, velocity)
        /// list. A layer that varies with depth contributes its stored points as they are; a
        /// constant layer contributes two points at its top and bottom depth, which makes a step
        /// where it meets its neighbours. Other layers add nothing and do not advance the running
        /// depth.
        /// </summary>
        public static List<(double, double)> GenerateGlobalVelocityProfile(IProfile inputProfile)
        {
            var gVelProfile = new List<(double, double)>();
            var heightAcc = 0d;

            // The loop has no braces; its body is the single if/else-if statement below.
            for (int i = 0; i < inputProfile.soilLayers.Count; i++)
            if (inputProfile.soilLayers[i] is IMeanProfileSoilLayer layerWithVelocityVariation &&
                layerWithVelocityVariation.shearWaveVelocityVariation == eVaryWithDepthOption.Vary_With_Depth)
                {
                    for (int j = 0; j < layerWithVelocityVariation.shearWaveValues.Count; j++)
                    {
                        gVelProfile.Add((layerWithVelocityVariation.shearWaveValues[j].Depth, layerWithVelocityVariation.shearWaveValues[j].Value));
                    }
                    // The running depth advances by the full layer thickness, so a following
                    // constant layer starts at this layer's bottom whatever depths its stored
                    // points use.
                    heightAcc += layerWithVelocityVariation.Thickness;
                }
                else if (inputProfile.soilLayers[i] is IMeanProfileSoilLayer layerWithoutVelocityVariation &&
                    layerWithoutVelocityVariation.shearWaveVelocityVariation == eVaryWithDepthOption.Constant_Value)
                {
                    gVelProfile.Add((heightAcc, layerWithoutVelocityVariation.ShearWaveVelocity));
                    heightAcc += layerWithoutVelocityVariation.Thickness;
                    gVelProfile.Add((heightAcc, layerWithoutVelocityVariation.ShearWaveVelocity));
                }

            return gVelProfile;
        }

        /// <summary>
        /// Builds the (depth, strength) list in the same way as the velocity list. Bedrock layers
        /// are skipped, and the first other layer that is not a mean-profile layer ends the scan,
        /// so no later layer contributes.
        /// </summary>
        public static List<(double, double)> GenerateGlobalStrengthProfile(IProfile inputProfile)
        {
            var gStrengthProfile = new List<(double, double)>();
            var heightAcc = 0d;

            for (int i = 0; i < inputProfile.soilLayers.Count; i++)
            {
                if (inputProfile.soilLayers[i] is not IBedrockLayer)
                {
                    if (inputProfile.soilLayers[i] is not IMeanProfileSoilLayer layer)
                        break;

                    if (layer.shearStrengthVariation == eVaryWithDepthOption.Vary_With_Depth)
                    {
                        for (int j = 0; j < layer.shearStrengthValues.Count; j++)
                        {
                            gStrengthProfile.Add((layer.shearStrengthValues[j].Depth, layer.shearStrengthValues[j].Value));
                        }
                        heightAcc += layer.Thickness;
                    }
                    else if (layer.shearStrengthVariation == eVaryWithDepthOption.Constant_Value)
                    {
                        gStrengthProfile.Add((heightAcc, layer.ShearStrength));
                        heightAcc += layer.Thickness;
                        gStrengthProfile.Add((heightAcc, layer.ShearStrength));
                    }
                }
            }

            return gStrengthProfile;
        }

        /// <summary>
        /// Builds one new profile from randomized boundary depths. Each interval between boundaries
        /// is cut into sublayers no thicker than the minimum velocity divided by 4 times the
        /// maximum frequency, which is a quarter of the shortest wavelength. Every sublayer copies
        /// the soil properties of the input layer containing the interval, and gets the averaged
        /// velocity and, for GQ_H and Yee, the averaged strength. Dynamic curves are randomized per
        /// sublayer when enabled.
        /// </summary>
        public static IProfile BuildRandomizedProfile(DefaultFactory defaultFactory,
            IAutoProfileGenerationSettings settings,
            IProfile inputProfile, IRandomNumberGenerator rng,
            List<double> depthProfile, IList<(double, double)> velocityProfile,
            IList<(double, double)> strengthProfile, IProvideUnits units)
        {
            var profile = defaultFactory.GetDefault<Profile>();
            BedrockLayer? bedrockLayer = null;
            // Only a view-model bedrock layer is unwrapped; any other bedrock type leaves the new
            // profile with a null bedrock model.
            if (inputProfile.bedrockLayer is BedrockLayerVM bedrockLayerVm)
                bedrockLayer = bedrockLayerVm.model;

            var newProfile = new ProfileVM(profile, bedrockLayer);

            // i is the index of the current input layer; k and m are the search start indices into
            // the velocity and strength point lists.
            int i = 0;
            int k = 0;
            int m = 0;

            int n = 1; // layer index

            // Two standard normal draws per profile, passed to every sublayer's curve
            // randomization, so all layers of one profile use the same pair.
            var r1 = rng.GetNormalRandomNumber(0, 1);
            var r2 = rng.GetNormalRandomNumber(0, 1);

            // depthProfile.count-1 because boundaries are delimited by each item in depthprofile
            for (int j = 1; j < depthProfile.Count; j++)
            {
                var fromHeight = depthProfile[j - 1];
                var toHeight = depthProfile[j];

                // Find index of the current layer that contains depthProfile[j]
                for (int l = i; l < inputProfile.soilLayers.Count; l++)
                {
                    // Cumulative thickness of input layers 0..l, recomputed for every candidate;
                    // the first layer whose bottom is at or below toHeight contains the interval.
                    if (toHeight <= inputProfile.soilLayers.Take(l + 1).Sum(l => l.Thickness))
                    {
                        if (l != i)
                        {
                            // On entering a new input layer the point-list search starts move two
                            // entries forward, the number of points each constant-value layer
                            // contributes to the global lists.
                            k += 2;
                            m += 2;
                            i = l;
                        }

                        break;
                    }
                }

                // Find index of the current velocity layer that contains depthProfile[j]
                var j1 = k;
                // j1 becomes the first velocity point at or below the interval bottom; if none
                // exists it stays at k.
                for (int l = k; l < velocityProfile.Count; l++)
                {
                    if (toHeight <= velocityProfile[l].Item1)
                    {
                        j1 = l;
                        break;
                    }
                }

                // Velocities of the points from k to j1, used only to find the smallest velocity
                // reaching into the interval.
                var layerTVs = velocityProfile
                    .Skip(k)
                    .Take(j1 - k + 1)
                    .Select(v => v.Item2);

                // the depth interval constant refactored in order to avoid recalculation in each loop.
                var intervalConstant = 4 * settings.MaximumFrequency;

                // Calculate min velocity from velocityProfile and layer fundamental period from newDepth.
                var minLayerInterface = layerTVs.DefaultIfEmpty(150).Min() / intervalConstant;

                // Compute number of new layers
                var dh = toHeight - fromHeight;
                // Example: an interval of 5 with a limit of 2 gives ceil(2.5) = 3 sublayers of
                // about 1.667. A zero-length interval gives 0, and no sublayer is made.
                var nLayers = (int)Math.Ceiling(dh / minLayerInterface);
                // Local copies of the search starts, advanced by each sublayer's averaging and
                // written back after the interval.
                int m1 = m;
                int k1 = k;
                var avgDh = dh / nLayers;

                var baseDepth = fromHeight;

                // Create the layers
                for (int s = 1; s <= nLayers; s++)
                {
                    var curLayer = inputProfile.soilLayers[i];
                    var curved = defaultFactory.GetDefault<ReferenceCurve>();
                    var slayer = defaultFactory.GetDefault<SoilLayer>();
                    slayer.ReferenceCurve = curved;
                    // Thickness: every sublayer gets the average except the last, which takes what
                    // is left down to toHeight, so rounding never leaves a gap. n++ numbers the
                    // layer, and the color uses the same number.
                    var newLayer = new SoilLayerVM(slayer)
                    {
                        soilModel = curLayer.soilModel,
                        UnitWeight = curLayer.UnitWeight,
                        DMin = curLayer.DMin,
                        Thickness = (s == nLayers) ? toHeight - baseDepth : avgDh,
                        ShearStrength = curLayer.ShearStrength,
                        wantResultOutput = profile.soilLayers.Count == 0,
                        Name = $"Layer {n++}",
                        Color = SoilLayerVM.GetNewSoilColor(n - 1),
                        ReferenceCurve = new ReferenceCurveVM(curved),

                    };
                    newLayer.ReferenceCurve.CopyProperties(curLayer.ReferenceCurve);
                    var bottomDepth = (s == nLayers) ? toHeight : baseDepth + newLayer.Thickness;
                    // Averaging starts at k1, which the previous sublayer moved forward, so each
                    // search continues where the last one ended.
                    var newVel = GetAverageVelocity(velocityProfile, baseDepth, bottomDepth, k1);

                    // Only the GQ_H and Yee models get a depth-averaged strength; other models
                    // keep the strength copied from the input layer.
                    if (curLayer.soilModel is eSoilModel.GQ_H or eSoilModel.Yee)
                    {
                        var vel = GetAverageStrength(strengthProfile, baseDepth, bottomDepth, m1);
                        newLayer.ShearStrength = vel.Item2;
                        m1 = vel.Item1;
                    }

                    // The next top is computed from the interval start instead of being summed
                    // sublayer by sublayer.
                    baseDepth = fromHeight + s * avgDh;

                    newLayer.ShearWaveVelocity = newVel.Item2;
                    k1 = newVel.Item1;
                    // The water table flag is kept only on the first sublayer of an interval, so
                    // it stays at the top of the original layer.
                    newLayer.waterTableAtTop = s == 1 && curLayer.waterTableAtTop;
                    newLayer.isBelowGroundwater = curLayer.isBelowGroundwater;
                    newLayer.ReferenceCurve.CopyProperties(curLayer.ReferenceCurve);
                    // only add non-zero layers
                    if (newLayer.Thickness >= 0.001)
                    {
                        newProfile.soilLayers.Add(newLayer);
                        // Index1Based must be set before GenerateDynamicCurves, which uses
                        // Index1Based - 1 to find the layer when computing effective stress.
                        newLayer.Index1Based = newProfile.soilLayers.Count;
                        if (settings.DynamicCurveRandomization)
                        {
                            GenerateDynamicCurves(settings, newProfile, newLayer, r1, r2, units.Gravity, units);
                        }
                    }
                }
                k = k1;
                m = m1;
            }

            // Called once, after all sublayers have been added to the view model.
            newProfile.soilLayersToModel();
            
            return newProfile;
        }
        /// <summary>
        /// Returns parallel arrays (strain, modulus ratio, damping) of the layer's reference curve.
        /// Before generating the curve it updates the curve with the layer's mid-depth effective
        /// stress and its maximum shear modulus. soilIndex is the 0-based index of the layer within
        /// currentProfile.soilLayers.
        /// </summary>
        public static Tuple<double[], double[], double[]> GenerateDynamicCurvePoints(IProfile currentProfile,
                                                                                    ISoilLayer currentLayer,
                                                                                    int soilIndex, IProvideUnits units,
                                                                                    double UnitWeightOfWater)
         {
            // Calculation of SigmaV is performed in MPa (if imperial stress should be converted to Mpa)
            var sigmaV = SoilLayerHelpers.CalculateEffectiveStress(currentProfile.soilLayers, soilIndex, eEffectiveStressLocation.Middle, units);
            
            // The stress is converted to metric only when the project is not metric and the curve
            // model needs it; otherwise the factor is 1.
            var stressConversion = !units.isMetric && SoilDynamicsCalculator.NeedsStressConversion(currentLayer.ReferenceCurve.CurveModel) ? SoilDynamicsCalculator.STRESS_TO_METRIC : 1;
            currentLayer.ReferenceCurve.UpdateEffectiveStress(sigmaV * stressConversion);
            
            var maxGmod = SoilLayerHelpers.CalculateShearModulus(currentLayer.ShearWaveVelocity, currentLayer.UnitWeight, units.Gravity);
            currentLayer.ReferenceCurve.UpdateModulus(maxGmod);

            // Computes reference curve
            var refDynamics = currentLayer.ReferenceCurve.SoilType != eSoilType.UserDefined ?
                currentLayer.ReferenceCurve.GenerateReferenceCurve() :
                currentLayer.ReferenceCurve.curveDynamics
                    .Select(x => new RefCurveData(x.Strain, x.Ggmax, x.Damping, x.Strain))
                    .ToList();

            var pointCount = refDynamics.Count;
            var strainArray = new double[pointCount];
            double[] modulusArray = new double[pointCount];
            double[] dampingArray = new double[pointCount];

            for (int i = 0; i < pointCount; i++)
            { // converting points to a dataseries
                strainArray[i] = refDynamics[i].Item1;
                modulusArray[i] = refDynamics[i].Item2;
                dampingArray[i] = refDynamics[i].Item3;
            }

            return Tuple.Create(strainArray, modulusArray, dampingArray);
         }
        
        /// <summary>
        /// Randomizes the layer's reference curve and stores the result as
        /// RandomizedDynamicCurvePoints, where Fitting reads it when curve randomization is on.
        /// epsGGmax and epsDamping arrive by value, so changes the randomizer makes through ref
        /// stay inside this call, and the caller's draws are the same for the next layer.
        /// </summary>
        public static void GenerateDynamicCurves(IAutoProfileGenerationSettings settings,
        IProfile profile, ISoilLayer layer,
        double epsGGmax, double epsDamping, double UnitWeightOfWater, IProvideUnits units)
        {
            // Layer position comes from Index1Based, so the layer must already be in the profile
            // with that index set.
            var refDynamicsData = GenerateDynamicCurvePoints(profile, layer, layer.Index1Based - 1, units, UnitWeightOfWater);
            double[] randGGmax, strainRandOut, randDamping, damping;
            DynamicCurveRandomization.RandomizeDynamicCurve(refDynamicsData.Item1.Length,
                refDynamicsData.Item2, refDynamicsData.Item3,
                settings.DynamicCurveRand_p1, settings.DynamicCurveRand_SigmaBound,
                ref epsGGmax,
                settings.DynamicCurveRand_p2, ref epsDamping, 0,
                out randGGmax, out strainRandOut,
                out randDamping, out damping);

            var newRand = new ObservableCollection<RandomizedDynamicCurve>();
            for (int i = 0; i < refDynamicsData.Item1.Length; i++)
            {
                var originalStrain = refDynamicsData.Item1[i];
                var mod = randGGmax[i];
                var damp = randDamping[i];
                
                newRand.Add(new RandomizedDynamicCurve(
                     originalStrain,
                     mod,
                     strainRandOut[i],
                     damp,
                     damping[i],
                     (originalStrain * 0.01) * mod * (layer.UnitWeight / units.Gravity) * Math.Pow(layer.ShearWaveVelocity, 2)
                 ));
            }
            
            layer.ReferenceCurve.RandomizedDynamicCurvePoints = newRand;

            // The unrandomized (strain, modulus, damping) arrays are kept on the layer next to the
            // randomized ones.
            layer.TempReferenceCurve = refDynamicsData;
            // Set to MRDF_UIUC so that Fitting maps this layer to the FIT_MRDF formulation.
            layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
        }


        /// <summary>
        /// Fits the layer's soil model (MKZ, Yee or GQ_H) to its dynamic curve and writes the
        /// fitted parameters and fitted curve back onto the layer. Layers run in parallel, with the
        /// degree set by enable_parallel or else the processor count. Returns false only if
        /// isCancelled became true during the run; a fit that does not succeed leaves that layer's
        /// parameters unchanged and still counts as done.
        /// </summary>
        public static bool Fitting(
            IAutoProfileGenerationSettings settings,
            double UnitWeightOfWater, IProfile profile, IProvideUnits units,
            Action<AutoProfileStatusVM>? reportProgress = null,
            Func<bool>? isCancelled = null,
            int? enable_parallel = null)
        {
            // The status has one step per layer plus one, which is why every progress update uses
            // completedLayerCount + 1.
            var autoProfileStatus = new AutoProfileStatusVM(profile.Name, profile.soilLayers.Count + 1);
            var success = true;
            int completedLayerCount = 0;
            var i = 0;
            var numLayers = profile.soilLayers.Count;
            // Giving enable_parallel = 1 runs the layers one at a time.
            var opts = new ParallelOptions
            {
                MaxDegreeOfParallelism = enable_parallel ?? Environment.ProcessorCount
            };
            // Each iteration reads and writes only its own layer, apart from the shared counter,
            // status and success flag.
            Parallel.For(i, numLayers, opts, (index, state) =>
            {
                var layer = profile.soilLayers[index];
                autoProfileStatus.UpdateMessage($"Fitting layers {completedLayerCount + 1}/{profile.soilLayers.Count}");
                // Cancellation is checked before any work on the layer; Stop keeps new iterations
                // from starting, but running ones finish or check again.
                if (isCancelled != null && isCancelled())
                {
                    success = false;
                    state.Stop();
                    return;
                }

                // Linear layers need no fit; their fitting data is removed, and they return
                // without advancing the progress count.
                if (layer.soilModel == eSoilModel.Linear)
                {
                    layer.RemoveFittingData();
                    return;
                }

                // Gmax = unit weight / gravity * Vs^2, used by the Yee and GQ fits and to turn
                // fitted curves into strength.
                var maxGmod = layer.UnitWeight / units.Gravity * Math.Pow(layer.ShearWaveVelocity, 2);

                // Data from initial dynamic curve
                double[] dataInitialG, dataInitialS, dataInitialD;
                // Without randomization no curve has been stored yet, so the reference curve is
                // generated now; otherwise the randomized points from GenerateDynamicCurves are
                // read back.
                if (!settings.DynamicCurveRandomization)
                {
                    // No curve generated, generate it now
                    var origCurve = AutoProfileGenerationFunctions.GenerateDynamicCurvePoints(profile, layer, profile.GetSoilLayerIndex(layer), units, UnitWeightOfWater);

                    dataInitialG = origCurve.Item1;
                    dataInitialS = origCurve.Item2;
                    dataInitialD = origCurve.Item3;
                }
                else
                {
                    int nPoints = layer.ReferenceCurve.RandomizedDynamicCurvePoints.Count;
                    dataInitialG = new double[nPoints];
                    dataInitialS = new double[nPoints];
                    dataInitialD = new double[nPoints];
                    for (int j = 0; j < nPoints; j++)
                    {
                        dataInitialG[j] = layer.ReferenceCurve.RandomizedDynamicCurvePoints[j].Strain;
                        dataInitialS[j] = layer.ReferenceCurve.RandomizedDynamicCurvePoints[j].Modulus;
                        dataInitialD[j] = layer.ReferenceCurve.RandomizedDynamicCurvePoints[j].Damping;
                    }

                }

                // An empty curve has nothing to fit; the layer is counted as complete and skipped.
                if (dataInitialG.Length == 0)
                {
                    Interlocked.Increment(ref completedLayerCount);
                    autoProfileStatus.UpdateProgress(completedLayerCount + 1);
                    reportProgress?.Invoke(autoProfileStatus);
                    return;
                }

                if (isCancelled != null && isCancelled())
                {
                    success = false;
                    state.Stop();
                    return;
                }

                // Any formulation not listed falls back to Darendeli.
                short formulation = layer.reductionFactorFormulation switch
                {
                    eReductionFactorFormulation.MRDF_UIUC => DynamicCurveRandomization.FIT_MRDF,
                    eReductionFactorFormulation.MRDF_Darendeli => DynamicCurveRandomization.FIT_DARENDELI,
                    eReductionFactorFormulation.None => DynamicCurveRandomization.FIT_NONE,
                    _ => DynamicCurveRandomization.FIT_DARENDELI
                };

                bool success_fit = false;
                IList<double>? fitResult = null;

                if (layer.soilModel == eSoilModel.MKZ)
                {
                    success_fit = DSCurveMKZ.fit_MKZ(dataInitialG.Length, dataInitialG, dataInitialS, dataInitialD, formulation, null, null, out fitResult) == 0;
                }
                else if (layer.soilModel == eSoilModel.Yee)
                {
                    // Yee uses its own codes for the MRDF and Darendeli formulations; any other
                    // code is passed on unchanged.
                    var formulationYee = formulation == DynamicCurveRandomization.FIT_MRDF ? DynamicCurveRandomization.FIT_YEE_MRDF
                                                                                           : formulation == DynamicCurveRandomization.FIT_DARENDELI ? DynamicCurveRandomization.FIT_YEE_DARENDELI
                                                                                               : formulation;

                    success_fit = DSCurveYee.FitYee(dataInitialG.Length, dataInitialG, dataInitialS, dataInitialD, formulationYee, maxGmod, layer.ShearStrength, out fitResult) == 0;
                }
                else if (layer.soilModel == eSoilModel.GQ_H) // Hyperbolic M-D Curves
                {
                    // Starting value pairs for the GQ fit, tried in order until a fit returns 0.
                    var gqInitValues = new[]
                    {
                    (0.001, 0.03),
                    (0.0001, 0.03),
                    (0.0005, 0.3),
                    (0.01, 0.1),
                    (0.003, 0.01),
                    (0.0005, 0.3),
                    (0.001, 0.1),
                    (0.0001, 0.003),
                    (0.003, 0.03),
                    (0.0005, 0.3)
                };

                    success_fit = false;
                    // The bound is <= on purpose: the extra pass after the last pair falls back to
                    // MKZ.
                    for (int j = 0; j <= gqInitValues.Length; j++)
                    {
                        if (isCancelled != null && isCancelled())
                        {
                            success = false;
                            state.Stop();
                            return;
                        }

                        if (j == gqInitValues.Length) // Last attempt using MKZ model
                        {
                            // The soil model is switched before fitting, so the parameter read
                            // below uses the MKZ layout for this layer.
                            layer.soilModel = eSoilModel.MKZ;
                            success_fit = DSCurveMKZ.fit_MKZ(dataInitialG.Length, dataInitialG, dataInitialS, dataInitialD, formulation, null, null, out fitResult) == 0;
                            break;
                        }

                        var formulationYee = formulation == DynamicCurveRandomization.FIT_MRDF ? DynamicCurveRandomization.FIT_YEE_MRDF
                                                                                               : formulation == DynamicCurveRandomization.FIT_DARENDELI ? DynamicCurveRandomization.FIT_YEE_DARENDELI
                                                                                                   : formulation;

                        if (DSCurveGQ.fit_GQ(dataInitialG.Length, dataInitialG, dataInitialS, dataInitialD, formulationYee, maxGmod, layer.ShearStrength, 1, gqInitValues[j].Item1, gqInitValues[j].Item2, 0.95, double.NaN, double.NaN, out fitResult, 1, null, null) == 0)
                        {
                            success_fit = true;
                            break;
                        }
                    }
                }

                if (success_fit)
                {
                    // The fitted array is read at fixed positions: index 39 is DMin for every
                    // model, and the model's parameters follow from 40 or 41.
                    if (fitResult != null && fitResult.Count > 40)
                    {
                        layer.DMin = fitResult[39];
                        if (layer.soilModel == eSoilModel.MKZ)
                        {
                            layer.ReferenceStrain = fitResult[40];
                            var pressure = EngineeringUnits.Pressure.From(fitResult[41], EngineeringUnits.Units.PressureUnit.Megapascal);
                            layer.ReferenceStress = pressure.As(units.pressure);
                            layer.Beta = fitResult[42];
                            layer.S = fitResult[43];
                            layer.b = fitResult[44];
                            layer.d = fitResult[45];
                            // The >= test relies on the numeric order of the FIT_ constants; P3 is
                            // read only for FIT_MRDF itself.
                            if (formulation >= DynamicCurveRandomization.FIT_MRDF)
                            {
                                layer.P1 = fitResult[46];
                                layer.P2 = fitResult[47];
                                if (formulation == DynamicCurveRandomization.FIT_MRDF)
                                {
                                    layer.P3 = fitResult[48];
                                }
                            }
                        }
                        else if (layer.soilModel == eSoilModel.Yee)
                        {
                            layer.S = fitResult[40];
                            layer.ReferenceStrain = fitResult[41];
                            layer.gamma1 = fitResult[42];
                            if (formulation >= DynamicCurveRandomization.FIT_MRDF)
                            {
                                layer.P1 = fitResult[43];
                                layer.P2 = fitResult[44];
                                if (formulation == DynamicCurveRandomization.FIT_MRDF)
                                {
                                    layer.P3 = fitResult[45];
                                }
                            }
                        }
                        else if (layer.soilModel == eSoilModel.GQ_H)
                        {
                            layer.Theta1 = fitResult[41];
                            layer.Theta2 = fitResult[42];
                            layer.Theta3 = fitResult[43];
                            layer.Theta4 = fitResult[44];
                            layer.Theta5 = fitResult[45];
                            layer.A = fitResult[46];
                            if (formulation >= DynamicCurveRandomization.FIT_MRDF)
                            {
                                layer.P1 = fitResult[47];
                                layer.P2 = fitResult[48];
                                if (formulation == DynamicCurveRandomization.FIT_MRDF)
                                {
                                    layer.P3 = fitResult[49];
                                }
                            }
                        }
                        // The fitted parameters are turned back into curve points, and each
                        // point's strength is computed from Gmax.
                        var dynamicsData = FitModelVM.CreateFitCurveData(fitResult, layer);

                        var dynamics = dynamicsData
                            .Select(x => new SoilDynamicsRecord()
                            {
                                Strain = x.Item1,
                                Ggmax = x.Item2,
                                Damping = x.Item3,
                                Strength = CurveModelVM.GetShearStrength(x.Item1, x.Item2, x.Item3, maxGmod)
                            })
                            .ToList<ISoilDynamics>();

                        layer.soilLayerDynamics = dynamics;
                    }
                }

                Interlocked.Increment(ref completedLayerCount);
                autoProfileStatus.UpdateProgress(completedLayerCount + 1);
                reportProgress?.Invoke(autoProfileStatus);
                return;

            });
            return success;
        }

        /// <summary>
        /// Generates reference curves for every layer of the mean profile, except in linear
        /// analysis mode, where nothing is done.
        /// </summary>
        public static void EnsureMeanProfileReferenceCurves(IProfile meanProfile, IProjectSettings projectSettings,
            IProvideUnits units)
        {
            if (projectSettings.analysisMode == AnalysisMode.Linear)
        {
            return;
        }

        var layers = meanProfile.soilLayers;
        // All effective stresses are computed first, because each curve below reads its layer's
        // EffectiveVerticalStress.
        SoilLayerHelpers.CalculateAllEffectiveStress(layers, units);

        for (int i = 0; i < layers.Count; i++)
        {
            GenerateMeanProfileLayerReferenceCurve(layers, i, units);
        }
        }

        /// <summary>
        /// Rebuilds one mean-profile layer's reference curve points from its mean velocity at
        /// mid-layer and its effective vertical stress, stores them on the curve and returns them.
        /// Returns null for an index out of range, a layer that is not a mean-profile layer (null
        /// included, through the empty property pattern), or a curve that is missing, user-defined
        /// or has no model.
        /// </summary>
        public static IList<ISoilDynamics>? GenerateMeanProfileLayerReferenceCurve(IList<ISoilLayer> layers,
            int layerIndex, IProvideUnits units)
        {
            if (layerIndex < 0 ||
                layerIndex >= layers.Count ||
                layers[layerIndex] is not IMeanProfileSoilLayer
                {
                } layerItem)
                return null;

            var refCurve = layerItem.ReferenceCurve;
            if (refCurve == null ||
                refCurve.SoilType == eSoilType.UserDefined ||
                refCurve.CurveModel == eCurveModel.None)
                return null;

            var maxGmod = SoilLayerHelpers.CalculateShearModulus(
                MeanReferenceCurveProvider.GetMeanVelocity(layerItem,
                    eEffectiveStressLocation.Middle),
                layerItem.UnitWeight,
                units.Gravity);

            var refDynamics = SoilDynamicsCalculator.CreateDynamics(
                refCurve,
                layers[layerIndex].EffectiveVerticalStress,
                maxGmod,
                units);
            refCurve.curveDynamics = refDynamics.Cast<ISoilDynamics>().ToList();

            return refCurve.curveDynamics;
        }

        

        /// <summary>
        /// Synchronous generation with no progress reporting and no cancellation.
        /// </summary>
        public static IList<IProfile> CreateProfiles(DefaultFactory defaultFactory, IAutoProfileGenerationSettings settings,
            IProfile profile, IRandomNumberGenerator rng, IProvideUnits units)
        {
            return GenerateProfilesCore(defaultFactory, settings, profile, rng, units);
        }

        /// <summary>
        /// Runs generation on the long-action handler's background worker. Progress and
        /// cancellation go through the worker, and onComplete gets the generated profiles, or an
        /// empty list if no result is available.
        /// </summary>
        public static void CreateProfilesWithProgress(DefaultFactory defaultFactory, IAutoProfileGenerationSettings settings,
            IProfile profile, IRandomNumberGenerator rng, IProvideUnits units,
            ILongActionHandler longActionHandler, Action<IList<IProfile>> onComplete)
        {
            longActionHandler.SetupLongAction("Creating profiles", true, true);

            DoWorkEventHandler doWorkHandler = (sender, e) =>
            {
                var bw = sender as IBackgroundWorker;
                var result = GenerateProfilesCore(defaultFactory, settings, profile, rng, units,
                    (progress, userState) => bw?.ReportProgress(progress, userState),
                    () => bw?.CancellationPending ?? false);
                e.Result = result;
            };

            EventHandler<RunWorkerCompletedEventArgs> completedHandler = (sender, e) =>
            {
                var result = e.Result as IList<IProfile>;
                onComplete?.Invoke(result ?? new List<IProfile>());
            };

            longActionHandler.DoLongActionModeless(doWorkHandler, null, completedHandler);
        }

        private static string FormatProfileReportProgressMessage(int numCompletedTasks, int totalNumTasks)
        {
            return $"{numCompletedTasks} of {totalNumTasks} completed";
        }

        /// <summary>
        /// Generates up to settings.numProfiles profiles one after another. Each is given
        /// randomized velocities and depths, built, and then fitted. Cancellation or a failed
        /// Fitting stops the loop, and the profiles completed so far are returned. Progress values
        /// are whole percentages of all profiles, sent with the list of per-profile statuses and a
        /// message.
        /// </summary>
        private static IList<IProfile> GenerateProfilesCore(DefaultFactory defaultFactory,
            IAutoProfileGenerationSettings settings, IProfile profile, IRandomNumberGenerator rng, IProvideUnits units,
            Action<int, object?>? reportProgress = null, Func<bool>? isCancelled = null)
                {
            var profiles = new List<IProfile>();
            // Built once from the input profile and reused for every generated profile;
            // GenerateVelocityProfile copies before randomizing.
            var gStrengthProfile = GenerateGlobalStrengthProfile(profile);
            var gVelProfile = GenerateGlobalVelocityProfile(profile);

            var profileStatuses = new List<AutoProfileStatusVM>(settings.numProfiles);
            for (int i = 0; i < settings.numProfiles; i++)
            {
                profileStatuses.Add(new AutoProfileStatusVM(string.Format(ProfileNameTemplate, i + 1), 0));
            }

            reportProgress?.Invoke(0, (profileStatuses, FormatProfileReportProgressMessage(0, settings.numProfiles)));

            var i1 = 0;
            while (i1 < settings.numProfiles)
            {
                if (isCancelled != null && isCancelled())
                {
                    break;
                }

                // Velocity randomization is new for each profile; without it every profile uses
                // the same global list.
                var randomizedVelocityProfile = settings.VelocityRandomization ? GenerateVelocityProfile(settings, gVelProfile, true, !units.isMetric) : gVelProfile;
                var depthProfile = GenerateDepthProfile(settings,
                    profile.soilLayers, !units.isMetric, rng);

                // A list whose depths sum to 0, such as [0] from zero total thickness, is skipped;
                // the index still advances, so fewer profiles are returned.
                if (depthProfile.Count != 0 && depthProfile.Sum() != 0)
                {
                    profileStatuses[i1].UpdateMessage(GenerateLayersProfileMsg);

                    var outputProfile = AutoProfileGenerationFunctions.BuildRandomizedProfile(defaultFactory,
                        settings, profile, rng, depthProfile, randomizedVelocityProfile, gStrengthProfile, units);
                    
                    if (outputProfile != null)
                    {
                        // The building step counts as one of layers + 1 steps; e.g. 9 layers give
                        // 100/10 = 10 percent.
                        profileStatuses[i1].Progress = (int)(100.0 / (outputProfile.soilLayers.Count + 1));

                        // Overall percent = (finished profiles + fraction of this one) * 100 /
                        // count; e.g. profile index 1 at 50 percent of 4 gives 37.5, sent as 37.
                        var progress = (i1 + profileStatuses[i1].Progress / 100.0) * 100 / settings.numProfiles;
                        reportProgress?.Invoke((int)progress, (profileStatuses, string.Empty));

                        outputProfile.Name = string.Format(ProfileNameTemplate, i1 + 1);

                        if (isCancelled != null && isCancelled())
                        {
                            break;
                        }

                        if (!AutoProfileGenerationFunctions.Fitting(settings, units.WaterWeight,
                                outputProfile, units, profileStatus =>
                                    {
                                        var progress = (i1 + profileStatus.Progress / 100.0) * 100 / settings.numProfiles;
                                        // The fitting status object replaces this profile's entry,
                                        // so later updates to the entry go to the object Fitting
                                        // created.
                                        profileStatuses[i1] = profileStatus;
                                        reportProgress?.Invoke((int)progress, (profileStatuses, string.Empty));
                                    }, isCancelled))
                        {
                            // A cancelled fit stops generation: this profile is not added and the
                            // remaining ones are not attempted.
                            break;
                        }

                        profiles.Add(outputProfile);
                    }
                    profileStatuses[i1].Progress = 100;
                    profileStatuses[i1].UpdateMessage(GenerateCompletedMsg);
                    // Overall progress after this profile is (index + 1) * 100 / count, sent with
                    // a "k of n completed" message.
                    reportProgress?.Invoke((int)((i1 + 1) * 100.0 / settings.numProfiles),
                        (profileStatuses, FormatProfileReportProgressMessage(i1 + 1, settings.numProfiles)));
                }

                i1++;
            }

            return profiles;
        }
    }
}
