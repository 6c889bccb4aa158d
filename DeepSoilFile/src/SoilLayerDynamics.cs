/*
 * Holds one curve point as four doubles, Strain, Ggmax, Damping and Strength, under protobuf tags
 * 1 to 4; the copy constructor copies all four so that ReferenceCurve and SoilLayer can copy their
 * point lists entry by entry.
 */
using ProtoBuf;

namespace DeepSoilFile
{
    [ProtoContract]
    public class SoilLayerDynamics
    {
        public SoilLayerDynamics() { }

        public SoilLayerDynamics(double strain, double ggmax, double damping, double strength)
        {
            Strain = strain;
            Ggmax = ggmax;
            Damping = damping;
            Strength = strength;
        }

        public SoilLayerDynamics(SoilLayerDynamics other)
        {
            Strain = other.Strain;
            Ggmax = other.Ggmax;
            Damping = other.Damping;
            Strength = other.Strength;
        }

        [ProtoMember(1)]
        public double Strain { set; get; }

        [ProtoMember(2)]
        public double Ggmax { set; get; }

        [ProtoMember(3)]
        public double Damping { set; get; }
        [ProtoMember(4)]
        public double Strength { set; get; }
    }
}
