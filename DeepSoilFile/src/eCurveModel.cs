/*
 * Lists the curve models a ReferenceCurve can name, each with a Description attribute as its
 * display text. Values follow declaration order with None as 0, so inserting a member anywhere but
 * the end shifts every later value, and an integer stored for a model then names a different one.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace DeepSoilFile
{
    public enum eCurveModel
    {
        [Description("None")]
        None,
        [Description("Amir-Faryar et al., 2016")]
        Amir_Faryar_2016,
         [Description("Andrus, 2003")]
        Andrus_2003,
        [Description("Darendeli, 2001")]
        Darendeli_2001,
        [Description("Menq, 2003 (Coarse Material)")]
        Menq_2003,
        [Description("Roblee and Chiou, 2004")]
        Roblee_Chiou_2004,
        [Description("Seed and Idriss, 1970 (Upper Limit)")]
        Seed_Idriss_Upper_Limit,
        [Description("Seed and Idriss, 1970 (Mean)")]
        Seed_Idriss_Mean,
        [Description("Seed and Idriss, 1970 (Lower Limit)")]
        Seed_Idriss_Lower_Limit,
        [Description("Zhang, 2005")]
        Zhang_2005,
        [Description("Vucetic and Dobry, 1991")]
        Vucetic_Dobry_1991,
        [Description("Rollins et al., 2020")]
        Rollins_2020,
        [Description("Alemu et al., 2025")]
        Alemu_2025,
    }
}
