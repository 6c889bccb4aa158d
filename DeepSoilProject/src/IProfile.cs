/*
 * A named soil profile: soil layers, bedrock layer, output depths, total thickness, natural
 * frequency and period, a layer-index lookup and a byte copy.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IProfile
    {
        string Name { get; set; }

        IList<ISoilLayer> soilLayers { get; }

        IBedrockLayer bedrockLayer { get; }

        IList<double> outputDepths { get; }

        int GetSoilLayerIndex(ISoilLayer layer);

        double totalThickness { get; }

        double naturalFrequency { get; }

        double naturalPeriod { get; }

        void soilLayersToModel();

        byte[] GetByteCopy();
    }
}
