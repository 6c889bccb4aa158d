/*
 * Groups filters by the metadata they read: waveforms, events, stations or other. Display text
 * comes from Description.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eFilterCategory
    {
        [Description("Waveforms Metadata")]
        Waveforms,
        [Description("Events Metadata")]
        Events,
        [Description("Stations Metadata")]
        Stations,
        [Description("Other")]
        Other
    }
}
