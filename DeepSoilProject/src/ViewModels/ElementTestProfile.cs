/*
 * Presents one soil layer over bedrock as a profile so that profile-based calculations can run on
 * a single element. Total thickness, natural period and natural frequency are recomputed from the
 * layer list on every read.
 */
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class ElementTestProfile : IProfile
    {
        private IList<ISoilLayer> _soilLayers;
        private IBedrockLayer _bedrockLayer;

        public string Name {get; set;} = "Single Element Test Profile";

        public ElementTestProfile(ISoilLayer layer, IBedrockLayer bedrock)
        {
            _soilLayers = new List<ISoilLayer> { layer };
            _bedrockLayer = bedrock;
        }

        public IList<ISoilLayer> soilLayers => _soilLayers;

        public IBedrockLayer bedrockLayer => _bedrockLayer;

        public IList<double> outputDepths => new List<double>();

        public double totalThickness => soilLayers.Sum(x => x.Thickness);

        public double naturalFrequency => naturalPeriod == 0 ? 0 : 1 / naturalPeriod;

        /// <summary>
        /// Quarter-wavelength sum of 4H/Vs over layers with nonzero shear-wave velocity. For
        /// example, a 10 m layer at 200 m/s gives 0.2 s, so naturalFrequency returns 5 Hz.
        /// </summary>
        public double naturalPeriod => soilLayers.Where(x => x.ShearWaveVelocity != 0).Sum(x => 4 * x.Thickness / x.ShearWaveVelocity);

        public int GetSoilLayerIndex(ISoilLayer layer)
        {
            return soilLayers.IndexOf(layer);
        }

        public void soilLayersToModel()
        {
            throw new NotSupportedException();
        }

        public byte[] GetByteCopy()
        {
            throw new NotSupportedException();
        }
    }
}
