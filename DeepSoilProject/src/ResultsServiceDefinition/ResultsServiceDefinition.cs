#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ResultsServiceDefinition {

  /// <summary>Holder for reflection information generated from ResultsService.proto</summary>
  public static class ResultsServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for ResultsService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the descriptor built in the static constructor, so it is never null once the class
      // is initialised. Reflection-based code, such as JSON formatting or type registries, reaches
      // every message and enum of this service through this property.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never changed afterwards. The runtime runs that
    /// constructor once and thread-safely before the first access.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Builds the file descriptor once per process. If the embedded data cannot be decoded or
    /// parsed, the exception surfaces as a TypeInitializationException, and every later use of this
    /// class fails too.
    /// </summary>
    static ResultsServiceReflection() {
      // The serialized descriptor is kept as base64 split into string pieces and joined with
      // string.Concat before decoding. It must be exactly the bytes that match the message classes
      // listed below. Editing it by hand, or regenerating only one of the two files, leaves the
      // descriptor and the classes out of step.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChRSZXN1bHRzU2VydmljZS5wcm90bxIYUmVzdWx0c1NlcnZpY2VEZWZpbml0",
            "aW9uIigKFUdldFJlc3VsdHNSb290UmVxdWVzdBIPCgdtb2RlbElEGAEgASgJ",
            "IlQKFkdldFJlc3VsdHNSb290UmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIU",
            "CgxlcnJvck1lc3NhZ2UYAiABKAkSEwoLcmVzdWx0c1Jvb3QYAyABKAkiWAoa",
            "TGlzdFJlc3VsdERhdGFiYXNlc1JlcXVlc3QSDwoHbW9kZWxJRBgBIAEoCRIT",
            "Cgtwcm9maWxlTmFtZRgCIAEoCRIUCgxvbmx5RXhpc3RpbmcYAyABKAgihAEK",
            "G0xpc3RSZXN1bHREYXRhYmFzZXNSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgI",
            "EhQKDGVycm9yTWVzc2FnZRgCIAEoCRI+CgdlbnRyaWVzGAMgAygLMi0uUmVz",
            "dWx0c1NlcnZpY2VEZWZpbml0aW9uLlJlc3VsdERhdGFiYXNlRW50cnkizgYK",
            "E1Jlc3VsdERhdGFiYXNlRW50cnkSEwoLcHJvZmlsZU5hbWUYASABKAkSEgoK",
            "bW90aW9uTmFtZRgCIAEoCRI4Cgptb3Rpb25UeXBlGAMgASgOMiQuUmVzdWx0",
            "c1NlcnZpY2VEZWZpbml0aW9uLk1vdGlvblR5cGUSGQoRcmVzdWx0c0ZvbGRl",
            "clBhdGgYBCABKAkSGgoScmVzdWx0RGF0YWJhc2VQYXRoGAUgASgJEhwKFHJl",
            "c3VsdERhdGFiYXNlRXhpc3RzGAYgASgIEicKH2NvbXBsZW1lbnRhcnlSZXN1",
            "bHREYXRhYmFzZVBhdGgYByABKAkSKQohY29tcGxlbWVudGFyeVJlc3VsdERh",
            "dGFiYXNlRXhpc3RzGAggASgIEhUKDWlucHV0RmlsZVBhdGgYCSABKAkSFwoP",
            "aW5wdXRGaWxlRXhpc3RzGAogASgIEh0KFXN0cmFpbkNvbnZlcmdlbmNlUGF0",
            "aBgLIAEoCRIfChdzdHJhaW5Db252ZXJnZW5jZUV4aXN0cxgMIAEoCBIiChpz",
            "dHJhaW5Ob25Db252ZXJnZW5jZUlkUGF0aBgNIAEoCRIiChpzdHJhaW5Ob25D",
            "b252ZXJnZW5jZUV4aXN0cxgOIAEoCBImCh5kZWNvbnZvbHV0aW9uQmVkcm9j",
            "a01vdGlvblBhdGgYDyABKAkSKAogZGVjb252b2x1dGlvbkJlZHJvY2tNb3Rp",
            "b25FeGlzdHMYECABKAgSMworZGVjb252b2x1dGlvbkJlZHJvY2tGYXNUcmFu",
            "c2ZlckZ1bmN0aW9uUGF0aBgRIAEoCRI1Ci1kZWNvbnZvbHV0aW9uQmVkcm9j",
            "a0Zhc1RyYW5zZmVyRnVuY3Rpb25FeGlzdHMYEiABKAgSWAoXZGVjb252b2x1",
            "dGlvbkxheWVyRmlsZXMYEyADKAsyNy5SZXN1bHRzU2VydmljZURlZmluaXRp",
            "b24uRGVjb252b2x1dGlvbkxheWVyUmVzdWx0RmlsZXMSHgoWdG9wT2ZSb2Nr",
            "T3V0cHV0RW5hYmxlZBgUIAEoCBIYChB0b3BPZlJvY2tMYXllcklEGBUgASgJ",
            "EiEKGXRvcE9mUm9ja0xheWVySW5kZXgxQmFzZWQYFiABKAUiWAocR2V0UmVz",
            "dWx0RGF0YWJhc2VQYXRoUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJEhMKC3By",
            "b2ZpbGVOYW1lGAIgASgJEhIKCm1vdGlvbk5hbWUYAyABKAkihAEKHUdldFJl",
            "c3VsdERhdGFiYXNlUGF0aFJlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgSFAoM",
            "ZXJyb3JNZXNzYWdlGAIgASgJEjwKBWVudHJ5GAMgASgLMi0uUmVzdWx0c1Nl",
            "cnZpY2VEZWZpbml0aW9uLlJlc3VsdERhdGFiYXNlRW50cnkitQEKHURlY29u",
            "dm9sdXRpb25MYXllclJlc3VsdEZpbGVzEhIKCmxheWVySW5kZXgYASABKAUS",
            "FwoPbGF5ZXJNb3Rpb25QYXRoGAIgASgJEhkKEWxheWVyTW90aW9uRXhpc3Rz",
            "GAMgASgIEiQKHGxheWVyRmFzVHJhbnNmZXJGdW5jdGlvblBhdGgYBCABKAkS",
            "JgoebGF5ZXJGYXNUcmFuc2ZlckZ1bmN0aW9uRXhpc3RzGAUgASgIIncKCURh",
            "dGFUYWJsZRIPCgdjb2x1bW5zGAEgAygJEhMKC2NvbHVtblVuaXRzGAIgAygJ",
            "EjIKBGRhdGEYAyADKAsyJC5SZXN1bHRzU2VydmljZURlZmluaXRpb24uRGF0",
            "YUNvbHVtbhIQCghyb3dDb3VudBgEIAEoBSIcCgpEYXRhQ29sdW1uEg4KBnZh",
            "bHVlcxgBIAMoASJsCh9HZXRMYXllclRpbWVIaXN0b3J5VGFibGVSZXF1ZXN0",
            "Eg8KB21vZGVsSUQYASABKAkSEwoLcHJvZmlsZU5hbWUYAiABKAkSEgoKbW90",
            "aW9uTmFtZRgDIAEoCRIPCgdsYXllcklEGAQgASgJIo8BCiBHZXRMYXllclRp",
            "bWVIaXN0b3J5VGFibGVSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVy",
            "cm9yTWVzc2FnZRgCIAEoCRIyCgV0YWJsZRgDIAEoCzIjLlJlc3VsdHNTZXJ2",
            "aWNlRGVmaW5pdGlvbi5EYXRhVGFibGUSEAoId2FybmluZ3MYBCADKAkiWQod",
            "R2V0UHJvZmlsZVJlc3VsdHNUYWJsZVJlcXVlc3QSDwoHbW9kZWxJRBgBIAEo",
            "CRITCgtwcm9maWxlTmFtZRgCIAEoCRISCgptb3Rpb25OYW1lGAMgASgJIo0B",
            "Ch5HZXRQcm9maWxlUmVzdWx0c1RhYmxlUmVzcG9uc2USDwoHc3VjY2VzcxgB",
            "IAEoCBIUCgxlcnJvck1lc3NhZ2UYAiABKAkSMgoFdGFibGUYAyABKAsyIy5S",
            "ZXN1bHRzU2VydmljZURlZmluaXRpb24uRGF0YVRhYmxlEhAKCHdhcm5pbmdz",
            "GAQgAygJIp0BChZHZXRSZXN1bHRTZXJpZXNSZXF1ZXN0Eg8KB21vZGVsSUQY",
            "ASABKAkSEwoLcHJvZmlsZU5hbWUYAiABKAkSEgoKbW90aW9uTmFtZRgDIAEo",
            "CRI4CgRraW5kGAQgASgOMiouUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9uLlJl",
            "c3VsdFNlcmllc0tpbmQSDwoHbGF5ZXJJRBgFIAEoCSKGAQoXR2V0UmVzdWx0",
            "U2VyaWVzUmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIUCgxlcnJvck1lc3Nh",
            "Z2UYAiABKAkSMgoFdGFibGUYAyABKAsyIy5SZXN1bHRzU2VydmljZURlZmlu",
            "aXRpb24uRGF0YVRhYmxlEhAKCHdhcm5pbmdzGAQgAygJIlwKIEdldFN0cmFp",
            "bkNvbnZlcmdlbmNlVGFibGVSZXF1ZXN0Eg8KB21vZGVsSUQYASABKAkSEwoL",
            "cHJvZmlsZU5hbWUYAiABKAkSEgoKbW90aW9uTmFtZRgDIAEoCSKQAQohR2V0",
            "U3RyYWluQ29udmVyZ2VuY2VUYWJsZVJlc3BvbnNlEg8KB3N1Y2Nlc3MYASAB",
            "KAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJEjIKBXRhYmxlGAMgASgLMiMuUmVz",
            "dWx0c1NlcnZpY2VEZWZpbml0aW9uLkRhdGFUYWJsZRIQCgh3YXJuaW5ncxgE",
            "IAMoCSJfCiNHZXRSZWFsVGltZURpc3BsYWNlbWVudFRhYmxlUmVxdWVzdBIP",
            "Cgdtb2RlbElEGAEgASgJEhMKC3Byb2ZpbGVOYW1lGAIgASgJEhIKCm1vdGlv",
            "bk5hbWUYAyABKAkikwEKJEdldFJlYWxUaW1lRGlzcGxhY2VtZW50VGFibGVS",
            "ZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgCIAEo",
            "CRIyCgV0YWJsZRgDIAEoCzIjLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5E",
            "YXRhVGFibGUSEAoId2FybmluZ3MYBCADKAkiPwoXTGlzdFJlc3VsdExheWVy",
            "c1JlcXVlc3QSDwoHbW9kZWxJRBgBIAEoCRITCgtwcm9maWxlTmFtZRgCIAEo",
            "CSJbChBSZXN1bHRMYXllckVudHJ5Eg8KB2xheWVySUQYASABKAkSEwoLaW5k",
            "ZXgxQmFzZWQYAiABKAUSDAoEbmFtZRgDIAEoCRITCgtpc1RvcE9mUm9jaxgE",
            "IAEoCCKSAQoYTGlzdFJlc3VsdExheWVyc1Jlc3BvbnNlEg8KB3N1Y2Nlc3MY",
            "ASABKAgSFAoMZXJyb3JNZXNzYWdlGAIgASgJEhMKC3Byb2ZpbGVOYW1lGAMg",
            "ASgJEjoKBmxheWVycxgEIAMoCzIqLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlv",
            "bi5SZXN1bHRMYXllckVudHJ5IisKGExpc3RSZXN1bHRNb3Rpb25zUmVxdWVz",
            "dBIPCgdtb2RlbElEGAEgASgJInsKEVJlc3VsdE1vdGlvbkVudHJ5EhIKCm1v",
            "dGlvbk5hbWUYASABKAkSOAoKbW90aW9uVHlwZRgCIAEoDjIkLlJlc3VsdHNT",
            "ZXJ2aWNlRGVmaW5pdGlvbi5Nb3Rpb25UeXBlEhgKEHNvdXJjZU1vdGlvbk5h",
            "bWUYAyABKAkigAEKGUxpc3RSZXN1bHRNb3Rpb25zUmVzcG9uc2USDwoHc3Vj",
            "Y2VzcxgBIAEoCBIUCgxlcnJvck1lc3NhZ2UYAiABKAkSPAoHbW90aW9ucxgD",
            "IAMoCzIrLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5SZXN1bHRNb3Rpb25F",
            "bnRyeSI/ChhFeHBvcnRSZXBvcnRUb1BkZlJlcXVlc3QSDwoHbW9kZWxJRBgB",
            "IAEoCRISCgpvdXRwdXRQYXRoGAIgASgJIlYKGUV4cG9ydFJlcG9ydFRvUGRm",
            "UmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIUCgxlcnJvck1lc3NhZ2UYAiAB",
            "KAkSEgoKb3V0cHV0UGF0aBgDIAEoCSqqAQoKTW90aW9uVHlwZRIbChdNT1RJ",
            "T05fVFlQRV9VTlNQRUNJRklFRBAAEhgKFE1PVElPTl9UWVBFX1NUQU5EQVJE",
            "EAESLworTU9USU9OX1RZUEVfQ09NUExFTUVOVEFSWV9FUVVJVkFMRU5UX0xJ",
            "TkVBUhACEjQKME1PVElPTl9UWVBFX0NPTVBMRU1FTlRBUllfTk9OTElORUFS",
            "X1RPVEFMX1NUUkVTUxADKrIFChBSZXN1bHRTZXJpZXNLaW5kEh0KGVJFU1VM",
            "VF9TRVJJRVNfVU5TUEVDSUZJRUQQABIeChpSRVNVTFRfU0VSSUVTX0FDQ0VM",
            "RVJBVElPThABEhoKFlJFU1VMVF9TRVJJRVNfVkVMT0NJVFkQAhIeChpSRVNV",
            "TFRfU0VSSUVTX0RJU1BMQUNFTUVOVBADEhcKE1JFU1VMVF9TRVJJRVNfQVJJ",
            "QVMQBBIeChpSRVNVTFRfU0VSSUVTX1NIRUFSX1NUUkFJThAFEiQKIFJFU1VM",
            "VF9TRVJJRVNfU0hFQVJfU1RSRVNTX1JBVElPEAYSGwoXUkVTVUxUX1NFUklF",
            "U19QV1BfUkFUSU8QBxIiCh5SRVNVTFRfU0VSSUVTX1JFU1BPTlNFX1NQRUNU",
            "UkEQCBIVChFSRVNVTFRfU0VSSUVTX0ZBUxAJEhsKF1JFU1VMVF9TRVJJRVNf",
            "RkFTX1JBVElPEAoSFQoRUkVTVUxUX1NFUklFU19QR0EQCxIVChFSRVNVTFRf",
            "U0VSSUVTX1BHRBAMEhwKGFJFU1VMVF9TRVJJRVNfTUFYX1NUUkFJThANEhwK",
            "GFJFU1VMVF9TRVJJRVNfTUFYX1NUUkVTUxAOEh8KG1JFU1VMVF9TRVJJRVNf",
            "TUFYX1BXUF9SQVRJTxAPEiIKHlJFU1VMVF9TRVJJRVNfRUZGRUNUSVZFX1NU",
            "UkVTUxAQEiIKHlJFU1VMVF9TRVJJRVNfTU9CSUxJWkVEX1NUUkVTUxAREiMK",
            "H1JFU1VMVF9TRVJJRVNfTk9STUFMSVpFRF9TVFJFU1MQEhIqCiZSRVNVTFRf",
            "U0VSSUVTX01PQklMSVpFRF9GUklDVElPTl9BTkdMRRATEisKJ1JFU1VMVF9T",
            "RVJJRVNfRUZGRUNUSVZFX1ZFUlRJQ0FMX1NUUkVTUxAUMt0LCg5SZXN1bHRz",
            "U2VydmljZRJzCg5HZXRSZXN1bHRzUm9vdBIvLlJlc3VsdHNTZXJ2aWNlRGVm",
            "aW5pdGlvbi5HZXRSZXN1bHRzUm9vdFJlcXVlc3QaMC5SZXN1bHRzU2Vydmlj",
            "ZURlZmluaXRpb24uR2V0UmVzdWx0c1Jvb3RSZXNwb25zZRKCAQoTTGlzdFJl",
            "c3VsdERhdGFiYXNlcxI0LlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5MaXN0",
            "UmVzdWx0RGF0YWJhc2VzUmVxdWVzdBo1LlJlc3VsdHNTZXJ2aWNlRGVmaW5p",
            "dGlvbi5MaXN0UmVzdWx0RGF0YWJhc2VzUmVzcG9uc2USiAEKFUdldFJlc3Vs",
            "dERhdGFiYXNlUGF0aBI2LlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5HZXRS",
            "ZXN1bHREYXRhYmFzZVBhdGhSZXF1ZXN0GjcuUmVzdWx0c1NlcnZpY2VEZWZp",
            "bml0aW9uLkdldFJlc3VsdERhdGFiYXNlUGF0aFJlc3BvbnNlEpEBChhHZXRM",
            "YXllclRpbWVIaXN0b3J5VGFibGUSOS5SZXN1bHRzU2VydmljZURlZmluaXRp",
            "b24uR2V0TGF5ZXJUaW1lSGlzdG9yeVRhYmxlUmVxdWVzdBo6LlJlc3VsdHNT",
            "ZXJ2aWNlRGVmaW5pdGlvbi5HZXRMYXllclRpbWVIaXN0b3J5VGFibGVSZXNw",
            "b25zZRKLAQoWR2V0UHJvZmlsZVJlc3VsdHNUYWJsZRI3LlJlc3VsdHNTZXJ2",
            "aWNlRGVmaW5pdGlvbi5HZXRQcm9maWxlUmVzdWx0c1RhYmxlUmVxdWVzdBo4",
            "LlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5HZXRQcm9maWxlUmVzdWx0c1Rh",
            "YmxlUmVzcG9uc2USdgoPR2V0UmVzdWx0U2VyaWVzEjAuUmVzdWx0c1NlcnZp",
            "Y2VEZWZpbml0aW9uLkdldFJlc3VsdFNlcmllc1JlcXVlc3QaMS5SZXN1bHRz",
            "U2VydmljZURlZmluaXRpb24uR2V0UmVzdWx0U2VyaWVzUmVzcG9uc2USlAEK",
            "GUdldFN0cmFpbkNvbnZlcmdlbmNlVGFibGUSOi5SZXN1bHRzU2VydmljZURl",
            "ZmluaXRpb24uR2V0U3RyYWluQ29udmVyZ2VuY2VUYWJsZVJlcXVlc3QaOy5S",
            "ZXN1bHRzU2VydmljZURlZmluaXRpb24uR2V0U3RyYWluQ29udmVyZ2VuY2VU",
            "YWJsZVJlc3BvbnNlEp0BChxHZXRSZWFsVGltZURpc3BsYWNlbWVudFRhYmxl",
            "Ej0uUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9uLkdldFJlYWxUaW1lRGlzcGxh",
            "Y2VtZW50VGFibGVSZXF1ZXN0Gj4uUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9u",
            "LkdldFJlYWxUaW1lRGlzcGxhY2VtZW50VGFibGVSZXNwb25zZRJ5ChBMaXN0",
            "UmVzdWx0TGF5ZXJzEjEuUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9uLkxpc3RS",
            "ZXN1bHRMYXllcnNSZXF1ZXN0GjIuUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9u",
            "Lkxpc3RSZXN1bHRMYXllcnNSZXNwb25zZRJ8ChFMaXN0UmVzdWx0TW90aW9u",
            "cxIyLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5MaXN0UmVzdWx0TW90aW9u",
            "c1JlcXVlc3QaMy5SZXN1bHRzU2VydmljZURlZmluaXRpb24uTGlzdFJlc3Vs",
            "dE1vdGlvbnNSZXNwb25zZRJ8ChFFeHBvcnRSZXBvcnRUb1BkZhIyLlJlc3Vs",
            "dHNTZXJ2aWNlRGVmaW5pdGlvbi5FeHBvcnRSZXBvcnRUb1BkZlJlcXVlc3Qa",
            "My5SZXN1bHRzU2VydmljZURlZmluaXRpb24uRXhwb3J0UmVwb3J0VG9QZGZS",
            "ZXNwb25zZWIGcHJvdG8z"));
      // The list passed here is empty because the descriptor depends on no other proto file. The
      // two CLR enum types come first in the same order as the enums in the descriptor:
      // MotionType, then ResultSeriesKind. The message entries follow the order of the messages in
      // the descriptor, with each name array giving the C# property names in field order.
      // Reordering or dropping an entry maps a property to the wrong field, or fails when the
      // descriptor is built. For example, ResultDatabaseEntry lists 22 property names for its
      // field numbers 1 to 22, and DataTable lists four names for fields 1 to 4. The nulls mean no
      // oneofs, extensions or nested types are declared.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::ResultsServiceDefinition.MotionType), typeof(global::ResultsServiceDefinition.ResultSeriesKind), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultsRootRequest), global::ResultsServiceDefinition.GetResultsRootRequest.Parser, new[]{ "ModelID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultsRootResponse), global::ResultsServiceDefinition.GetResultsRootResponse.Parser, new[]{ "Success", "ErrorMessage", "ResultsRoot" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultDatabasesRequest), global::ResultsServiceDefinition.ListResultDatabasesRequest.Parser, new[]{ "ModelID", "ProfileName", "OnlyExisting" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultDatabasesResponse), global::ResultsServiceDefinition.ListResultDatabasesResponse.Parser, new[]{ "Success", "ErrorMessage", "Entries" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ResultDatabaseEntry), global::ResultsServiceDefinition.ResultDatabaseEntry.Parser, new[]{ "ProfileName", "MotionName", "MotionType", "ResultsFolderPath", "ResultDatabasePath", "ResultDatabaseExists", "ComplementaryResultDatabasePath", "ComplementaryResultDatabaseExists", "InputFilePath", "InputFileExists", "StrainConvergencePath", "StrainConvergenceExists", "StrainNonConvergenceIdPath", "StrainNonConvergenceExists", "DeconvolutionBedrockMotionPath", "DeconvolutionBedrockMotionExists", "DeconvolutionBedrockFasTransferFunctionPath", "DeconvolutionBedrockFasTransferFunctionExists", "DeconvolutionLayerFiles", "TopOfRockOutputEnabled", "TopOfRockLayerID", "TopOfRockLayerIndex1Based" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultDatabasePathRequest), global::ResultsServiceDefinition.GetResultDatabasePathRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultDatabasePathResponse), global::ResultsServiceDefinition.GetResultDatabasePathResponse.Parser, new[]{ "Success", "ErrorMessage", "Entry" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.DeconvolutionLayerResultFiles), global::ResultsServiceDefinition.DeconvolutionLayerResultFiles.Parser, new[]{ "LayerIndex", "LayerMotionPath", "LayerMotionExists", "LayerFasTransferFunctionPath", "LayerFasTransferFunctionExists" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.DataTable), global::ResultsServiceDefinition.DataTable.Parser, new[]{ "Columns", "ColumnUnits", "Data", "RowCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.DataColumn), global::ResultsServiceDefinition.DataColumn.Parser, new[]{ "Values" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetLayerTimeHistoryTableRequest), global::ResultsServiceDefinition.GetLayerTimeHistoryTableRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName", "LayerID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetLayerTimeHistoryTableResponse), global::ResultsServiceDefinition.GetLayerTimeHistoryTableResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetProfileResultsTableRequest), global::ResultsServiceDefinition.GetProfileResultsTableRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetProfileResultsTableResponse), global::ResultsServiceDefinition.GetProfileResultsTableResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultSeriesRequest), global::ResultsServiceDefinition.GetResultSeriesRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName", "Kind", "LayerID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetResultSeriesResponse), global::ResultsServiceDefinition.GetResultSeriesResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetStrainConvergenceTableRequest), global::ResultsServiceDefinition.GetStrainConvergenceTableRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetStrainConvergenceTableResponse), global::ResultsServiceDefinition.GetStrainConvergenceTableResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetRealTimeDisplacementTableRequest), global::ResultsServiceDefinition.GetRealTimeDisplacementTableRequest.Parser, new[]{ "ModelID", "ProfileName", "MotionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.GetRealTimeDisplacementTableResponse), global::ResultsServiceDefinition.GetRealTimeDisplacementTableResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultLayersRequest), global::ResultsServiceDefinition.ListResultLayersRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ResultLayerEntry), global::ResultsServiceDefinition.ResultLayerEntry.Parser, new[]{ "LayerID", "Index1Based", "Name", "IsTopOfRock" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultLayersResponse), global::ResultsServiceDefinition.ListResultLayersResponse.Parser, new[]{ "Success", "ErrorMessage", "ProfileName", "Layers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultMotionsRequest), global::ResultsServiceDefinition.ListResultMotionsRequest.Parser, new[]{ "ModelID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ResultMotionEntry), global::ResultsServiceDefinition.ResultMotionEntry.Parser, new[]{ "MotionName", "MotionType", "SourceMotionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ListResultMotionsResponse), global::ResultsServiceDefinition.ListResultMotionsResponse.Parser, new[]{ "Success", "ErrorMessage", "Motions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ExportReportToPdfRequest), global::ResultsServiceDefinition.ExportReportToPdfRequest.Parser, new[]{ "ModelID", "OutputPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ResultsServiceDefinition.ExportReportToPdfResponse), global::ResultsServiceDefinition.ExportReportToPdfResponse.Parser, new[]{ "Success", "ErrorMessage", "OutputPath" }, null, null, null, null)
          }));
    }
    #endregion

  }

