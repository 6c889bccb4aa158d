/*
 * Chart series coloring, either by motion color alone (0) or blended with the layer color (1).
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eColorMode
    {
        [Description("Color series by motion color")]
        MotionColor,
        [Description("Blend motion and layer color")]
        BlendColor
    }
}
