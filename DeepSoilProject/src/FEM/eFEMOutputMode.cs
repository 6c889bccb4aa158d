/*
 * Selects FEM output scope: surface, all layers, specific layers or depths.
 */
namespace DeepSoilProject.FEM
{
    public enum eFEMOutputMode
    {
        SurfaceOnly = 0,
        AllLayers = 1,
        SpecificLayers = 2,
        SpecificDepths = 3,
    }
}
