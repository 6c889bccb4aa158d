/*
 * Names a location, top, middle or bottom, for effective stress.
 */
namespace DeepSoilProject.Helpers
{
    public enum eEffectiveStressLocation
    { 
        Top,
        Middle,
        Bottom,
    }
}
