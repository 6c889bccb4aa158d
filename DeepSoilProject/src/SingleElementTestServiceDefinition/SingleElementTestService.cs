/*
 * Defines two Protocol Buffers message classes for the single-element-test service. The first is a
 * dissipation options message with four optional scalar fields, each tracked by a presence bit.
 * The second is a run request that carries two strings, an ordered list of strain-path segments
 * and an optional nested options message. Each class writes itself through InternalWriteTo, sizes
 * itself through CalculateSize in the same field order, and parses through InternalMergeFrom by
 * switching on wire tags. Fields with unrecognised tags are kept in _unknownFields and written
 * back out. Clone deep-copies through the copy constructors, while MergeFrom copies only present
 * fields and, for the request, appends segments and merges the nested options.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace SingleElementTestServiceDefinition {

  #region Messages

  /// <summary>
  /// Options message whose four fields each have explicit presence: a field reads as its default
  /// until it is set, and only fields that have been set are written, sized, hashed or merged.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SingleElementTestDissipationOptions : pb::IMessage<SingleElementTestDissipationOptions>
      , pb::IMessage
      , global::System.IEquatable<SingleElementTestDissipationOptions>
      , pb::IDeepCloneable<SingleElementTestDissipationOptions>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser behind Parser; its factory builds a fresh empty instance for each parse, which
    /// InternalMergeFrom then fills from the input.
    /// </summary>
    private static readonly pb::MessageParser<SingleElementTestDissipationOptions> _parser = new pb::MessageParser<SingleElementTestDissipationOptions>(() => new SingleElementTestDissipationOptions());
    /// <summary>
    /// Holds fields whose tags the switch in InternalMergeFrom does not recognise; it stays null
    /// until one arrives, and each null check below skips it when it is null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bitmask: 1 is EnableDissipation, 2 TopBoundaryPermeable, 4 BottomBoundaryPermeable
    /// and 8 Timestep. Setting Timestep and then TopBoundaryPermeable leaves 8 | 2 = 10.
    /// </summary>
    private int _hasBits0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<SingleElementTestDissipationOptions> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 selects this message from the file descriptor's message list; it must match the
      // message's position in the schema, or reflection and JSON output will describe the wrong
      // type.
      get { return global::SingleElementTestServiceDefinition.SingleElementTestServiceReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SingleElementTestDissipationOptions() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SingleElementTestDissipationOptions(SingleElementTestDissipationOptions other) : this() {
      // Copying the bitmask along with the stored values keeps presence identical, so a cleared
      // field with a stale stored value stays cleared in the copy.
      _hasBits0 = other._hasBits0;
      enableDissipation_ = other.enableDissipation_;
      topBoundaryPermeable_ = other.topBoundaryPermeable_;
      bottomBoundaryPermeable_ = other.bottomBoundaryPermeable_;
      timestep_ = other.timestep_;
      // Unknown fields are cloned rather than shared, so merging into the copy later leaves the
      // source unchanged.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SingleElementTestDissipationOptions Clone() {
      return new SingleElementTestDissipationOptions(this);
    }

    /// <summary>Field number for the "EnableDissipation" field.</summary>
    public const int EnableDissipationFieldNumber = 1;
    private bool enableDissipation_;
    /// <summary>
    /// Returned by the getter whenever bit 1 is clear; only HasEnableDissipation tells a field
    /// explicitly set to false apart from one that was never set.
    /// </summary>
    private static readonly bool EnableDissipationDefaultValue = false;

    /// <summary>Field number for the "TopBoundaryPermeable" field.</summary>
    public const int TopBoundaryPermeableFieldNumber = 2;
    private bool topBoundaryPermeable_;
    private static readonly bool TopBoundaryPermeableDefaultValue = false;

    /// <summary>Field number for the "BottomBoundaryPermeable" field.</summary>
    public const int BottomBoundaryPermeableFieldNumber = 3;
    private bool bottomBoundaryPermeable_;
    private static readonly bool BottomBoundaryPermeableDefaultValue = false;

    /// <summary>Field number for the "Timestep" field.</summary>
    public const int TimestepFieldNumber = 4;
    private double timestep_;
    /// <summary>
    /// Timestep reads as 0 while bit 8 is clear, so callers that need to know whether a timestep
    /// was supplied must check HasTimestep instead of comparing with zero.
    /// </summary>
    private static readonly double TimestepDefaultValue = 0D;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EnableDissipation {
      // Returns the stored value only while bit 1 is set; after ClearEnableDissipation the stored
      // value may still be true, but the getter reports the default.
      get { if ((_hasBits0 & 1) != 0) { return enableDissipation_; } else { return EnableDissipationDefaultValue; } }
      set {
        // Assigning the default value still sets the bit, so the field counts as present and will
        // be serialized.
        _hasBits0 |= 1;
        enableDissipation_ = value;
      }
    }
    /// <summary>Gets whether the "EnableDissipation" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasEnableDissipation {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "EnableDissipation" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearEnableDissipation() {
      // Only the presence bit is cleared; enableDissipation_ keeps its old value, which the getter
      // then hides.
      _hasBits0 &= ~1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool TopBoundaryPermeable {
      get { if ((_hasBits0 & 2) != 0) { return topBoundaryPermeable_; } else { return TopBoundaryPermeableDefaultValue; } }
      set {
        _hasBits0 |= 2;
        topBoundaryPermeable_ = value;
      }
    }
    /// <summary>Gets whether the "TopBoundaryPermeable" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasTopBoundaryPermeable {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "TopBoundaryPermeable" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearTopBoundaryPermeable() {
      _hasBits0 &= ~2;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool BottomBoundaryPermeable {
      get { if ((_hasBits0 & 4) != 0) { return bottomBoundaryPermeable_; } else { return BottomBoundaryPermeableDefaultValue; } }
      set {
        _hasBits0 |= 4;
        bottomBoundaryPermeable_ = value;
      }
    }
    /// <summary>Gets whether the "BottomBoundaryPermeable" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasBottomBoundaryPermeable {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "BottomBoundaryPermeable" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearBottomBoundaryPermeable() {
      _hasBits0 &= ~4;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Timestep {
      // Same pattern on bit 8; because presence is separate from the value, a timestep explicitly
      // set to 0 is still written to the wire.
      get { if ((_hasBits0 & 8) != 0) { return timestep_; } else { return TimestepDefaultValue; } }
      set {
        _hasBits0 |= 8;
        timestep_ = value;
      }
    }
    /// <summary>Gets whether the "Timestep" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasTimestep {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "Timestep" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearTimestep() {
      // Clearing bit 8 removes Timestep from serialization, hashing and merging without resetting
      // timestep_.
      _hasBits0 &= ~8;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as SingleElementTestDissipationOptions);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(SingleElementTestDissipationOptions other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Comparison goes through the getters, so an unset field equals a field explicitly set to
      // its default; presence itself does not affect equality.
      if (EnableDissipation != other.EnableDissipation) return false;
      if (TopBoundaryPermeable != other.TopBoundaryPermeable) return false;
      if (BottomBoundaryPermeable != other.BottomBoundaryPermeable) return false;
      // Doubles are compared by bit pattern, so two NaNs with the same bits are equal and 0.0
      // differs from -0.0, unlike the == operator.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Timestep, other.Timestep)) return false;
      // The static object.Equals treats two null sets as equal, so a message holding unknown
      // fields never equals one without them.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each present field, so the result does not depend on
      // the order of the checks.
      int hash = 1;
      if (HasEnableDissipation) hash ^= EnableDissipation.GetHashCode();
      if (HasTopBoundaryPermeable) hash ^= TopBoundaryPermeable.GetHashCode();
      if (HasBottomBoundaryPermeable) hash ^= BottomBoundaryPermeable.GetHashCode();
      if (HasTimestep) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Timestep);
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces diagnostic JSON text, which the DebuggerDisplay attribute on the class also
      // shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Delegates to the buffer-based writer, which ends up in InternalWriteTo.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HasEnableDissipation) {
        // Tag 8 = (1 << 3) | 0: field 1 with wire type 0, a varint.
        output.WriteRawTag(8);
        output.WriteBool(EnableDissipation);
      }
      if (HasTopBoundaryPermeable) {
        // Tag 16 = (2 << 3) | 0, so field 2 is also a varint.
        output.WriteRawTag(16);
        output.WriteBool(TopBoundaryPermeable);
      }
      if (HasBottomBoundaryPermeable) {
        // Tag 24 = (3 << 3) | 0, field 3 as a varint.
        output.WriteRawTag(24);
        output.WriteBool(BottomBoundaryPermeable);
      }
      if (HasTimestep) {
        // Tag 33 = (4 << 3) | 1; wire type 1 is a fixed 64-bit value, so the double always takes 8
        // bytes.
        output.WriteRawTag(33);
        output.WriteDouble(Timestep);
      }
      // Unknown fields are written after the known ones, so fields this class does not read
      // survive a parse and write.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must mirror InternalWriteTo field for field. Each bool costs a tag byte plus a one-byte
      // varint, and the double costs a tag byte plus eight bytes, so with all four set the size is
      // 2 + 2 + 2 + 9 = 15 bytes plus any unknown fields.
      int size = 0;
      if (HasEnableDissipation) {
        size += 1 + 1;
      }
      if (HasTopBoundaryPermeable) {
        size += 1 + 1;
      }
      if (HasBottomBoundaryPermeable) {
        size += 1 + 1;
      }
      if (HasTimestep) {
        size += 1 + 8;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(SingleElementTestDissipationOptions other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // Only fields present in other are copied, and they overwrite ours, so merging an options
      // message with nothing set leaves this one unchanged.
      if (other.HasEnableDissipation) {
        EnableDissipation = other.EnableDissipation;
      }
      if (other.HasTopBoundaryPermeable) {
        TopBoundaryPermeable = other.TopBoundaryPermeable;
      }
      if (other.HasBottomBoundaryPermeable) {
        BottomBoundaryPermeable = other.BottomBoundaryPermeable;
      }
      if (other.HasTimestep) {
        Timestep = other.Timestep;
      }
      // Unknown fields from both messages are combined into this one.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom, so parsing into an existing instance merges into
      // it, overwriting each scalar that it reads.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed below, including a known field number that arrives with a
            // different wire type, is kept instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Going through the setter sets the presence bit, so a field present on the wire reads
            // as set even when its value is the default; if a field occurs twice, the last value
            // wins.
            EnableDissipation = input.ReadBool();
            break;
          }
          case 16: {
            TopBoundaryPermeable = input.ReadBool();
            break;
          }
          case 24: {
            BottomBoundaryPermeable = input.ReadBool();
            break;
          }
          case 33: {
            Timestep = input.ReadDouble();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Request message holding two ID strings, an ordered list of StrainPathSegment messages and
  /// optional dissipation options. Neither the strings nor the list has presence bits, so a
  /// zero-length string is treated as absent.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class RunSingleElementTestRequest : pb::IMessage<RunSingleElementTestRequest>
      , pb::IMessage
      , global::System.IEquatable<RunSingleElementTestRequest>
      , pb::IDeepCloneable<RunSingleElementTestRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<RunSingleElementTestRequest> _parser = new pb::MessageParser<RunSingleElementTestRequest>(() => new RunSingleElementTestRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<RunSingleElementTestRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 4 selects this message's descriptor and must match the message's position in the
      // schema.
      get { return global::SingleElementTestServiceDefinition.SingleElementTestServiceReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RunSingleElementTestRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RunSingleElementTestRequest(RunSingleElementTestRequest other) : this() {
      modelID_ = other.modelID_;
      elementTestLayerID_ = other.elementTestLayerID_;
      // RepeatedField.Clone also clones each message element, so editing a segment in the copy
      // does not affect the source.
      strainPath_ = other.strainPath_.Clone();
      // The nested options are deep-cloned, or stay null when absent.
      dissipation_ = other.dissipation_ != null ? other.dissipation_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RunSingleElementTestRequest Clone() {
      return new RunSingleElementTestRequest(this);
    }

    /// <summary>Field number for the "ModelID" field.</summary>
    public const int ModelIDFieldNumber = 1;
    /// <summary>
    /// Strings start non-null and their setters reject null, so the code below reads Length without
    /// a null check.
    /// </summary>
    private string modelID_ = "";

    /// <summary>Field number for the "ElementTestLayerID" field.</summary>
    public const int ElementTestLayerIDFieldNumber = 2;
    private string elementTestLayerID_ = "";

    /// <summary>Field number for the "StrainPath" field.</summary>
    public const int StrainPathFieldNumber = 3;
    /// <summary>
    /// Codec for tag 26 = (3 &lt;&lt; 3) | 2, which is length-delimited. Each segment is written as
    /// its own tagged entry and read back with StrainPathSegment.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::SingleElementTestServiceDefinition.StrainPathSegment> _repeated_strainPath_codec
        = pb::FieldCodec.ForMessage(26, global::SingleElementTestServiceDefinition.StrainPathSegment.Parser);
    /// <summary>
    /// Readonly and exposed without a setter, so callers change the list in place through
    /// StrainPath and never replace it.
    /// </summary>
    private readonly pbc::RepeatedField<global::SingleElementTestServiceDefinition.StrainPathSegment> strainPath_ = new pbc::RepeatedField<global::SingleElementTestServiceDefinition.StrainPathSegment>();

    /// <summary>Field number for the "Dissipation" field.</summary>
    public const int DissipationFieldNumber = 4;
    /// <summary>
    /// Null means the options are absent, and assigning null through the setter clears them.
    /// </summary>
    private global::SingleElementTestServiceDefinition.SingleElementTestDissipationOptions dissipation_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ModelID {
      get { return modelID_; }
      set {
        // CheckNotNull throws ArgumentNullException when it is given null, so the string fields
        // never hold null.
        modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ElementTestLayerID {
      get { return elementTestLayerID_; }
      set {
        elementTestLayerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::SingleElementTestServiceDefinition.StrainPathSegment> StrainPath {
      // Returns the live list, so changes made through it go straight into this message.
      get { return strainPath_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::SingleElementTestServiceDefinition.SingleElementTestDissipationOptions Dissipation {
      get { return dissipation_; }
      set {
        dissipation_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as RunSingleElementTestRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(RunSingleElementTestRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ModelID != other.ModelID) return false;
      if (ElementTestLayerID != other.ElementTestLayerID) return false;
      // The lists are compared element by element in order, so the same segments in a different
      // order are not equal.
      if(!strainPath_.Equals(other.strainPath_)) return false;
      // Two absent option sets are equal, an absent set differs from a present one, and otherwise
      // the options' own Equals decides.
      if (!object.Equals(Dissipation, other.Dissipation)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Zero-length strings add nothing to the hash, matching how serialization skips them.
      if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
      if (ElementTestLayerID.Length != 0) hash ^= ElementTestLayerID.GetHashCode();
      // The list is always hashed, even when it is empty.
      hash ^= strainPath_.GetHashCode();
      if (dissipation_ != null) hash ^= Dissipation.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ModelID.Length != 0) {
        // Tag 10 = (1 << 3) | 2, a length-delimited string; zero-length strings are skipped above.
        output.WriteRawTag(10);
        output.WriteString(ModelID);
      }
      if (ElementTestLayerID.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ElementTestLayerID);
      }
      // Writes one tag-26 entry per segment in list order; an empty list writes nothing.
      strainPath_.WriteTo(ref output, _repeated_strainPath_codec);
      if (dissipation_ != null) {
        // Tag 34 = (4 << 3) | 2. The nested message gets a length prefix, so an options object
        // with no fields set is still written as a zero-length entry and parses back as non-null.
        output.WriteRawTag(34);
        output.WriteMessage(Dissipation);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ModelID.Length != 0) {
        // ComputeStringSize covers the length prefix and the UTF-8 bytes, and the added 1 is the
        // tag byte.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
      }
      if (ElementTestLayerID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ElementTestLayerID);
      }
      // Adds a tag, a length and the body for each segment, using the same codec that the writer
      // uses.
      size += strainPath_.CalculateSize(_repeated_strainPath_codec);
      if (dissipation_ != null) {
        // As with the strings: one tag byte plus the nested message's size with its length prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Dissipation);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(RunSingleElementTestRequest other) {
      if (other == null) {
        return;
      }
      // Non-empty strings in other overwrite ours, and zero-length ones leave ours unchanged.
      if (other.ModelID.Length != 0) {
        ModelID = other.ModelID;
      }
      if (other.ElementTestLayerID.Length != 0) {
        ElementTestLayerID = other.ElementTestLayerID;
      }
      // Segments are appended, not replaced: merging a request with 2 segments into one with 3
      // leaves 5.
      strainPath_.Add(other.strainPath_);
      if (other.dissipation_ != null) {
        // Creates an empty options object when none exists, so the merge below can apply only the
        // fields that other has set.
        if (dissipation_ == null) {
          Dissipation = new global::SingleElementTestServiceDefinition.SingleElementTestDissipationOptions();
        }
        // Merges field by field using presence, so options set here but not in other are kept.
        Dissipation.MergeFrom(other.Dissipation);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ModelID = input.ReadString();
            break;
          }
          case 18: {
            ElementTestLayerID = input.ReadString();
            break;
          }
          case 26: {
            // Each tag-26 entry adds one segment, and repeated entries build up the list in wire
            // order.
            strainPath_.AddEntriesFrom(ref input, _repeated_strainPath_codec);
            break;
          }
          case 34: {
            // If field 4 appears more than once, later occurrences merge into the same options
            // instance instead of replacing it.
            if (dissipation_ == null) {
              Dissipation = new global::SingleElementTestServiceDefinition.SingleElementTestDissipationOptions();
            }
            // Reads the length-prefixed body and merges it into Dissipation through that message's
            // own InternalMergeFrom.
            input.ReadMessage(Dissipation);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
