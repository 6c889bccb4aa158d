/*
 * Selects one of two DYNA export types: MAT79 or ISoil.
 */
namespace DeepSoilProject
{
    public enum eDYNAExportType
    {
        MAT79 = 0,

        ISoil = 1,
    }
}
