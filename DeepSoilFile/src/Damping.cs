/*
 * Stores how damping is set up: four enum choices, two display flags and four frequency slots, all
 * protobuf-serialized. The nested enums carry Description attributes as readable labels. The copy
 * constructor and CopyProperties give an independent duplicate, because every member is a value
 * type.
 */
using ProtoBuf;
using System.ComponentModel;

namespace DeepSoilFile
{
    [ProtoContract]
    public class Damping
    {
        public Damping() { }

        /// <summary>
        /// Builds the duplicate through CopyProperties, so it copies exactly what that method
        /// copies.
        /// </summary>
        public Damping(Damping other)
        {
            CopyProperties(other);
        }

        [ProtoMember(1)]
        public eDampingMatrixType dampingMatrixType { get; set; }

        [ProtoMember(2)]
        public eRayleighDampingType rayleighDampingType { get; set; }

        [ProtoMember(3)]
        public eMatrixUpdateOption matrixUpdateOption { get; set; }

        [ProtoMember(4)]
        public eModeFrequencyOption modeFrequencyOption { get; set; }

        [ProtoMember(5)]
        public bool showFreqDomainSolution { get; set; }

        [ProtoMember(6)]
        public bool showTimeDomainSolution { get; set; }

        [ProtoMember(7)]
        public double modeFreq1 { get; set; }

        [ProtoMember(8)]
        public double modeFreq2 { get; set; }

        [ProtoMember(9)]
        public double modeFreq3 { get; set; }

        [ProtoMember(10)]
        public double modeFreq4 { get; set; }

        /// <summary>
        /// The Description texts are labels only; protobuf stores the enum's numeric value, so
        /// reordering members without fixing their values changes how saved files read back.
        /// </summary>
        public enum eDampingMatrixType
        {
            [Description("Frequency Independent")]
            FrequencyIndependent,
            [Description("Rayleigh Damping")]
            RayleighDamping
        }

        public enum eRayleighDampingType
        {
            [Description("Mode")]
            Modes,
            [Description("Frequency")]
            Frequencies
        }

        public enum eMatrixUpdateOption
        {
            [Description("Do not update matrix")]
            DoNotUpdate,
            [Description("Update matrix")]
            Update
        }

        public enum eModeFrequencyOption
        {
            [Description("1 mode/frequency")]
            One,
            [Description("2 modes/frequencies")]
            Two,
            [Description("4 modes/frequencies")]
            Four
        }

        /// <summary>
        /// Copies all ten members field by field, and other must not be null. Any new ProtoMember
        /// added to the class has to be added here too, or copies made through this method and the
        /// copy constructor leave it at its default.
        /// </summary>
        public void CopyProperties(Damping other)
        {
            dampingMatrixType = other.dampingMatrixType;
            rayleighDampingType = other.rayleighDampingType;
            matrixUpdateOption = other.matrixUpdateOption;
            modeFrequencyOption = other.modeFrequencyOption;
            showFreqDomainSolution = other.showFreqDomainSolution;
            showTimeDomainSolution = other.showTimeDomainSolution;

            modeFreq1 = other.modeFreq1;
            modeFreq2 = other.modeFreq2;
            modeFreq3 = other.modeFreq3;
            modeFreq4 = other.modeFreq4;
        }

    }
}
