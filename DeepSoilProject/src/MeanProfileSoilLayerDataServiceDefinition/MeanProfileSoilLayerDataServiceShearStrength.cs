/*
 * Protocol Buffers message classes for reading and replacing a soil layer's undrained shear
 * strength points. There is a get request (ProjectId, LayerID), its response (Success,
 * ErrorMessage, Points), and a set request (ProjectId, LayerID, Points). Each class follows the
 * Google.Protobuf pattern: a static parser and descriptor, a copy constructor behind Clone, value
 * equality and hashing over every field plus preserved unknown fields, and a writer, size
 * calculator and reader that agree on the same tags. Fields holding their default value (empty
 * string, false) are neither written nor counted. Fields read with unhandled tags are kept and
 * written back out. Points are VaryWithDepthPoint messages in a read-only RepeatedField that
 * callers fill in place.
 */
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace MeanProfileSoilLayerDataServiceDefinition;

/// <summary>
/// Request for the undrained shear strength points of one soil layer.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class GetShearStrengthValuesRequest : IMessage<GetShearStrengthValuesRequest>, IEquatable<GetShearStrengthValuesRequest>, IDeepCloneable<GetShearStrengthValuesRequest>, IBufferMessage
{
    /// <summary>
    /// Each wire tag below is the field number shifted left three bits plus the wire type; e.g.
    /// field 1 as a length-delimited string gives 1 &lt;&lt; 3 | 2 = 10, and field 2 gives 18.
    /// </summary>
    public const int ProjectIdFieldNumber = 1;
    public const int LayerIDFieldNumber = 2;

    /// <summary>
    /// A single shared parser whose factory creates an empty message for each parse.
    /// </summary>
    private static readonly MessageParser<GetShearStrengthValuesRequest> _parser =
        new MessageParser<GetShearStrengthValuesRequest>(() => new GetShearStrengthValuesRequest());

    /// <summary>
    /// Holds fields read with tags this class does not handle, so they survive a parse and
    /// re-serialise round trip; it stays null until one is seen.
    /// </summary>
    private UnknownFieldSet? _unknownFields;
    private string projectId_ = "";
    private string layerID_ = "";

    public static MessageParser<GetShearStrengthValuesRequest> Parser => _parser;

    /// <summary>
    /// Index 5 in the reflection descriptor's message list; the three classes here use 5, 6 and 7,
    /// each of which has to point at its matching message definition.
    /// </summary>
    public static MessageDescriptor Descriptor => MeanProfileSoilLayerDataServiceReflection.Descriptor.MessageTypes[5];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public GetShearStrengthValuesRequest()
    {
    }

    /// <summary>
    /// Strings are immutable, so sharing them is enough; the unknown field set is cloned so the
    /// copy does not share it.
    /// </summary>
    public GetShearStrengthValuesRequest(GetShearStrengthValuesRequest other) : this()
    {
        projectId_ = other.projectId_;
        layerID_ = other.layerID_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetShearStrengthValuesRequest Clone() => new GetShearStrengthValuesRequest(this);

    public string ProjectId
    {
        get => projectId_;
        // Null is rejected with an exception, so the property is never null and the Length checks
        // below need no null test.
        set => projectId_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public string LayerID
    {
        get => layerID_;
        set => layerID_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public override bool Equals(object? other) => Equals(other as GetShearStrengthValuesRequest);

    public bool Equals(GetShearStrengthValuesRequest? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(other, this)) return true;

        // Unknown fields take part in equality, so two messages with the same known fields but
        // different extra wire data are not equal.
        return ProjectId == other.ProjectId
            && LayerID == other.LayerID
            && Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        // Starts from 1 and XORs in only non-default fields, so a message with both strings empty
        // hashes to 1, in line with Equals.
        var hash = 1;
        if (ProjectId.Length != 0) hash ^= ProjectId.GetHashCode();
        if (LayerID.Length != 0) hash ^= LayerID.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        // An empty string is the default and is not written; the reader leaves the field at ""
        // when its tag is absent, so the value survives the round trip.
        if (ProjectId.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(ProjectId);
        }
        if (LayerID.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(LayerID);
        }
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        var size = 0;
        // Each present string costs one tag byte plus ComputeStringSize (length prefix and UTF-8
        // bytes). E.g. ProjectId "abc" adds 1 + 1 + 3 = 5 bytes. One tag byte is enough because
        // field numbers below 16 fit in a single-byte tag.
        if (ProjectId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ProjectId);
        if (LayerID.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(LayerID);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(GetShearStrengthValuesRequest other)
    {
        // A null argument is ignored; otherwise only non-empty strings overwrite, so merging from
        // a message with empty fields keeps this one's values.
        if (other == null) return;

        if (other.ProjectId.Length != 0) ProjectId = other.ProjectId;
        if (other.LayerID.Length != 0) LayerID = other.LayerID;
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop; a tag that appears twice
        // leaves the later value in place.
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                case 10:
                    ProjectId = input.ReadString();
                    break;
                case 18:
                    LayerID = input.ReadString();
                    break;
                default:
                    // Any other tag, including a known field number sent with a different wire
                    // type, is stored as an unknown field instead of being rejected.
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}

/// <summary>
/// Response carrying the undrained shear strength points of one soil layer.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class GetShearStrengthValuesResponse : IMessage<GetShearStrengthValuesResponse>, IEquatable<GetShearStrengthValuesResponse>, IDeepCloneable<GetShearStrengthValuesResponse>, IBufferMessage
{
    public const int SuccessFieldNumber = 1;
    public const int ErrorMessageFieldNumber = 2;
    public const int PointsFieldNumber = 3;

    private static readonly MessageParser<GetShearStrengthValuesResponse> _parser =
        new MessageParser<GetShearStrengthValuesResponse>(() => new GetShearStrengthValuesResponse());

    /// <summary>
    /// Codec for field 3 with tag 26 (3 &lt;&lt; 3 | 2); each point is written as its own
    /// length-delimited message under this tag.
    /// </summary>
    private static readonly FieldCodec<VaryWithDepthPoint> _repeated_points_codec =
        FieldCodec.ForMessage(26u, VaryWithDepthPoint.Parser);

    private UnknownFieldSet? _unknownFields;
    private bool success_;
    private string errorMessage_ = "";
    /// <summary>
    /// Readonly and exposed only through a getter, so callers add to or clear this list instead of
    /// replacing it; GetShearStrengthValuesAsync fills it with Points.Add.
    /// </summary>
    private readonly RepeatedField<VaryWithDepthPoint> points_ = new RepeatedField<VaryWithDepthPoint>();

    public static MessageParser<GetShearStrengthValuesResponse> Parser => _parser;

    public static MessageDescriptor Descriptor => MeanProfileSoilLayerDataServiceReflection.Descriptor.MessageTypes[6];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public GetShearStrengthValuesResponse()
    {
    }

    public GetShearStrengthValuesResponse(GetShearStrengthValuesResponse other) : this()
    {
        success_ = other.success_;
        errorMessage_ = other.errorMessage_;
        // The point list is cloned so the copy gets its own RepeatedField, and adding to one
        // leaves the other unchanged.
        points_ = other.points_.Clone();
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetShearStrengthValuesResponse Clone() => new GetShearStrengthValuesResponse(this);

    public bool Success
    {
        get => success_;
        set => success_ = value;
    }

    public string ErrorMessage
    {
        get => errorMessage_;
        set => errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public RepeatedField<VaryWithDepthPoint> Points => points_;

    public override bool Equals(object? other) => Equals(other as GetShearStrengthValuesResponse);

    public bool Equals(GetShearStrengthValuesResponse? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(other, this)) return true;

        return Success == other.Success
            && ErrorMessage == other.ErrorMessage
            && points_.Equals(other.points_)
            && Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        var hash = 1;
        // Success contributes only when true, which matches the writer omitting false.
        if (Success) hash ^= Success.GetHashCode();
        if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
        hash ^= points_.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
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
        // The points are written after the scalars, one tag-and-length entry per point; an empty
        // list writes nothing.
        points_.WriteTo(ref output, _repeated_points_codec);
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        var size = 0;
        // A true bool takes one tag byte plus one value byte, hence 2.
        if (Success) size += 2;
        if (ErrorMessage.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
        size += points_.CalculateSize(_repeated_points_codec);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(GetShearStrengthValuesResponse other)
    {
        if (other == null) return;

        if (other.Success) Success = other.Success;
        if (other.ErrorMessage.Length != 0) ErrorMessage = other.ErrorMessage;
        // Unlike the scalars, points are appended, so merging responses holding 2 and 3 points
        // leaves 5.
        points_.Add(other.points_);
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
                    // Each tag-26 entry adds one point, so points interleaved with other fields on
                    // the wire are still kept in wire order.
                    points_.AddEntriesFrom(ref input, _repeated_points_codec);
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}

/// <summary>
/// Request to replace the undrained shear strength points of one soil layer.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class SetShearStrengthValuesRequest : IMessage<SetShearStrengthValuesRequest>, IEquatable<SetShearStrengthValuesRequest>, IDeepCloneable<SetShearStrengthValuesRequest>, IBufferMessage
{
    public const int ProjectIdFieldNumber = 1;
    public const int LayerIDFieldNumber = 2;
    public const int PointsFieldNumber = 3;

    private static readonly MessageParser<SetShearStrengthValuesRequest> _parser =
        new MessageParser<SetShearStrengthValuesRequest>(() => new SetShearStrengthValuesRequest());

    private static readonly FieldCodec<VaryWithDepthPoint> _repeated_points_codec =
        FieldCodec.ForMessage(26u, VaryWithDepthPoint.Parser);

    private UnknownFieldSet? _unknownFields;
    private string projectId_ = "";
    private string layerID_ = "";
    private readonly RepeatedField<VaryWithDepthPoint> points_ = new RepeatedField<VaryWithDepthPoint>();

    public static MessageParser<SetShearStrengthValuesRequest> Parser => _parser;

    /// <summary>
    /// Index 7 follows the response at 6 in the same descriptor.
    /// </summary>
    public static MessageDescriptor Descriptor => MeanProfileSoilLayerDataServiceReflection.Descriptor.MessageTypes[7];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public SetShearStrengthValuesRequest()
    {
    }

    public SetShearStrengthValuesRequest(SetShearStrengthValuesRequest other) : this()
    {
        projectId_ = other.projectId_;
        layerID_ = other.layerID_;
        // The point list gets its own RepeatedField so that editing the clone's points leaves the
        // original's list unchanged.
        points_ = other.points_.Clone();
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public SetShearStrengthValuesRequest Clone() => new SetShearStrengthValuesRequest(this);

    public string ProjectId
    {
        get => projectId_;
        set => projectId_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public string LayerID
    {
        get => layerID_;
        set => layerID_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    /// <summary>
    /// SetShearStrengthValuesAsync reads each point's X and Y from this list and swaps them into
    /// DeepSoil's Point2D.
    /// </summary>
    public RepeatedField<VaryWithDepthPoint> Points => points_;

    public override bool Equals(object? other) => Equals(other as SetShearStrengthValuesRequest);

    public bool Equals(SetShearStrengthValuesRequest? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(other, this)) return true;

        return ProjectId == other.ProjectId
            && LayerID == other.LayerID
            && points_.Equals(other.points_)
            && Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        var hash = 1;
        if (ProjectId.Length != 0) hash ^= ProjectId.GetHashCode();
        if (LayerID.Length != 0) hash ^= LayerID.GetHashCode();
        // The point list always contributes to the hash, with no emptiness guard like the one on
        // the strings.
        hash ^= points_.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (ProjectId.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(ProjectId);
        }
        if (LayerID.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(LayerID);
        }
        points_.WriteTo(ref output, _repeated_points_codec);
        _unknownFields?.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        var size = 0;
        if (ProjectId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ProjectId);
        if (LayerID.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(LayerID);
        // Adds one tag byte, a length prefix and the encoded size for every point; an empty list
        // adds 0.
        size += points_.CalculateSize(_repeated_points_codec);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(SetShearStrengthValuesRequest other)
    {
        if (other == null) return;

        if (other.ProjectId.Length != 0) ProjectId = other.ProjectId;
        if (other.LayerID.Length != 0) LayerID = other.LayerID;
        // Points from the other request are appended after this one's instead of replacing them.
        points_.Add(other.points_);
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
                    ProjectId = input.ReadString();
                    break;
                case 18:
                    LayerID = input.ReadString();
                    break;
                case 26:
                    // Repeated tag-26 entries accumulate, so a message whose points arrive in
                    // several chunks ends up with all of them.
                    points_.AddEntriesFrom(ref input, _repeated_points_codec);
                    break;
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
