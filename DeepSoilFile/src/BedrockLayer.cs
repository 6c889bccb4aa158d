/*
 * Describes the half-space beneath the soil column as protobuf-net contract members, together with
 * a LayerOutput for that layer's computed results. The copy constructor and Clone both go through
 * CopyProperties, which copies the fifteen input properties one by one. Each copied property is a
 * value type or a string, so a copy holds no mutable object in common with its source.
 */
using ProtoBuf;
using System.Drawing;

namespace DeepSoilFile
{
    [ProtoContract]
    public class BedrockLayer
    {
        /// <summary>
        /// Tag numbers, not declaration order, identify each member on the wire; this one is 13
        /// while the input properties use 1 to 12 and 14 to 16, and changing any tag would stop
        /// saved files from reading back into that property.
        /// </summary>
        [ProtoMember(13)]
        public LayerOutput output { get; set; } = new LayerOutput();
        public BedrockLayer() { }
        public BedrockLayer(BedrockLayer other)
        {
            // Field initializers run before this body and CopyProperties never assigns output, so
            // the copy keeps its own new, empty LayerOutput rather than the source's results.
            CopyProperties(other);
        }

        [ProtoMember(1)]
        public string Name { set; get; }

        [ProtoMember(2)]
        public Color Color { set; get; }

        [ProtoMember(3)]
        public double Thickness { set; get; }

        [ProtoMember(4)]
        public bool ElasticHalfSpace { set; get; }

        [ProtoMember(5)]
        public double ShearWaveVelocity { get; set; }

        [ProtoMember(6)]
        public double UnitWeight { get; set; }

        [ProtoMember(7)]
        public double DampingRatio { set; get; }

        [ProtoMember(8)]
        public bool UseLastLayerCV { set; get; }

        [ProtoMember(9)]
        public double HalfspaceCV { set; get; }

        [ProtoMember(10)]
        public bool Deconvolution { set; get; }

        [ProtoMember(11)]
        public int MotionRecordedSoilLayerIndex { get; set; }

        [ProtoMember(12)]
        public bool OutputMotionWithin { get; set; }

        [ProtoMember(14)]
        public System.Guid? selectedLayerID { get; set; }

        [ProtoMember(15)]
        public int Index1Based { get; set; }

        [ProtoMember(16)]
        public double PWaveVelocity { get; set; }

        // Method to copy properties from another instance
        public void CopyProperties(BedrockLayer other)
        {
            Name = other.Name;
            Color = other.Color;
            Thickness = other.Thickness;
            ElasticHalfSpace = other.ElasticHalfSpace;
            ShearWaveVelocity = other.ShearWaveVelocity;
            UnitWeight = other.UnitWeight;
            DampingRatio = other.DampingRatio;
            UseLastLayerCV = other.UseLastLayerCV;
            HalfspaceCV = other.HalfspaceCV;
            Deconvolution = other.Deconvolution;
            MotionRecordedSoilLayerIndex = other.MotionRecordedSoilLayerIndex;
            OutputMotionWithin = other.OutputMotionWithin;
            selectedLayerID = other.selectedLayerID;
            Index1Based = other.Index1Based;
            PWaveVelocity = other.PWaveVelocity;
        }

        // Method to clone an instance using copy constructor
        public BedrockLayer Clone()
        {
            return new BedrockLayer(this);
        }
    }
}
