using System.ComponentModel;

namespace DeepSoilProject
{

    /// <summary>
    /// Suffix that amends the input motion file name when the motion is used in an analysis - this way the file name explicitly states what kind of 
    /// analysis was performed (uni-, bi- or tri-directional run)
    /// </summary>
    public enum InputMotionSuffix
    {
        [Description("-1 Subjected to uni-directional input motion")]
        M1 = 0,

        [Description("-2 Subjected to bi-directional input motion")]
        M2 = 1,

        [Description("-3 Subjected to tri-directional input motion")]
        M3 = 2,
    }
}
