/*
 * Holds the results computed for one layer, with series stored as lists of doubles next to
 * single-value extremes, as a protobuf-net contract that BedrockLayer and SoilLayer embed as their
 * output.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace DeepSoilFile
{
    [ProtoContract]
    public class LayerOutput
    {
        /// <summary>
        /// Each list starts as an empty List, so a file with no entries for it reads back as an
        /// empty list rather than null, and protobuf-net adds the entries it reads to this list.
        /// </summary>
        [ProtoMember(1)]
        public IList<double> acceleration { set; get; } = new List<double>();

        [ProtoMember(2)]
        public double pga { set; get; }

        [ProtoMember(3)]
        public IList<double> strain { set; get; } = new List<double>();

        [ProtoMember(4)]
        public double maxStrain { set; get; }

        [ProtoMember(5)]
        public IList<double> stressRatio { set; get; } = new List<double>();

        [ProtoMember(6)]
        public double maxStressRatio { set; get; }

        [ProtoMember(7)]
        public IList<double> pwpRatio { set; get; } = new List<double>();

        [ProtoMember(8)]
        public double maxPWPRatio { set; get; }

        [ProtoMember(9)]
        public IList<double> rs { set; get; } = new List<double>();

        [ProtoMember(10)]
        public IList<double> arias { set; get; } = new List<double>();

        [ProtoMember(11)]
        public IList<double> relVel { set; get; } = new List<double>();

        [ProtoMember(12)]
        public IList<double> vel { set; get; } = new List<double>();

        [ProtoMember(13)]
        public double pgv { set; get; }

        [ProtoMember(14)]
        public IList<double> relDis { set; get; } = new List<double>();

        /// <summary>
        /// Series and extremes are set separately and nothing here derives maxRelDis or minRelDis
        /// from relDis, so they can disagree if only one of them is changed.
        /// </summary>
        [ProtoMember(15)]
        public double maxRelDis { set; get; }

        [ProtoMember(16)]
        public double minRelDis { set; get; }

        [ProtoMember(17)]
        public IList<double> dis { set; get; } = new List<double>();

        [ProtoMember(18)]
        public double maxDis { set; get; }

        /// <summary>
        /// Files saved while this was an int read alike: protobuf-net leaves a zero out, and BSON
        /// reads an int into a double.
        /// </summary>
        [ProtoMember(19)]
        public double minDis { set; get; }

    }
}
