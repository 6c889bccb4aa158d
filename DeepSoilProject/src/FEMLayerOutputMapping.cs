using DeepSoilFile;
using DeepSoilProject.FEM;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using System.Linq;

namespace DeepSoilProject
{
    /// <summary>
    /// Converts FEM layer output settings to the selectable DeepSoil-FEM mode and layer indices.
    /// </summary>
    public static class FEMLayerOutputMapping
    {
        /// <summary>
        /// Maps the persisted layer output setting to the selectable FEM output mode.
        /// </summary>
        public static eFEMOutputMode ToFEMOutputMode(eLayerOutputSetting setting)
        {
            // Unrecognised settings fall back to output at every layer.
            return setting switch
            {
                eLayerOutputSetting.SURFACE_ONLY => eFEMOutputMode.SurfaceOnly,
                eLayerOutputSetting.ALL_LAYERS => eFEMOutputMode.AllLayers,
                eLayerOutputSetting.SPECIFIC_DEPTH => eFEMOutputMode.SpecificDepths,
                eLayerOutputSetting.SPECIFIC_LAYERS => eFEMOutputMode.SpecificLayers,
                _ => eFEMOutputMode.AllLayers
            };
        }

        /// <summary>
        /// Returns the one-based indices of selected layers.
        /// </summary>
        public static int[] GetSelectedLayerIndices(IProfile profile)
        {
            // The indices are one-based to match how layers are numbered elsewhere, in profile
            // order from the top.
            return profile.soilLayers
                .Select((layer, i) => (Layer: layer, Index: i + 1))
                .Where(x => x.Layer.wantResultOutput)
                .Select(x => x.Index)
                .ToArray();
        }
    }
}
