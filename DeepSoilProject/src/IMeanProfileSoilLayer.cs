/*
 * A soil layer whose shear wave velocity and shear strength each vary with depth, set by a chosen
 * option and a list of values.
 */
using System.Collections.Generic;
using DeepSoilFile;

namespace DeepSoilProject
{
    public interface IMeanProfileSoilLayer : ISoilLayer, ILayer, ISoilDynamicsProvider
    {
        eVaryWithDepthOption shearWaveVelocityVariation { get; set; }
        eVaryWithDepthOption shearStrengthVariation { get; set; }

        IList<VaryWithDepthValue> shearWaveValues { get; }
        IList<VaryWithDepthValue> shearStrengthValues { get; }
    }
}
