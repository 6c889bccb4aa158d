/*
 * Two IStrainProfileProvider implementations each build one StrainProfile per iteration, named
 * "Iteration n" and coloured from a ten-entry palette that wraps round.
 * TempStrainProfilesGenerator fills its profiles with random strains over evenly spaced depths
 * from 0 to 1. StrainProfilesGenerator turns per-iteration strain lists into profiles, multiplying
 * each value by 100 and pairing it with a copy of the given depths. Both compute their profiles
 * once, in the constructor, and store them in strainProfiles.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using LORRAVIA.Charting;
using System;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Generates temporary fake strain profile data for testing chart visualization.
    /// </summary>
    public class TempStrainProfilesGenerator : IStrainProfileProvider
    {
        private IMotion motion;
        public int numIterations { get; set; }
        public IList<IStrainProfile> strainProfiles { get; set; } = [];

        public TempStrainProfilesGenerator(IMotion motion, int numIterations)
        {
            this.motion = motion;
            this.numIterations = numIterations;
            // Only numIterations is passed, so numPoints keeps its default of 20.
            this.strainProfiles = this.GenerateFakeData(numIterations);
        }

        public IList<IStrainProfile> GenerateFakeData(int numIterations = 20, int numPoints = 20)
        {
            double[] depths = new double[numPoints];
            for (int i = 0; i < numPoints; i++)
            {
                // Depths are evenly spaced from 0 to 1: with 20 points the step is 1/19, so
                // depths[1] ≈ 0.0526 and depths[19] = 1; numPoints of 1 gives 0/0, which is NaN.
                depths[i] = i / (double)(numPoints - 1);
            }

            List<Tuple<double[], double[]>> list = [];
            Random random = new();
            for (int j = 0; j < numIterations; j++)
            {
                double[] shear = new double[numPoints];
                for (int k = 0; k < numPoints; k++)
                {
                    // The upper bound grows with the iteration: iteration 1 (j = 0) stays below
                    // 0.5 and iteration 20 (j = 19) stays below 10.
                    shear[k] = random.NextDouble() * (j + 1) * 0.5;
                }

                // Every tuple refers to the same depths array instance.
                list.Add(new Tuple<double[], double[]>(depths, shear));
            }
            List<IStrainProfile> result = [];
            result.AddRange(list.Select((value, index) => new StrainProfile(
                    string.Format("Iteration {0}", index + 1),
                    TempStrainProfilesGenerator.Colors[index % TempStrainProfilesGenerator.Colors.Count],
                    value.Item1,
                    value.Item2
                )
            ));
            return result;
        }

        /// <summary>
        /// The palette is indexed by iteration modulo its count, so with ten colours iteration 11
        /// reuses SkyBlue; the property is static and settable, so assigning a new list changes the
        /// colours for every generation that follows.
        /// </summary>
        public static IList<Color> Colors { get; set; } = new List<Color>
        {
            Color.SkyBlue,
            Color.Brown,
            Color.Green,
            Color.GreenYellow,
            Color.Pink,
            Color.Orange,
            Color.LightPink,
            Color.Purple,
            Color.IndianRed,
            Color.Cyan
        };
    }

    /// <summary>
    /// Generates strain profile data from iteration depth strains for visualization.
    /// </summary>
    public class StrainProfilesGenerator : IStrainProfileProvider
    {
        private IMotion motion;
        public int numIterations { get; set; }
        public IList<IStrainProfile> strainProfiles { get; set; } = [];

        public StrainProfilesGenerator(IMotion motion, IList<double> depths, IList<List<double>> depthStrainsPerIteration)
        {
            this.motion = motion;
            this.numIterations = depthStrainsPerIteration.Count;
            this.strainProfiles = GenerateData(depths, depthStrainsPerIteration);
        }

        public IList<IStrainProfile> GenerateData(IList<double> depths, IList<List<double>> depthStrainsPerIteration)
        {
            List<IStrainProfile> list = new();
            for (int i = 0; i < depthStrainsPerIteration.Count; i++)
            {
                List<double> c = depthStrainsPerIteration[i];
                // A strain list whose length differs from depths ends generation, and the profiles
                // built so far are returned without any of the later iterations.
                if (c.Count != depths.Count)
                {
                    return list;
                }
                // Strains are multiplied by 100, so 0.0012 becomes 0.12, and both strains and
                // depths go into new lists rather than the caller's; with i = 11 (Iteration 12)
                // the colour is Colors[1], Brown.
                StrainProfile strainProfile = new StrainProfile(string.Format("Iteration {0}", i + 1), StrainProfilesGenerator.Colors[i % StrainProfilesGenerator.Colors.Count], new List<double>((from x in c select x * 100.0)), new List<double>(depths));
                list.Add(strainProfile);
            }
            return list;
        }

        public static IList<Color> Colors { get; set; } = new List<Color>
        {
            Color.SkyBlue,
            Color.Brown,
            Color.Green,
            Color.GreenYellow,
            Color.Pink,
            Color.Orange,
            Color.LightPink,
            Color.Purple,
            Color.IndianRed,
            Color.Cyan
        };
    }
}
