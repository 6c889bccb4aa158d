/*
 * Names four ways a record may have been processed, from already processed through manual and
 * semi-automated to fully automated. The values are fixed at 0 to 3, and each has a description
 * for display.
 */
using System.ComponentModel;

namespace DeepSoilProject
{
    public enum eProcessingType
    {
        [Description("Already processed records (e.g., NGA-West2 records)")]
        preProcessed = 0,

        [Description("Fully-manual processed records")]
        manual = 1,

        [Description("Automated processed records with manual inspection/modification (e.g., gm_process GUI)")]
        semiAutomated = 2,

        [Description("Fully-automated processed records (not preferred)")]
        fullAutomated = 3,
    }
}
