/*
 * Defines three protocol buffer message classes for a motion service. The first is a request that
 * names a motion. The second is a response with a success flag, an error message and two
 * ResultsServiceDefinition.DataTable payloads. The third is a request with a motion name and a
 * start and end frequency. Each class writes its backing fields in ascending field-number order
 * through InternalWriteTo, and CalculateSize must predict exactly those bytes; InternalMergeFrom
 * reads tags until the input ends, routes each known tag to a setter, and keeps unrecognized
 * fields in _unknownFields so they survive a round trip. Fields at their default value (empty
 * string, false, 0, null) are skipped when writing, hashing and merging, so an all-default message
 * encodes to zero bytes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace MotionServiceDefinition {

  #region Messages
  /// <summary>
  /// Request that carries one motion name under field number 2; the DebuggerDisplay attribute shows
  /// the ToString JSON text in the debugger without surrounding quotes (nq).
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GetMotionSpectralDataTablesRequest : pb::IMessage<GetMotionSpectralDataTablesRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds fields read from the wire whose tags this class does not recognize; it stays null
    /// until the first such field arrives, and every method below checks for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "motion_name" field.</summary>
    public const int MotionNameFieldNumber = 2;

    /// <summary>
    /// Shared parser whose factory builds an empty instance for each parse, which is then filled
    /// through MergeFrom; being static and readonly it is created once for the type.
    /// </summary>
    static readonly pb::MessageParser<GetMotionSpectralDataTablesRequest> _parser = new pb::MessageParser<GetMotionSpectralDataTablesRequest>(() => new GetMotionSpectralDataTablesRequest());

    /// <summary>
    /// Entry point for decoding, for example Parser.ParseFrom(bytes) returns a new request
    /// populated from the encoded bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetMotionSpectralDataTablesRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Returns entry 39 of the service's reflection descriptor, so reflection-based code such as
      // JsonFormatter relies on that entry describing this message; the two classes below use
      // entries 40 and 41.
      get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.MessageTypes[39]; }
    }

    /// <summary>
    /// Explicit interface implementation so callers holding an IMessage get the same static
    /// descriptor as the class-level property.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesRequest() {
    }

    /// <summary>
    /// Copy constructor behind Clone; the string is shared rather than copied because .NET strings
    /// are immutable, and the unknown-field set is cloned so later merges into the copy do not
    /// change the source.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesRequest(GetMotionSpectralDataTablesRequest other) : this() {
      motionName_ = other.motionName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesRequest Clone() {
      return new GetMotionSpectralDataTablesRequest(this);
    }

    /// <summary>
    /// Starts as the empty string rather than null, so the Length checks in hashing, writing and
    /// merging never meet a null.
    /// </summary>
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName {
      get { return motionName_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, keeping the non-null rule those
        // Length checks depend on; assign "" to clear the name.
        motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, and the typed overload then returns false.
      return Equals(other as GetMotionSpectralDataTablesRequest);
    }

    /// <summary>
    /// Returns false for null and true for the same instance, otherwise compares the name ordinally
    /// and then the unknown fields, so two requests that differ only in an unrecognized field are
    /// not equal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetMotionSpectralDataTablesRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MotionName != other.MotionName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields; a default field adds nothing, which
      // agrees with Equals because equal messages have the same non-default fields.
      int hash = 1;
      if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON text for diagnostics; this is the text the DebuggerDisplay
      // attribute shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the message to the output stream, which calls back into InternalWriteTo below
      // through IBufferMessage.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (MotionName.Length != 0) {
        // Tag 18 is field 2 with wire type 2 (length-delimited): (2 << 3) | 2 = 18; an empty name
        // is skipped, so an empty name and an absent one encode identically.
        output.WriteRawTag(18);
        output.WriteString(MotionName);
      }
      // Unknown fields are written after the known ones, so data this class cannot interpret is
      // passed on unchanged.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (MotionName.Length != 0) {
        // One byte for tag 18 plus the length prefix and UTF-8 bytes, for example "abc" gives 1 +
        // 1 + 3 = 5; this must stay in step with InternalWriteTo because an enclosing message uses
        // the size as a length prefix.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Ignores a null argument and copies the name only when other's is non-empty, so a merge can
    /// never clear an existing name; unknown fields from both sides are combined rather than
    /// replaced.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetMotionSpectralDataTablesRequest other) {
      if (other == null) {
        return;
      }
      if (other.MotionName.Length != 0) {
        MotionName = other.MotionName;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to ReadRawMessage, which drives InternalMergeFrom below; existing values are
      // overwritten tag by tag, not reset first.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited section, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        if(tag == 18) {
          // If the name appears more than once in the input, the last occurrence wins.
          MotionName = input.ReadString();
          continue;
        }
        // Any other tag, including field 2 sent with a different wire type such as tag 16, is
        // stored in _unknownFields rather than rejected.
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
      }
    }
  }

  /// <summary>
  /// Response with a success flag (field 1), an error message (field 2) and two DataTable payloads
  /// (fields 3 and 4), either of which may be null.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GetMotionSpectralDataTablesResponse : pb::IMessage<GetMotionSpectralDataTablesResponse>
      , pb::IBufferMessage
  {
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "success" field.</summary>
    public const int SuccessFieldNumber = 1;
    /// <summary>
    /// Defaults to false, and false is never written, so a response with Success false and no error
    /// message serializes as zero bytes and parses back as the default.
    /// </summary>
    private bool success_;

    /// <summary>Field number for the "error_message" field.</summary>
    public const int ErrorMessageFieldNumber = 2;
    /// <summary>
    /// Empty by default; like the other strings it is never null, because the setter rejects null.
    /// </summary>
    private string errorMessage_ = "";

    /// <summary>Field number for the "fourier_table" field.</summary>
    public const int FourierTableFieldNumber = 3;
    /// <summary>
    /// Null means the table is absent; MergeFrom and InternalMergeFrom create it on demand, so
    /// readers of FourierTable must check for null.
    /// </summary>
    private global::ResultsServiceDefinition.DataTable fourierTable_;

    /// <summary>Field number for the "spectral_acceleration" field.</summary>
    public const int SpectralAccelerationTableFieldNumber = 4;
    private global::ResultsServiceDefinition.DataTable spectralAccelerationTable_;

    static readonly pb::MessageParser<GetMotionSpectralDataTablesResponse> _parser = new pb::MessageParser<GetMotionSpectralDataTablesResponse>(() => new GetMotionSpectralDataTablesResponse());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetMotionSpectralDataTablesResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.MessageTypes[40]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesResponse() {
    }

    /// <summary>
    /// Copies the flag and shares the immutable string, but tables and unknown fields need real
    /// copies because they are mutable.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesResponse(GetMotionSpectralDataTablesResponse other) : this() {
      success_ = other.success_;
      errorMessage_ = other.errorMessage_;
      // Deep copies each DataTable with Clone, so editing a table in the copy leaves the source
      // untouched; null stays null.
      fourierTable_ = other.fourierTable_ != null ? other.fourierTable_.Clone() : null;
      spectralAccelerationTable_ = other.spectralAccelerationTable_ != null ? other.spectralAccelerationTable_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetMotionSpectralDataTablesResponse Clone() {
      return new GetMotionSpectralDataTablesResponse(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Success {
      get { return success_; }
      set {
        success_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ErrorMessage {
      get { return errorMessage_; }
      set {
        // Same non-null rule as MotionName: null throws, and "" clears the message.
        errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ResultsServiceDefinition.DataTable FourierTable {
      get { return fourierTable_; }
      set {
        // Unlike the string setters this accepts null to clear the table, and stores the reference
        // as given, so caller and message share one table.
        fourierTable_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ResultsServiceDefinition.DataTable SpectralAccelerationTable {
      get { return spectralAccelerationTable_; }
      set {
        spectralAccelerationTable_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetMotionSpectralDataTablesResponse);
    }

    /// <summary>
    /// Returns false for null and true for the same instance, then compares the fields in
    /// field-number order and stops at the first difference.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetMotionSpectralDataTablesResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Success != other.Success) return false;
      if (ErrorMessage != other.ErrorMessage) return false;
      // object.Equals is true when both tables are null, false when only one is, and otherwise
      // calls DataTable's own Equals.
      if (!object.Equals(FourierTable, other.FourierTable)) return false;
      if (!object.Equals(SpectralAccelerationTable, other.SpectralAccelerationTable)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only true is hashed; false matches the default and contributes nothing, as in the write
      // and size paths.
      if (Success != false) hash ^= Success.GetHashCode();
      if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
      // Tests the backing field so a null table is skipped before GetHashCode is called on it.
      if (fourierTable_ != null) hash ^= FourierTable.GetHashCode();
      if (spectralAccelerationTable_ != null) hash ^= SpectralAccelerationTable.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8; only true is written.
      if (Success != false) {
        output.WriteRawTag(8);
        output.WriteBool(Success);
      }
      if (ErrorMessage.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ErrorMessage);
      }
      if (fourierTable_ != null) {
        // Tag 26 is field 3, length-delimited: (3 << 3) | 2 = 26, and WriteMessage puts the
        // table's size before its bytes; field 4 gets (4 << 3) | 2 = 34 by the same rule.
        output.WriteRawTag(26);
        output.WriteMessage(FourierTable);
      }
      if (spectralAccelerationTable_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(SpectralAccelerationTable);
      }
      // Unknown fields come last, after all four known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Success != false) {
        // One tag byte plus one varint byte for true.
        size += 1 + 1;
      }
      if (ErrorMessage.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
      }
      if (fourierTable_ != null) {
        // Tag byte plus ComputeMessageSize, which adds the table's own CalculateSize to the varint
        // length prefix in front of it.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FourierTable);
      }
      if (spectralAccelerationTable_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SpectralAccelerationTable);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A null other is ignored; Success can be turned on by a merge but never back to false, and a
    /// non-empty error message replaces the current one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetMotionSpectralDataTablesResponse other) {
      if (other == null) {
        return;
      }
      if (other.Success != false) {
        Success = other.Success;
      }
      if (other.ErrorMessage.Length != 0) {
        ErrorMessage = other.ErrorMessage;
      }
      if (other.fourierTable_ != null) {
        // Creates an empty table when this side has none and then merges into it, so an existing
        // table is combined field by field with other's rather than replaced, and other's table is
        // never shared.
        if (fourierTable_ == null) {
          FourierTable = new global::ResultsServiceDefinition.DataTable();
        }
        FourierTable.MergeFrom(other.FourierTable);
      }
      if (other.spectralAccelerationTable_ != null) {
        if (spectralAccelerationTable_ == null) {
          SpectralAccelerationTable = new global::ResultsServiceDefinition.DataTable();
        }
        SpectralAccelerationTable.MergeFrom(other.SpectralAccelerationTable);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Placing default first does not affect dispatch, since C# matches switch cases by value
        // regardless of their order.
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Read as a varint, so any non-zero value becomes true.
          case 8: {
            Success = input.ReadBool();
            break;
          }
          case 18: {
            ErrorMessage = input.ReadString();
            break;
          }
          case 26: {
            // A repeated tag 26 merges into the table already read instead of replacing it,
            // following the protobuf rule for repeated embedded messages; tag 34 below works the
            // same way.
            if (fourierTable_ == null) {
              FourierTable = new global::ResultsServiceDefinition.DataTable();
            }
            input.ReadMessage(FourierTable);
            break;
          }
          case 34: {
            if (spectralAccelerationTable_ == null) {
              SpectralAccelerationTable = new global::ResultsServiceDefinition.DataTable();
            }
            input.ReadMessage(SpectralAccelerationTable);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Request with a motion name (field 2) and a frequency range as two doubles, start (field 3) and
  /// end (field 4); nothing here checks that start is below end or that either is positive.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class EstimateKappaFromBoundingFrequenciesRequest : pb::IMessage<EstimateKappaFromBoundingFrequenciesRequest>
      , pb::IBufferMessage
  {
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "motion_name" field.</summary>
    public const int MotionNameFieldNumber = 2;

    /// <summary>Field number for the "start_frequency" field.</summary>
    public const int StartFrequencyFieldNumber = 3;
    /// <summary>
    /// Zero is the default and is not written, so a receiver cannot tell a zero start from an
    /// absent one; the same holds for endFrequency_.
    /// </summary>
    private double startFrequency_;

    /// <summary>Field number for the "end_frequency" field.</summary>
    public const int EndFrequencyFieldNumber = 4;
    private double endFrequency_;

    static readonly pb::MessageParser<EstimateKappaFromBoundingFrequenciesRequest> _parser = new pb::MessageParser<EstimateKappaFromBoundingFrequenciesRequest>(() => new EstimateKappaFromBoundingFrequenciesRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<EstimateKappaFromBoundingFrequenciesRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.MessageTypes[41]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EstimateKappaFromBoundingFrequenciesRequest() {
    }

    /// <summary>
    /// Copy constructor: doubles and the immutable string are copied by value, so only the
    /// unknown-field set needs a clone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EstimateKappaFromBoundingFrequenciesRequest(EstimateKappaFromBoundingFrequenciesRequest other) : this() {
      motionName_ = other.motionName_;
      startFrequency_ = other.startFrequency_;
      endFrequency_ = other.endFrequency_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EstimateKappaFromBoundingFrequenciesRequest Clone() {
      return new EstimateKappaFromBoundingFrequenciesRequest(this);
    }

    /// <summary>
    /// Declared after Clone, but like every field initializer it runs before any constructor body,
    /// so the name is "" from the start.
    /// </summary>
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName {
      get { return motionName_; }
      set {
        motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Accepts any double, including negatives, NaN and infinities; no validation is done here.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double StartFrequency {
      get { return startFrequency_; }
      set {
        startFrequency_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double EndFrequency {
      get { return endFrequency_; }
      set {
        endFrequency_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as EstimateKappaFromBoundingFrequenciesRequest);
    }

    /// <summary>
    /// Returns false for null and true for the same instance, then compares the name and both
    /// frequencies before the unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(EstimateKappaFromBoundingFrequenciesRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MotionName != other.MotionName) return false;
      // Doubles are compared by bit pattern, so a NaN equals a NaN with the same bits, while 0.0
      // and -0.0 count as different.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(StartFrequency, other.StartFrequency)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(EndFrequency, other.EndFrequency)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
      // Uses the same bitwise comparer's hash so hashing agrees with Equals; -0.0 passes the != 0D
      // test as zero and is left out, which only causes a hash collision with 0.0, not a mismatch.
      if (StartFrequency != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(StartFrequency);
      if (EndFrequency != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(EndFrequency);
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Writes name, start and end in field-number order, then any unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (MotionName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(MotionName);
      }
      // -0.0 compares equal to 0D, so it is not written and parses back as 0.0; NaN compares
      // unequal to zero and is written.
      if (StartFrequency != 0D) {
        // Tag 25 is field 3 with wire type 1 (64-bit): (3 << 3) | 1 = 25, followed by the double
        // as 8 little-endian bytes.
        output.WriteRawTag(25);
        output.WriteDouble(StartFrequency);
      }
      if (EndFrequency != 0D) {
        // Tag 33 is field 4 with wire type 1: (4 << 3) | 1 = 33.
        output.WriteRawTag(33);
        output.WriteDouble(EndFrequency);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (MotionName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
      }
      if (StartFrequency != 0D) {
        // One tag byte plus the fixed 8 bytes of a double; with both frequencies set and a
        // three-character name the total is 5 + 9 + 9 = 23 bytes.
        size += 1 + 8;
      }
      if (EndFrequency != 0D) {
        size += 1 + 8;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Non-zero values in other replace this one's, but a zero frequency in other cannot reset a
    /// non-zero one here, and an empty name cannot clear a set one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(EstimateKappaFromBoundingFrequenciesRequest other) {
      if (other == null) {
        return;
      }
      if (other.MotionName.Length != 0) {
        MotionName = other.MotionName;
      }
      if (other.StartFrequency != 0D) {
        StartFrequency = other.StartFrequency;
      }
      if (other.EndFrequency != 0D) {
        EndFrequency = other.EndFrequency;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    /// <summary>
    /// Same tag loop as the other two classes, switching over the three known tags.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Maintainability", "AvoidComplexMethodsRule", Justification = "Generated code")]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 18: {
            MotionName = input.ReadString();
            break;
          }
          // A double sent under field 3 with another wire type does not match 25 and goes to
          // _unknownFields, leaving StartFrequency unchanged.
          case 25: {
            StartFrequency = input.ReadDouble();
            break;
          }
          // Tag 33 is the only tag that sets EndFrequency; a repeated value overwrites the earlier
          // one.
          case 33: {
            EndFrequency = input.ReadDouble();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
