/*
 * One protobuf-serialized point pairing a strain value with its Ggmax and Damping values; the copy
 * constructor duplicates all three doubles.
 */
using ProtoBuf;

namespace DeepSoilFile
{
    [ProtoContract]
    public class DiscretePoint
    {
        public DiscretePoint() { }

        public DiscretePoint(DiscretePoint other)
        {
            Strain = other.Strain;
            Ggmax = other.Ggmax;
            Damping = other.Damping;
        }

        [ProtoMember(1)]
        public double Strain { get; set; }

        [ProtoMember(2)]
        public double Ggmax { get; set; }

        [ProtoMember(3)]
        public double Damping { get; set; }
    }
}
