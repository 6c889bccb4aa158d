using System;
using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Shared interface between ProjectTree (the tree of layers in the profile in the function selection window) and BacklayerDataWindow (the profile data window).
    /// This is necessary for layers to work similarly in the drop-down editor for the profile tree and the front end data window.
    /// </summary>
    public interface ISoilLayersRetriever
    {
        /// <summary>
        /// soilLayers includes bedrock as its final entry, while soilLayersNoBedrock leaves it out.
        /// </summary>
        IList<ILayer> soilLayers { get; }

        IList<ISoilLayer> soilLayersNoBedrock { get; }

        /// <summary>
        /// Callbacks that let both views react to thickness changes and to changes in the layer
        /// list.
        /// </summary>
        Action<object> layerThicknessUpdated { get; set; }

        Action<object> layersChanged { get; set; }

        double TotalSoilThickness { get; }

        double BedrockThickness { get; }

        ILayer SelectedSoilLayer { get; set; }

        Action SelectedSoilLayerChanged { get; set; }

        /// <summary>
        /// Layer editing operations, exposed as delegates so that each view can provide its own
        /// implementation.
        /// </summary>
        Func<ILayer, ISoilLayer> InsertLayerBefore { get; }

        Func<ISoilLayer, ISoilLayer> InsertLayerAfter { get; }

        Func<ISoilLayer, ISoilLayer> RemoveLayer { get; }

        /// <summary>
        /// Returns whether layers were appended.
        /// </summary>
        Func<bool> AppendLayers { get; }
    }
}
