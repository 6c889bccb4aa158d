/*
 * Instrument types with display descriptions; the explicit values 0 to 3 stay fixed if the members
 * are reordered.
 */
using System.ComponentModel;

namespace DeepSoilProject
{
    public enum eInstrumentType
    {
        [Description("Analog")]
        analog = 0,

        [Description("Accelerometer")]
        accelerometer = 1,

        [Description("Seismometer ")]
        seismometer = 2,

        [Description("MEMS accelerometer")]
        MEMSaccelerometer = 3,
    }
}
