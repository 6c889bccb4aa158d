#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace CommonMessages {

  /// <summary>Holder for reflection information generated from CommonMessages.proto</summary>
  public static class CommonMessagesReflection {

    #region Descriptor
    /// <summary>File descriptor for CommonMessages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this first forces the static constructor to run, so it returns the built
      // descriptor; if construction threw, every access raises TypeInitializationException for the
      // rest of the process.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor below, and never reassigned afterwards by any code
    /// shown.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this exactly once, under its type-initialization lock, so concurrent first
    /// readers of Descriptor all see the same instance.
    /// </summary>
    static CommonMessagesReflection() {
      // The pieces are joined only so the text fits on source lines, then decoded as one Base64
      // string; any corrupt character makes FromBase64String throw FormatException, which aborts
      // type initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChRDb21tb25NZXNzYWdlcy5wcm90bxIOQ29tbW9uTWVzc2FnZXMi8AEKDVBy",
            "b3BlcnR5VmFsdWUSFQoLZG91YmxlVmFsdWUYASABKAFIABIUCgpmbG9hdFZh",
            "bHVlGAIgASgCSAASEgoIaW50VmFsdWUYAyABKAVIABITCglsb25nVmFsdWUY",
            "BCABKANIABITCgl1aW50VmFsdWUYBSABKA1IABIUCgp1bG9uZ1ZhbHVlGAYg",
            "ASgESAASEwoJYm9vbFZhbHVlGAcgASgISAASFQoLc3RyaW5nVmFsdWUYCCAB",
            "KAlIABIUCgpieXRlc1ZhbHVlGAkgASgMSAASEwoJZW51bVZhbHVlGAogASgJ",
            "SABCBwoFdmFsdWUiagoSU2V0UHJvcGVydHlSZXF1ZXN0EhAKCG9iamVjdElk",
            "GAEgASgJEhQKDHByb3BlcnR5TmFtZRgCIAEoCRIsCgV2YWx1ZRgDIAEoCzId",
            "LkNvbW1vbk1lc3NhZ2VzLlByb3BlcnR5VmFsdWUiFQoTU2V0UHJvcGVydHlS",
            "ZXNwb25zZSI8ChJHZXRQcm9wZXJ0eVJlcXVlc3QSEAoIb2JqZWN0SWQYASAB",
            "KAkSFAoMcHJvcGVydHlOYW1lGAIgASgJIkMKE0dldFByb3BlcnR5UmVzcG9u",
            "c2USLAoFdmFsdWUYASABKAsyHS5Db21tb25NZXNzYWdlcy5Qcm9wZXJ0eVZh",
            "bHVlIjIKD1NldENvbG9yUmVxdWVzdBIQCghvYmplY3RJZBgBIAEoCRINCgV2",
            "YWx1ZRgCIAEoDCISChBTZXRDb2xvclJlc3BvbnNlIiMKD0dldENvbG9yUmVx",
            "dWVzdBIQCghvYmplY3RJZBgBIAEoCSIhChBHZXRDb2xvclJlc3BvbnNlEg0K",
            "BXZhbHVlGAEgASgMImwKG1NldFByb3BlcnR5SW5Qcm9qZWN0UmVxdWVzdBIR",
            "Cglwcm9qZWN0SWQYASABKAkSOgoOc2V0UHJvcFJlcXVlc3QYAiABKAsyIi5D",
            "b21tb25NZXNzYWdlcy5TZXRQcm9wZXJ0eVJlcXVlc3QibAobR2V0UHJvcGVy",
            "dHlJblByb2plY3RSZXF1ZXN0EhEKCXByb2plY3RJZBgBIAEoCRI6Cg5nZXRQ",
            "cm9wUmVxdWVzdBgCIAEoCzIiLkNvbW1vbk1lc3NhZ2VzLkdldFByb3BlcnR5",
            "UmVxdWVzdCJnChhTZXRDb2xvckluUHJvamVjdFJlcXVlc3QSEQoJcHJvamVj",
            "dElkGAEgASgJEjgKD3NldENvbG9yUmVxdWVzdBgCIAEoCzIfLkNvbW1vbk1l",
            "c3NhZ2VzLlNldENvbG9yUmVxdWVzdCJnChhHZXRDb2xvckluUHJvamVjdFJl",
            "cXVlc3QSEQoJcHJvamVjdElkGAEgASgJEjgKD2dldENvbG9yUmVxdWVzdBgC",
            "IAEoCzIfLkNvbW1vbk1lc3NhZ2VzLkdldENvbG9yUmVxdWVzdGIGcHJvdG8z"));
      // The empty array means the schema depends on no other descriptor files, and the outer nulls
      // mean no file-level enums or extensions. The thirteen entries bind by position to the
      // messages in the descriptor, so their order and property-name spellings must stay in step
      // with the message classes. PropertyValue is the only entry with a oneof, "Value", which
      // groups its ten typed fields so that setting one clears the rest. SetPropertyResponse and
      // SetColorResponse pass null names because they have no fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.PropertyValue), global::CommonMessages.PropertyValue.Parser, new[]{ "DoubleValue", "FloatValue", "IntValue", "LongValue", "UintValue", "UlongValue", "BoolValue", "StringValue", "BytesValue", "EnumValue" }, new[]{ "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetPropertyRequest), global::CommonMessages.SetPropertyRequest.Parser, new[]{ "ObjectId", "PropertyName", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetPropertyResponse), global::CommonMessages.SetPropertyResponse.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetPropertyRequest), global::CommonMessages.GetPropertyRequest.Parser, new[]{ "ObjectId", "PropertyName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetPropertyResponse), global::CommonMessages.GetPropertyResponse.Parser, new[]{ "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetColorRequest), global::CommonMessages.SetColorRequest.Parser, new[]{ "ObjectId", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetColorResponse), global::CommonMessages.SetColorResponse.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetColorRequest), global::CommonMessages.GetColorRequest.Parser, new[]{ "ObjectId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetColorResponse), global::CommonMessages.GetColorResponse.Parser, new[]{ "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetPropertyInProjectRequest), global::CommonMessages.SetPropertyInProjectRequest.Parser, new[]{ "ProjectId", "SetPropRequest" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetPropertyInProjectRequest), global::CommonMessages.GetPropertyInProjectRequest.Parser, new[]{ "ProjectId", "GetPropRequest" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.SetColorInProjectRequest), global::CommonMessages.SetColorInProjectRequest.Parser, new[]{ "ProjectId", "SetColorRequest" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::CommonMessages.GetColorInProjectRequest), global::CommonMessages.GetColorInProjectRequest.Parser, new[]{ "ProjectId", "GetColorRequest" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
