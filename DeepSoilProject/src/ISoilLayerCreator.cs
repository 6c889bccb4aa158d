using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Creates ISoilLayer from an interface (e.g. new layer).
    /// </summary>
    public interface ISoilLayerCreator
    {
        /// <summary>
        /// Create a new ISoilLayer
        /// </summary>
        /// <param name="existingLayers">Existing layers of the profile.</param>
        /// <returns></returns>
        ISoilLayer CreateNewSoilLayer(IList<ISoilLayer> existingLayers, IProfile profile);
    }
}
