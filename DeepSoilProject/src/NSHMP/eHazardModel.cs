/*
 * Names the NSHM hazard models a user can pick, with display text in Description. Numbering starts
 * at 0 with Alaska_2023, one below NshmpHazardModel's value for each model.
 */
using System.ComponentModel;

namespace DeepSoilProject.NSHMP
{
    public enum eHazardModel
    {
        [Description("NSHM Alaska 2023.R1")]
        Alaska_2023,
        [Description("NSHM Conterminous U.S. 2018.R1")]
        Conterminous_US_2018,
        [Description("NSHM Conterminous U.S. 2023.R1")]
        Conterminous_US_2023,
        [Description("NSHM Conterminous U.S. 2023.R2")]
        Conterminous_US_2023_2,
        [Description("NSHM Hawaii 2021.R1")]
        Hawaii_2021,
        [Description("NSHM Puerto Rico & U.S. Virgin Islands 2025.R1")]
        PuertoRico_VirginIslands_2025
    }
}