#region Messages
public sealed partial class GetResultsRootRequest : pb::IMessage<GetResultsRootRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;
}

public sealed partial class GetResultsRootResponse : pb::IMessage<GetResultsRootResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "results_root" field.</summary>
  public const int ResultsRootFieldNumber = 3;
}

public sealed partial class ListResultDatabasesRequest : pb::IMessage<ListResultDatabasesRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "only_existing" field.</summary>
  public const int OnlyExistingFieldNumber = 3;
}

public sealed partial class ListResultDatabasesResponse : pb::IMessage<ListResultDatabasesResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "entries" field.</summary>
  public const int EntriesFieldNumber = 3;
}

public sealed partial class ResultDatabaseEntry : pb::IMessage<ResultDatabaseEntry>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 1;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 2;

  /// <summary>Field number for the "motion_type" field.</summary>
  public const int MotionTypeFieldNumber = 3;

  /// <summary>Field number for the "results_folder_path" field.</summary>
  public const int ResultsFolderPathFieldNumber = 4;

  /// <summary>Field number for the "result_database_path" field.</summary>
  public const int ResultDatabasePathFieldNumber = 5;

  /// <summary>Field number for the "result_database_exists" field.</summary>
  public const int ResultDatabaseExistsFieldNumber = 6;

  /// <summary>Field number for the "complementary_result_database_path" field.</summary>
  public const int ComplementaryResultDatabasePathFieldNumber = 7;

  /// <summary>Field number for the "complementary_result_database_exists" field.</summary>
  public const int ComplementaryResultDatabaseExistsFieldNumber = 8;

  /// <summary>Field number for the "input_file_path" field.</summary>
  public const int InputFilePathFieldNumber = 9;

  /// <summary>Field number for the "input_file_exists" field.</summary>
  public const int InputFileExistsFieldNumber = 10;

  /// <summary>Field number for the "strain_convergence_path" field.</summary>
  public const int StrainConvergencePathFieldNumber = 11;

  /// <summary>Field number for the "strain_convergence_exists" field.</summary>
  public const int StrainConvergenceExistsFieldNumber = 12;

  /// <summary>Field number for the "strain_non_convergence_id_path" field.</summary>
  public const int StrainNonConvergenceIdPathFieldNumber = 13;

  /// <summary>Field number for the "strain_non_convergence_exists" field.</summary>
  public const int StrainNonConvergenceExistsFieldNumber = 14;

  /// <summary>Field number for the "deconvolution_bedrock_motion_path" field.</summary>
  public const int DeconvolutionBedrockMotionPathFieldNumber = 15;

  /// <summary>Field number for the "deconvolution_bedrock_motion_exists" field.</summary>
  public const int DeconvolutionBedrockMotionExistsFieldNumber = 16;

  /// <summary>Field number for the "deconvolution_bedrock_fas_transfer_function_path" field.</summary>
  public const int DeconvolutionBedrockFasTransferFunctionPathFieldNumber = 17;

  /// <summary>Field number for the "deconvolution_bedrock_fas_transfer_function_exists" field.</summary>
  public const int DeconvolutionBedrockFasTransferFunctionExistsFieldNumber = 18;

  /// <summary>Field number for the "deconvolution_layer_files" field.</summary>
  public const int DeconvolutionLayerFilesFieldNumber = 19;

  /// <summary>Field number for the "top_of_rock_output_enabled" field.</summary>
  public const int TopOfRockOutputEnabledFieldNumber = 20;

  /// <summary>Field number for the "top_of_rock_layer_id" field.</summary>
  public const int TopOfRockLayerIDFieldNumber = 21;

  /// <summary>Field number for the "top_of_rock_layer_index_1_based" field.</summary>
  public const int TopOfRockLayerIndex1BasedFieldNumber = 22;
}

