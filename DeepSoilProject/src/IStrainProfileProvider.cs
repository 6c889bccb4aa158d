/*
 * Holds a settable iteration count and a list of strain profiles.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IStrainProfileProvider
    {
        int numIterations { get; set; }

        IList<IStrainProfile> strainProfiles { get; set; }
    }
}
