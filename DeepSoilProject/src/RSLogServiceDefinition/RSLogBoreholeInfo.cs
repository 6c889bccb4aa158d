/*
 * Holds one borehole record (two strings, five doubles with explicit presence, two int counts and
 * a list of PiezometerInfo entries) and converts it to and from the protobuf binary wire format.
 * Presence of the doubles is tracked in the bit mask _hasBits0, so a double set to 0 is still
 * written and merged. Strings and ints count as absent whenever they hold their default. Parsing
 * runs through Parser and InternalMergeFrom, which hands each piezometer to PiezometerInfo's
 * parser through a shared codec. Writing runs through InternalWriteTo, and CalculateSize must
 * match it byte for byte.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;

namespace RSLogServiceDefinition;

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class RSLogBoreholeInfo : global::Google.Protobuf.IMessage<RSLogBoreholeInfo>
    , global::Google.Protobuf.IMessage
    , global::System.IEquatable<RSLogBoreholeInfo>
    , global::Google.Protobuf.IDeepCloneable<RSLogBoreholeInfo>
    , global::Google.Protobuf.IBufferMessage {

    /// <summary>
    /// Shared by all callers; each parse begins from a blank instance made by this factory, with
    /// every presence bit clear.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<RSLogBoreholeInfo> _parser = new global::Google.Protobuf.MessageParser<RSLogBoreholeInfo>(() => new RSLogBoreholeInfo());
    /// <summary>
    /// Null until an unrecognised tag is read or merged; hashing, writing and sizing skip it while
    /// it is null.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet? _unknownFields;
    /// <summary>
    /// Presence mask for the doubles: 1 is Depth, 2 Latitude, 4 Longitude, 8 Elevation and 16
    /// DefaultDrillingGroundwaterDepth; only these five bits are read or set here.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<RSLogBoreholeInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Index 11 selects this message's entry in the file descriptor's message list, so it has
        // to match that list's order.
        get { return global::RSLogServiceDefinition.RSLogServiceReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RSLogBoreholeInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RSLogBoreholeInfo(RSLogBoreholeInfo other) : this() {
        // Copying the mask keeps presence, so a copy of a message whose Depth was set to 0 still
        // reports HasDepth.
        _hasBits0 = other._hasBits0;
        id_ = other.id_;
        name_ = other.name_;
        depth_ = other.depth_;
        latitude_ = other.latitude_;
        longitude_ = other.longitude_;
        elevation_ = other.elevation_;
        stratigraphyLayerCount_ = other.stratigraphyLayerCount_;
        sampleCount_ = other.sampleCount_;
        defaultDrillingGroundwaterDepth_ = other.defaultDrillingGroundwaterDepth_;
        // RepeatedField.Clone deep-clones message elements, so editing a piezometer in the copy
        // leaves the source message's piezometers untouched.
        piezometers_ = other.piezometers_.Clone();
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RSLogBoreholeInfo Clone() {
        return new RSLogBoreholeInfo(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Starts as empty rather than null, and the setter rejects null, so Length checks elsewhere
    /// never meet null.
    /// </summary>
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Id {
        get { return id_; }
        set {
            // CheckNotNull throws ArgumentNullException on null, so the empty string is the only
            // absent state.
            id_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 2;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Name {
        get { return name_; }
        set {
            name_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "depth" field.</summary>
    public const int DepthFieldNumber = 3;
    /// <summary>
    /// The getter returns this while bit 1 is clear; it is the same 0 an explicit assignment of 0
    /// would return, so only HasDepth tells the two apart.
    /// </summary>
    private readonly static double DepthDefaultValue = 0D;

    private double depth_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Depth {
        // Reads through the mask, so after ClearDepth the old depth_ still sits in memory but the
        // getter returns 0 again.
        get { if ((_hasBits0 & 1) != 0) { return depth_; } else { return DepthDefaultValue; } }
        set {
            // Any assignment, including 0 or NaN, marks the field present, and from then on it is
            // serialized, merged and hashed.
            _hasBits0 |= 1;
            depth_ = value;
        }
    }
    /// <summary>Gets whether the "depth" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasDepth {
        get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "depth" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearDepth() {
        // Only the bit is cleared; depth_ keeps its old value and is not read again until the next
        // assignment overwrites it.
        _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "latitude" field.</summary>
    public const int LatitudeFieldNumber = 4;
    private readonly static double LatitudeDefaultValue = 0D;

    private double latitude_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Latitude {
        get { if ((_hasBits0 & 2) != 0) { return latitude_; } else { return LatitudeDefaultValue; } }
        set {
            // Bit 2 belongs to Latitude alone; its getter, HasLatitude and ClearLatitude all test
            // this same bit, so giving it to another field would make the two share presence.
            _hasBits0 |= 2;
            latitude_ = value;
        }
    }
    /// <summary>Gets whether the "latitude" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasLatitude {
        get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "latitude" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearLatitude() {
        _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "longitude" field.</summary>
    public const int LongitudeFieldNumber = 5;
    private readonly static double LongitudeDefaultValue = 0D;

    private double longitude_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Longitude {
        get { if ((_hasBits0 & 4) != 0) { return longitude_; } else { return LongitudeDefaultValue; } }
        set {
            // Bit 4 marks Longitude present, following the same set, test and clear pattern as
            // Depth.
            _hasBits0 |= 4;
            longitude_ = value;
        }
    }
    /// <summary>Gets whether the "longitude" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasLongitude {
        get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "longitude" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearLongitude() {
        _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "elevation" field.</summary>
    public const int ElevationFieldNumber = 6;
    private readonly static double ElevationDefaultValue = 0D;

    private double elevation_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Elevation {
        get { if ((_hasBits0 & 8) != 0) { return elevation_; } else { return ElevationDefaultValue; } }
        set {
            // Bit 8 marks Elevation present; a set value of 0 is still written.
            _hasBits0 |= 8;
            elevation_ = value;
        }
    }
    /// <summary>Gets whether the "elevation" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasElevation {
        get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "elevation" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearElevation() {
        _hasBits0 &= ~8;
    }

    /// <summary>Field number for the "stratigraphy_layer_count" field.</summary>
    public const int StratigraphyLayerCountFieldNumber = 7;
    /// <summary>
    /// An int with implicit presence: 0 means absent, so it is neither written nor merged, and
    /// there is no Has or Clear member.
    /// </summary>
    private int stratigraphyLayerCount_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int StratigraphyLayerCount {
        get { return stratigraphyLayerCount_; }
        set {
            stratigraphyLayerCount_ = value;
        }
    }

    /// <summary>Field number for the "sample_count" field.</summary>
    public const int SampleCountFieldNumber = 8;
    private int sampleCount_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SampleCount {
        get { return sampleCount_; }
        set {
            sampleCount_ = value;
        }
    }

    /// <summary>Field number for the "default_drilling_groundwater_depth" field.</summary>
    public const int DefaultDrillingGroundwaterDepthFieldNumber = 9;
    private readonly static double DefaultDrillingGroundwaterDepthDefaultValue = 0D;

    private double defaultDrillingGroundwaterDepth_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double DefaultDrillingGroundwaterDepth {
        get { if ((_hasBits0 & 16) != 0) { return defaultDrillingGroundwaterDepth_; } else { return DefaultDrillingGroundwaterDepthDefaultValue; } }
        set {
            // Bit 16 is the highest presence bit in use; another explicitly present field would
            // need a bit of its own beyond it.
            _hasBits0 |= 16;
            defaultDrillingGroundwaterDepth_ = value;
        }
    }
    /// <summary>Gets whether the "default_drilling_groundwater_depth" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasDefaultDrillingGroundwaterDepth {
        get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "default_drilling_groundwater_depth" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearDefaultDrillingGroundwaterDepth() {
        _hasBits0 &= ~16;
    }

    /// <summary>Field number for the "piezometers" field.</summary>
    public const int PiezometersFieldNumber = 10;
    /// <summary>
    /// Tag 82 is field 10 shifted left by 3 with wire type 2. Each PiezometerInfo is written under
    /// this tag as its own length-delimited entry and read back with PiezometerInfo.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::RSLogServiceDefinition.PiezometerInfo> _repeated_piezometers_codec
        = pb::FieldCodec.ForMessage(82, global::RSLogServiceDefinition.PiezometerInfo.Parser);
    /// <summary>
    /// Readonly and never null: callers add and remove entries through Piezometers but cannot swap
    /// the list itself.
    /// </summary>
    private readonly pbc::RepeatedField<global::RSLogServiceDefinition.PiezometerInfo> piezometers_ = new pbc::RepeatedField<global::RSLogServiceDefinition.PiezometerInfo>();
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::RSLogServiceDefinition.PiezometerInfo> Piezometers {
        get { return piezometers_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object? other) {
        return Equals(other as RSLogBoreholeInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(RSLogBoreholeInfo? other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if (Id != other.Id) return false;
        if (Name != other.Name) return false;
        // Compares bit patterns, so a NaN equals a NaN with the same bits and 0.0 differs from
        // -0.0. Comparing through the getter means an unset Depth and one set to 0 compare equal
        // even though HasDepth differs.
        if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Depth, other.Depth)) return false;
        if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Latitude, other.Latitude)) return false;
        if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Longitude, other.Longitude)) return false;
        if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Elevation, other.Elevation)) return false;
        if (StratigraphyLayerCount != other.StratigraphyLayerCount) return false;
        if (SampleCount != other.SampleCount) return false;
        if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DefaultDrillingGroundwaterDepth, other.DefaultDrillingGroundwaterDepth)) return false;
        // RepeatedField equality checks count and then each element in order with
        // PiezometerInfo.Equals, so the same piezometers in a different order are not equal.
        if (!piezometers_.Equals(other.piezometers_)) return false;
        // Unknown fields count too: identical known fields with different preserved extra data are
        // unequal.
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
        int hash = 1;
        if (Id.Length != 0) hash ^= Id.GetHashCode();
        if (Name.Length != 0) hash ^= Name.GetHashCode();
        // Only present doubles are mixed in; a double set to 0 has all-zero bits and hashes to 0,
        // so the XOR leaves the hash unchanged, which stays in line with Equals treating it like
        // an unset one.
        if (HasDepth) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Depth);
        if (HasLatitude) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Latitude);
        if (HasLongitude) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Longitude);
        if (HasElevation) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Elevation);
        if (StratigraphyLayerCount != 0) hash ^= StratigraphyLayerCount.GetHashCode();
        if (SampleCount != 0) hash ^= SampleCount.GetHashCode();
        if (HasDefaultDrillingGroundwaterDepth) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DefaultDrillingGroundwaterDepth);
        // The list is always mixed in, and changing any piezometer changes the hash, so a message
        // should not be mutated while it serves as a dictionary key.
        hash ^= piezometers_.GetHashCode();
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
            output.WriteRawTag(10);
            output.WriteString(Id);
        }
        if (Name.Length != 0) {
            output.WriteRawTag(18);
            output.WriteString(Name);
        }
        if (HasDepth) {
            // Tags 25, 33, 41, 49 and 73 are fields 3, 4, 5, 6 and 9 with wire type 1 (fixed
            // 64-bit), e.g. 3 × 8 + 1 = 25; the value always takes 8 bytes.
            output.WriteRawTag(25);
            output.WriteDouble(Depth);
        }
        if (HasLatitude) {
            output.WriteRawTag(33);
            output.WriteDouble(Latitude);
        }
        if (HasLongitude) {
            output.WriteRawTag(41);
            output.WriteDouble(Longitude);
        }
        if (HasElevation) {
            output.WriteRawTag(49);
            output.WriteDouble(Elevation);
        }
        if (StratigraphyLayerCount != 0) {
            // Tags 56 and 64 are fields 7 and 8 with wire type 0 (varint); a negative count takes
            // 10 bytes.
            output.WriteRawTag(56);
            output.WriteInt32(StratigraphyLayerCount);
        }
        if (SampleCount != 0) {
            output.WriteRawTag(64);
            output.WriteInt32(SampleCount);
        }
        if (HasDefaultDrillingGroundwaterDepth) {
            output.WriteRawTag(73);
            output.WriteDouble(DefaultDrillingGroundwaterDepth);
        }
        // Writes each piezometer as tag 82, a length and then its bytes; an empty list writes
        // nothing.
        piezometers_.WriteTo(ref output, _repeated_piezometers_codec);
        if (_unknownFields != null) {
            // Unknown fields come last, so data this class cannot interpret survives a round trip.
            _unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
        int size = 0;
        if (Id.Length != 0) {
            // One tag byte plus ComputeStringSize's length prefix and UTF-8 bytes; a Name of "B-1"
            // costs 1 + 1 + 3 = 5.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
        }
        if (Name.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
        }
        if (HasDepth) {
            // One tag byte plus the fixed 8-byte double, whatever the value; all five doubles
            // present add 5 × 9 = 45 bytes.
            size += 1 + 8;
        }
        if (HasLatitude) {
            size += 1 + 8;
        }
        if (HasLongitude) {
            size += 1 + 8;
        }
        if (HasElevation) {
            size += 1 + 8;
        }
        if (StratigraphyLayerCount != 0) {
            // Must match the varint the write step produces: a count of 12 costs 1 + 1 = 2 bytes,
            // and a count of 300 costs 1 + 2 = 3.
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(StratigraphyLayerCount);
        }
        if (SampleCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(SampleCount);
        }
        if (HasDefaultDrillingGroundwaterDepth) {
            size += 1 + 8;
        }
        // Each element costs one tag byte, a length prefix and its own CalculateSize.
        size += piezometers_.CalculateSize(_repeated_piezometers_codec);
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(RSLogBoreholeInfo other) {
        // Merging null leaves this message unchanged rather than failing.
        if (other == null) {
            return;
        }
        // Strings and ints overwrite only when the source value is non-default, so a merge cannot
        // clear them back to empty or zero.
        if (other.Id.Length != 0) {
            Id = other.Id;
        }
        if (other.Name.Length != 0) {
            Name = other.Name;
        }
        // For doubles, presence decides the merge, not value, so a source that set Depth to 0
        // overwrites a target Depth of 12.5, while an unset source Depth leaves it alone.
        if (other.HasDepth) {
            Depth = other.Depth;
        }
        if (other.HasLatitude) {
            Latitude = other.Latitude;
        }
        if (other.HasLongitude) {
            Longitude = other.Longitude;
        }
        if (other.HasElevation) {
            Elevation = other.Elevation;
        }
        if (other.StratigraphyLayerCount != 0) {
            StratigraphyLayerCount = other.StratigraphyLayerCount;
        }
        if (other.SampleCount != 0) {
            SampleCount = other.SampleCount;
        }
        if (other.HasDefaultDrillingGroundwaterDepth) {
            DefaultDrillingGroundwaterDepth = other.DefaultDrillingGroundwaterDepth;
        }
        // Appends instead of replacing: merging a message with 2 piezometers into one with 3
        // leaves 5.
        piezometers_.Add(other.piezometers_);
        // Unknown fields from both sides are combined.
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
        // ReadTag returns 0 at the end of the input, which ends the loop; a scalar field seen
        // twice keeps the last value read.
        while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
            default:
                // Any tag not matched below, including a known field number with a different wire
                // type, is kept in _unknownFields instead of raising an error.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
            case 10: {
                Id = input.ReadString();
                break;
            }
            case 18: {
                Name = input.ReadString();
                break;
            }
            case 25: {
                // Goes through the setter, so a double read from the wire is marked present even
                // when its value is 0.
                Depth = input.ReadDouble();
                break;
            }
            case 33: {
                Latitude = input.ReadDouble();
                break;
            }
            case 41: {
                Longitude = input.ReadDouble();
                break;
            }
            case 49: {
                Elevation = input.ReadDouble();
                break;
            }
            case 56: {
                StratigraphyLayerCount = input.ReadInt32();
                break;
            }
            case 64: {
                SampleCount = input.ReadInt32();
                break;
            }
            case 73: {
                DefaultDrillingGroundwaterDepth = input.ReadDouble();
                break;
            }
            case 82: {
                // Each occurrence of tag 82 adds one parsed PiezometerInfo, so entries scattered
                // across the stream pile up in the order read.
                piezometers_.AddEntriesFrom(ref input, _repeated_piezometers_codec);
                break;
            }
        }
        }
    }

}