public sealed partial class GetResultDatabasePathRequest : pb::IMessage<GetResultDatabasePathRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;
}

public sealed partial class GetResultDatabasePathResponse : pb::IMessage<GetResultDatabasePathResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "entry" field.</summary>
  public const int EntryFieldNumber = 3;
}

public sealed partial class DeconvolutionLayerResultFiles : pb::IMessage<DeconvolutionLayerResultFiles>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "layerIndex" field.</summary>
  public const int LayerIndexFieldNumber = 1;

  /// <summary>Field number for the "layerMotionPath" field.</summary>
  public const int LayerMotionPathFieldNumber = 2;

  /// <summary>Field number for the "layerMotionExists" field.</summary>
  public const int LayerMotionExistsFieldNumber = 3;

  /// <summary>Field number for the "layerFasTransferFunctionPath" field.</summary>
  public const int LayerFasTransferFunctionPathFieldNumber = 4;

  /// <summary>Field number for the "layerFasTransferFunctionExists" field.</summary>
  public const int LayerFasTransferFunctionExistsFieldNumber = 5;
}

public sealed partial class DataTable : pb::IMessage<DataTable>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "columns" field.</summary>
  public const int ColumnsFieldNumber = 1;

  /// <summary>Field number for the "columnUnits" field.</summary>
  public const int ColumnUnitsFieldNumber = 2;

  /// <summary>Field number for the "data" field.</summary>
  public const int DataFieldNumber = 3;

  /// <summary>Field number for the "rowCount" field.</summary>
  public const int RowCountFieldNumber = 4;
}

