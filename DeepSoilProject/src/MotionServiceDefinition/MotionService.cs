/*
 * Defines two Protocol Buffers message classes: MotionProperties, which holds five doubles, an
 * int32 point count and five unit strings, and GetMotionPropertiesRequest, which holds one motion
 * name string. Callers set the properties, then WriteTo hands the message to the library, which
 * calls InternalWriteTo and uses CalculateSize for length prefixes. MergeFrom on a stream goes the
 * other way through InternalMergeFrom. Fields still at 0 or the empty string are never written,
 * and a merge from another message never copies them. Tags the code does not recognise are kept in
 * _unknownFields, so they survive a parse-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace MotionServiceDefinition {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class MotionProperties : pb::IMessage<MotionProperties>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared, stateless parser whose factory lambda gives each parse a fresh, empty
    /// MotionProperties to merge the input into.
    /// </summary>
    private static readonly pb::MessageParser<MotionProperties> _parser = new pb::MessageParser<MotionProperties>(() => new MotionProperties());
    /// <summary>
    /// Stays null until a copy, merge or parse brings in unrecognised fields; every method below
    /// checks for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MotionProperties> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this type by its position 31 in the MessageTypes list of the
      // MotionServiceReflection descriptor, so the index has to match where this message sits in
      // that list.
      get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.MessageTypes[31]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotionProperties() {
      // Calls the partial hook declared below; it compiles to nothing unless another part of this
      // partial class implements it.
      OnConstruction();
    }

    partial void OnConstruction();

    /// <summary>
    /// The copy constructor chains to this() so OnConstruction also runs for copies. Strings are
    /// immutable, so the copy can share references to them.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotionProperties(MotionProperties other) : this() {
      timeStep_ = other.timeStep_;
      nyquistFrequency_ = other.nyquistFrequency_;
      pga_ = other.pga_;
      pgv_ = other.pgv_;
      pgd_ = other.pgd_;
      numPoints_ = other.numPoints_;
      timeStepUnit_ = other.timeStepUnit_;
      frequencyUnit_ = other.frequencyUnit_;
      accelerationUnit_ = other.accelerationUnit_;
      velocityUnit_ = other.velocityUnit_;
      displacementUnit_ = other.displacementUnit_;
      // The unknown field set is cloned rather than shared, so a later merge into the copy does
      // not change the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotionProperties Clone() {
      // Returns an independent copy through the copy constructor.
      return new MotionProperties(this);
    }

    /// <summary>Field number for the "time_step" field.</summary>
    public const int TimeStepFieldNumber = 1;
    private double timeStep_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double TimeStep {
      get { return timeStep_; }
      set {
        timeStep_ = value;
      }
    }

    /// <summary>Field number for the "nyquist_frequency" field.</summary>
    public const int NyquistFrequencyFieldNumber = 2;
    private double nyquistFrequency_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double NyquistFrequency {
      get { return nyquistFrequency_; }
      set {
        nyquistFrequency_ = value;
      }
    }

    /// <summary>Field number for the "pga" field.</summary>
    public const int PgaFieldNumber = 3;
    private double pga_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Pga {
      get { return pga_; }
      set {
        pga_ = value;
      }
    }

    /// <summary>Field number for the "pgv" field.</summary>
    public const int PgvFieldNumber = 4;
    private double pgv_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Pgv {
      get { return pgv_; }
      set {
        pgv_ = value;
      }
    }

    /// <summary>Field number for the "pgd" field.</summary>
    public const int PgdFieldNumber = 5;
    private double pgd_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double Pgd {
      get { return pgd_; }
      set {
        pgd_ = value;
      }
    }

    /// <summary>Field number for the "num_points" field.</summary>
    public const int NumPointsFieldNumber = 6;
    private int numPoints_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int NumPoints {
      get { return numPoints_; }
      set {
        numPoints_ = value;
      }
    }

    /// <summary>Field number for the "time_step_unit" field.</summary>
    public const int TimeStepUnitFieldNumber = 7;
    /// <summary>
    /// The string fields start as "" rather than null, so the Length checks in hashing, writing and
    /// merging can run without null tests.
    /// </summary>
    private string timeStepUnit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string TimeStepUnit {
      get { return timeStepUnit_; }
      set {
        // Null is rejected with an ArgumentNullException. An unset unit is written as "", never as
        // null.
        timeStepUnit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "frequency_unit" field.</summary>
    public const int FrequencyUnitFieldNumber = 8;
    private string frequencyUnit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string FrequencyUnit {
      get { return frequencyUnit_; }
      set {
        frequencyUnit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "acceleration_unit" field.</summary>
    public const int AccelerationUnitFieldNumber = 9;
    private string accelerationUnit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string AccelerationUnit {
      get { return accelerationUnit_; }
      set {
        accelerationUnit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "velocity_unit" field.</summary>
    public const int VelocityUnitFieldNumber = 10;
    private string velocityUnit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string VelocityUnit {
      get { return velocityUnit_; }
      set {
        velocityUnit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "displacement_unit" field.</summary>
    public const int DisplacementUnitFieldNumber = 11;
    private string displacementUnit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DisplacementUnit {
      get { return displacementUnit_; }
      set {
        displacementUnit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Casting with as turns any non-MotionProperties object into null, which the typed overload
      // answers with false.
      return Equals(other as MotionProperties);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MotionProperties other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Doubles are compared by their bit patterns, so two NaN values with the same bits count as
      // equal, while 0.0 and -0.0 count as different.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(TimeStep, other.TimeStep)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(NyquistFrequency, other.NyquistFrequency)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Pga, other.Pga)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Pgv, other.Pgv)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Pgd, other.Pgd)) return false;
      if (NumPoints != other.NumPoints) return false;
      if (TimeStepUnit != other.TimeStepUnit) return false;
      if (FrequencyUnit != other.FrequencyUnit) return false;
      if (AccelerationUnit != other.AccelerationUnit) return false;
      if (VelocityUnit != other.VelocityUnit) return false;
      if (DisplacementUnit != other.DisplacementUnit) return false;
      // Equal field values are not enough on their own: the preserved unknown fields must match as
      // well.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that is not at its default. An all-default
      // message with no unknown fields therefore hashes to 1. String hashes can change between
      // processes, so this value is not stable across runs.
      int hash = 1;
      // The check uses numeric comparison, so -0.0 counts as 0 here and adds nothing to the hash,
      // exactly like 0.0.
      if (TimeStep != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(TimeStep);
      if (NyquistFrequency != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(NyquistFrequency);
      if (Pga != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Pga);
      if (Pgv != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Pgv);
      if (Pgd != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Pgd);
      if (NumPoints != 0) hash ^= NumPoints.GetHashCode();
      if (TimeStepUnit.Length != 0) hash ^= TimeStepUnit.GetHashCode();
      if (FrequencyUnit.Length != 0) hash ^= FrequencyUnit.GetHashCode();
      if (AccelerationUnit.Length != 0) hash ^= AccelerationUnit.GetHashCode();
      if (VelocityUnit.Length != 0) hash ^= VelocityUnit.GetHashCode();
      if (DisplacementUnit.Length != 0) hash ^= DisplacementUnit.GetHashCode();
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
      // The library drives the write and calls InternalWriteTo below. CalculateSize must agree
      // byte for byte with what that method emits.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each field is written only when it differs from its default. A NaN is written because NaN
      // != 0D is true. A -0.0 is skipped because it compares equal to 0, so a parsed copy reads it
      // back as +0.0.
      if (TimeStep != 0D) {
        // A tag is the field number shifted left three bits, ORed with the wire type. Field 1 with
        // wire type 1 (fixed 64-bit) gives 1*8+1 = 9, and the next four doubles follow as 17, 25,
        // 33 and 41.
        output.WriteRawTag(9);
        output.WriteDouble(TimeStep);
      }
      if (NyquistFrequency != 0D) {
        output.WriteRawTag(17);
        output.WriteDouble(NyquistFrequency);
      }
      if (Pga != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(Pga);
      }
      if (Pgv != 0D) {
        output.WriteRawTag(33);
        output.WriteDouble(Pgv);
      }
      if (Pgd != 0D) {
        output.WriteRawTag(41);
        output.WriteDouble(Pgd);
      }
      if (NumPoints != 0) {
        // Field 6 with wire type 0 (varint) gives 6*8+0 = 48.
        output.WriteRawTag(48);
        output.WriteInt32(NumPoints);
      }
      if (TimeStepUnit.Length != 0) {
        // Field 7 with wire type 2 (length-delimited) gives 7*8+2 = 58, and the other unit strings
        // follow as 66, 74, 82 and 90.
        output.WriteRawTag(58);
        output.WriteString(TimeStepUnit);
      }
      if (FrequencyUnit.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(FrequencyUnit);
      }
      if (AccelerationUnit.Length != 0) {
        output.WriteRawTag(74);
        output.WriteString(AccelerationUnit);
      }
      if (VelocityUnit.Length != 0) {
        output.WriteRawTag(82);
        output.WriteString(VelocityUnit);
      }
      if (DisplacementUnit.Length != 0) {
        output.WriteRawTag(90);
        output.WriteString(DisplacementUnit);
      }
      // Unknown fields go after all known ones, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (TimeStep != 0D) {
        // Each double costs one tag byte plus a fixed eight bytes, so a message with all five
        // doubles set and nothing else measures 45 bytes.
        size += 1 + 8;
      }
      if (NyquistFrequency != 0D) {
        size += 1 + 8;
      }
      if (Pga != 0D) {
        size += 1 + 8;
      }
      if (Pgv != 0D) {
        size += 1 + 8;
      }
      if (Pgd != 0D) {
        size += 1 + 8;
      }
      if (NumPoints != 0) {
        // The int32 is a varint. NumPoints = 300 takes 2 bytes, so 3 with the tag. A negative
        // count is sign-extended and takes 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(NumPoints);
      }
      if (TimeStepUnit.Length != 0) {
        // The string size includes its varint length prefix and its UTF-8 bytes. The unit "s" adds
        // 1 tag byte + 1 length byte + 1 data byte = 3.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TimeStepUnit);
      }
      if (FrequencyUnit.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(FrequencyUnit);
      }
      if (AccelerationUnit.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AccelerationUnit);
      }
      if (VelocityUnit.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(VelocityUnit);
      }
      if (DisplacementUnit.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DisplacementUnit);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MotionProperties other) {
      // Merging from null leaves this message unchanged rather than throwing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite. A merge can never reset a field to 0 or "", and a
      // source holding -0.0 does not overwrite the target.
      if (other.TimeStep != 0D) {
        TimeStep = other.TimeStep;
      }
      if (other.NyquistFrequency != 0D) {
        NyquistFrequency = other.NyquistFrequency;
      }
      if (other.Pga != 0D) {
        Pga = other.Pga;
      }
      if (other.Pgv != 0D) {
        Pgv = other.Pgv;
      }
      if (other.Pgd != 0D) {
        Pgd = other.Pgd;
      }
      if (other.NumPoints != 0) {
        NumPoints = other.NumPoints;
      }
      if (other.TimeStepUnit.Length != 0) {
        TimeStepUnit = other.TimeStepUnit;
      }
      if (other.FrequencyUnit.Length != 0) {
        FrequencyUnit = other.FrequencyUnit;
      }
      if (other.AccelerationUnit.Length != 0) {
        AccelerationUnit = other.AccelerationUnit;
      }
      if (other.VelocityUnit.Length != 0) {
        VelocityUnit = other.VelocityUnit;
      }
      if (other.DisplacementUnit.Length != 0) {
        DisplacementUnit = other.DisplacementUnit;
      }
      // Unknown fields from both messages are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The library reads the stream and calls InternalMergeFrom below, so parsing into an
      // existing instance overlays the new values on the current ones.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current limit, which ends the loop. Each
      // pass consumes one whole field.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag without a case below, including a known field number sent with an unexpected
            // wire type (field 1 as a varint would be tag 8), is stored as an unknown field rather
            // than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // The case values match the tags written in InternalWriteTo, so both methods must change
          // together when a field is added or renumbered.
          case 9: {
            TimeStep = input.ReadDouble();
            break;
          }
          case 17: {
            NyquistFrequency = input.ReadDouble();
            break;
          }
          case 25: {
            Pga = input.ReadDouble();
            break;
          }
          case 33: {
            Pgv = input.ReadDouble();
            break;
          }
          case 41: {
            Pgd = input.ReadDouble();
            break;
          }
          case 48: {
            // When a field appears twice in the input, the later value overwrites the earlier one.
            NumPoints = input.ReadInt32();
            break;
          }
          case 58: {
            TimeStepUnit = input.ReadString();
            break;
          }
          case 66: {
            FrequencyUnit = input.ReadString();
            break;
          }
          case 74: {
            AccelerationUnit = input.ReadString();
            break;
          }
          case 82: {
            VelocityUnit = input.ReadString();
            break;
          }
          case 90: {
            DisplacementUnit = input.ReadString();
            break;
          }
        }
      }
    }
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class GetMotionPropertiesRequest : pb::IMessage<GetMotionPropertiesRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser; each parse starts from a new, empty request.
    /// </summary>
    private static readonly pb::MessageParser<GetMotionPropertiesRequest> _parser = new pb::MessageParser<GetMotionPropertiesRequest>(() => new GetMotionPropertiesRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetMotionPropertiesRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 32 in the same MessageTypes list, immediately after MotionProperties at 31.
      get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.MessageTypes[32]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionPropertiesRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    /// <summary>
    /// Copies the name and clones the unknown fields. Running through this() keeps the
    /// OnConstruction hook in the path.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionPropertiesRequest(GetMotionPropertiesRequest other) : this() {
      motionName_ = other.motionName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionPropertiesRequest Clone() {
      return new GetMotionPropertiesRequest(this);
    }

    /// <summary>Field number for the "motion_name" field.</summary>
    public const int MotionNameFieldNumber = 2;
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName {
      get { return motionName_; }
      set {
        // Null is rejected with an ArgumentNullException, so "" stands for "no name".
        motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetMotionPropertiesRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetMotionPropertiesRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The names are compared ordinally and case-sensitively, then the unknown fields must also
      // match.
      if (MotionName != other.MotionName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // An empty request with no unknown fields hashes to 1.
      int hash = 1;
      if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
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
      if (MotionName.Length != 0) {
        // Field 2 with wire type 2 (length-delimited) gives 2*8+2 = 18.
        output.WriteRawTag(18);
        output.WriteString(MotionName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (MotionName.Length != 0) {
        // For the name "quake1", the size is 1 tag + 1 length + 6 bytes = 8.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetMotionPropertiesRequest other) {
      if (other == null) {
        return;
      }
      // An empty name in the source never clears a name already set here.
      if (other.MotionName.Length != 0) {
        MotionName = other.MotionName;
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
      // Reads fields until the input runs out. Each value read for tag 18 replaces the name, so
      // the last one wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised fields are kept and written back after the name by InternalWriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 18: {
            MotionName = input.ReadString();
            break;
          }
        }
      }
    }
  }

  #endregion
}

#endregion
