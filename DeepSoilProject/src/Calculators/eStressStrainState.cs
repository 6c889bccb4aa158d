/*
 * Tags a stress-strain state as backbone, loading or unloading.
 */
namespace DeepSoilProject.Calculators
{
    public enum eStressStrainState
    {
        Backbone,

        Loading,

        Unloading
    }
}
