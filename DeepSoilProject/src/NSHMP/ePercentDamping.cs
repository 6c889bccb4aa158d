/*
 * Lists damping percentages plus None. The number exists only as Description text, such as "0.5"
 * for PointFive. Member values are ordinals, so Five is 5 but Ten is 7.
 */
using System.ComponentModel;

namespace DeepSoilProject.NSHMP
{
    public enum ePercentDamping
    {
        [Description("None")]
        None,
        [Description("0.5")]
        PointFive,
        [Description("1.0")]
        One,
        [Description("2.0")]
        Two,
        [Description("3.0")]
        Three,
        [Description("5.0")]
        Five,
        [Description("7.0")]
        Seven,
        [Description("10.0")]
        Ten,
        [Description("15.0")]
        Fifteen,
        [Description("20.0")]
        Twenty,
        [Description("25.0")]
        TwentyFive,
        [Description(" 30.0")]
        Thirty
    }
}
