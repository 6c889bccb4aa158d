/*
 * Stores one point of a randomized curve as six doubles under protobuf tags 1 to 6; the
 * parameterless constructor leaves every value at zero, and the copy constructor lets
 * ReferenceCurve.CopyProperties give each clone its own points.
 */
using ProtoBuf;


namespace DeepSoilFile
{
    [ProtoContract]
    public class RandomizedDynamicCurve
    {

        public RandomizedDynamicCurve() { }

        /// <summary>
        /// Arguments map by position, so sigMod fills SigmaMod and sigDamp fills SigmaDamp;
        /// swapping the modulus and damping pairs at a call site still compiles.
        /// </summary>
        public RandomizedDynamicCurve(double strain, double modulus, double sigMod, double damping, double sigDamp, double strength)
        {
            Strain = strain;
            Modulus = modulus;
            SigmaMod = sigMod;
            Damping = damping;
            SigmaDamp = sigDamp;
            Strength = strength;
        }

        public RandomizedDynamicCurve(RandomizedDynamicCurve other)
        {
            Strain = other.Strain;
            Modulus = other.Modulus;
            SigmaMod = other.SigmaMod;
            Damping = other.Damping;
            SigmaDamp = other.SigmaDamp;
            Strength = other.Strength;
        }

        [ProtoMember(1)]
        public double Strain { set; get; }

        [ProtoMember(2)]
        public double Modulus { set; get; }

        [ProtoMember(3)]
        public double SigmaMod { set; get; }

        [ProtoMember(4)]
        public double Damping { set; get; }

        [ProtoMember(5)]
        public double SigmaDamp { set; get; }
        [ProtoMember(6)]
        public double Strength { get; set; }

    }
}
