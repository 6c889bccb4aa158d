using ProtoBuf;

namespace DeepSoilFile
{
    /// <summary>
    /// One depth-keyed value; the field numbers 1-3 are the wire contract, so renumbering them
    /// breaks reading of files already saved.
    /// </summary>
    [ProtoContract]
    public class VaryWithDepthValue
    {
        // Default parameterless constructor for serialization
        public VaryWithDepthValue()
        {
            // Initialize properties with default values
            Depth = 0;
            Value = 0;
            AllowEditing = true;
        }

        // Copy constructor
        public VaryWithDepthValue(VaryWithDepthValue other)
        {
            // Copies the three value fields; nothing in this type is a reference, so the copy
            // shares no state with the source.
            CopyProperties(other);
        }

        // Method to copy all properties from another instance
        public void CopyProperties(VaryWithDepthValue other)
        {
            Depth = other.Depth;
            Value = other.Value;
            AllowEditing = other.AllowEditing;
        }

        [ProtoMember(1)]
        public double Depth { get; set; }

        [ProtoMember(2)]
        public double Value { get; set; }

        [ProtoMember(3)]
        public bool AllowEditing { get; set; }
    }
}
