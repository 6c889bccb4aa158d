/*
 * Motion scaling mode: scale to a value in g, or multiply by a factor.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eMotionScale
    {
        [Description("to (g)")]
        To_G,
        [Description("by")]
        By_Multiply
    }
}
