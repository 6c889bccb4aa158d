/*
 * A ribbon provider whose categories can be rebuilt from an input motion configuration.
 */
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public interface IMotionManagerRibbonProvider : IRibbonProvider
    {
        void Rebuild(InputMotionConfiguration inputMotionConfiguration);
    }
}
