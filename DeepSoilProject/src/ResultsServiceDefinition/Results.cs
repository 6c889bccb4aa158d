/*
 * Defines three protocol buffer messages for a results service: a request naming a model, profile,
 * motion, series kind and layer; a response with a success flag, error text, an optional DataTable
 * and a list of warnings; and a strain convergence table request keyed by model, profile and
 * motion. Each class serializes through Google.Protobuf. WriteTo and MergeFrom(CodedInputStream)
 * hand off to the library, which calls back into the explicit IBufferMessage InternalWriteTo and
 * InternalMergeFrom methods. Fields left at their default (empty string, false, unspecified enum,
 * null table) are skipped on write, and CalculateSize must count exactly the bytes InternalWriteTo
 * emits. Tags the parser does not recognise are kept so they survive a read-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ResultsServiceDefinition {

  /// <summary>
  ///  Request for graph data
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GetResultSeriesRequest : pb::IMessage<GetResultSeriesRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds wire fields whose tag matches none of the switch cases in InternalMergeFrom. It stays
    /// null until one is read or merged, which is why every use checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Shared parser taken from the static _parser field at the end of the class; its factory
    /// creates an empty message for each parse to fill.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetResultSeriesRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by its position in the file descriptor's message list,
      // so the index has to match where this message sits in that list.
      get { return global::ResultsServiceDefinition.ResultsServiceReflection.Descriptor.MessageTypes[14]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesRequest(GetResultSeriesRequest other) : this() {
      // Strings and enum values are immutable, so plain assignment gives an independent copy; only
      // the unknown-field set needs an explicit clone.
      modelID_ = other.modelID_;
      profileName_ = other.profileName_;
      motionName_ = other.motionName_;
      kind_ = other.kind_;
      layerID_ = other.layerID_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesRequest Clone() {
      // Copies through the copy constructor, so later changes to the clone never reach this
      // instance.
      return new GetResultSeriesRequest(this);
    }

    /// <summary>Field number for the "ModelID" field.</summary>
    public const int ModelIDFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string rather than null, so the Length checks in GetHashCode,
    /// InternalWriteTo, CalculateSize and MergeFrom never meet null.
    /// </summary>
    private string modelID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ModelID {
      get { return modelID_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the non-null rule those
        // Length checks rely on. The same guard sits on every string setter in this file.
        modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ProfileName" field.</summary>
    public const int ProfileNameFieldNumber = 2;
    private string profileName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProfileName {
      get { return profileName_; }
      set {
        profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "MotionName" field.</summary>
    public const int MotionNameFieldNumber = 3;
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName {
      get { return motionName_; }
      set {
        motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Kind" field.</summary>
    public const int KindFieldNumber = 4;
    /// <summary>
    /// Starts at ResultSeriesUnspecified, the value treated as unset: it is left out of the hash,
    /// never written, and never copied by MergeFrom.
    /// </summary>
    private global::ResultsServiceDefinition.ResultSeriesKind kind_ = global::ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ResultsServiceDefinition.ResultSeriesKind Kind {
      get { return kind_; }
      set {
        // No range check is made, so any integer cast to ResultSeriesKind is accepted, including
        // wire values the enum does not name.
        kind_ = value;
      }
    }

    /// <summary>Field number for the "LayerID" field.</summary>
    public const int LayerIDFieldNumber = 5;
    private string layerID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string LayerID {
      get { return layerID_; }
      set {
        layerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument of any other type becomes null through the as cast and so compares unequal.
      return Equals(other as GetResultSeriesRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetResultSeriesRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares field by field and then the unknown-field sets, so two requests that differ only
      // in unrecognised wire data are not equal.
      if (ModelID != other.ModelID) return false;
      if (ProfileName != other.ProfileName) return false;
      if (MotionName != other.MotionName) return false;
      if (Kind != other.Kind) return false;
      if (LayerID != other.LayerID) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each field that differs from its default. A request with every
      // field at its default and no unknown fields therefore hashes to 1, matching Equals, which
      // treats such requests as equal.
      int hash = 1;
      if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
      if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
      if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
      if (Kind != global::ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified) hash ^= Kind.GetHashCode();
      if (LayerID.Length != 0) hash ^= LayerID.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders a JSON-style diagnostic string; the class's DebuggerDisplay attribute shows this
      // same text in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The library wraps the stream in a WriteContext and calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ModelID.Length != 0) {
        // 10 is the wire tag for field 1 as a length-delimited value: (1 << 3) | 2. The others
        // follow the same rule: 18 and 26 for the strings in fields 2 and 3, 32 for the varint
        // enum in field 4 ((4 << 3) | 0), and 42 for field 5.
        output.WriteRawTag(10);
        output.WriteString(ModelID);
      }
      if (ProfileName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ProfileName);
      }
      if (MotionName.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(MotionName);
      }
      if (Kind != global::ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified) {
        output.WriteRawTag(32);
        // The enum goes out as its integer value, so values the enum does not name are written
        // back unchanged.
        output.WriteEnum((int) Kind);
      }
      if (LayerID.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(LayerID);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after all known ones, so anything read but not understood is
        // passed on.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ModelID.Length != 0) {
        // Each tag here is below 128 and fits in one varint byte, which is the 1 added before the
        // string's length-prefixed size. For example, a ModelID of "abc" costs 1 tag byte + 1
        // length byte + 3 data bytes = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
      }
      if (ProfileName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
      }
      if (MotionName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
      }
      if (Kind != global::ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified) {
        // ComputeEnumSize counts the varint bytes of the integer value, so a small positive kind
        // costs 1 + 1 = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Kind);
      }
      if (LayerID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LayerID);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetResultSeriesRequest other) {
      // A null source is ignored. Otherwise only fields the source has set overwrite this
      // request's, so merging a request with an empty ModelID keeps the current ModelID; a merge
      // cannot clear a field back to its default.
      if (other == null) {
        return;
      }
      if (other.ModelID.Length != 0) {
        ModelID = other.ModelID;
      }
      if (other.ProfileName.Length != 0) {
        ProfileName = other.ProfileName;
      }
      if (other.MotionName.Length != 0) {
        MotionName = other.MotionName;
      }
      if (other.Kind != global::ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified) {
        Kind = other.Kind;
      }
      if (other.LayerID.Length != 0) {
        LayerID = other.LayerID;
      }
      // Unknown fields from both sides are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The library calls InternalMergeFrom below, which merges into the current values rather
      // than resetting them first, so call this on a fresh instance for a plain parse.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. Because each case assigns,
      // a field that appears twice on the wire keeps its last value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed, including a known field number arriving with a different wire
            // type (which gives a different tag value), is stored in the unknown-field set instead
            // of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ModelID = input.ReadString();
            break;
          }
          case 18: {
            ProfileName = input.ReadString();
            break;
          }
          case 26: {
            MotionName = input.ReadString();
            break;
          }
          case 32: {
            // ReadEnum returns the raw integer, and the cast keeps it even when ResultSeriesKind
            // has no member with that value.
            Kind = (global::ResultsServiceDefinition.ResultSeriesKind) input.ReadEnum();
            break;
          }
          case 42: {
            LayerID = input.ReadString();
            break;
          }
        }
      }
    }

    /// <summary>
    /// Built once for the class; the lambda supplies a fresh empty request each time the parser
    /// needs one.
    /// </summary>
    private static readonly pb::MessageParser<GetResultSeriesRequest> _parser = new pb::MessageParser<GetResultSeriesRequest>(() => new GetResultSeriesRequest());
  }

  /// <summary>
  ///  Response for graph data
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GetResultSeriesResponse : pb::IMessage<GetResultSeriesResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Same role as in the request class: keeps unrecognised wire fields so they are written back
    /// out, null until the first one appears.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Codec for the Warnings list, built for tag 34, which is field 4 as a length-delimited value
    /// ((4 &lt;&lt; 3) | 2). WriteTo, CalculateSize and AddEntriesFrom all take it, so each warning
    /// is framed with that tag.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_warnings_codec
        = pb::FieldCodec.ForString(34);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetResultSeriesResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ResultsServiceDefinition.ResultsServiceReflection.Descriptor.MessageTypes[15]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesResponse(GetResultSeriesResponse other) : this() {
      success_ = other.success_;
      errorMessage_ = other.errorMessage_;
      // Table is itself a message, so a present one is deep-copied through its own Clone and a
      // null one stays null. The Warnings list is cloned as well, so the copy never shares it with
      // the source.
      table_ = other.table_ != null ? other.table_.Clone() : null;
      warnings_ = other.warnings_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetResultSeriesResponse Clone() {
      // The copy owns its own Table and Warnings list, so changing either of them leaves this
      // response untouched.
      return new GetResultSeriesResponse(this);
    }

    /// <summary>Field number for the "Success" field.</summary>
    public const int SuccessFieldNumber = 1;
    /// <summary>
    /// Defaults to false, and false is never written, so a reader cannot tell an explicit false
    /// from an absent field.
    /// </summary>
    private bool success_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Success {
      get { return success_; }
      set {
        success_ = value;
      }
    }

    /// <summary>Field number for the "ErrorMessage" field.</summary>
    public const int ErrorMessageFieldNumber = 2;
    private string errorMessage_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ErrorMessage {
      get { return errorMessage_; }
      set {
        errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Table" field.</summary>
    public const int TableFieldNumber = 3;
    /// <summary>
    /// Null means no table. Unlike the string fields, the setter accepts null, and every use in
    /// this class checks for it.
    /// </summary>
    private global::ResultsServiceDefinition.DataTable table_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ResultsServiceDefinition.DataTable Table {
      get { return table_; }
      set {
        table_ = value;
      }
    }

    /// <summary>Field number for the "Warnings" field.</summary>
    public const int WarningsFieldNumber = 4;
    /// <summary>
    /// Readonly with no setter: callers add to or clear the list in place, and the property is
    /// never null.
    /// </summary>
    private readonly pbc::RepeatedField<string> warnings_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<string> Warnings {
      get { return warnings_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetResultSeriesResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetResultSeriesResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Success != other.Success) return false;
      if (ErrorMessage != other.ErrorMessage) return false;
      // object.Equals handles one or both tables being null before it calls DataTable's own
      // Equals.
      if (!object.Equals(Table, other.Table)) return false;
      // List equality compares entries in order, so the same warnings in a different order make
      // the responses unequal.
      if(!warnings_.Equals(other.warnings_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Like the other fields, Success only enters the hash when it differs from its default,
      // matching how Equals treats absent and default values alike.
      if (Success != false) hash ^= Success.GetHashCode();
      if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
      if (table_ != null) hash ^= Table.GetHashCode();
      // The list's hash is XORed in with no default check, unlike the single-valued fields above.
      hash ^= warnings_.GetHashCode();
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
      if (Success != false) {
        output.WriteRawTag(8);
        output.WriteBool(Success);
      }
      if (ErrorMessage.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ErrorMessage);
      }
      if (table_ != null) {
        output.WriteRawTag(26);
        // WriteMessage puts the table's length before its bytes, which is why CalculateSize uses
        // ComputeMessageSize for this field.
        output.WriteMessage(Table);
      }
      // Writes one tag-34 entry per warning, in list order; an empty list writes nothing.
      warnings_.WriteTo(ref output, _repeated_warnings_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Success != false) {
        // One byte for tag 8 (field 1, varint) plus one byte for the bool itself, so a true
        // Success always costs 2 bytes.
        size += 1 + 1;
      }
      if (ErrorMessage.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
      }
      if (table_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Table);
      }
      // Each warning costs a tag byte, a length prefix and its UTF-8 bytes. For example, warnings
      // "a" and "bc" give (1 + 1 + 1) + (1 + 1 + 2) = 7 bytes.
      size += warnings_.CalculateSize(_repeated_warnings_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetResultSeriesResponse other) {
      if (other == null) {
        return;
      }
      if (other.Success != false) {
        Success = other.Success;
      }
      if (other.ErrorMessage.Length != 0) {
        ErrorMessage = other.ErrorMessage;
      }
      // A present source table is merged into this table, field by field, rather than replacing
      // it; an empty table is created first if this response has none.
      if (other.table_ != null) {
        if (table_ == null) {
          Table = new global::ResultsServiceDefinition.DataTable();
        }
        Table.MergeFrom(other.Table);
      }
      // The source's warnings are appended after the existing ones, and duplicates are kept.
      warnings_.Add(other.warnings_);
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
          case 8: {
            // Assigned on every occurrence, so the last Success on the wire wins.
            Success = input.ReadBool();
            break;
          }
          case 18: {
            ErrorMessage = input.ReadString();
            break;
          }
          case 26: {
            // If the table field occurs more than once, later occurrences merge into the table
            // built from earlier ones instead of replacing it.
            if (table_ == null) {
              Table = new global::ResultsServiceDefinition.DataTable();
            }
            input.ReadMessage(Table);
            break;
          }
          case 34: {
            // Each tag-34 entry adds one string to the list in wire order.
            warnings_.AddEntriesFrom(ref input, _repeated_warnings_codec);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Built once for the class; the lambda supplies a fresh empty response for each parse.
    /// </summary>
    private static readonly pb::MessageParser<GetResultSeriesResponse> _parser = new pb::MessageParser<GetResultSeriesResponse>(() => new GetResultSeriesResponse());
  }

  /// <summary>
  ///  Request for strain convergence table
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GetStrainConvergenceTableRequest : pb::IMessage<GetStrainConvergenceTableRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Keeps unrecognised wire fields for round trips; null until the first one is read or merged.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetStrainConvergenceTableRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position of this message in the file descriptor's message list, one after
      // GetResultSeriesResponse.
      get { return global::ResultsServiceDefinition.ResultsServiceReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetStrainConvergenceTableRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetStrainConvergenceTableRequest(GetStrainConvergenceTableRequest other) : this() {
      // Copies the three strings and clones the unknown fields. This request has no kind or layer,
      // unlike GetResultSeriesRequest, so those fields are written as unknown fields if sent here.
      modelID_ = other.modelID_;
      profileName_ = other.profileName_;
      motionName_ = other.motionName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetStrainConvergenceTableRequest Clone() {
      return new GetStrainConvergenceTableRequest(this);
    }

    /// <summary>Field number for the "ModelID" field.</summary>
    public const int ModelIDFieldNumber = 1;
    /// <summary>
    /// Empty rather than null by default, and the setter below rejects null, so the Length checks
    /// further down are safe to call.
    /// </summary>
    private string modelID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ModelID {
      get { return modelID_; }
      set {
        modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ProfileName" field.</summary>
    public const int ProfileNameFieldNumber = 2;
    private string profileName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProfileName {
      get { return profileName_; }
      set {
        profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "MotionName" field.</summary>
    public const int MotionNameFieldNumber = 3;
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName {
      get { return motionName_; }
      set {
        motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetStrainConvergenceTableRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetStrainConvergenceTableRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The three strings are compared with ordinal equality, so names differing only in letter
      // case make the requests unequal.
      if (ModelID != other.ModelID) return false;
      if (ProfileName != other.ProfileName) return false;
      if (MotionName != other.MotionName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Same scheme as GetResultSeriesRequest over three strings: a request with all strings empty
      // and no unknown fields hashes to 1.
      int hash = 1;
      if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
      if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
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
      if (ModelID.Length != 0) {
        // Tags 10, 18 and 26 are fields 1, 2 and 3 as length-delimited strings, the same numbers
        // GetResultSeriesRequest uses for the same names.
        output.WriteRawTag(10);
        output.WriteString(ModelID);
      }
      if (ProfileName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ProfileName);
      }
      if (MotionName.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(MotionName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // For example, ModelID "m1" and MotionName "eq" with an empty ProfileName give (1 + 1 + 2) +
      // (1 + 1 + 2) = 8 bytes, since the empty field is skipped.
      int size = 0;
      if (ModelID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
      }
      if (ProfileName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
      }
      if (MotionName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetStrainConvergenceTableRequest other) {
      // A null source is ignored, and only non-empty source strings overwrite, so a merge never
      // clears a field.
      if (other == null) {
        return;
      }
      if (other.ModelID.Length != 0) {
        ModelID = other.ModelID;
      }
      if (other.ProfileName.Length != 0) {
        ProfileName = other.ProfileName;
      }
      if (other.MotionName.Length != 0) {
        MotionName = other.MotionName;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Stops when ReadTag returns 0 at the end of the input; repeated occurrences of a string
      // field leave the last value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Tags 32 and 42 from a GetResultSeriesRequest land here, since this message has no
            // matching case for them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ModelID = input.ReadString();
            break;
          }
          case 18: {
            ProfileName = input.ReadString();
            break;
          }
          case 26: {
            MotionName = input.ReadString();
            break;
          }
        }
      }
    }

    /// <summary>
    /// Built once for the class; the lambda supplies a fresh empty request for each parse.
    /// </summary>
    private static readonly pb::MessageParser<GetStrainConvergenceTableRequest> _parser = new pb::MessageParser<GetStrainConvergenceTableRequest>(() => new GetStrainConvergenceTableRequest());
  }

}
#endregion
