/*
 * Has only one member, GQ_H, which is displayed as GQ/H with I-soil.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eNonLinearFEMModel
    {
        [Description("GQ/H & I-soil")]
        GQ_H,
    }
}
