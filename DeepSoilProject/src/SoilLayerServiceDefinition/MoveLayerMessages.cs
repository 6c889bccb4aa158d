/*
 * Defines two protobuf messages: a request holding three strings and a signed integer, and a
 * response holding a flag, three strings and an integer. Each message writes only its non-default
 * fields in field-number order, each behind a one-byte tag. CalculateSize follows the same
 * conditions so the predicted length matches what is written. Parsing reads tags until the input
 * ends and routes each tag to a property setter. Tags that match no case are kept in an
 * unknown-field set, so they are compared, hashed, merged, cloned and written back with the
 * message.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace SoilLayerServiceDefinition
{
    /// <summary>
    /// Request to move a layer to a new position within a profile.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class MoveLayerRequest : pb::IMessage<MoveLayerRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// One shared parser for every caller; its factory builds an empty request that the parsed
        /// input is then merged into.
        /// </summary>
        private static readonly pb::MessageParser<MoveLayerRequest> _parser = new pb::MessageParser<MoveLayerRequest>(() => new MoveLayerRequest());
        /// <summary>
        /// Stays null until an unrecognized field is read or merged in, which is why each use of it
        /// is guarded by a null check.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        public static pb::MessageParser<MoveLayerRequest> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor
        {
            // Finds this type by its position, 8, in the reflection descriptor's message list; the
            // response uses position 9.
            get { return SoilLayerServiceReflection.Descriptor.MessageTypes[8]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        public MoveLayerRequest()
        {
        }

        /// <summary>
        /// The strings can be shared because .NET strings are immutable, but the unknown-field set
        /// is cloned so the copy and the source never share a mutable set.
        /// </summary>
        public MoveLayerRequest(MoveLayerRequest other) : this()
        {
            modelID_ = other.modelID_;
            profileName_ = other.profileName_;
            layerID_ = other.layerID_;
            newIndex1Based_ = other.newIndex1Based_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MoveLayerRequest Clone()
        {
            return new MoveLayerRequest(this);
        }

        /// <summary>
        /// Field 1 with wire type 2 (length-delimited) gives the tag byte (1 &lt;&lt; 3) | 2 = 10,
        /// which is matched in the write and parse switches below.
        /// </summary>
        public const int ModelIDFieldNumber = 1;
        private string modelID_ = "";
        public string ModelID
        {
            get { return modelID_; }
            // A null value throws ArgumentNullException, so the property never holds null; the
            // empty string is its default and is left off the wire.
            set { modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int ProfileNameFieldNumber = 2;
        private string profileName_ = "";
        public string ProfileName
        {
            get { return profileName_; }
            set { profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int LayerIDFieldNumber = 3;
        private string layerID_ = "";
        public string LayerID
        {
            get { return layerID_; }
            set { layerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int NewIndex1BasedFieldNumber = 4;
        /// <summary>
        /// No range is checked here. Zero is the default and is never written, so a reader cannot
        /// tell an explicit 0 from an absent value. A negative number is encoded as a 10-byte
        /// varint.
        /// </summary>
        private int newIndex1Based_;
        public int NewIndex1Based
        {
            get { return newIndex1Based_; }
            set { newIndex1Based_ = value; }
        }

        public override bool Equals(object other)
        {
            return Equals(other as MoveLayerRequest);
        }

        public bool Equals(MoveLayerRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Strings are compared by value with ordinal equality. Checks return at the first
            // field that differs.
            if (ModelID != other.ModelID) return false;
            if (ProfileName != other.ProfileName) return false;
            if (LayerID != other.LayerID) return false;
            if (NewIndex1Based != other.NewIndex1Based) return false;
            // The static object.Equals treats two null unknown-field sets as equal and a null set
            // and a non-null set as unequal.
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            // Starting at 1 and folding in only non-default fields keeps two default-valued
            // messages hashing alike, which matches Equals.
            int hash = 1;
            if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
            if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
            if (LayerID.Length != 0) hash ^= LayerID.GetHashCode();
            if (NewIndex1Based != 0) hash ^= NewIndex1Based.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output)
        {
            // WriteRawMessage reaches InternalWriteTo through the IBufferMessage interface.
            output.WriteRawMessage(this);
        }

        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // Implicit presence means an empty string is skipped entirely, so an all-default
            // request serializes to zero bytes.
            if (ModelID.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(ModelID);
            }
            if (ProfileName.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(ProfileName);
            }
            if (LayerID.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(LayerID);
            }
            if (NewIndex1Based != 0)
            {
                // 32 is (4 << 3) | 0, which is field 4 with varint wire type.
                output.WriteRawTag(32);
                output.WriteInt32(NewIndex1Based);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            // Every tag costs 1 byte because all field numbers are below 16. For example, ModelID
            // "abc" adds 1 tag byte, 1 length byte and 3 data bytes, 5 in total.
            int size = 0;
            if (ModelID.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
            }
            if (ProfileName.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
            }
            if (LayerID.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(LayerID);
            }
            if (NewIndex1Based != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(NewIndex1Based);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        /// <summary>
        /// Only the non-default values of other overwrite this message. Merging a request whose
        /// index is 0 keeps the existing index, and a null argument changes nothing.
        /// </summary>
        public void MergeFrom(MoveLayerRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.ModelID.Length != 0)
            {
                ModelID = other.ModelID;
            }
            if (other.ProfileName.Length != 0)
            {
                ProfileName = other.ProfileName;
            }
            if (other.LayerID.Length != 0)
            {
                LayerID = other.LayerID;
            }
            if (other.NewIndex1Based != 0)
            {
                NewIndex1Based = other.NewIndex1Based;
            }
            // Combines other's unknown fields with this message's fields; the result may still be
            // null if neither side had any.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    // Catches unrecognized tags and also known field numbers sent with another
                    // wire type. For example, field 1 sent as a varint arrives as tag 8, not 10,
                    // and lands here.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        // When a field appears more than once, each read overwrites the last, so
                        // the final occurrence wins.
                        ModelID = input.ReadString();
                        break;
                    case 18:
                        ProfileName = input.ReadString();
                        break;
                    case 26:
                        LayerID = input.ReadString();
                        break;
                    case 32:
                        NewIndex1Based = input.ReadInt32();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Result of moving a layer within a profile.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class MoveLayerResponse : pb::IMessage<MoveLayerResponse>, pb::IBufferMessage
    {
        /// <summary>
        /// Shared parser whose factory yields an empty response to merge parsed bytes into.
        /// </summary>
        private static readonly pb::MessageParser<MoveLayerResponse> _parser = new pb::MessageParser<MoveLayerResponse>(() => new MoveLayerResponse());
        private pb::UnknownFieldSet _unknownFields;

        public static pb::MessageParser<MoveLayerResponse> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor
        {
            // Position 9 in the same descriptor list, directly after the request.
            get { return SoilLayerServiceReflection.Descriptor.MessageTypes[9]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        public MoveLayerResponse()
        {
        }

        public MoveLayerResponse(MoveLayerResponse other) : this()
        {
            success_ = other.success_;
            errorMessage_ = other.errorMessage_;
            profileName_ = other.profileName_;
            layerID_ = other.layerID_;
            index1Based_ = other.index1Based_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MoveLayerResponse Clone()
        {
            return new MoveLayerResponse(this);
        }

        public const int SuccessFieldNumber = 1;
        /// <summary>
        /// False is the default and is never written, so a failed result adds no bytes for this
        /// field.
        /// </summary>
        private bool success_;
        public bool Success
        {
            get { return success_; }
            set { success_ = value; }
        }

        public const int ErrorMessageFieldNumber = 2;
        private string errorMessage_ = "";
        public string ErrorMessage
        {
            get { return errorMessage_; }
            // Rejects null like the other string setters; an empty message is treated as absent on
            // the wire.
            set { errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int ProfileNameFieldNumber = 3;
        private string profileName_ = "";
        public string ProfileName
        {
            get { return profileName_; }
            set { profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int LayerIDFieldNumber = 4;
        private string layerID_ = "";
        public string LayerID
        {
            get { return layerID_; }
            set { layerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int Index1BasedFieldNumber = 5;
        /// <summary>
        /// Unchecked here like the request's index; 0 is omitted when writing and is
        /// indistinguishable from absent when read.
        /// </summary>
        private int index1Based_;
        public int Index1Based
        {
            get { return index1Based_; }
            set { index1Based_ = value; }
        }

        public override bool Equals(object other)
        {
            return Equals(other as MoveLayerResponse);
        }

        public bool Equals(MoveLayerResponse other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Success != other.Success) return false;
            if (ErrorMessage != other.ErrorMessage) return false;
            if (ProfileName != other.ProfileName) return false;
            if (LayerID != other.LayerID) return false;
            if (Index1Based != other.Index1Based) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            int hash = 1;
            // Hashed only when true. bool.GetHashCode of true is 1, so a true flag flips the
            // lowest bit of the hash.
            if (Success) hash ^= Success.GetHashCode();
            if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
            if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
            if (LayerID.Length != 0) hash ^= LayerID.GetHashCode();
            if (Index1Based != 0) hash ^= Index1Based.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // Tag 8 is (1 << 3) | 0, which is field 1 as a varint; the value true is written as
            // the single byte 1.
            if (Success)
            {
                output.WriteRawTag(8);
                output.WriteBool(Success);
            }
            if (ErrorMessage.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(ErrorMessage);
            }
            if (ProfileName.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(ProfileName);
            }
            if (LayerID.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(LayerID);
            }
            if (Index1Based != 0)
            {
                output.WriteRawTag(40);
                output.WriteInt32(Index1Based);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            int size = 0;
            if (Success)
            {
                // 1 byte for the tag and 1 byte for the encoded true; a false flag contributes
                // nothing.
                size += 1 + 1;
            }
            if (ErrorMessage.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
            }
            if (ProfileName.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
            }
            if (LayerID.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(LayerID);
            }
            if (Index1Based != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Index1Based);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        public void MergeFrom(MoveLayerResponse other)
        {
            if (other == null)
            {
                return;
            }
            // Merging cannot reset Success to false, because a false value in other is skipped.
            if (other.Success)
            {
                Success = other.Success;
            }
            if (other.ErrorMessage.Length != 0)
            {
                ErrorMessage = other.ErrorMessage;
            }
            if (other.ProfileName.Length != 0)
            {
                ProfileName = other.ProfileName;
            }
            if (other.LayerID.Length != 0)
            {
                LayerID = other.LayerID;
            }
            if (other.Index1Based != 0)
            {
                Index1Based = other.Index1Based;
            }
            // Unknown fields from both sides are combined rather than replaced.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            // Reads until ReadTag reports the end of input with 0.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    // Tag 8 reads the flag; any nonzero varint decodes as true.
                    case 8:
                        Success = input.ReadBool();
                        break;
                    case 18:
                        ErrorMessage = input.ReadString();
                        break;
                    case 26:
                        ProfileName = input.ReadString();
                        break;
                    case 34:
                        LayerID = input.ReadString();
                        break;
                    // Tag 40 is (5 << 3) | 0, which is field 5 as a varint; as elsewhere, a
                    // repeated occurrence overwrites the earlier value.
                    case 40:
                        Index1Based = input.ReadInt32();
                        break;
                }
            }
        }
    }
}
