#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ProfileServiceDefinition {

  /// <summary>Holder for reflection information of the profile service messages</summary>
  public static class ProfileServiceReflection {

    #region File descriptor
    /// <summary>
    /// Backing store for Descriptor, assigned in the static constructor and nowhere else in the
    /// class. Its nullable type is never seen as null through Descriptor. The runtime runs the
    /// static constructor before the getter can execute, and that constructor either assigns the
    /// field or throws.
    /// </summary>
    private static pbr::FileDescriptor? descriptor;
    /// <summary>
    /// Reading this property is one way to trigger the static constructor, and every read returns
    /// the same instance. If the constructor threw, this read and every later one raise
    /// TypeInitializationException rather than returning null. Callers therefore get either a fully
    /// built descriptor or an exception, and never an empty value.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    /// <summary>
    /// The runtime runs this at most once and guards it with its own locking, so two threads
    /// reading Descriptor at the same moment cannot build two descriptors. The steps must stay in
    /// this order. The bytes have to be decoded before FromGeneratedCode can parse them, and the
    /// field is assigned only after parsing returns. A failure in either step therefore leaves the
    /// field unset and makes the whole class unusable, rather than exposing a partial descriptor.
    /// </summary>
    static ProfileServiceReflection() {
      // The pieces are joined into one string before decoding, so where a piece ends carries no
      // meaning; only the full sequence of characters matters, and pieces can be split differently
      // without changing the bytes. Base64 yields 3 bytes for every 4 characters. Each full
      // 60-character piece here therefore contributes 45 bytes, and the shorter 32-character final
      // piece contributes 24. Convert.FromBase64String throws FormatException on an invalid
      // character or a bad total length, and that exception escapes the static constructor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChRQcm9maWxlU2VydmljZS5wcm90bxIYUHJvZmlsZVNlcnZpY2VEZWZpbml0",
            "aW9uIiYKE0xpc3RQcm9maWxlc1JlcXVlc3QSDwoHbW9kZWxJRBgBIAEoCSJa",
            "CgxQcm9maWxlRW50cnkSDAoEbmFtZRgBIAEoCRIQCghpc0FjdGl2ZRgCIAEo",
            "CBISCgpsYXllckNvdW50GAMgASgFEhYKDnRvdGFsVGhpY2tuZXNzGAQgASgB",
            "IncKFExpc3RQcm9maWxlc1Jlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgSFAoM",
            "ZXJyb3JNZXNzYWdlGAIgASgJEjgKCHByb2ZpbGVzGAMgAygLMiYuUHJvZmls",
            "ZVNlcnZpY2VEZWZpbml0aW9uLlByb2ZpbGVFbnRyeSIqChdHZXRBY3RpdmVQ",
            "cm9maWxlUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJIoIBChhHZXRBY3RpdmVQ",
            "cm9maWxlUmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIUCgxlcnJvck1lc3Nh",
            "Z2UYAiABKAkSEwoLcHJvZmlsZU5hbWUYAyABKAkSEgoKbGF5ZXJDb3VudBgE",
            "IAEoBRIWCg50b3RhbFRoaWNrbmVzcxgFIAEoASI/ChdTZXRBY3RpdmVQcm9m",
            "aWxlUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJEhMKC3Byb2ZpbGVOYW1lGAIg",
            "ASgJIkEKGFNldEFjdGl2ZVByb2ZpbGVSZXNwb25zZRIPCgdzdWNjZXNzGAEg",
            "ASgIEhQKDGVycm9yTWVzc2FnZRgCIAEoCSI9ChVMaXN0U29pbExheWVyc1Jl",
            "cXVlc3QSDwoHbW9kZWxJRBgBIAEoCRITCgtwcm9maWxlTmFtZRgCIAEoCSJX",
            "Cg5Tb2lsTGF5ZXJFbnRyeRIPCgdsYXllcklEGAEgASgJEhMKC2luZGV4MUJh",
            "c2VkGAIgASgFEgwKBG5hbWUYAyABKAkSEQoJdGhpY2tuZXNzGAQgASgBIo4B",
            "ChZMaXN0U29pbExheWVyc1Jlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgSFAoM",
            "ZXJyb3JNZXNzYWdlGAIgASgJEhMKC3Byb2ZpbGVOYW1lGAMgASgJEjgKBmxh",
            "eWVycxgEIAMoCzIoLlByb2ZpbGVTZXJ2aWNlRGVmaW5pdGlvbi5Tb2lsTGF5",
            "ZXJFbnRyeSI+ChZHZXRCZWRyb2NrTGF5ZXJSZXF1ZXN0Eg8KB21vZGVsSUQY",
            "ASABKAkSEwoLcHJvZmlsZU5hbWUYAiABKAkiRQoRQmVkcm9ja0xheWVyRW50",
            "cnkSDwoHbGF5ZXJJRBgBIAEoCRIMCgRuYW1lGAIgASgJEhEKCXRoaWNrbmVz",
            "cxgDIAEoASKTAQoXR2V0QmVkcm9ja0xheWVyUmVzcG9uc2USDwoHc3VjY2Vz",
            "cxgBIAEoCBIUCgxlcnJvck1lc3NhZ2UYAiABKAkSEwoLcHJvZmlsZU5hbWUY",
            "AyABKAkSPAoHYmVkcm9jaxgEIAEoCzIrLlByb2ZpbGVTZXJ2aWNlRGVmaW5p",
            "dGlvbi5CZWRyb2NrTGF5ZXJFbnRyeSI8ChRDcmVhdGVQcm9maWxlUmVxdWVz",
            "dBIPCgdtb2RlbElEGAEgASgJEhMKC3Byb2ZpbGVOYW1lGAIgASgJIlMKFUNy",
            "ZWF0ZVByb2ZpbGVSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9y",
            "TWVzc2FnZRgCIAEoCRITCgtwcm9maWxlTmFtZRgDIAEoCSI6ChJDb3B5UHJv",
            "ZmlsZVJlcXVlc3QSDwoHbW9kZWxJRBgBIAEoCRITCgtwcm9maWxlTmFtZRgC",
            "IAEoCSJRChNDb3B5UHJvZmlsZVJlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgS",
            "FAoMZXJyb3JNZXNzYWdlGAIgASgJEhMKC3Byb2ZpbGVOYW1lGAMgASgJIjwK",
            "FERlbGV0ZVByb2ZpbGVSZXF1ZXN0Eg8KB21vZGVsSUQYASABKAkSEwoLcHJv",
            "ZmlsZU5hbWUYAiABKAkidQoVRGVsZXRlUHJvZmlsZVJlc3BvbnNlEg8KB3N1",
            "Y2Nlc3MYASABKAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJEhoKEmRlbGV0ZWRQ",
            "cm9maWxlTmFtZRgDIAEoCRIZChFhY3RpdmVQcm9maWxlTmFtZRgEIAEoCSJF",
            "ChpSZW5hbWVBY3RpdmVQcm9maWxlUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJ",
            "EhYKDm5ld1Byb2ZpbGVOYW1lGAIgASgJIlkKG1JlbmFtZUFjdGl2ZVByb2Zp",
            "bGVSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgC",
            "IAEoCRITCgtwcm9maWxlTmFtZRgDIAEoCSI+ChZHZXRPdXRwdXREZXB0aHNS",
            "ZXF1ZXN0Eg8KB21vZGVsSUQYASABKAkSEwoLcHJvZmlsZU5hbWUYAiABKAki",
            "ZQoXR2V0T3V0cHV0RGVwdGhzUmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIU",
            "CgxlcnJvck1lc3NhZ2UYAiABKAkSEwoLcHJvZmlsZU5hbWUYAyABKAkSDgoG",
            "ZGVwdGhzGAQgAygBIk4KFlNldE91dHB1dERlcHRoc1JlcXVlc3QSDwoHbW9k",
            "ZWxJRBgBIAEoCRITCgtwcm9maWxlTmFtZRgCIAEoCRIOCgZkZXB0aHMYAyAD",
            "KAEiVQoXU2V0T3V0cHV0RGVwdGhzUmVzcG9uc2USDwoHc3VjY2VzcxgBIAEo",
            "CBIUCgxlcnJvck1lc3NhZ2UYAiABKAkSEwoLcHJvZmlsZU5hbWUYAyABKAky",
            "pwoKDlByb2ZpbGVTZXJ2aWNlEm0KDExpc3RQcm9maWxlcxItLlByb2ZpbGVT",
            "ZXJ2aWNlRGVmaW5pdGlvbi5MaXN0UHJvZmlsZXNSZXF1ZXN0Gi4uUHJvZmls",
            "ZVNlcnZpY2VEZWZpbml0aW9uLkxpc3RQcm9maWxlc1Jlc3BvbnNlEnkKEEdl",
            "dEFjdGl2ZVByb2ZpbGUSMS5Qcm9maWxlU2VydmljZURlZmluaXRpb24uR2V0",
            "QWN0aXZlUHJvZmlsZVJlcXVlc3QaMi5Qcm9maWxlU2VydmljZURlZmluaXRp",
            "b24uR2V0QWN0aXZlUHJvZmlsZVJlc3BvbnNlEnkKEFNldEFjdGl2ZVByb2Zp",
            "bGUSMS5Qcm9maWxlU2VydmljZURlZmluaXRpb24uU2V0QWN0aXZlUHJvZmls",
            "ZVJlcXVlc3QaMi5Qcm9maWxlU2VydmljZURlZmluaXRpb24uU2V0QWN0aXZl",
            "UHJvZmlsZVJlc3BvbnNlEnMKDkxpc3RTb2lsTGF5ZXJzEi8uUHJvZmlsZVNl",
            "cnZpY2VEZWZpbml0aW9uLkxpc3RTb2lsTGF5ZXJzUmVxdWVzdBowLlByb2Zp",
            "bGVTZXJ2aWNlRGVmaW5pdGlvbi5MaXN0U29pbExheWVyc1Jlc3BvbnNlEnYK",
            "D0dldEJlZHJvY2tMYXllchIwLlByb2ZpbGVTZXJ2aWNlRGVmaW5pdGlvbi5H",
            "ZXRCZWRyb2NrTGF5ZXJSZXF1ZXN0GjEuUHJvZmlsZVNlcnZpY2VEZWZpbml0",
            "aW9uLkdldEJlZHJvY2tMYXllclJlc3BvbnNlEnAKDUNyZWF0ZVByb2ZpbGUS",
            "Li5Qcm9maWxlU2VydmljZURlZmluaXRpb24uQ3JlYXRlUHJvZmlsZVJlcXVl",
            "c3QaLy5Qcm9maWxlU2VydmljZURlZmluaXRpb24uQ3JlYXRlUHJvZmlsZVJl",
            "c3BvbnNlEmoKC0NvcHlQcm9maWxlEiwuUHJvZmlsZVNlcnZpY2VEZWZpbml0",
            "aW9uLkNvcHlQcm9maWxlUmVxdWVzdBotLlByb2ZpbGVTZXJ2aWNlRGVmaW5p",
            "dGlvbi5Db3B5UHJvZmlsZVJlc3BvbnNlEnAKDURlbGV0ZVByb2ZpbGUSLi5Q",
            "cm9maWxlU2VydmljZURlZmluaXRpb24uRGVsZXRlUHJvZmlsZVJlcXVlc3Qa",
            "Ly5Qcm9maWxlU2VydmljZURlZmluaXRpb24uRGVsZXRlUHJvZmlsZVJlc3Bv",
            "bnNlEoIBChNSZW5hbWVBY3RpdmVQcm9maWxlEjQuUHJvZmlsZVNlcnZpY2VE",
            "ZWZpbml0aW9uLlJlbmFtZUFjdGl2ZVByb2ZpbGVSZXF1ZXN0GjUuUHJvZmls",
            "ZVNlcnZpY2VEZWZpbml0aW9uLlJlbmFtZUFjdGl2ZVByb2ZpbGVSZXNwb25z",
            "ZRJ2Cg9HZXRPdXRwdXREZXB0aHMSMC5Qcm9maWxlU2VydmljZURlZmluaXRp",
            "b24uR2V0T3V0cHV0RGVwdGhzUmVxdWVzdBoxLlByb2ZpbGVTZXJ2aWNlRGVm",
            "aW5pdGlvbi5HZXRPdXRwdXREZXB0aHNSZXNwb25zZRJ2Cg9TZXRPdXRwdXRE",
            "ZXB0aHMSMC5Qcm9maWxlU2VydmljZURlZmluaXRpb24uU2V0T3V0cHV0RGVw",
            "dGhzUmVxdWVzdBoxLlByb2ZpbGVTZXJ2aWNlRGVmaW5pdGlvbi5TZXRPdXRw",
            "dXREZXB0aHNSZXNwb25zZWIGcHJvdG8z"));
      // The empty dependency array declares that the schema imports no other descriptor files. The
      // outer GeneratedClrTypeInfo passes null for top-level enums and extensions, so it carries
      // only the 25 message entries. The library pairs these entries by position with the messages
      // declared in the bytes, and pairs each name array by position with that message's fields.
      // For example, ProfileEntry's four names bind Name to its first field and TotalThickness to
      // its fourth. Adding, removing or reordering an entry without matching bytes breaks this
      // pairing. In each entry, the four trailing nulls mean no oneofs, nested enums, extensions
      // or nested messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.ListProfilesRequest), global::ProfileServiceDefinition.ListProfilesRequest.Parser, new[]{ "ModelID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.ProfileEntry), global::ProfileServiceDefinition.ProfileEntry.Parser, new[]{ "Name", "IsActive", "LayerCount", "TotalThickness" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.ListProfilesResponse), global::ProfileServiceDefinition.ListProfilesResponse.Parser, new[]{ "Success", "ErrorMessage", "Profiles" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetActiveProfileRequest), global::ProfileServiceDefinition.GetActiveProfileRequest.Parser, new[]{ "ModelID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetActiveProfileResponse), global::ProfileServiceDefinition.GetActiveProfileResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "LayerCount", "TotalThickness" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.SetActiveProfileRequest), global::ProfileServiceDefinition.SetActiveProfileRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.SetActiveProfileResponse), global::ProfileServiceDefinition.SetActiveProfileResponse.Parser, new[]{ "Success", "ErrorMessage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.ListSoilLayersRequest), global::ProfileServiceDefinition.ListSoilLayersRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.SoilLayerEntry), global::ProfileServiceDefinition.SoilLayerEntry.Parser, new[]{ "LayerID", "Index1Based", "Name", "Thickness" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.ListSoilLayersResponse), global::ProfileServiceDefinition.ListSoilLayersResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "Layers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetBedrockLayerRequest), global::ProfileServiceDefinition.GetBedrockLayerRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.BedrockLayerEntry), global::ProfileServiceDefinition.BedrockLayerEntry.Parser, new[]{ "LayerID", "Name", "Thickness" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetBedrockLayerResponse), global::ProfileServiceDefinition.GetBedrockLayerResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "Bedrock" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.CreateProfileRequest), global::ProfileServiceDefinition.CreateProfileRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.CreateProfileResponse), global::ProfileServiceDefinition.CreateProfileResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.CopyProfileRequest), global::ProfileServiceDefinition.CopyProfileRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.CopyProfileResponse), global::ProfileServiceDefinition.CopyProfileResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.DeleteProfileRequest), global::ProfileServiceDefinition.DeleteProfileRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.DeleteProfileResponse), global::ProfileServiceDefinition.DeleteProfileResponse.Parser, new[]{ "Success", "ErrorMessage", "DeletedProfileName", "ActiveProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.RenameActiveProfileRequest), global::ProfileServiceDefinition.RenameActiveProfileRequest.Parser, new[]{ "ModelID", "NewProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.RenameActiveProfileResponse), global::ProfileServiceDefinition.RenameActiveProfileResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetOutputDepthsRequest), global::ProfileServiceDefinition.GetOutputDepthsRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.GetOutputDepthsResponse), global::ProfileServiceDefinition.GetOutputDepthsResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "Depths" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.SetOutputDepthsRequest), global::ProfileServiceDefinition.SetOutputDepthsRequest.Parser, new[]{ "ModelID", "ProfileName", "Depths" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ProfileServiceDefinition.SetOutputDepthsResponse), global::ProfileServiceDefinition.SetOutputDepthsResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
