/*
 * Holds two protobuf messages for the motion manager service. The first is a request for automatic
 * spectral matching. It bundles a database choice, search filters, record selection, target
 * spectra, amplitude scaling, an output directory and an overwrite flag. The second pairs a string
 * id with a double scale factor. Each type writes itself through InternalWriteTo, whose byte count
 * CalculateSize predicts, and reads itself back through a tag-driven loop in InternalMergeFrom.
 * Fields at their proto3 default are skipped on write and never overwrite on merge, while
 * unrecognized tags are kept so a parse-then-write round trip preserves them.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace MotionManagerServiceDefinition {

/// <summary>
/// Request message whose seven fields map to wire field numbers 1 to 7. The four nested-message
/// fields stay null until set or parsed. Clone copies them deeply, so edits to a clone never reach
/// the source.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class MatchToTargetSpectraAutomaticRequest : pb::IMessage<MatchToTargetSpectraAutomaticRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser instance. Its factory builds an empty request that InternalMergeFrom then fills,
  /// so every parse starts from defaults.
  /// </summary>
  private static readonly pb::MessageParser<MatchToTargetSpectraAutomaticRequest> _parser = new pb::MessageParser<MatchToTargetSpectraAutomaticRequest>(() => new MatchToTargetSpectraAutomaticRequest());
  /// <summary>
  /// Holds fields read from the wire whose tags the switch does not handle. It stays null until one
  /// appears, which is why every use either checks it or passes it to static helpers that accept
  /// null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<MatchToTargetSpectraAutomaticRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the type up by its position 28 in the file descriptor's message list, so that position
    // must match the order in which the descriptor declares its messages.
    get { return global::MotionManagerServiceDefinition.MotionManagerServiceReflection.Descriptor.MessageTypes[28]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>Database field number.</summary>
  public const int DatabaseFieldNumber = 1;
  /// <summary>
  /// Starts at Unspecified, the enum's zero value, which the write, size, merge and hash code all
  /// treat as absent.
  /// </summary>
  private global::MotionManagerServiceDefinition.GroundMotionDatabase database_ = global::MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified;

  /// <summary>Filters field number.</summary>
  public const int FiltersFieldNumber = 2;
  /// <summary>
  /// Null means the filters are absent; the constructor creates none of the nested-message fields.
  /// </summary>
  private global::MotionManagerServiceDefinition.DatabaseSearchFilters filters_;

  /// <summary>Selection field number.</summary>
  public const int SelectionFieldNumber = 3;
  private global::MotionManagerServiceDefinition.RecordSelectionParams selection_;

  /// <summary>TargetSpectra field number.</summary>
  public const int TargetSpectraFieldNumber = 4;
  private global::MotionManagerServiceDefinition.TargetSpectra targetSpectra_;

  /// <summary>Amplitude field number.</summary>
  public const int AmplitudeFieldNumber = 5;
  private global::MotionManagerServiceDefinition.AmplitudeScalingParams amplitude_;

  /// <summary>OutputDirectory field number.</summary>
  public const int OutputDirectoryFieldNumber = 6;
  /// <summary>
  /// Empty string is the absent value here. The setter keeps it from ever becoming null, so the
  /// Length checks below never throw.
  /// </summary>
  private string outputDirectory_ = "";

  /// <summary>Overwrite field number.</summary>
  public const int OverwriteFieldNumber = 7;
  private bool overwrite_;

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MatchToTargetSpectraAutomaticRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MatchToTargetSpectraAutomaticRequest(MatchToTargetSpectraAutomaticRequest other) : this() {
    database_ = other.database_;
    // Nested messages are cloned rather than shared. The strings can be assigned directly because
    // .NET strings are immutable.
    filters_ = other.filters_ != null ? other.filters_.Clone() : null;
    selection_ = other.selection_ != null ? other.selection_.Clone() : null;
    targetSpectra_ = other.targetSpectra_ != null ? other.targetSpectra_.Clone() : null;
    amplitude_ = other.amplitude_ != null ? other.amplitude_.Clone() : null;
    outputDirectory_ = other.outputDirectory_;
    overwrite_ = other.overwrite_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MatchToTargetSpectraAutomaticRequest Clone() {
    return new MatchToTargetSpectraAutomaticRequest(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::MotionManagerServiceDefinition.GroundMotionDatabase Database {
    get { return database_; }
    set {
      database_ = value;
    }
  }

  /// <summary>
  /// Full filter set for database search.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::MotionManagerServiceDefinition.DatabaseSearchFilters Filters {
    get { return filters_; }
    set {
      // Assigning null is allowed and clears the field, so it is then neither written nor hashed.
      filters_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::MotionManagerServiceDefinition.RecordSelectionParams Selection {
    get { return selection_; }
    set {
      selection_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::MotionManagerServiceDefinition.TargetSpectra TargetSpectra {
    get { return targetSpectra_; }
    set {
      targetSpectra_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::MotionManagerServiceDefinition.AmplitudeScalingParams Amplitude {
    get { return amplitude_; }
    set {
      amplitude_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string OutputDirectory {
    get { return outputDirectory_; }
    set {
      // Throws ArgumentNullException for null; to clear the directory, assign an empty string
      // instead.
      outputDirectory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Overwrite {
    get { return overwrite_; }
    set {
      overwrite_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MatchToTargetSpectraAutomaticRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(MatchToTargetSpectraAutomaticRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Enum and scalar fields compare by value. Nested messages go through object.Equals, which
    // treats two nulls as equal and otherwise calls the nested type's own Equals.
    if (Database != other.Database) return false;
    if (!object.Equals(Filters, other.Filters)) return false;
    if (!object.Equals(Selection, other.Selection)) return false;
    if (!object.Equals(TargetSpectra, other.TargetSpectra)) return false;
    if (!object.Equals(Amplitude, other.Amplitude)) return false;
    if (OutputDirectory != other.OutputDirectory) return false;
    if (Overwrite != other.Overwrite) return false;
    // Unknown fields take part too, so two requests with identical known fields but different
    // unrecognized wire data are unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each field not at its default. A default field
    // contributes nothing, so equal messages give equal hashes.
    int hash = 1;
    if (Database != global::MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified) hash ^= Database.GetHashCode();
    if (filters_ != null) hash ^= Filters.GetHashCode();
    if (selection_ != null) hash ^= Selection.GetHashCode();
    if (targetSpectra_ != null) hash ^= TargetSpectra.GetHashCode();
    if (amplitude_ != null) hash ^= Amplitude.GetHashCode();
    if (OutputDirectory.Length != 0) hash ^= OutputDirectory.GetHashCode();
    if (Overwrite != false) hash ^= Overwrite.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in ascending field-number order, each as a tag followed by its value. The
    // tag is the field number shifted left three bits, ORed with the wire type.
    if (Database != global::MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified) {
      // Tag 8 is field 1 with wire type 0 (varint): 1 << 3 | 0 = 8.
      output.WriteRawTag(8);
      output.WriteEnum((int) Database);
    }
    if (filters_ != null) {
      // Tag 18 is field 2 with wire type 2 (length-delimited): 2 << 3 | 2 = 18, and WriteMessage
      // writes the nested message's length before its bytes. The same pattern gives 26, 34 and 42
      // for fields 3 to 5, and 50 for the string in field 6.
      output.WriteRawTag(18);
      output.WriteMessage(Filters);
    }
    if (selection_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(Selection);
    }
    if (targetSpectra_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(TargetSpectra);
    }
    if (amplitude_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(Amplitude);
    }
    if (OutputDirectory.Length != 0) {
      output.WriteRawTag(50);
      output.WriteString(OutputDirectory);
    }
    if (Overwrite != false) {
      // Tag 56 is field 7 as a varint: 7 << 3 | 0 = 56.
      output.WriteRawTag(56);
      output.WriteBool(Overwrite);
    }
    if (_unknownFields != null) {
      // Unknown fields are written last, after all known ones.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Mirrors InternalWriteTo branch by branch. The leading 1 in each term is the tag, because
    // every tag here is below 128 and fits in one varint byte.
    int size = 0;
    if (Database != global::MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified) {
      // An enum is sized as a varint of its int value, so small nonzero values take one byte.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Database);
    }
    if (filters_ != null) {
      // ComputeMessageSize counts the length prefix plus the nested message's own size.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Filters);
    }
    if (selection_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Selection);
    }
    if (targetSpectra_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TargetSpectra);
    }
    if (amplitude_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Amplitude);
    }
    if (OutputDirectory.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(OutputDirectory);
    }
    if (Overwrite != false) {
      // One tag byte plus one byte for the bool value true.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(MatchToTargetSpectraAutomaticRequest other) {
    // A null source leaves this message unchanged rather than throwing.
    if (other == null) {
      return;
    }
    // Scalars overwrite only when the source holds a non-default value. Merging can therefore set
    // a field but never reset it to Unspecified, empty or false.
    if (other.Database != global::MotionManagerServiceDefinition.GroundMotionDatabase.Unspecified) {
      Database = other.Database;
    }
    if (other.filters_ != null) {
      // A nested message present in the source is merged into the existing one field by field,
      // after creating an empty one if needed, rather than replacing it. For example, merging a
      // source with only Filters set keeps this request's Selection intact.
      if (filters_ == null) {
        Filters = new global::MotionManagerServiceDefinition.DatabaseSearchFilters();
      }
      Filters.MergeFrom(other.Filters);
    }
    if (other.selection_ != null) {
      if (selection_ == null) {
        Selection = new global::MotionManagerServiceDefinition.RecordSelectionParams();
      }
      Selection.MergeFrom(other.Selection);
    }
    if (other.targetSpectra_ != null) {
      if (targetSpectra_ == null) {
        TargetSpectra = new global::MotionManagerServiceDefinition.TargetSpectra();
      }
      TargetSpectra.MergeFrom(other.TargetSpectra);
    }
    if (other.amplitude_ != null) {
      if (amplitude_ == null) {
        Amplitude = new global::MotionManagerServiceDefinition.AmplitudeScalingParams();
      }
      Amplitude.MergeFrom(other.Amplitude);
    }
    if (other.OutputDirectory.Length != 0) {
      OutputDirectory = other.OutputDirectory;
    }
    if (other.Overwrite != false) {
      Overwrite = other.Overwrite;
    }
    // Unknown fields from both sides are combined. The helper returns the resulting set, which may
    // be a new instance, hence the reassignment.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop. Until then, each later
    // occurrence of a field overwrites or merges into the earlier one.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // An unrecognized tag has its value read into the unknown-field set, which keeps it for
          // re-serialization.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // The int read is cast straight to the enum, so a number the enum does not name is kept
          // as is rather than rejected.
          Database = (global::MotionManagerServiceDefinition.GroundMotionDatabase) input.ReadEnum();
          break;
        }
        case 18: {
          // A repeated occurrence of the same nested field merges into the instance the first
          // occurrence built, matching MergeFrom(other).
          if (filters_ == null) {
            Filters = new global::MotionManagerServiceDefinition.DatabaseSearchFilters();
          }
          input.ReadMessage(Filters);
          break;
        }
        case 26: {
          if (selection_ == null) {
            Selection = new global::MotionManagerServiceDefinition.RecordSelectionParams();
          }
          input.ReadMessage(Selection);
          break;
        }
        case 34: {
          if (targetSpectra_ == null) {
            TargetSpectra = new global::MotionManagerServiceDefinition.TargetSpectra();
          }
          input.ReadMessage(TargetSpectra);
          break;
        }
        case 42: {
          if (amplitude_ == null) {
            Amplitude = new global::MotionManagerServiceDefinition.AmplitudeScalingParams();
          }
          input.ReadMessage(Amplitude);
          break;
        }
        case 50: {
          // ReadString does not return null here, so the setter's null check passes.
          OutputDirectory = input.ReadString();
          break;
        }
        case 56: {
          Overwrite = input.ReadBool();
          break;
        }
      }
    }
  }
}

/// <summary>
/// User-supplied scale factor for a single record pair.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class PairScaleFactor : pb::IMessage<PairScaleFactor>
    , pb::IBufferMessage
{
  /// <summary>
  /// Parser for the pair message; like the request's, it starts each parse from an empty instance.
  /// </summary>
  private static readonly pb::MessageParser<PairScaleFactor> _parser = new pb::MessageParser<PairScaleFactor>(() => new PairScaleFactor());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<PairScaleFactor> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Position 29, the entry after the request's 28, in the same descriptor message list.
    get { return global::MotionManagerServiceDefinition.MotionManagerServiceReflection.Descriptor.MessageTypes[29]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>PairId field number.</summary>
  public const int PairIdFieldNumber = 1;
  /// <summary>
  /// Empty string marks the pair id as absent, so it is omitted on write and does not overwrite on
  /// merge.
  /// </summary>
  private string pairId_ = "";

  /// <summary>ScaleFactor field number.</summary>
  public const int ScaleFactorFieldNumber = 2;
  /// <summary>
  /// Zero marks the scale factor as absent, so a factor of exactly 0 is never written and cannot be
  /// set through MergeFrom.
  /// </summary>
  private double scaleFactor_;

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PairScaleFactor() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PairScaleFactor(PairScaleFactor other) : this() {
    // Both fields are immutable values, so plain assignment gives an independent copy.
    pairId_ = other.pairId_;
    scaleFactor_ = other.scaleFactor_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PairScaleFactor Clone() {
    return new PairScaleFactor(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string PairId {
    get { return pairId_; }
    set {
      pairId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public double ScaleFactor {
    get { return scaleFactor_; }
    set {
      scaleFactor_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as PairScaleFactor);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(PairScaleFactor other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (PairId != other.PairId) return false;
    // Compares the doubles by their bit patterns rather than with ==. Two NaN factors therefore
    // count as equal, while 0.0 and -0.0 do not.
    if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ScaleFactor, other.ScaleFactor)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (PairId.Length != 0) hash ^= PairId.GetHashCode();
    // Uses the matching bitwise hash so the hash agrees with the bitwise Equals above.
    if (ScaleFactor != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ScaleFactor);
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (PairId.Length != 0) {
      // Tag 10 is field 1, length-delimited: 1 << 3 | 2 = 10.
      output.WriteRawTag(10);
      output.WriteString(PairId);
    }
    if (ScaleFactor != 0D) {
      // Tag 17 is field 2 with wire type 1 (fixed 64-bit): 2 << 3 | 1 = 17, so the double is
      // written as eight raw bytes. Since -0.0 compares equal to 0D, it is skipped like zero.
      output.WriteRawTag(17);
      output.WriteDouble(ScaleFactor);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (PairId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(PairId);
    }
    if (ScaleFactor != 0D) {
      // One tag byte plus a fixed eight bytes for the double, whatever its value. For example,
      // pair id "ab" with factor 1.5 gives 1 + 3 + 9 = 13 bytes, the 3 being a one-byte length
      // plus two characters.
      size += 1 + 8;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(PairScaleFactor other) {
    if (other == null) {
      return;
    }
    if (other.PairId.Length != 0) {
      PairId = other.PairId;
    }
    // NaN is not equal to 0D, so a NaN factor does overwrite, while 0 and -0.0 do not.
    if (other.ScaleFactor != 0D) {
      ScaleFactor = other.ScaleFactor;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // A later occurrence of field 1 replaces the earlier id; strings are not merged.
          PairId = input.ReadString();
          break;
        }
        case 17: {
          ScaleFactor = input.ReadDouble();
          break;
        }
      }
    }
  }
}

}

#endregion
