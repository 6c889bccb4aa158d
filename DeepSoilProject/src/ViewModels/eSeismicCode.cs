/*
 * Seismic codes for target spectra, with full names in Description. The order matches
 * RexelSeismicCode but is numbered from 0, so NTC18 is 0 here and 1 there.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eSeismicCode
    {
        [Description("NTC18 - Italian Building code (D.M. 2018)")]
        NTC18,
        [Description("EC8 - Eurocode 8 Europe spectrum evaluated on MPS04 hazard map of Italy (CEN 2003)")]
        EC8_it,
        [Description("EC8 - Eurocode 8 Europe spectrum")]
        EC8_eu,
        [Description("EC8 - Eurocode 8 Europe spectrum evaluated on ESHM")]
        EC8_eu_EFEHR,
        [Description("EFEHR Uniform Hazard Spectrum")]
        EFEHR_UHS
    }
}
