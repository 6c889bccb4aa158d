#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace RSLogServiceDefinition {

  /// <summary>Holder for reflection information generated from RSLogService.proto</summary>
  public static partial class RSLogServiceReflection {

    #region Descriptor
    /// <summary>
    /// Assigned exactly once, by the static constructor, and never written again. If that
    /// constructor throws, the field stays null, but the class is then unusable: every later access
    /// rethrows a TypeInitializationException.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The first read of this property makes the CLR run the static constructor if it has not run
    /// yet. Callers therefore always get the fully built descriptor, and the CLR lets only one
    /// thread run that initialization.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // No null check is needed here: the getter can only run after the static constructor has
      // assigned the field successfully.
      get { return descriptor; }
    }
    #endregion
    #region Generated CLR type info
    /// <summary>
    /// Runs once, before the first use of any static member of this class. All the work happens
    /// here: joining and decoding the literal slices, parsing them as a file descriptor, and
    /// binding each descriptor entry to its CLR type. A failure at any of these steps surfaces as a
    /// type-initialization error rather than a partly built descriptor.
    /// </summary>
    static RSLogServiceReflection() {
      // Each literal is one slice of a single base64 string. A slice means nothing alone; the
      // whole only decodes correctly after string.Concat joins the slices in exactly this order.
      // No slice may be reordered, trimmed or edited by hand, because the decoded bytes are the
      // serialized descriptor itself.
      string[] descriptorData = new string[] {
"ChJSU0xvZ1NlcnZpY2UucHJvdG8SFlJTTG9nU2VydmljZURlZmluaXRpb24i",
"WgoTQXV0aGVudGljYXRlUmVxdWVzdBIPCgdjb21wYW55GAEgASgJEhAKCHVz",
"ZXJuYW1lGAIgASgJEhAKCHBhc3N3b3JkGAMgASgJEg4KBnNlcnZlchgEIAEo",
"CSJYChRBdXRoZW50aWNhdGVSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQK",
"DGVycm9yTWVzc2FnZRgCIAEoCRIZChF0d29GYWN0b3JSZXF1aXJlZBgDIAEo",
"CCJ0ChZWZXJpZnlUd29GYWN0b3JSZXF1ZXN0Eg8KB2NvbXBhbnkYASABKAkS",
"EAoIdXNlcm5hbWUYAiABKAkSEAoIcGFzc3dvcmQYAyABKAkSFQoNdHdvRmFj",
"dG9yQ29kZRgEIAEoCRIOCgZzZXJ2ZXIYBSABKAkihQEKC1JTTG9nU291cmNl",
"EjgKB2FjY291bnQYASABKAsyJS5SU0xvZ1NlcnZpY2VEZWZpbml0aW9uLkFj",
"Y291bnRTb3VyY2VIABIyCgRmaWxlGAIgASgLMiIuUlNMb2dTZXJ2aWNlRGVm",
"aW5pdGlvbi5GaWxlU291cmNlSABCCAoGc291cmNlIh8KDUFjY291bnRTb3Vy",
"Y2USDgoGc2VydmVyGAEgASgJIiIKCkZpbGVTb3VyY2USFAoManNvbkZpbGVQ",
"YXRoGAEgASgJIm0KE0xpc3RQcm9qZWN0c1JlcXVlc3QSMwoGc291cmNlGAEg",
"ASgLMiMuUlNMb2dTZXJ2aWNlRGVmaW5pdGlvbi5SU0xvZ1NvdXJjZRIhChlv",
"bmx5UHJvamVjdHNXaXRoVGVzdEhvbGVzGAIgASgIIlYKEFJTTG9nUHJvamVj",
"dEluZm8SCgoCaWQYASABKAkSDAoEbmFtZRgCIAEoCRIQCghpc01ldHJpYxgD",
"IAEoCBIWCg50b3RhbFRlc3RIb2xlcxgEIAEoBSJ5ChRMaXN0UHJvamVjdHNS",
"ZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgCIAEo",
"CRI6Cghwcm9qZWN0cxgDIAMoCzIoLlJTTG9nU2VydmljZURlZmluaXRpb24u",
"UlNMb2dQcm9qZWN0SW5mbyJeChRMaXN0Qm9yZWhvbGVzUmVxdWVzdBIzCgZz",
"b3VyY2UYASABKAsyIy5SU0xvZ1NlcnZpY2VEZWZpbml0aW9uLlJTTG9nU291",
"cmNlEhEKCXByb2plY3RJZBgCIAEoCSJRCg5QaWV6b21ldGVySW5mbxIKCgJp",
"ZBgBIAEoCRIOCgZudW1iZXIYAiABKAkSIwobZ3JvdW5kd2F0ZXJNZWFzdXJl",
"bWVudENvdW50GAMgASgFIv8CChFSU0xvZ0JvcmVob2xlSW5mbxIKCgJpZBgB",
"IAEoCRIMCgRuYW1lGAIgASgJEhIKBWRlcHRoGAMgASgBSACIAQESFQoIbGF0",
"aXR1ZGUYBCABKAFIAYgBARIWCglsb25naXR1ZGUYBSABKAFIAogBARIWCgll",
"bGV2YXRpb24YBiABKAFIA4gBARIeChZzdHJhdGlncmFwaHlMYXllckNvdW50",
"GAcgASgFEhMKC3NhbXBsZUNvdW50GAggASgFEiwKH2RlZmF1bHREcmlsbGlu",
"Z0dyb3VuZHdhdGVyRGVwdGgYCSABKAFIBIgBARI7CgtwaWV6b21ldGVycxgK",
"IAMoCzImLlJTTG9nU2VydmljZURlZmluaXRpb24uUGllem9tZXRlckluZm9C",
"CAoGX2RlcHRoQgsKCV9sYXRpdHVkZUIMCgpfbG9uZ2l0dWRlQgwKCl9lbGV2",
"YXRpb25CIgogX2RlZmF1bHREcmlsbGluZ0dyb3VuZHdhdGVyRGVwdGgifAoV",
"TGlzdEJvcmVob2xlc1Jlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgSFAoMZXJy",
"b3JNZXNzYWdlGAIgASgJEjwKCWJvcmVob2xlcxgDIAMoCzIpLlJTTG9nU2Vy",
"dmljZURlZmluaXRpb24uUlNMb2dCb3JlaG9sZUluZm8iVAosTGlzdFBpZXpv",
"bWV0ZXJHcm91bmR3YXRlck1lYXN1cmVtZW50c1JlcXVlc3QSDgoGc2VydmVy",
"GAEgASgJEhQKDHBpZXpvbWV0ZXJJZBgCIAEoCSJuChpHcm91bmR3YXRlck1l",
"YXN1cmVtZW50SW5mbxINCgVkZXB0aBgBIAEoARIMCgRkYXRlGAIgASgJEhkK",
"EXdhdGVyTGV2ZWxQcmVzZW50GAMgASgIEhgKEHdlYXRoZXJDb25kaXRpb24Y",
"BCABKAkioAEKLUxpc3RQaWV6b21ldGVyR3JvdW5kd2F0ZXJNZWFzdXJlbWVu",
"dHNSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgC",
"IAEoCRJICgxtZWFzdXJlbWVudHMYAyADKAsyMi5SU0xvZ1NlcnZpY2VEZWZp",
"bml0aW9uLkdyb3VuZHdhdGVyTWVhc3VyZW1lbnRJbmZvIpgBChRHcm91bmR3",
"YXRlclNlbGVjdGlvbhIUCgp1c2VEZWZhdWx0GAEgASgISAASDwoFZGVwdGgY",
"AiABKAFIABJMCgpwaWV6b21ldGVyGAMgASgLMjYuUlNMb2dTZXJ2aWNlRGVm",
"aW5pdGlvbi5QaWV6b21ldGVyR3JvdW5kd2F0ZXJTZWxlY3Rpb25IAEILCglz",
"ZWxlY3Rpb24iRQoeUGllem9tZXRlckdyb3VuZHdhdGVyU2VsZWN0aW9uEhQK",
"DHBpZXpvbWV0ZXJJZBgBIAEoCRINCgVkZXB0aBgCIAEoASJrChJCb3JlaG9s",
"ZUltcG9ydFNwZWMSEgoKYm9yZWhvbGVJZBgBIAEoCRJBCgtncm91bmR3YXRl",
"chgCIAEoCzIsLlJTTG9nU2VydmljZURlZmluaXRpb24uR3JvdW5kd2F0ZXJT",
"ZWxlY3Rpb24i6wMKFkltcG9ydEJvcmVob2xlc1JlcXVlc3QSDwoHbW9kZWxJ",
"RBgBIAEoCRIzCgZzb3VyY2UYAiABKAsyIy5SU0xvZ1NlcnZpY2VEZWZpbml0",
"aW9uLlJTTG9nU291cmNlEhEKCXByb2plY3RJZBgDIAEoCRI9Cglib3JlaG9s",
"ZXMYBCADKAsyKi5SU0xvZ1NlcnZpY2VEZWZpbml0aW9uLkJvcmVob2xlSW1w",
"b3J0U3BlYxJGChJ1bml0TWlzbWF0Y2hQb2xpY3kYBSABKA4yKi5SU0xvZ1Nl",
"cnZpY2VEZWZpbml0aW9uLlVuaXRNaXNtYXRjaFBvbGljeRJGChJtdWx0aVBy",
"b2ZpbGVQb2xpY3kYBiABKA4yKi5SU0xvZ1NlcnZpY2VEZWZpbml0aW9uLk11",
"bHRpUHJvZmlsZVBvbGljeRJEChFhdXRvUHJvZmlsZVBvbGljeRgHIAEoDjIp",
"LlJTTG9nU2VydmljZURlZmluaXRpb24uQXV0b1Byb2ZpbGVQb2xpY3kSQgoQ",
"cHJvZmlsZU1lcmdlTW9kZRgIIAEoDjIoLlJTTG9nU2VydmljZURlZmluaXRp",
"b24uUHJvZmlsZU1lcmdlTW9kZRIfChdzZXRNZWFuUHJvZmlsZUZyb21GaXJz",
"dBgJIAEoCCKLAQoXSW1wb3J0Qm9yZWhvbGVzUmVzcG9uc2USDwoHc3VjY2Vz",
"cxgBIAEoCBIUCgxlcnJvck1lc3NhZ2UYAiABKAkSHAoUaW1wb3J0ZWRQcm9m",
"aWxlTmFtZXMYAyADKAkSGQoRZmFpbGVkQm9yZWhvbGVJZHMYBCADKAkSEAoI",
"d2FybmluZ3MYBSADKAkqpgEKElVuaXRNaXNtYXRjaFBvbGljeRIkCiBVTklU",
"X01JU01BVENIX1BPTElDWV9VTlNQRUNJRklFRBAAEiUKIVVOSVRfTUlTTUFU",
"Q0hfUE9MSUNZX0tFRVBfUFJPSkVDVBABEiQKIFVOSVRfTUlTTUFUQ0hfUE9M",
"SUNZX0FET1BUX1JTTE9HEAISHQoZVU5JVF9NSVNNQVRDSF9QT0xJQ1lfRkFJ",
"TBADKrwBChJNdWx0aVByb2ZpbGVQb2xpY3kSJAogTVVMVElfUFJPRklMRV9Q",
"T0xJQ1lfVU5TUEVDSUZJRUQQABIpCiVNVUxUSV9QUk9GSUxFX1BPTElDWV9F",
"TkFCTEVfSUZfTkVFREVEEAESKQolTVVMVElfUFJPRklMRV9QT0xJQ1lfRkFJ",
"TF9JRl9ESVNBQkxFRBACEioKJk1VTFRJX1BST0ZJTEVfUE9MSUNZX0lNUE9S",
"VF9GSVJTVF9PTkxZEAMqqAEKEUF1dG9Qcm9maWxlUG9saWN5EiMKH0FVVE9f",
"UFJPRklMRV9QT0xJQ1lfVU5TUEVDSUZJRUQQABIcChhBVVRPX1BST0ZJTEVf",
"UE9MSUNZX0tFRVAQARIoCiRBVVRPX1BST0ZJTEVfUE9MSUNZX0VOQUJMRV9J",
"Rl9ORUVERUQQAhImCiJBVVRPX1BST0ZJTEVfUE9MSUNZX0ZBSUxfT05fUFJP",
"TVBUEAMqeQoQUHJvZmlsZU1lcmdlTW9kZRIiCh5QUk9GSUxFX01FUkdFX01P",
"REVfVU5TUEVDSUZJRUQQABIiCh5QUk9GSUxFX01FUkdFX01PREVfUkVQTEFD",
"RV9BTEwQARIdChlQUk9GSUxFX01FUkdFX01PREVfQVBQRU5EEAIy7gUKDFJT",
"TG9nU2VydmljZRJpCgxBdXRoZW50aWNhdGUSKy5SU0xvZ1NlcnZpY2VEZWZp",
"bml0aW9uLkF1dGhlbnRpY2F0ZVJlcXVlc3QaLC5SU0xvZ1NlcnZpY2VEZWZp",
"bml0aW9uLkF1dGhlbnRpY2F0ZVJlc3BvbnNlEm8KD1ZlcmlmeVR3b0ZhY3Rv",
"chIuLlJTTG9nU2VydmljZURlZmluaXRpb24uVmVyaWZ5VHdvRmFjdG9yUmVx",
"dWVzdBosLlJTTG9nU2VydmljZURlZmluaXRpb24uQXV0aGVudGljYXRlUmVz",
"cG9uc2USaQoMTGlzdFByb2plY3RzEisuUlNMb2dTZXJ2aWNlRGVmaW5pdGlv",
"bi5MaXN0UHJvamVjdHNSZXF1ZXN0GiwuUlNMb2dTZXJ2aWNlRGVmaW5pdGlv",
"bi5MaXN0UHJvamVjdHNSZXNwb25zZRJsCg1MaXN0Qm9yZWhvbGVzEiwuUlNM",
"b2dTZXJ2aWNlRGVmaW5pdGlvbi5MaXN0Qm9yZWhvbGVzUmVxdWVzdBotLlJT",
"TG9nU2VydmljZURlZmluaXRpb24uTGlzdEJvcmVob2xlc1Jlc3BvbnNlErQB",
"CiVMaXN0UGllem9tZXRlckdyb3VuZHdhdGVyTWVhc3VyZW1lbnRzEkQuUlNM",
"b2dTZXJ2aWNlRGVmaW5pdGlvbi5MaXN0UGllem9tZXRlckdyb3VuZHdhdGVy",
"TWVhc3VyZW1lbnRzUmVxdWVzdBpFLlJTTG9nU2VydmljZURlZmluaXRpb24u",
"TGlzdFBpZXpvbWV0ZXJHcm91bmR3YXRlck1lYXN1cmVtZW50c1Jlc3BvbnNl",
"EnIKD0ltcG9ydEJvcmVob2xlcxIuLlJTTG9nU2VydmljZURlZmluaXRpb24u",
"SW1wb3J0Qm9yZWhvbGVzUmVxdWVzdBovLlJTTG9nU2VydmljZURlZmluaXRp",
"b24uSW1wb3J0Qm9yZWhvbGVzUmVzcG9uc2ViBnByb3RvMw=="};
      // The empty array means the descriptor depends on no other proto files. The outer
      // GeneratedClrTypeInfo registers the four enum types, no extensions (null), and one entry
      // per message. Each entry is matched by position to the message at the same index in the
      // descriptor, and each name array is matched field by field. For example,
      // AuthenticateRequest binds Company, Username, Password and Server to its first four fields
      // in that order. RSLogSource and GroundwaterSelection each declare one oneof, Source and
      // Selection. RSLogBoreholeInfo lists five oneof names that repeat five of its own field
      // names. Any reordering must therefore stay aligned with the encoded descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(
          string.Concat(descriptorData)),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::RSLogServiceDefinition.UnitMismatchPolicy), typeof(global::RSLogServiceDefinition.MultiProfilePolicy), typeof(global::RSLogServiceDefinition.AutoProfilePolicy), typeof(global::RSLogServiceDefinition.ProfileMergeMode), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.AuthenticateRequest), global::RSLogServiceDefinition.AuthenticateRequest.Parser, new[]{ "Company", "Username", "Password", "Server" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.AuthenticateResponse), global::RSLogServiceDefinition.AuthenticateResponse.Parser, new[]{ "Success", "ErrorMessage", "TwoFactorRequired" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.VerifyTwoFactorRequest), global::RSLogServiceDefinition.VerifyTwoFactorRequest.Parser, new[]{ "Company", "Username", "Password", "TwoFactorCode", "Server" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.RSLogSource), global::RSLogServiceDefinition.RSLogSource.Parser, new[]{ "Account", "File" }, new[]{ "Source" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.AccountSource), global::RSLogServiceDefinition.AccountSource.Parser, new[]{ "Server" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.FileSource), global::RSLogServiceDefinition.FileSource.Parser, new[]{ "JsonFilePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListProjectsRequest), global::RSLogServiceDefinition.ListProjectsRequest.Parser, new[]{ "Source", "OnlyProjectsWithTestHoles" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.RSLogProjectInfo), global::RSLogServiceDefinition.RSLogProjectInfo.Parser, new[]{ "Id", "Name", "IsMetric", "TotalTestHoles" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListProjectsResponse), global::RSLogServiceDefinition.ListProjectsResponse.Parser, new[]{ "Success", "ErrorMessage", "Projects" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListBoreholesRequest), global::RSLogServiceDefinition.ListBoreholesRequest.Parser, new[]{ "Source", "ProjectId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.PiezometerInfo), global::RSLogServiceDefinition.PiezometerInfo.Parser, new[]{ "Id", "Number", "GroundwaterMeasurementCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.RSLogBoreholeInfo), global::RSLogServiceDefinition.RSLogBoreholeInfo.Parser, new[]{ "Id", "Name", "Depth", "Latitude", "Longitude", "Elevation", "StratigraphyLayerCount", "SampleCount", "DefaultDrillingGroundwaterDepth", "Piezometers" }, new[]{ "Depth", "Latitude", "Longitude", "Elevation", "DefaultDrillingGroundwaterDepth" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListBoreholesResponse), global::RSLogServiceDefinition.ListBoreholesResponse.Parser, new[]{ "Success", "ErrorMessage", "Boreholes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListPiezometerGroundwaterMeasurementsRequest), global::RSLogServiceDefinition.ListPiezometerGroundwaterMeasurementsRequest.Parser, new[]{ "Server", "PiezometerId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.GroundwaterMeasurementInfo), global::RSLogServiceDefinition.GroundwaterMeasurementInfo.Parser, new[]{ "Depth", "Date", "WaterLevelPresent", "WeatherCondition" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ListPiezometerGroundwaterMeasurementsResponse), global::RSLogServiceDefinition.ListPiezometerGroundwaterMeasurementsResponse.Parser, new[]{ "Success", "ErrorMessage", "Measurements" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.GroundwaterSelection), global::RSLogServiceDefinition.GroundwaterSelection.Parser, new[]{ "UseDefault", "Depth", "Piezometer" }, new[]{ "Selection" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.PiezometerGroundwaterSelection), global::RSLogServiceDefinition.PiezometerGroundwaterSelection.Parser, new[]{ "PiezometerId", "Depth" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.BoreholeImportSpec), global::RSLogServiceDefinition.BoreholeImportSpec.Parser, new[]{ "BoreholeId", "Groundwater" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ImportBoreholesRequest), global::RSLogServiceDefinition.ImportBoreholesRequest.Parser, new[]{ "ModelID", "Source", "ProjectId", "Boreholes", "UnitMismatchPolicy", "MultiProfilePolicy", "AutoProfilePolicy", "ProfileMergeMode", "SetMeanProfileFromFirst" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RSLogServiceDefinition.ImportBoreholesResponse), global::RSLogServiceDefinition.ImportBoreholesResponse.Parser, new[]{ "Success", "ErrorMessage", "ImportedProfileNames", "FailedBoreholeIds", "Warnings" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