public sealed partial class DataColumn : pb::IMessage<DataColumn>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "values" field.</summary>
  public const int ValuesFieldNumber = 1;
}

public sealed partial class GetLayerTimeHistoryTableRequest : pb::IMessage<GetLayerTimeHistoryTableRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;

  /// <summary>Field number for the "layer_id" field.</summary>
  public const int LayerIDFieldNumber = 4;
}

public sealed partial class GetLayerTimeHistoryTableResponse : pb::IMessage<GetLayerTimeHistoryTableResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "table" field.</summary>
  public const int TableFieldNumber = 3;

  /// <summary>Field number for the "warnings" field.</summary>
  public const int WarningsFieldNumber = 4;
}

public sealed partial class GetProfileResultsTableRequest : pb::IMessage<GetProfileResultsTableRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;
}

public sealed partial class GetProfileResultsTableResponse : pb::IMessage<GetProfileResultsTableResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "table" field.</summary>
  public const int TableFieldNumber = 3;

  /// <summary>Field number for the "warnings" field.</summary>
  public const int WarningsFieldNumber = 4;
}

public sealed partial class GetResultSeriesRequest : pb::IMessage<GetResultSeriesRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;

  /// <summary>Field number for the "kind" field.</summary>
  public const int KindFieldNumber = 4;

  /// <summary>Field number for the "layer_id" field.</summary>
  public const int LayerIDFieldNumber = 5;
}

