/*
 * Defines three Protocol Buffers message types: two response types with the same shape (a success
 * flag, an error message, a nested DataTable and a repeated list of warnings) and a request
 * carrying three strings. Writing goes from WriteTo through WriteRawMessage into InternalWriteTo,
 * and reading goes from Parser or MergeFrom(CodedInputStream) through ReadRawMessage into
 * InternalMergeFrom, which loops over wire tags. Fields holding their default value (false, empty
 * string, null table, empty list) are left off the wire, and CalculateSize, Equals and GetHashCode
 * follow the same rule. The wire tags, field-number constants and size arithmetic must stay in
 * step for each field.
 */
namespace ResultsServiceDefinition
{
    using Google.Protobuf;
    using Google.Protobuf.Collections;
    using Google.Protobuf.Reflection;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// DebuggerDisplay shows the diagnostic JSON from ToString in the debugger instead of the type
    /// name.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetStrainConvergenceTableResponse : IMessage<GetStrainConvergenceTableResponse>, IMessage, IEquatable<GetStrainConvergenceTableResponse>, IDeepCloneable<GetStrainConvergenceTableResponse>, IBufferMessage
    {
        /// <summary>
        /// Field numbers from the schema; each wire tag below is the field number shifted left
        /// three bits, plus the wire type.
        /// </summary>
        public const int SuccessFieldNumber = 1;
        public const int ErrorMessageFieldNumber = 2;
        public const int TableFieldNumber = 3;
        public const int WarningsFieldNumber = 4;

        /// <summary>
        /// Each parse calls this factory, so it starts from a fresh empty message rather than a
        /// shared instance.
        /// </summary>
        private static readonly MessageParser<GetStrainConvergenceTableResponse> _parser = new MessageParser<GetStrainConvergenceTableResponse>(() => new GetStrainConvergenceTableResponse());
        /// <summary>
        /// Tag 34 is field 4 with wire type 2 (length-delimited), the encoding each warning string
        /// is read and written with.
        /// </summary>
        private static readonly FieldCodec<string> _repeated_warnings_codec = FieldCodec.ForString(34u);

        /// <summary>
        /// Holds fields read from the wire that this type has no case for, so that writing the
        /// message again keeps them; null until one turns up.
        /// </summary>
        private UnknownFieldSet _unknownFields;
        private bool success_;
        /// <summary>
        /// Starts empty rather than null, so the Length checks in writing, sizing, hashing and
        /// merging never meet null.
        /// </summary>
        private string errorMessage_ = "";
        /// <summary>
        /// Null means the table field is absent; it is then skipped when writing and sizing.
        /// </summary>
        private DataTable table_;
        private readonly RepeatedField<string> warnings_ = new RepeatedField<string>();

        public GetStrainConvergenceTableResponse()
        {
        }

        /// <summary>
        /// Deep copy: the nested table and the warnings list are cloned, so changing the copy does
        /// not reach the source; strings can be shared because they cannot be changed.
        /// </summary>
        public GetStrainConvergenceTableResponse(GetStrainConvergenceTableResponse other) : this()
        {
            success_ = other.success_;
            errorMessage_ = other.errorMessage_;
            table_ = other.table_ != null ? other.table_.Clone() : null;
            warnings_ = other.warnings_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public static MessageParser<GetStrainConvergenceTableResponse> Parser => _parser;

        /// <summary>
        /// Index 17 is this type's position in the message list of the schema's file descriptor; it
        /// must match the order of declarations there.
        /// </summary>
        public static MessageDescriptor Descriptor => ResultsServiceReflection.Descriptor.MessageTypes[17];

        MessageDescriptor IMessage.Descriptor => Descriptor;

        public bool Success
        {
            get { return success_; }
            set { success_ = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage_; }
            // Null is refused with an exception; "no error" is shown by the empty string, which is
            // also the value that is never written.
            set { errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public DataTable Table
        {
            get { return table_; }
            // Unlike the string properties, this accepts null, which clears the table field.
            set { table_ = value; }
        }

        /// <summary>
        /// Read-only property: callers change the list in place, since the field itself can't be
        /// replaced.
        /// </summary>
        public RepeatedField<string> Warnings => warnings_;

        public GetStrainConvergenceTableResponse Clone()
        {
            return new GetStrainConvergenceTableResponse(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as GetStrainConvergenceTableResponse);
        }

        /// <summary>
        /// Compares field by field, including unknown fields, so two messages that read the same
        /// bytes compare equal.
        /// </summary>
        public bool Equals(GetStrainConvergenceTableResponse other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Success != other.Success) return false;
            if (ErrorMessage != other.ErrorMessage) return false;
            // object.Equals handles null on either side and otherwise uses DataTable's own Equals.
            if (!object.Equals(Table, other.Table)) return false;
            if (!warnings_.Equals(other.warnings_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// Starts at 1 and XORs in only non-default fields, matching Equals: messages that are
        /// equal produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1;
            if (Success) hash ^= Success.GetHashCode();
            if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
            if (table_ != null) hash ^= Table.GetHashCode();
            hash ^= warnings_.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// Tag 8 is field 1 as a varint, tags 18 and 26 are fields 2 and 3 length-delimited; field
        /// order here sets byte order on the wire.
        /// </summary>
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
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
            if (table_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(Table);
            }
            // Writes one tag-34 entry per warning; an empty list writes nothing.
            warnings_.WriteTo(ref output, _repeated_warnings_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        /// <summary>
        /// Must give exactly the byte count InternalWriteTo produces, because length prefixes for
        /// nested messages are based on it.
        /// </summary>
        public int CalculateSize()
        {
            int size = 0;
            // One byte for tag 8 and one for the bool varint, which is 0 or 1.
            if (Success) size += 1 + 1;
            // One tag byte plus the string's length prefix and UTF-8 bytes; for "abc" that is 1 +
            // (1 + 3) = 5.
            if (ErrorMessage.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
            if (table_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(Table);
            size += warnings_.CalculateSize(_repeated_warnings_codec);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// Default-valued fields in other never overwrite this one, so merging a message with
        /// Success false cannot clear a true Success here.
        /// </summary>
        public void MergeFrom(GetStrainConvergenceTableResponse other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Success)
            {
                Success = other.Success;
            }
            if (other.ErrorMessage.Length != 0)
            {
                ErrorMessage = other.ErrorMessage;
            }
            // The table is merged recursively into the existing one rather than replaced; a table
            // is made first if this message has none.
            if (other.table_ != null)
            {
                if (table_ == null)
                {
                    Table = new DataTable();
                }
                Table.MergeFrom(other.Table);
            }
            // Warnings are appended, not replaced: merging ["b"] into ["a"] gives ["a", "b"].
            warnings_.Add((IEnumerable<string>)other.warnings_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// ReadTag returns 0 at end of input, which ends the loop; a field seen twice is handled
        /// again, so the last scalar value wins.
        /// </summary>
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Success = input.ReadBool();
                        break;
                    case 18:
                        ErrorMessage = input.ReadString();
                        break;
                    // A second tag-26 entry merges into the table already read instead of
                    // discarding it, which is how the wire format combines repeated message
                    // fields.
                    case 26:
                        if (table_ == null)
                        {
                            Table = new DataTable();
                        }
                        input.ReadMessage(Table);
                        break;
                    case 34:
                        warnings_.AddEntriesFrom(ref input, _repeated_warnings_codec);
                        break;
                    // Any other tag, such as a field from a newer schema, is kept as an unknown
                    // field instead of being dropped or raising an error.
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Request naming a model, profile and motion; all three are plain strings with no field that
    /// repeats or nests.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetRealTimeDisplacementTableRequest : IMessage<GetRealTimeDisplacementTableRequest>, IMessage, IEquatable<GetRealTimeDisplacementTableRequest>, IDeepCloneable<GetRealTimeDisplacementTableRequest>, IBufferMessage
    {
        /// <summary>
        /// Fields 1 to 3 give tags 10, 18 and 26, all length-delimited strings.
        /// </summary>
        public const int ModelIDFieldNumber = 1;
        public const int ProfileNameFieldNumber = 2;
        public const int MotionNameFieldNumber = 3;

        private static readonly MessageParser<GetRealTimeDisplacementTableRequest> _parser = new MessageParser<GetRealTimeDisplacementTableRequest>(() => new GetRealTimeDisplacementTableRequest());

        private UnknownFieldSet _unknownFields;
        /// <summary>
        /// All three strings start empty and their setters refuse null, so an unset field reads as
        /// "" and is never written.
        /// </summary>
        private string modelID_ = "";
        private string profileName_ = "";
        private string motionName_ = "";

        public GetRealTimeDisplacementTableRequest()
        {
        }

        /// <summary>
        /// Only strings and unknown fields are copied; strings need no cloning because they cannot
        /// be changed.
        /// </summary>
        public GetRealTimeDisplacementTableRequest(GetRealTimeDisplacementTableRequest other) : this()
        {
            modelID_ = other.modelID_;
            profileName_ = other.profileName_;
            motionName_ = other.motionName_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public static MessageParser<GetRealTimeDisplacementTableRequest> Parser => _parser;

        /// <summary>
        /// Index 18 in the schema's message list; it must match the order there.
        /// </summary>
        public static MessageDescriptor Descriptor => ResultsServiceReflection.Descriptor.MessageTypes[18];

        MessageDescriptor IMessage.Descriptor => Descriptor;

        public string ModelID
        {
            get { return modelID_; }
            set { modelID_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public string ProfileName
        {
            get { return profileName_; }
            set { profileName_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public string MotionName
        {
            get { return motionName_; }
            set { motionName_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public GetRealTimeDisplacementTableRequest Clone()
        {
            return new GetRealTimeDisplacementTableRequest(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as GetRealTimeDisplacementTableRequest);
        }

        public bool Equals(GetRealTimeDisplacementTableRequest other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (ModelID != other.ModelID) return false;
            if (ProfileName != other.ProfileName) return false;
            if (MotionName != other.MotionName) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            int hash = 1;
            // Empty strings are left out of the hash, as they are left off the wire.
            if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
            if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
            if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// A request with all three strings empty and no unknown fields writes zero bytes.
        /// </summary>
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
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
            if (MotionName.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(MotionName);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            int size = 0;
            // Each string costs one tag byte plus its length prefix and bytes; a ModelID of "m1"
            // adds 1 + 1 + 2 = 4.
            if (ModelID.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ModelID);
            if (ProfileName.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ProfileName);
            if (MotionName.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(MotionName);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// A non-empty string in other replaces this one; an empty string in other leaves this
        /// one's value as it is.
        /// </summary>
        public void MergeFrom(GetRealTimeDisplacementTableRequest other)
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
            if (other.MotionName.Length != 0)
            {
                MotionName = other.MotionName;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// Tags 10, 18 and 26 map to ModelID, ProfileName and MotionName; anything else goes to the
        /// unknown fields.
        /// </summary>
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        ModelID = input.ReadString();
                        break;
                    case 18:
                        ProfileName = input.ReadString();
                        break;
                    case 26:
                        MotionName = input.ReadString();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same layout and field numbers as the strain convergence response, so both behave alike on
    /// the wire.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetRealTimeDisplacementTableResponse : IMessage<GetRealTimeDisplacementTableResponse>, IMessage, IEquatable<GetRealTimeDisplacementTableResponse>, IDeepCloneable<GetRealTimeDisplacementTableResponse>, IBufferMessage
    {
        public const int SuccessFieldNumber = 1;
        public const int ErrorMessageFieldNumber = 2;
        public const int TableFieldNumber = 3;
        public const int WarningsFieldNumber = 4;

        private static readonly MessageParser<GetRealTimeDisplacementTableResponse> _parser = new MessageParser<GetRealTimeDisplacementTableResponse>(() => new GetRealTimeDisplacementTableResponse());
        /// <summary>
        /// Tag 34 is field 4, length-delimited, used for each warning entry.
        /// </summary>
        private static readonly FieldCodec<string> _repeated_warnings_codec = FieldCodec.ForString(34u);

        private UnknownFieldSet _unknownFields;
        private bool success_;
        private string errorMessage_ = "";
        /// <summary>
        /// Null means no table; the constructor, merging and parsing create one on demand.
        /// </summary>
        private DataTable table_;
        private readonly RepeatedField<string> warnings_ = new RepeatedField<string>();

        public GetRealTimeDisplacementTableResponse()
        {
        }

        /// <summary>
        /// Deep-copies the table and warnings so the clone and the source don't share mutable
        /// state.
        /// </summary>
        public GetRealTimeDisplacementTableResponse(GetRealTimeDisplacementTableResponse other) : this()
        {
            success_ = other.success_;
            errorMessage_ = other.errorMessage_;
            table_ = other.table_ != null ? other.table_.Clone() : null;
            warnings_ = other.warnings_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public static MessageParser<GetRealTimeDisplacementTableResponse> Parser => _parser;

        /// <summary>
        /// Index 19 in the schema's message list, just after the request type.
        /// </summary>
        public static MessageDescriptor Descriptor => ResultsServiceReflection.Descriptor.MessageTypes[19];

        MessageDescriptor IMessage.Descriptor => Descriptor;

        public bool Success
        {
            get { return success_; }
            set { success_ = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage_; }
            // Refuses null; clear the error by setting "" instead.
            set { errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public DataTable Table
        {
            get { return table_; }
            set { table_ = value; }
        }

        public RepeatedField<string> Warnings => warnings_;

        public GetRealTimeDisplacementTableResponse Clone()
        {
            return new GetRealTimeDisplacementTableResponse(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as GetRealTimeDisplacementTableResponse);
        }

        /// <summary>
        /// Includes unknown fields, so messages carrying different unrecognised data are not equal.
        /// </summary>
        public bool Equals(GetRealTimeDisplacementTableResponse other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Success != other.Success) return false;
            if (ErrorMessage != other.ErrorMessage) return false;
            if (!object.Equals(Table, other.Table)) return false;
            if (!warnings_.Equals(other.warnings_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// Skips false, empty and null fields so that hashing agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1;
            if (Success) hash ^= Success.GetHashCode();
            if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
            if (table_ != null) hash ^= Table.GetHashCode();
            hash ^= warnings_.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// Fields go out in number order: flag, error message, nested table, warnings, then any
        /// unknown fields kept from parsing.
        /// </summary>
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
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
            if (table_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(Table);
            }
            warnings_.WriteTo(ref output, _repeated_warnings_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            int size = 0;
            // Tag byte plus one varint byte for the bool.
            if (Success) size += 1 + 1;
            if (ErrorMessage.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
            // One tag byte plus the nested table's size and its length prefix.
            if (table_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(Table);
            size += warnings_.CalculateSize(_repeated_warnings_codec);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// Scalars are overwritten only when other's value is not the default; the table is merged
        /// and warnings are added after the existing ones.
        /// </summary>
        public void MergeFrom(GetRealTimeDisplacementTableResponse other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Success)
            {
                Success = other.Success;
            }
            if (other.ErrorMessage.Length != 0)
            {
                ErrorMessage = other.ErrorMessage;
            }
            if (other.table_ != null)
            {
                if (table_ == null)
                {
                    Table = new DataTable();
                }
                Table.MergeFrom(other.Table);
            }
            // The cast picks the overload that adds a whole sequence.
            warnings_.Add((IEnumerable<string>)other.warnings_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// Reads until ReadTag returns 0; unknown tags are kept so a later WriteTo sends them on.
        /// </summary>
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Success = input.ReadBool();
                        break;
                    case 18:
                        ErrorMessage = input.ReadString();
                        break;
                    // Repeated tag-26 entries merge into one table rather than the last one
                    // replacing earlier ones.
                    case 26:
                        if (table_ == null)
                        {
                            Table = new DataTable();
                        }
                        input.ReadMessage(Table);
                        break;
                    // Each tag-34 entry adds warnings to the list without clearing what is already
                    // there.
                    case 34:
                        warnings_.AddEntriesFrom(ref input, _repeated_warnings_codec);
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
