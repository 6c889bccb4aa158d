/*
 * Holds the parameters of a chosen curve model for one soil type, with coefficients in commented
 * groups, plus two lists of curve points. CopyProperties copies every scalar and rebuilds both
 * lists, creating each point through the SoilLayerDynamics or RandomizedDynamicCurve copy
 * constructor, so a copy shares no point objects with its source. SoilLayer.CopyProperties calls
 * it to copy a layer's curve, and Clone reaches the same method through the copy constructor.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilFile
{
    [ProtoContract]
    public class ReferenceCurve
    {
        /// <summary>
        /// Tags 27 to 30 sit among members declared with lower tags; only the number matters to
        /// protobuf-net, so a new member needs an unused number and existing numbers must stay
        /// fixed for saved files to read back.
        /// </summary>
        [ProtoMember(27)]
        public IList<DeepSoilFile.SoilLayerDynamics> curveDynamics { set; get; } = new List<DeepSoilFile.SoilLayerDynamics>();
        [ProtoMember(29)]
        public IList<DeepSoilFile.RandomizedDynamicCurve> randomizedDynamicCurvePoints { set; get; } = new List<DeepSoilFile.RandomizedDynamicCurve>();

        public ReferenceCurve() { }
        public ReferenceCurve(ReferenceCurve other)
        {
            CopyProperties(other);
        }

        [ProtoMember(1)]
        public DeepSoilFile.eSoilType SoilType { set; get; }
        /// <summary>
        /// eCurveModel.None is that enum's zero member, so a new or unset curve has CurveModel
        /// None.
        /// </summary>
        [ProtoMember(2)]
        public DeepSoilFile.eCurveModel CurveModel { set; get; }

        //Ggmax
        [ProtoMember(3)]
        public double Ggmax_b1 { get; set; }
        [ProtoMember(4)]
        public double Ggmax_b2 { get; set; }
        [ProtoMember(5)]
        public double Ggmax_b3 { get; set; }
        [ProtoMember(6)]
        public double Ggmax_b4 { get; set; }

        //Damping
        [ProtoMember(7)]
        public double Damping_b1 { get; set; }
        [ProtoMember(8)]
        public double Damping_b2 { get; set; }
        [ProtoMember(9)]
        public double Damping_b3 { get; set; }
        [ProtoMember(10)]
        public double Damping_b4 { get; set; }
        [ProtoMember(28)]
        public double Damping_b5 { get; set; }

        //Andrus
        [ProtoMember(11)]
        public double Ko { set; get; }
        [ProtoMember(12)]
        public double Yr1 { set; get; } // in percentage
        //Seed_Idriss_2
        [ProtoMember(13)]
        public double alpha { set; get; }
        [ProtoMember(14)]
        public double k { set; get; }
        [ProtoMember(15)]
        public double Dmin1 { set; get; }
        [ProtoMember(16)]
        public double OCR { set; get; }
        //Darendeli
        [ProtoMember(17)]
        public double N { set; get; }
        [ProtoMember(18)]
        public double Frequency { set; get; }
        [ProtoMember(19)]
        public double PI { set; get; }
        [ProtoMember(20)]
        public double Cu { set; get; }
        [ProtoMember(21)]
        public double D50 { set; get; }
        //Darendeli_2
        [ProtoMember(22)]
        public double ReferenceStrain { set; get; }
        //Seed_Idriss_3
        [ProtoMember(23)]
        public double a { set; get; }
        [ProtoMember(24)]
        public double B { set; get; }
        [ProtoMember(25)]
        public double Dmin { set; get; }

        //Alemu, 2025 Fines
        [ProtoMember(30)]
        public double FC { set; get; }


        [ProtoMember(26)]
        public bool wantResultOutput { get; set; }

        /// <summary>
        /// The lists are assigned last, and they replace this instance's lists with new ones
        /// instead of filling the existing lists.
        /// </summary>
        public void CopyProperties(ReferenceCurve other)
        {
            SoilType = other.SoilType;
            CurveModel = other.CurveModel;
            Ggmax_b1 = other.Ggmax_b1;
            Ggmax_b2 = other.Ggmax_b2;
            Ggmax_b3 = other.Ggmax_b3;
            Ggmax_b4 = other.Ggmax_b4;
            Damping_b1 = other.Damping_b1;
            Damping_b2 = other.Damping_b2;
            Damping_b3 = other.Damping_b3;
            Damping_b4 = other.Damping_b4;
            Damping_b5 = other.Damping_b5;
            Ko = other.Ko;
            Yr1 = other.Yr1;
            alpha = other.alpha;
            k = other.k;
            Dmin1 = other.Dmin1;
            OCR = other.OCR;
            N = other.N;
            Frequency = other.Frequency;
            PI = other.PI;
            Cu = other.Cu;
            D50 = other.D50;
            ReferenceStrain = other.ReferenceStrain;
            a = other.a;
            B = other.B;
            Dmin = other.Dmin;
            FC = other.FC;
            wantResultOutput = other.wantResultOutput;
            // Builds a new list with a new SoilLayerDynamics for each entry, so editing a point in
            // the copy leaves the source curve unchanged.
            curveDynamics = new List<SoilLayerDynamics>(
                other.curveDynamics?.Select(x => new SoilLayerDynamics(x))
            );
            // Same deep copy for the randomized points; both copied lists keep the source order.
            randomizedDynamicCurvePoints = new List<RandomizedDynamicCurve>(
                other.randomizedDynamicCurvePoints?.Select(x => new RandomizedDynamicCurve(x))
            );

        }

        public ReferenceCurve Clone()
        {
            return new ReferenceCurve(this);
        }

    }
}
