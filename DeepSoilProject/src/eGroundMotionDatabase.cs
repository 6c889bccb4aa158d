/*
 * Every member carries the same text in its Display name and its Description, so either attribute
 * yields the same label; editing one without the other breaks that match. Identifiers need not
 * appear in their labels, as the member fdsn shows, so a label cannot be derived from the enum
 * name.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace DeepSoilProject
{
    /// <summary>
    /// The ground motion databases that are supported to be queried for ground motions
    /// </summary>
    public enum eGroundMotionDatabase
    {
        [Display(Name = "Ground-Motion Relational Database (Buckreis et al., 2023)")]
        [Description("Ground-Motion Relational Database (Buckreis et al., 2023)")]
        Gmdatabase = 0,

        [Display(Name = "Center for Engineering Strong Motion Data")]
        [Description("Center for Engineering Strong Motion Data")]
        Cesmd = 1,

        [Display(Name = "Engineering Strong Motion Database (ESM)")]
        [Description("Engineering Strong Motion Database (ESM)")]
        fdsn = 2,

        [Display(Name = "GeoNet")]
        [Description("GeoNet")]
        GeoNet = 3,
    }
}