public sealed partial class GetResultSeriesResponse : pb::IMessage<GetResultSeriesResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "table" field.</summary>
  public const int TableFieldNumber = 3;

  /// <summary>Field number for the "warnings" field.</summary>
  public const int WarningsFieldNumber = 4;
}

public sealed partial class GetStrainConvergenceTableRequest : pb::IMessage<GetStrainConvergenceTableRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;
}

public sealed partial class GetStrainConvergenceTableResponse : pb::IMessage<GetStrainConvergenceTableResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "table" field.</summary>
  public const int TableFieldNumber = 3;

  /// <summary>Field number for the "warnings" field.</summary>
  public const int WarningsFieldNumber = 4;
}

public sealed partial class GetRealTimeDisplacementTableRequest : pb::IMessage<GetRealTimeDisplacementTableRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;

  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 3;
}

public sealed partial class GetRealTimeDisplacementTableResponse : pb::IMessage<GetRealTimeDisplacementTableResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "table" field.</summary>
  public const int TableFieldNumber = 3;

  /// <summary>Field number for the "warnings" field.</summary>
  public const int WarningsFieldNumber = 4;
}

public sealed partial class ListResultLayersRequest : pb::IMessage<ListResultLayersRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 2;
}

public sealed partial class ResultLayerEntry : pb::IMessage<ResultLayerEntry>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "layer_id" field.</summary>
  public const int LayerIDFieldNumber = 1;

  /// <summary>Field number for the "index_1_based" field.</summary>
  public const int Index1BasedFieldNumber = 2;

  /// <summary>Field number for the "name" field.</summary>
  public const int NameFieldNumber = 3;

  /// <summary>Field number for the "is_top_of_rock" field.</summary>
  public const int IsTopOfRockFieldNumber = 4;
}

