using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum ColorMode
    {
        /// <summary>
        /// Description attribute text is the label shown for each option.
        /// </summary>
        [Description("Color series by motion color")]
        MotionColor, // Use the motion color
        [Description("Blend motion and layer color")]
        BlendColor // Mix motion color with the color interp layer
    }
}
