using System.ComponentModel;

namespace DeepSoilProject
{

    /// <summary>
    /// Enum for the types of seismic events where ground motions were recorded
    /// </summary>
    public enum eEventType
    {
        [Description("Shallow crustal")]
        Shallow_crustal = 0,

        [Description("Interface")]
        Interface = 1,

        [Description("Intraslab")]
        Intraslab = 2,

        [Description("Outer-rise")]
        Outer_rise = 3,

        [Description("Induced")]
        Induced = 4,

        [Description("Undetermined")]
        Undetermined = 5,

        /// <summary>
        /// Added after Undetermined with value 6. Keep the existing numbers unchanged.
        /// </summary>
        [Description("Stable continental")]
        Stable_continental = 6,
    }
}
