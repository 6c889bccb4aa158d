/*
 * Carries one protobuf-serialized flag saying whether the project uses metric units.
 */
using ProtoBuf;

namespace DeepSoilFile
{
    [ProtoContract]
    public class DeepSoilUnits
    {
        public DeepSoilUnits() { }

        public DeepSoilUnits(bool isMetric)
        {
            this.isMetric = isMetric;
        }

        [ProtoMember(1)]
        public bool isMetric { get; set; }
    }
}