public sealed partial class ListResultLayersResponse : pb::IMessage<ListResultLayersResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "profile_name" field.</summary>
  public const int ProfileNameFieldNumber = 3;

  /// <summary>Field number for the "layers" field.</summary>
  public const int LayersFieldNumber = 4;
}

public sealed partial class ListResultMotionsRequest : pb::IMessage<ListResultMotionsRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;
}

public sealed partial class ResultMotionEntry : pb::IMessage<ResultMotionEntry>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "motion_name" field.</summary>
  public const int MotionNameFieldNumber = 1;

  /// <summary>Field number for the "motion_type" field.</summary>
  public const int MotionTypeFieldNumber = 2;

  /// <summary>Field number for the "source_motion_name" field.</summary>
  public const int SourceMotionNameFieldNumber = 3;
}

public sealed partial class ListResultMotionsResponse : pb::IMessage<ListResultMotionsResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "motions" field.</summary>
  public const int MotionsFieldNumber = 3;
}

public sealed partial class ExportReportToPdfRequest : pb::IMessage<ExportReportToPdfRequest>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "model_id" field.</summary>
  public const int ModelIDFieldNumber = 1;

  /// <summary>Field number for the "output_path" field.</summary>
  public const int OutputPathFieldNumber = 2;
}

public sealed partial class ExportReportToPdfResponse : pb::IMessage<ExportReportToPdfResponse>
    , pb::IBufferMessage
{
  /// <summary>Field number for the "success" field.</summary>
  public const int SuccessFieldNumber = 1;

  /// <summary>Field number for the "error_message" field.</summary>
  public const int ErrorMessageFieldNumber = 2;

  /// <summary>Field number for the "output_path" field.</summary>
  public const int OutputPathFieldNumber = 3;
}

#endregion

}

#endregion Designer generated code
