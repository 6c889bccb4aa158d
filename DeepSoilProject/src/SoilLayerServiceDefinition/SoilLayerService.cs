/*
 * Carries two protobuf request messages, each holding a model ID, a profile name and a reference
 * layer ID as strings. SoilLayerServiceReflection builds one shared file descriptor the first time
 * it is touched. It does this by parsing an embedded serialized descriptor and binding each
 * message to its CLR type, parser and property names. Each message's Descriptor property then
 * picks its own entry from that shared descriptor by position. Decoding runs from a static
 * MessageParser into InternalMergeFrom, and encoding runs from WriteTo into InternalWriteTo, with
 * CalculateSize returning the byte count those same field rules produce. Empty strings are never
 * written or counted, so an empty field and an absent field look the same on the wire.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace SoilLayerServiceDefinition {
/// <summary>Holder for reflection information generated from SoilLayerService.proto</summary>
public static class SoilLayerServiceReflection {

  #region Descriptor
  /// <summary>File descriptor for SoilLayerService.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Reading this property first runs the static constructor if it has not run yet, so the
    // returned descriptor is always built.
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned once, in the static constructor; both message classes below read their descriptors
  /// through it.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// C# runs a static constructor once, before the first use of any static member, so the base64
  /// decode and descriptor build happen a single time no matter how many messages are created.
  /// </summary>
  static SoilLayerServiceReflection() {
    // The joined pieces decode to the serialized descriptor bytes; any edit to them changes the
    // schema the runtime builds, which must stay in step with the field numbers and tags the
    // message classes hard-code.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChZTb2lsTGF5ZXJTZXJ2aWNlLnByb3RvEhpTb2lsTGF5ZXJTZXJ2aWNlRGVm",
          "aW5pdGlvbiJaChhJbnNlcnRMYXllckJlZm9yZVJlcXVlc3QSDwoHbW9kZWxJ",
          "RBgBIAEoCRITCgtwcm9maWxlTmFtZRgCIAEoCRIYChByZWZlcmVuY2VMYXll",
          "cklEGAMgASgJIlkKF0luc2VydExheWVyQWZ0ZXJSZXF1ZXN0Eg8KB21vZGVs",
          "SUQYASABKAkSEwoLcHJvZmlsZU5hbWUYAiABKAkSGAoQcmVmZXJlbmNlTGF5",
          "ZXJJRBgDIAEoCSJ3ChNJbnNlcnRMYXllclJlc3BvbnNlEg8KB3N1Y2Nlc3MY",
          "ASABKAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJEhMKC3Byb2ZpbGVOYW1lGAMg",
          "ASgJEg8KB2xheWVySUQYBCABKAkSEwoLaW5kZXgxQmFzZWQYBSABKAUiSgoT",
          "QXBwZW5kTGF5ZXJzUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJEhMKC3Byb2Zp",
          "bGVOYW1lGAIgASgJEg0KBWNvdW50GAMgASgFImQKFEFwcGVuZExheWVyc1Jl",
          "c3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJ",
          "EhMKC3Byb2ZpbGVOYW1lGAMgASgJEhAKCGxheWVySURzGAQgAygJIksKEkRl",
          "bGV0ZUxheWVyUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJEhMKC3Byb2ZpbGVO",
          "YW1lGAIgASgJEg8KB2xheWVySUQYAyABKAkiaQoTRGVsZXRlTGF5ZXJSZXNw",
          "b25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgCIAEoCRIT",
          "Cgtwcm9maWxlTmFtZRgDIAEoCRIWCg5kZWxldGVkTGF5ZXJJRBgEIAEoCSJp",
          "ChVEdXBsaWNhdGVMYXllclJlcXVlc3QSDwoHbW9kZWxJRBgBIAEoCRITCgtw",
          "cm9maWxlTmFtZRgCIAEoCRIVCg1zb3VyY2VMYXllcklEGAMgASgJEhMKC2lu",
          "c2VydEFmdGVyGAQgASgIImEKEE1vdmVMYXllclJlcXVlc3QSDwoHbW9kZWxJ",
          "RBgBIAEoCRITCgtwcm9maWxlTmFtZRgCIAEoCRIPCgdsYXllcklEGAMgASgJ",
          "EhYKDm5ld0luZGV4MUJhc2VkGAQgASgFInUKEU1vdmVMYXllclJlc3BvbnNl",
          "Eg8KB3N1Y2Nlc3MYASABKAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJEhMKC3By",
          "b2ZpbGVOYW1lGAMgASgJEg8KB2xheWVySUQYBCABKAkSEwoLaW5kZXgxQmFz",
          "ZWQYBSABKAUyywUKEFNvaWxMYXllclNlcnZpY2USegoRSW5zZXJ0TGF5ZXJC",
          "ZWZvcmUSNC5Tb2lsTGF5ZXJTZXJ2aWNlRGVmaW5pdGlvbi5JbnNlcnRMYXll",
          "ckJlZm9yZVJlcXVlc3QaLy5Tb2lsTGF5ZXJTZXJ2aWNlRGVmaW5pdGlvbi5J",
          "bnNlcnRMYXllclJlc3BvbnNlEngKEEluc2VydExheWVyQWZ0ZXISMy5Tb2ls",
          "TGF5ZXJTZXJ2aWNlRGVmaW5pdGlvbi5JbnNlcnRMYXllckFmdGVyUmVxdWVz",
          "dBovLlNvaWxMYXllclNlcnZpY2VEZWZpbml0aW9uLkluc2VydExheWVyUmVz",
          "cG9uc2UScQoMQXBwZW5kTGF5ZXJzEi8uU29pbExheWVyU2VydmljZURlZmlu",
          "aXRpb24uQXBwZW5kTGF5ZXJzUmVxdWVzdBowLlNvaWxMYXllclNlcnZpY2VE",
          "ZWZpbml0aW9uLkFwcGVuZExheWVyc1Jlc3BvbnNlEm4KC0RlbGV0ZUxheWVy",
          "Ei4uU29pbExheWVyU2VydmljZURlZmluaXRpb24uRGVsZXRlTGF5ZXJSZXF1",
          "ZXN0Gi8uU29pbExheWVyU2VydmljZURlZmluaXRpb24uRGVsZXRlTGF5ZXJS",
          "ZXNwb25zZRJ0Cg5EdXBsaWNhdGVMYXllchIxLlNvaWxMYXllclNlcnZpY2VE",
          "ZWZpbml0aW9uLkR1cGxpY2F0ZUxheWVyUmVxdWVzdBovLlNvaWxMYXllclNl",
          "cnZpY2VEZWZpbml0aW9uLkluc2VydExheWVyUmVzcG9uc2USaAoJTW92ZUxh",
          "eWVyEiwuU29pbExheWVyU2VydmljZURlZmluaXRpb24uTW92ZUxheWVyUmVx",
          "dWVzdBotLlNvaWxMYXllclNlcnZpY2VEZWZpbml0aW9uLk1vdmVMYXllclJl",
          "c3BvbnNlYgZwcm90bzM="));
    // The empty array means the descriptor depends on no other descriptor file. The type list must
    // follow the order of messages in the descriptor bytes, because each class looks up its
    // descriptor by index. Each name array lists the C# property names in field-number order so
    // the runtime can reach the accessors by reflection.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.InsertLayerBeforeRequest), global::SoilLayerServiceDefinition.InsertLayerBeforeRequest.Parser, new[]{ "ModelID", "ProfileName", "ReferenceLayerID" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.InsertLayerAfterRequest), global::SoilLayerServiceDefinition.InsertLayerAfterRequest.Parser, new[]{ "ModelID", "ProfileName", "ReferenceLayerID" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.InsertLayerResponse), global::SoilLayerServiceDefinition.InsertLayerResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "LayerID", "Index1Based" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.AppendLayersRequest), global::SoilLayerServiceDefinition.AppendLayersRequest.Parser, new[]{ "ModelID", "ProfileName", "Count" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.AppendLayersResponse), global::SoilLayerServiceDefinition.AppendLayersResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "LayerIDs" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.DeleteLayerRequest), global::SoilLayerServiceDefinition.DeleteLayerRequest.Parser, new[]{ "ModelID", "ProfileName", "LayerID" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.DeleteLayerResponse), global::SoilLayerServiceDefinition.DeleteLayerResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "DeletedLayerID" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.DuplicateLayerRequest), global::SoilLayerServiceDefinition.DuplicateLayerRequest.Parser, new[]{ "ModelID", "ProfileName", "SourceLayerID", "InsertAfter" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.MoveLayerRequest), global::SoilLayerServiceDefinition.MoveLayerRequest.Parser, new[]{ "ModelID", "ProfileName", "LayerID", "NewIndex1Based" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SoilLayerServiceDefinition.MoveLayerResponse), global::SoilLayerServiceDefinition.MoveLayerResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "LayerID", "Index1Based" }, null, null, null, null)
        }));
  }
  #endregion

}
#region Messages
/// <summary>
/// Message with three string fields numbered 1 to 3: model ID, profile name and reference layer ID;
/// the debugger shows it through ToString.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class InsertLayerBeforeRequest : pb::IMessage<InsertLayerBeforeRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// One parser is shared by all callers, but its factory lambda builds a fresh instance for every
  /// parse, so parsed messages never share state.
  /// </summary>
  private static readonly pb::MessageParser<InsertLayerBeforeRequest> _parser = new pb::MessageParser<InsertLayerBeforeRequest>(() => new InsertLayerBeforeRequest());
  /// <summary>
  /// Holds fields read from input whose tags this class does not handle, so they can be written
  /// back out and take part in Equals; it stays null until such a field arrives.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Entry point for decoding, for example Parser.ParseFrom(bytes), which creates an empty message
  /// and fills it through InternalMergeFrom.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<InsertLayerBeforeRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 is this message's position in the shared descriptor and must match its place in the
    // reflection type list.
    get { return global::SoilLayerServiceDefinition.SoilLayerServiceReflection.Descriptor.MessageTypes[0]; }
  }

  /// <summary>
  /// Code that holds the message only as IMessage gets the same static descriptor through this
  /// explicit implementation.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// All three strings start as the empty string, the proto3 default, so no field is ever null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerBeforeRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerBeforeRequest(InsertLayerBeforeRequest other) : this() {
    // Copying string references is enough for an independent copy, because .NET strings are
    // immutable.
    modelID_ = other.modelID_;
    profileName_ = other.profileName_;
    referenceLayerID_ = other.referenceLayerID_;
    // The unknown-field set is mutable, so it is cloned rather than shared; otherwise merging into
    // the copy could change the original.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerBeforeRequest Clone() {
    // Returns a copy whose fields can be changed without affecting this message.
    return new InsertLayerBeforeRequest(this);
  }

  /// <summary>Field number for the "modelID" field.</summary>
  public const int ModelIDFieldNumber = 1;
  /// <summary>
  /// Never null; the empty string stands for "not set" and is what decoding leaves when field 1 is
  /// absent.
  /// </summary>
  private string modelID_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ModelID {
    get { return modelID_; }
    set {
      // CheckNotNull throws ArgumentNullException on null, so assigning the empty string is the
      // only way to clear the field.
      modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "profileName" field.</summary>
  public const int ProfileNameFieldNumber = 2;
  private string profileName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ProfileName {
    get { return profileName_; }
    set {
      profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "referenceLayerID" field.</summary>
  public const int ReferenceLayerIDFieldNumber = 3;
  private string referenceLayerID_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ReferenceLayerID {
    get { return referenceLayerID_; }
    set {
      referenceLayerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as InsertLayerBeforeRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(InsertLayerBeforeRequest other) {
    // Comparing with null gives false and comparing with itself gives true, without looking at any
    // field.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The string != operator compares ordinally and case-sensitively, so "A1" and "a1" make the
    // messages unequal.
    if (ModelID != other.ModelID) return false;
    if (ProfileName != other.ProfileName) return false;
    if (ReferenceLayerID != other.ReferenceLayerID) return false;
    // The static object.Equals counts two null sets as equal and a single null as unequal. Two
    // messages that differ only in unknown fields are therefore not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in each non-empty field's hash, so equal messages hash alike. String
    // hashes can differ between .NET processes, so this value must not be stored or sent.
    int hash = 1;
    if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
    if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
    if (ReferenceLayerID.Length != 0) hash ^= ReferenceLayerID.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Returns JSON text for logs and the debugger; decode with Parser, not by parsing this text.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Passes through the buffer-based writer, which calls InternalWriteTo below.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Each tag is the field number shifted left three bits, ORed with wire type 2 for
    // length-delimited strings. Field 1 gives (1<<3)|2 = 10, field 2 gives 18 and field 3 gives
    // 26. Fields go out in ascending number order, and empty ones are skipped.
    if (ModelID.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(ModelID);
    }
    if (ProfileName.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(ProfileName);
    }
    if (ReferenceLayerID.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(ReferenceLayerID);
    }
    // Unknown fields are written after the known ones, so data this class cannot read survives a
    // decode and re-encode.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // The result must match InternalWriteTo byte for byte. Each tag is below 128, so it takes one
    // varint byte, hence the 1. ComputeStringSize adds the length prefix and the UTF-8 bytes. For
    // example, ModelID "abc" with the other fields empty gives 1 + (1 + 3) = 5.
    int size = 0;
    if (ModelID.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
    }
    if (ProfileName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
    }
    if (ReferenceLayerID.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ReferenceLayerID);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(InsertLayerBeforeRequest other) {
    // A null source is ignored rather than rejected.
    if (other == null) {
      return;
    }
    // Only non-empty source values overwrite, so a merge can never clear a field; assign the empty
    // string directly to clear one.
    if (other.ModelID.Length != 0) {
      ModelID = other.ModelID;
    }
    if (other.ProfileName.Length != 0) {
      ProfileName = other.ProfileName;
    }
    if (other.ReferenceLayerID.Length != 0) {
      ReferenceLayerID = other.ReferenceLayerID;
    }
    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Merges into the current values instead of resetting them first, so fields missing from the
    // input keep whatever they held.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop. A field that appears twice
    // keeps the last value read, because each case simply assigns.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not listed below is kept in the unknown-field set rather than dropped. This
          // includes field numbers 1 to 3 arriving with another wire type, such as tag 8.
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
          ReferenceLayerID = input.ReadString();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Has the same three string fields, numbers and tags as InsertLayerBeforeRequest, so the two
/// encode to identical bytes. Only the C# type and the descriptor index tell them apart, and either
/// parser will accept the other's bytes.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class InsertLayerAfterRequest : pb::IMessage<InsertLayerAfterRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// Each parse starts from a new empty instance built by this lambda.
  /// </summary>
  private static readonly pb::MessageParser<InsertLayerAfterRequest> _parser = new pb::MessageParser<InsertLayerAfterRequest>(() => new InsertLayerAfterRequest());
  /// <summary>
  /// Null until decoding meets a tag outside 10, 18 and 26; copied, merged, compared and written
  /// the same way as in the before-request message.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<InsertLayerAfterRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 matches this message's second place in the reflection type list.
    get { return global::SoilLayerServiceDefinition.SoilLayerServiceReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerAfterRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerAfterRequest(InsertLayerAfterRequest other) : this() {
    // String fields can share references with the source; only the unknown-field set needs its own
    // clone.
    modelID_ = other.modelID_;
    profileName_ = other.profileName_;
    referenceLayerID_ = other.referenceLayerID_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public InsertLayerAfterRequest Clone() {
    return new InsertLayerAfterRequest(this);
  }

  /// <summary>Field number for the "modelID" field.</summary>
  public const int ModelIDFieldNumber = 1;
  /// <summary>
  /// The empty string means "not set" here as well; it is never written, hashed or merged over
  /// another value.
  /// </summary>
  private string modelID_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ModelID {
    get { return modelID_; }
    set {
      // Rejects null with ArgumentNullException; every property setter in this class uses the same
      // check.
      modelID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "profileName" field.</summary>
  public const int ProfileNameFieldNumber = 2;
  private string profileName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ProfileName {
    get { return profileName_; }
    set {
      profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "referenceLayerID" field.</summary>
  public const int ReferenceLayerIDFieldNumber = 3;
  private string referenceLayerID_ = "";
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ReferenceLayerID {
    get { return referenceLayerID_; }
    set {
      referenceLayerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as InsertLayerAfterRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(InsertLayerAfterRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Ordinal string comparison field by field, followed by the unknown-field comparison.
    if (ModelID != other.ModelID) return false;
    if (ProfileName != other.ProfileName) return false;
    if (ReferenceLayerID != other.ReferenceLayerID) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Each empty field is left out of the XOR, just as it is left out of the encoding.
    int hash = 1;
    if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
    if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
    if (ReferenceLayerID.Length != 0) hash ^= ReferenceLayerID.GetHashCode();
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
    // Tags 10, 18 and 26 carry field numbers 1 to 3 with wire type 2, the same values the parsing
    // switch below expects.
    if (ModelID.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(ModelID);
    }
    if (ProfileName.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(ProfileName);
    }
    if (ReferenceLayerID.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(ReferenceLayerID);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must equal the number of bytes InternalWriteTo produces: for each non-empty field, one tag
    // byte plus the length prefix and the UTF-8 length.
    int size = 0;
    if (ModelID.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelID);
    }
    if (ProfileName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
    }
    if (ReferenceLayerID.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ReferenceLayerID);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(InsertLayerAfterRequest other) {
    if (other == null) {
      return;
    }
    // Copies only non-empty source fields, so merging a default instance leaves this message
    // unchanged.
    if (other.ModelID.Length != 0) {
      ModelID = other.ModelID;
    }
    if (other.ProfileName.Length != 0) {
      ProfileName = other.ProfileName;
    }
    if (other.ReferenceLayerID.Length != 0) {
      ReferenceLayerID = other.ReferenceLayerID;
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
    // Each loop pass reads one tag and dispatches on it until ReadTag returns 0 at the end of the
    // input.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognised tags are kept so they are written back out on the next encode.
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
          ReferenceLayerID = input.ReadString();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
