/*
 * Defines three protobuf messages for motion pairs. Two are responses: each holds a success flag,
 * an error message and a DataTable, plus either a bandwidth or a geometric-mean spectral type. The
 * third is a request that names a pair by id and has an optional bandwidth. All three classes
 * share one pattern: field-number constants, a shared parser, a descriptor looked up by index,
 * deep copy, value equality, and hand-written wire encoding that skips fields holding their
 * default value. Writing goes WriteTo → InternalWriteTo, sizing goes through CalculateSize, and
 * parsing goes MergeFrom(CodedInputStream) → InternalMergeFrom, which switches on raw tags and
 * keeps unrecognized fields for re-emission.
 */
using System.Diagnostics;

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

using ResultsServiceDefinition;

namespace MotionServiceDefinition;

/// <summary>
/// Response message holding a success flag, an error text, an optional DataTable and the bandwidth
/// value as a double.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class GetMotionPairEffectiveAmplitudeSpectrumResponse : IMessage<GetMotionPairEffectiveAmplitudeSpectrumResponse>, IEquatable<GetMotionPairEffectiveAmplitudeSpectrumResponse>, IDeepCloneable<GetMotionPairEffectiveAmplitudeSpectrumResponse>, IBufferMessage
{
    /// <summary>
    /// These numbers are the field numbers encoded in the wire tags below; changing one without
    /// changing the matching tag values breaks compatibility with existing encoded data.
    /// </summary>
    public const int SuccessFieldNumber = 1;
    public const int ErrorMessageFieldNumber = 2;
    public const int TableFieldNumber = 3;
    public const int BandwidthFieldNumber = 4;

    /// <summary>
    /// A single parser instance shared by all callers; its factory creates an empty message that
    /// parsing then fills.
    /// </summary>
    private static readonly MessageParser<GetMotionPairEffectiveAmplitudeSpectrumResponse> _parser = new(() => new GetMotionPairEffectiveAmplitudeSpectrumResponse());

    /// <summary>
    /// Stays null until parsing meets a tag this class does not know; every use below allows for
    /// null.
    /// </summary>
    private UnknownFieldSet _unknownFields;
    /// <summary>
    /// Starts as the empty string, so the Length checks below never see null.
    /// </summary>
    private string errorMessage_ = "";

    public static MessageParser<GetMotionPairEffectiveAmplitudeSpectrumResponse> Parser => _parser;

    /// <summary>
    /// The index must match this message's position in the MotionServiceReflection file descriptor,
    /// or reflection and JSON formatting will describe the wrong message.
    /// </summary>
    public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[56];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public bool Success { get; set; } = false;

    public string ErrorMessage
    {
        get => errorMessage_;
        // Null is rejected with an ArgumentNullException; use the empty string for "no error".
        set => errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    /// <summary>
    /// Null means the table is absent; only a non-null table is written, even one with no contents.
    /// </summary>
    public DataTable? Table { get; set; }

    /// <summary>
    /// A value of 0.0 is never written, so on the wire it looks the same as a bandwidth that was
    /// never set.
    /// </summary>
    public double Bandwidth { get; set; } = 0.0;

    public GetMotionPairEffectiveAmplitudeSpectrumResponse() { }

    /// <summary>
    /// Deep copy: the table and the unknown fields are cloned so that editing the copy leaves the
    /// source unchanged.
    /// </summary>
    public GetMotionPairEffectiveAmplitudeSpectrumResponse(GetMotionPairEffectiveAmplitudeSpectrumResponse other) : this()
    {
        Success = other.Success;
        // Assigns the backing field directly; the source string is already non-null, so the
        // setter's check is not needed.
        errorMessage_ = other.errorMessage_;
        Table = other.Table != null ? other.Table.Clone() : null;
        Bandwidth = other.Bandwidth;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetMotionPairEffectiveAmplitudeSpectrumResponse Clone() => new(this);

    public override bool Equals(object other) => Equals(other as GetMotionPairEffectiveAmplitudeSpectrumResponse);

    public bool Equals(GetMotionPairEffectiveAmplitudeSpectrumResponse other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(other, this))
            return true;
        if (Success != other.Success)
            return false;
        if (ErrorMessage != other.ErrorMessage)
            return false;
        if (!Equals(Table, other.Table))
            return false;
        // The comparison is bitwise. Two NaNs with the same bits count as equal, while 0.0 and
        // -0.0 count as different.
        if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Bandwidth, other.Bandwidth))
            return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        // XORs in a hash only for fields that differ from their default, matching the fields that
        // serialization writes.
        int hash = 1;
        if (Success)
            hash ^= Success.GetHashCode();
        if (ErrorMessage.Length != 0)
            hash ^= ErrorMessage.GetHashCode();
        if (Table != null)
            hash ^= Table.GetHashCode();
        if (Bandwidth != 0d)
            hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Bandwidth);
        if (_unknownFields != null)
            hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    /// <summary>
    /// Each tag is (field number &lt;&lt; 3) | wire type. Fields are written in field-number order,
    /// and default values are skipped.
    /// </summary>
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (Success)
        {
            // 8 = (1 << 3) | 0: field 1, varint.
            output.WriteRawTag(8);
            output.WriteBool(Success);
        }
        if (ErrorMessage.Length != 0)
        {
            // 18 = (2 << 3) | 2: field 2, length-delimited UTF-8.
            output.WriteRawTag(18);
            output.WriteString(ErrorMessage);
        }
        if (Table != null)
        {
            // 26 = (3 << 3) | 2: the nested table is written with a length prefix.
            output.WriteRawTag(26);
            output.WriteMessage(Table);
        }
        if (Bandwidth != 0d)
        {
            // 33 = (4 << 3) | 1: field 4, fixed 64-bit double.
            output.WriteRawTag(33);
            output.WriteDouble(Bandwidth);
        }
        // Unknown fields that were parsed earlier are written back after the known fields, so they
        // survive a round trip.
        _unknownFields?.WriteTo(ref output);
    }

    /// <summary>
    /// The result must equal the bytes that InternalWriteTo produces. Each known field costs one
    /// tag byte plus its payload.
    /// </summary>
    public int CalculateSize()
    {
        int size = 0;
        // One tag byte plus one byte for the encoded true.
        if (Success)
            size += 1 + 1;
        if (ErrorMessage.Length != 0)
            size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
        if (Table != null)
            size += 1 + CodedOutputStream.ComputeMessageSize(Table);
        // One tag byte plus eight bytes for the fixed64 double.
        if (Bandwidth != 0d)
            size += 1 + 8;
        if (_unknownFields != null)
            size += _unknownFields.CalculateSize();
        return size;
    }

    /// <summary>
    /// Copies only the fields of other that are not default. A false Success or a zero Bandwidth in
    /// other therefore cannot clear a value already set here.
    /// </summary>
    public void MergeFrom(GetMotionPairEffectiveAmplitudeSpectrumResponse other)
    {
        if (other == null)
            return;
        if (other.Success)
            Success = other.Success;
        if (other.ErrorMessage.Length != 0)
            ErrorMessage = other.ErrorMessage;
        if (other.Table != null)
        {
            // An existing table is merged field by field, not replaced; one is created first if
            // this message has none.
            Table ??= new DataTable();
            Table.MergeFrom(other.Table);
        }
        if (other.Bandwidth != 0d)
            Bandwidth = other.Bandwidth;
        // Unknown fields from both messages are combined.
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 when the input ends, which ends the loop.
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
                case 26:
                    // If field 3 appears more than once, each occurrence is merged into the same
                    // table.
                    Table ??= new DataTable();
                    input.ReadMessage(Table);
                    break;
                case 33:
                    Bandwidth = input.ReadDouble();
                    break;
                default:
                    // Any unrecognized tag, including a known field number sent with another wire
                    // type, is stored here and not dropped.
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}

