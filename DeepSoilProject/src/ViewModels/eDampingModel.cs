/*
 * Values do not follow declared order. Phillips_Hashash_2009 is 0 and so the default, and
 * Enum.GetValues lists Masing (2) last.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eDampingModel
    {
        [Description("Masing")]
        Masing = 2,
        [Description("Phillips and Hashash (2009)")]
        Phillips_Hashash_2009 = 0,
        [Description("Darendeli (2001)")]
        Darendeli_2001 = 1,
    }
}
