/*
 * Holds the user-editable settings for amplitude scaling as one selectable scaling approach. It
 * reports a fixed scaling model and description, and lets the user edit a period window and
 * scale-factor bounds that start at preset values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using QuasaLia;
using System.Collections.Generic;

namespace DeepSoilProject.ViewModels
{
    public class AmplitudeScalingApproachVM : ObservableObject, IScalingApproach
    {
        public eScalingModel ScalingModel => eScalingModel.Amplitude;

        public string Description => "Ground motion pairs are amplitude-scaled to match a target design spectrum by minimizing the mean squared " +
                                     "error between the suite-average geometric mean spectrum and the target over a user-defined period range. " +
                                     "Per-event scale factors are computed via bounded-variable least squares, with the constraint that both " +
                                     "horizontal components of each event share a single constant scale factor.";
        /// <summary>
        /// The expression body builds a new empty list on every read, so anything a caller adds to
        /// it is lost on the next access.
        /// </summary>
        public List<KeyValuePair<string, string>> References => new ();

        /// <summary>
        /// These defaults give a period window from 0.01 to 10 and let scale factors range from a
        /// quarter up to four times the record's amplitude.
        /// </summary>
        public AmplitudeScalingApproachVM() {
            // fix input parameters
            T1 = 0.01;
            T2 = 10;
            LowerScaleFactor = 0.25;
            UpperScaleFactor = 4;
        }

        [DisplayProperty("T1","TimeString")] public double T1 { get; set; }
        [DisplayProperty("T2", "TimeString")] public double T2 { get; set; }

        [DisplayProperty("Scale factor upper bound", null)] public double UpperScaleFactor { get; set; }

        [DisplayProperty("Scale factor lower bound", null)] public double LowerScaleFactor { get; set; }
    }
}
