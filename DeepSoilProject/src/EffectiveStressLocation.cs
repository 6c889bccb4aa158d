/*
 * Three cases, Top, Middle and Bottom, picking where effective stress is taken.
 */
namespace DeepSoilProject
{
    public enum EffectiveStressLocation
    {
        Top,
        Middle,
        Bottom
    }
}
