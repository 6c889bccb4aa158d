/*
 * Two export formats, MAT79 and ISoil, numbered 0 and 1 by default.
 */
namespace DeepSoilProject
{
    public enum eExportType
    {
        MAT79,
        ISoil
    }

}
