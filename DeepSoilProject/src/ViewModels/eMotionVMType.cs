/*
 * Kinds of motion view model: standard, or one of two complementary analysis types.
 */
namespace DeepSoilProject.ViewModels
{
    public enum eMotionVMType
    {
        Standard,
        Complementary_Equivalent_Linear,
        Complementary_Nonlinear_Total_stress
    }
}
