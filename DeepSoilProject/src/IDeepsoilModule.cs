/*
 * Exposes a unit provider and a motion provider, which may be null.
 */
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public interface IDeepsoilModule
    {
        IProvideUnits units { get; }

        IMotionProvider? motionProvider { get; }
    }
}
