/*
 * Explicit values keep each mode's integer fixed even if members are reordered.
 */
namespace DeepSoilFile
{
    public enum eAnalysisMode
    {
        Linear = 0,
        EquivalentLinear = 1,
        Nonlinear = 2
    }
}