/// <summary>
/// Response message holding a success flag, an error text, an optional DataTable and the
/// GeometricMeanSpectralType that was used. Its encoding rules are the same as the bandwidth
/// response above.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class GetMotionPairGeometricMeanSpectrumResponse : IMessage<GetMotionPairGeometricMeanSpectrumResponse>, IEquatable<GetMotionPairGeometricMeanSpectrumResponse>, IDeepCloneable<GetMotionPairGeometricMeanSpectrumResponse>, IBufferMessage
{
    public const int SuccessFieldNumber = 1;
    public const int ErrorMessageFieldNumber = 2;
    public const int TableFieldNumber = 3;
    public const int SpectralTypeFieldNumber = 4;

    private static readonly MessageParser<GetMotionPairGeometricMeanSpectrumResponse> _parser = new(() => new GetMotionPairGeometricMeanSpectrumResponse());

    private UnknownFieldSet _unknownFields;
    private string errorMessage_ = "";

    public static MessageParser<GetMotionPairGeometricMeanSpectrumResponse> Parser => _parser;

    /// <summary>
    /// Index 54 must match this message's position in the MotionServiceReflection descriptor.
    /// </summary>
    public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[54];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public bool Success { get; set; } = false;

    public string ErrorMessage
    {
        get => errorMessage_;
        set => errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public DataTable? Table { get; set; }

    /// <summary>
    /// The enum member with value 0 is its default; that value is not written and is hashed as
    /// absent.
    /// </summary>
    public GeometricMeanSpectralType SpectralType { get; set; }

    public GetMotionPairGeometricMeanSpectrumResponse() { }

    public GetMotionPairGeometricMeanSpectrumResponse(GetMotionPairGeometricMeanSpectrumResponse other) : this()
    {
        Success = other.Success;
        errorMessage_ = other.errorMessage_;
        Table = other.Table != null ? other.Table.Clone() : null;
        SpectralType = other.SpectralType;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetMotionPairGeometricMeanSpectrumResponse Clone() => new(this);

    public override bool Equals(object other) => Equals(other as GetMotionPairGeometricMeanSpectrumResponse);

    public bool Equals(GetMotionPairGeometricMeanSpectrumResponse other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(other, this))
            return true;
        if (Success != other.Success)
            return false;
        if (ErrorMessage != other.ErrorMessage)
            return false;
        if (!Equals(Table, other.Table))
            return false;
        if (SpectralType != other.SpectralType)
            return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        if (Success)
            hash ^= Success.GetHashCode();
        if (ErrorMessage.Length != 0)
            hash ^= ErrorMessage.GetHashCode();
        if (Table != null)
            hash ^= Table.GetHashCode();
        // Compares the underlying value with 0, so the enum member with value 0 adds nothing to
        // the hash.
        if (SpectralType != 0)
            hash ^= SpectralType.GetHashCode();
        if (_unknownFields != null)
            hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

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
        if (Table != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(Table);
        }
        if (SpectralType != 0)
        {
            // 32 = (4 << 3) | 0: the enum is written as a varint of its integer value.
            output.WriteRawTag(32);
            output.WriteEnum((int)SpectralType);
        }
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        int size = 0;
        if (Success)
            size += 1 + 1;
        if (ErrorMessage.Length != 0)
            size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
        if (Table != null)
            size += 1 + CodedOutputStream.ComputeMessageSize(Table);
        // ComputeEnumSize gives the varint length of the integer; a negative value takes ten
        // bytes.
        if (SpectralType != 0)
            size += 1 + CodedOutputStream.ComputeEnumSize((int)SpectralType);
        if (_unknownFields != null)
            size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(GetMotionPairGeometricMeanSpectrumResponse other)
    {
        if (other == null)
            return;
        if (other.Success)
            Success = other.Success;
        if (other.ErrorMessage.Length != 0)
            ErrorMessage = other.ErrorMessage;
        if (other.Table != null)
        {
            Table ??= new DataTable();
            Table.MergeFrom(other.Table);
        }
        // A zero SpectralType in other cannot overwrite a non-zero value here.
        if (other.SpectralType != 0)
            SpectralType = other.SpectralType;
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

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
                case 26:
                    Table ??= new DataTable();
                    input.ReadMessage(Table);
                    break;
                case 32:
                    // The cast accepts any integer, so a number with no named member is kept as a
                    // bare numeric enum value.
                    SpectralType = (GeometricMeanSpectralType)input.ReadEnum();
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}

/// <summary>
/// Request message naming a motion pair by id, with a bandwidth and a separate boolean field for
/// the bandwidth.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class GetMotionPairEffectiveAmplitudeSpectrumRequest : IMessage<GetMotionPairEffectiveAmplitudeSpectrumRequest>, IEquatable<GetMotionPairEffectiveAmplitudeSpectrumRequest>, IDeepCloneable<GetMotionPairEffectiveAmplitudeSpectrumRequest>, IBufferMessage
{
    public const int PairIdFieldNumber = 1;
    public const int BandwidthFieldNumber = 2;
    /// <summary>
    /// Field 3 is an explicit flag. Bandwidth 0.0 is never written, so the wire alone cannot tell a
    /// zero bandwidth from one that was never set.
    /// </summary>
    public const int HasBandwidthFieldNumber = 3;

    private static readonly MessageParser<GetMotionPairEffectiveAmplitudeSpectrumRequest> _parser = new(() => new GetMotionPairEffectiveAmplitudeSpectrumRequest());

    private UnknownFieldSet _unknownFields;
    /// <summary>
    /// Starts empty, so an unset pair id is the empty string and never null.
    /// </summary>
    private string pairId_ = "";

    public static MessageParser<GetMotionPairEffectiveAmplitudeSpectrumRequest> Parser => _parser;

    public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[55];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public string PairId
    {
        get => pairId_;
        // Null is rejected with an ArgumentNullException.
        set => pairId_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public double Bandwidth { get; set; } = 0.0;

    public bool HasBandwidth { get; set; } = false;

    public GetMotionPairEffectiveAmplitudeSpectrumRequest() { }

    public GetMotionPairEffectiveAmplitudeSpectrumRequest(GetMotionPairEffectiveAmplitudeSpectrumRequest other) : this()
    {
        pairId_ = other.pairId_;
        Bandwidth = other.Bandwidth;
        HasBandwidth = other.HasBandwidth;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetMotionPairEffectiveAmplitudeSpectrumRequest Clone() => new(this);

    public override bool Equals(object other) => Equals(other as GetMotionPairEffectiveAmplitudeSpectrumRequest);

    public bool Equals(GetMotionPairEffectiveAmplitudeSpectrumRequest other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(other, this))
            return true;
        // The id is compared by ordinal string equality, so case matters.
        if (PairId != other.PairId)
            return false;
        if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Bandwidth, other.Bandwidth))
            return false;
        if (HasBandwidth != other.HasBandwidth)
            return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        int hash = 1;
        if (PairId.Length != 0)
            hash ^= PairId.GetHashCode();
        if (Bandwidth != 0d)
            hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Bandwidth);
        if (HasBandwidth)
            hash ^= HasBandwidth.GetHashCode();
        if (_unknownFields != null)
            hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (PairId.Length != 0)
        {
            // 10 = (1 << 3) | 2: the id is written as a length-delimited string.
            output.WriteRawTag(10);
            output.WriteString(PairId);
        }
        if (Bandwidth != 0d)
        {
            // 17 = (2 << 3) | 1: fixed 64-bit double.
            output.WriteRawTag(17);
            output.WriteDouble(Bandwidth);
        }
        if (HasBandwidth)
        {
            // 24 = (3 << 3) | 0: the flag is a varint, written only when true.
            output.WriteRawTag(24);
            output.WriteBool(HasBandwidth);
        }
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        int size = 0;
        if (PairId.Length != 0)
            size += 1 + CodedOutputStream.ComputeStringSize(PairId);
        // One tag byte plus eight bytes for the double.
        if (Bandwidth != 0d)
            size += 1 + 8;
        if (HasBandwidth)
            size += 1 + 1;
        if (_unknownFields != null)
            size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(GetMotionPairEffectiveAmplitudeSpectrumRequest other)
    {
        if (other == null)
            return;
        if (other.PairId.Length != 0)
            PairId = other.PairId;
        // As with the other fields, a zero Bandwidth or a false HasBandwidth in other leaves this
        // message's values unchanged.
        if (other.Bandwidth != 0d)
            Bandwidth = other.Bandwidth;
        if (other.HasBandwidth)
            HasBandwidth = other.HasBandwidth;
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                case 10:
                    // If the id field appears more than once, the last value read wins.
                    PairId = input.ReadString();
                    break;
                case 17:
                    Bandwidth = input.ReadDouble();
                    break;
                case 24:
                    HasBandwidth = input.ReadBool();
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
