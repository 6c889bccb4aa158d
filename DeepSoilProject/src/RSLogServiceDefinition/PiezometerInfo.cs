/*
 * Holds one piezometer record, made of two strings and an int count, and converts it to and from
 * the protobuf binary wire format. Callers either fill it through the setters or get it from
 * Parser, whose factory makes an empty instance that InternalMergeFrom then fills tag by tag.
 * WriteTo goes through InternalWriteTo, which emits the fields in field-number order, and
 * CalculateSize must count exactly the bytes it writes. Fields at their default (empty string,
 * zero) are skipped when writing, hashing and merging, so a fresh instance serializes to zero
 * bytes. Tags the reader does not recognise are kept in _unknownFields and written back after the
 * known fields.
 */
using pb = global::Google.Protobuf;

namespace RSLogServiceDefinition;

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class PiezometerInfo : global::Google.Protobuf.IMessage<PiezometerInfo>
    , global::Google.Protobuf.IMessage
    , global::System.IEquatable<PiezometerInfo>
    , global::Google.Protobuf.IDeepCloneable<PiezometerInfo>
    , global::Google.Protobuf.IBufferMessage {

    /// <summary>
    /// One parser is shared by all callers, and each parse starts from a fresh PiezometerInfo built
    /// by this factory, so no parse state carries over between messages.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<PiezometerInfo> _parser = new global::Google.Protobuf.MessageParser<PiezometerInfo>(() => new PiezometerInfo());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; hashing, writing and sizing skip
    /// it while it is null.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet? _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<PiezometerInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Index 10 selects this message's entry in the file descriptor's message list, so it has
        // to match that list's order.
        get { return global::RSLogServiceDefinition.RSLogServiceReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PiezometerInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PiezometerInfo(PiezometerInfo other) : this() {
        // Strings are immutable, so copying their references already gives an independent copy;
        // only the unknown-field set is cloned separately.
        id_ = other.id_;
        number_ = other.number_;
        groundwaterMeasurementCount_ = other.groundwaterMeasurementCount_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PiezometerInfo Clone() {
        return new PiezometerInfo(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Starts as empty rather than null, and the setter rejects null, so the Length checks
    /// elsewhere never meet a null string.
    /// </summary>
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Id {
        get { return id_; }
        set {
            // CheckNotNull throws ArgumentNullException on null, which leaves the empty string as
            // the only way to mean absent.
            id_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "number" field.</summary>
    public const int NumberFieldNumber = 2;
    private string number_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Number {
        get { return number_; }
        set {
            number_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "groundwater_measurement_count" field.</summary>
    public const int GroundwaterMeasurementCountFieldNumber = 3;
    private int groundwaterMeasurementCount_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int GroundwaterMeasurementCount {
        get { return groundwaterMeasurementCount_; }
        set {
            groundwaterMeasurementCount_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object? other) {
        return Equals(other as PiezometerInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PiezometerInfo? other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if (Id != other.Id) return false;
        if (Number != other.Number) return false;
        if (GroundwaterMeasurementCount != other.GroundwaterMeasurementCount) return false;
        // Unknown fields take part in equality, so two messages with the same known fields but
        // different preserved extra data are not equal.
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
        // Starts at 1 and XORs in only non-default fields, so a field left at its default adds
        // nothing, matching how it is skipped on the wire.
        int hash = 1;
        if (Id.Length != 0) hash ^= Id.GetHashCode();
        if (Number.Length != 0) hash ^= Number.GetHashCode();
        if (GroundwaterMeasurementCount != 0) hash ^= GroundwaterMeasurementCount.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
        if (Id.Length != 0) {
            // Tag 10 is field 1 shifted left by 3 with wire type 2 (length-delimited); 18 is field
            // 2 the same way, and 24 is field 3 with wire type 0 (varint).
            output.WriteRawTag(10);
            output.WriteString(Id);
        }
        if (Number.Length != 0) {
            output.WriteRawTag(18);
            output.WriteString(Number);
        }
        if (GroundwaterMeasurementCount != 0) {
            output.WriteRawTag(24);
            // A negative count is written as a 10-byte varint, so it still round-trips but costs
            // more bytes than any positive count.
            output.WriteInt32(GroundwaterMeasurementCount);
        }
        if (_unknownFields != null) {
            // Unknown fields go after the known ones, so data this class cannot interpret survives
            // a read-then-write round trip.
            _unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
        int size = 0;
        if (Id.Length != 0) {
            // The 1 is the one-byte tag, since field numbers up to 15 fit in one byte;
            // ComputeStringSize adds the length prefix and the UTF-8 bytes, so an Id of "ab" costs
            // 1 + 1 + 2 = 4 bytes.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
        }
        if (Number.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Number);
        }
        if (GroundwaterMeasurementCount != 0) {
            // Mirrors the write step: a count of 5 costs 1 + 1 = 2 bytes, and a count of -1 costs
            // 1 + 10 = 11.
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(GroundwaterMeasurementCount);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PiezometerInfo other) {
        if (other == null) {
            return;
        }
        // Only non-default values overwrite, so a merge can never reset a field to empty or zero;
        // merging {Id=""} into {Id="P1"} leaves "P1".
        if (other.Id.Length != 0) {
            Id = other.Id;
        }
        if (other.Number.Length != 0) {
            Number = other.Number;
        }
        if (other.GroundwaterMeasurementCount != 0) {
            GroundwaterMeasurementCount = other.GroundwaterMeasurementCount;
        }
        // Unknown fields from both messages are combined, not replaced.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop; if a field appears
        // twice, the last value read wins.
        while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
            default:
                // Any tag not matched below, including a known field number sent with a different
                // wire type, is stored in _unknownFields instead of raising an error.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
            case 10: {
                Id = input.ReadString();
                break;
            }
            case 18: {
                Number = input.ReadString();
                break;
            }
            case 24: {
                GroundwaterMeasurementCount = input.ReadInt32();
                break;
            }
        }
        }
    }


}
