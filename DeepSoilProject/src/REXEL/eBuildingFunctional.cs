using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eBuildingFunctional
    {
        [Description("I")]
        F1,
        [Description("II")]
        F2,
        [Description("III")]
        F3,
        [Description("IV")]
        F4
    }
}
