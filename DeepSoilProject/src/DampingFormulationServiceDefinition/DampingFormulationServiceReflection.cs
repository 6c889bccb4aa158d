#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace DampingFormulationServiceDefinition {

  /// <summary>
  /// Static holder for the descriptor; it has no instance state, and everything it exposes is set
  /// by its static constructor before any member can be read.
  /// </summary>
  public static class DampingFormulationServiceReflection {

    #region Descriptor
    /// <summary>gets the descriptor</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property triggers the static constructor first, because a class with an
      // explicit static constructor is initialized before its first static member access. So a
      // caller always gets the fully built descriptor, never a null. If that constructor threw,
      // every later read throws TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Written exactly once, by the static constructor, and read only through the Descriptor
    /// property. The same instance is shared by every caller for the life of the process.
    /// </summary>
    static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once per process, on first use of the class, and the runtime makes concurrent first
    /// callers wait for it to finish. The order matters: the bytes must be decoded before
    /// FromGeneratedCode is called, since that call parses them into the schema it links and
    /// checks.
    /// </summary>
    static DampingFormulationServiceReflection() {
      // The chunks are joined with no separator, so where the text is split into lines does not
      // matter, only the full character sequence. Convert.FromBase64String throws FormatException
      // if the joined text is not valid Base64, and that would make the whole class unusable.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch9EYW1waW5nRm9ybXVsYXRpb25TZXJ2aWNlLnByb3RvEiNEYW1waW5nRm9y",
            "bXVsYXRpb25TZXJ2aWNlRGVmaW5pdGlvbhoUUmVzdWx0c1NlcnZpY2UucHJv",
            "dG8i8wMKD0RhbXBpbmdTZXR0aW5ncxJRChFkYW1waW5nTWF0cml4VHlwZRgB",
            "IAEoDjI2LkRhbXBpbmdGb3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLkRh",
            "bXBpbmdNYXRyaXhUeXBlElUKE3JheWxlaWdoRGFtcGluZ1R5cGUYAiABKA4y",
            "OC5EYW1waW5nRm9ybXVsYXRpb25TZXJ2aWNlRGVmaW5pdGlvbi5SYXlsZWln",
            "aERhbXBpbmdUeXBlElMKEm1hdHJpeFVwZGF0ZU9wdGlvbhgDIAEoDjI3LkRh",
            "bXBpbmdGb3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLk1hdHJpeFVwZGF0",
            "ZU9wdGlvbhJVChNtb2RlRnJlcXVlbmN5T3B0aW9uGAQgASgOMjguRGFtcGlu",
            "Z0Zvcm11bGF0aW9uU2VydmljZURlZmluaXRpb24uTW9kZUZyZXF1ZW5jeU9w",
            "dGlvbhIeChZzaG93RnJlcURvbWFpblNvbHV0aW9uGAUgASgIEh4KFnNob3dU",
            "aW1lRG9tYWluU29sdXRpb24YBiABKAgSEQoJbW9kZUZyZXExGAcgASgBEhEK",
            "CW1vZGVGcmVxMhgIIAEoARIRCgltb2RlRnJlcTMYCSABKAESEQoJbW9kZUZy",
            "ZXE0GAogASgBIiUKEkdldFNldHRpbmdzUmVxdWVzdBIPCgdtb2RlbElEGAEg",
            "ASgJIoQBChNHZXRTZXR0aW5nc1Jlc3BvbnNlEg8KB3N1Y2Nlc3MYASABKAgS",
            "FAoMZXJyb3JNZXNzYWdlGAIgASgJEkYKCHNldHRpbmdzGAMgASgLMjQuRGFt",
            "cGluZ0Zvcm11bGF0aW9uU2VydmljZURlZmluaXRpb24uRGFtcGluZ1NldHRp",
            "bmdzIm0KElNldFNldHRpbmdzUmVxdWVzdBIPCgdtb2RlbElEGAEgASgJEkYK",
            "CHNldHRpbmdzGAIgASgLMjQuRGFtcGluZ0Zvcm11bGF0aW9uU2VydmljZURl",
            "ZmluaXRpb24uRGFtcGluZ1NldHRpbmdzIjwKE1NldFNldHRpbmdzUmVzcG9u",
            "c2USDwoHc3VjY2VzcxgBIAEoCBIUCgxlcnJvck1lc3NhZ2UYAiABKAkiSgoi",
            "QXBwbHlSZWNvbW1lbmRlZEZyZXF1ZW5jaWVzUmVxdWVzdBIPCgdtb2RlbElE",
            "GAEgASgJEhMKC3Byb2ZpbGVOYW1lGAIgASgJIpQBCiNBcHBseVJlY29tbWVu",
            "ZGVkRnJlcXVlbmNpZXNSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVy",
            "cm9yTWVzc2FnZRgCIAEoCRJGCghzZXR0aW5ncxgDIAEoCzI0LkRhbXBpbmdG",
            "b3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLkRhbXBpbmdTZXR0aW5ncyJD",
            "ChtHZXREYW1waW5nQ3VydmVUYWJsZVJlcXVlc3QSDwoHbW9kZWxJRBgBIAEo",
            "CRITCgtwcm9maWxlTmFtZRgCIAEoCSKLAQocR2V0RGFtcGluZ0N1cnZlVGFi",
            "bGVSZXNwb25zZRIPCgdzdWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgC",
            "IAEoCRIyCgV0YWJsZRgDIAEoCzIjLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlv",
            "bi5EYXRhVGFibGUSEAoId2FybmluZ3MYBCADKAkiYwonR2V0RnJlcXVlbmN5",
            "RG9tYWluU29sdXRpb25UYWJsZXNSZXF1ZXN0Eg8KB21vZGVsSUQYASABKAkS",
            "EgoKbW90aW9uTmFtZRgCIAEoCRITCgtwcm9maWxlTmFtZRgDIAEoCSL2AQoo",
            "R2V0RnJlcXVlbmN5RG9tYWluU29sdXRpb25UYWJsZXNSZXNwb25zZRIPCgdz",
            "dWNjZXNzGAEgASgIEhQKDGVycm9yTWVzc2FnZRgCIAEoCRJJChxmb3VyaWVy",
            "VHJhbnNmZXJGdW5jdGlvblRhYmxlGAMgASgLMiMuUmVzdWx0c1NlcnZpY2VE",
            "ZWZpbml0aW9uLkRhdGFUYWJsZRJGChlzcGVjdHJhbEFjY2VsZXJhdGlvblRh",
            "YmxlGAQgASgLMiMuUmVzdWx0c1NlcnZpY2VEZWZpbml0aW9uLkRhdGFUYWJs",
            "ZRIQCgh3YXJuaW5ncxgFIAMoCSJeCiJHZXRUaW1lRG9tYWluU29sdXRpb25U",
            "YWJsZXNSZXF1ZXN0Eg8KB21vZGVsSUQYASABKAkSEgoKbW90aW9uTmFtZRgC",
            "IAEoCRITCgtwcm9maWxlTmFtZRgDIAEoCSLxAQojR2V0VGltZURvbWFpblNv",
            "bHV0aW9uVGFibGVzUmVzcG9uc2USDwoHc3VjY2VzcxgBIAEoCBIUCgxlcnJv",
            "ck1lc3NhZ2UYAiABKAkSSQocZm91cmllclRyYW5zZmVyRnVuY3Rpb25UYWJs",
            "ZRgDIAEoCzIjLlJlc3VsdHNTZXJ2aWNlRGVmaW5pdGlvbi5EYXRhVGFibGUS",
            "RgoZc3BlY3RyYWxBY2NlbGVyYXRpb25UYWJsZRgEIAEoCzIjLlJlc3VsdHNT",
            "ZXJ2aWNlRGVmaW5pdGlvbi5EYXRhVGFibGUSEAoId2FybmluZ3MYBSADKAkq",
            "iQEKEURhbXBpbmdNYXRyaXhUeXBlEiMKH0RBTVBJTkdfTUFUUklYX1RZUEVf",
            "VU5TUEVDSUZJRUQQABItCilEQU1QSU5HX01BVFJJWF9UWVBFX0ZSRVFVRU5D",
            "WV9JTkRFUEVOREVOVBABEiAKHERBTVBJTkdfTUFUUklYX1RZUEVfUkFZTEVJ",
            "R0gQAiqEAQoTUmF5bGVpZ2hEYW1waW5nVHlwZRIlCiFSQVlMRUlHSF9EQU1Q",
            "SU5HX1RZUEVfVU5TUEVDSUZJRUQQABIfChtSQVlMRUlHSF9EQU1QSU5HX1RZ",
            "UEVfTU9ERVMQARIlCiFSQVlMRUlHSF9EQU1QSU5HX1RZUEVfRlJFUVVFTkNJ",
            "RVMQAiqDAQoSTWF0cml4VXBkYXRlT3B0aW9uEiQKIE1BVFJJWF9VUERBVEVf",
            "T1BUSU9OX1VOU1BFQ0lGSUVEEAASJgoiTUFUUklYX1VQREFURV9PUFRJT05f",
            "RE9fTk9UX1VQREFURRABEh8KG01BVFJJWF9VUERBVEVfT1BUSU9OX1VQREFU",
            "RRACKpoBChNNb2RlRnJlcXVlbmN5T3B0aW9uEiUKIU1PREVfRlJFUVVFTkNZ",
            "X09QVElPTl9VTlNQRUNJRklFRBAAEh0KGU1PREVfRlJFUVVFTkNZX09QVElP",
            "Tl9PTkUQARIdChlNT0RFX0ZSRVFVRU5DWV9PUFRJT05fVFdPEAISHgoaTU9E",
            "RV9GUkVRVUVOQ1lfT1BUSU9OX0ZPVVIQBDLnBwoZRGFtcGluZ0Zvcm11bGF0",
            "aW9uU2VydmljZRKAAQoLR2V0U2V0dGluZ3MSNy5EYW1waW5nRm9ybXVsYXRp",
            "b25TZXJ2aWNlRGVmaW5pdGlvbi5HZXRTZXR0aW5nc1JlcXVlc3QaOC5EYW1w",
            "aW5nRm9ybXVsYXRpb25TZXJ2aWNlRGVmaW5pdGlvbi5HZXRTZXR0aW5nc1Jl",
            "c3BvbnNlEoABCgtTZXRTZXR0aW5ncxI3LkRhbXBpbmdGb3JtdWxhdGlvblNl",
            "cnZpY2VEZWZpbml0aW9uLlNldFNldHRpbmdzUmVxdWVzdBo4LkRhbXBpbmdG",
            "b3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLlNldFNldHRpbmdzUmVzcG9u",
            "c2USsAEKG0FwcGx5UmVjb21tZW5kZWRGcmVxdWVuY2llcxJHLkRhbXBpbmdG",
            "b3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLkFwcGx5UmVjb21tZW5kZWRG",
            "cmVxdWVuY2llc1JlcXVlc3QaSC5EYW1waW5nRm9ybXVsYXRpb25TZXJ2aWNl",
            "RGVmaW5pdGlvbi5BcHBseVJlY29tbWVuZGVkRnJlcXVlbmNpZXNSZXNwb25z",
            "ZRKbAQoUR2V0RGFtcGluZ0N1cnZlVGFibGUSQC5EYW1waW5nRm9ybXVsYXRp",
            "b25TZXJ2aWNlRGVmaW5pdGlvbi5HZXREYW1waW5nQ3VydmVUYWJsZVJlcXVl",
            "c3QaQS5EYW1waW5nRm9ybXVsYXRpb25TZXJ2aWNlRGVmaW5pdGlvbi5HZXRE",
            "YW1waW5nQ3VydmVUYWJsZVJlc3BvbnNlEr8BCiBHZXRGcmVxdWVuY3lEb21h",
            "aW5Tb2x1dGlvblRhYmxlcxJMLkRhbXBpbmdGb3JtdWxhdGlvblNlcnZpY2VE",
            "ZWZpbml0aW9uLkdldEZyZXF1ZW5jeURvbWFpblNvbHV0aW9uVGFibGVzUmVx",
            "dWVzdBpNLkRhbXBpbmdGb3JtdWxhdGlvblNlcnZpY2VEZWZpbml0aW9uLkdl",
            "dEZyZXF1ZW5jeURvbWFpblNvbHV0aW9uVGFibGVzUmVzcG9uc2USsAEKG0dl",
            "dFRpbWVEb21haW5Tb2x1dGlvblRhYmxlcxJHLkRhbXBpbmdGb3JtdWxhdGlv",
            "blNlcnZpY2VEZWZpbml0aW9uLkdldFRpbWVEb21haW5Tb2x1dGlvblRhYmxl",
            "c1JlcXVlc3QaSC5EYW1waW5nRm9ybXVsYXRpb25TZXJ2aWNlRGVmaW5pdGlv",
            "bi5HZXRUaW1lRG9tYWluU29sdXRpb25UYWJsZXNSZXNwb25zZWIGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and resolves imports against the listed dependency
      // descriptor, whose own static setup runs when its Descriptor is read here. It then matches
      // the CLR types to the schema by position. The enum array comes first, null means no
      // extensions, and each message entry gives its type, its parser and its property names in
      // field order. Reordering, dropping or renaming an entry so it no longer lines up with the
      // serialized schema breaks that match, and the failure only shows when the descriptor is
      // built at runtime.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::ResultsServiceDefinition.ResultsServiceReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::DampingFormulationServiceDefinition.DampingMatrixType), typeof(global::DampingFormulationServiceDefinition.RayleighDampingType), typeof(global::DampingFormulationServiceDefinition.MatrixUpdateOption), typeof(global::DampingFormulationServiceDefinition.ModeFrequencyOption), }, null, new pbr::GeneratedClrTypeInfo[] {
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.DampingSettings), global::DampingFormulationServiceDefinition.DampingSettings.Parser, new[]{ "DampingMatrixType", "RayleighDampingType", "MatrixUpdateOption", "ModeFrequencyOption", "ShowFreqDomainSolution", "ShowTimeDomainSolution", "ModeFreq1", "ModeFreq2", "ModeFreq3", "ModeFreq4" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetSettingsRequest), global::DampingFormulationServiceDefinition.GetSettingsRequest.Parser, new[]{ "ModelID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetSettingsResponse), global::DampingFormulationServiceDefinition.GetSettingsResponse.Parser, new[]{ "Success", "ErrorMessage", "Settings" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.SetSettingsRequest), global::DampingFormulationServiceDefinition.SetSettingsRequest.Parser, new[]{ "ModelID", "Settings" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.SetSettingsResponse), global::DampingFormulationServiceDefinition.SetSettingsResponse.Parser, new[]{ "Success", "ErrorMessage" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.ApplyRecommendedFrequenciesRequest), global::DampingFormulationServiceDefinition.ApplyRecommendedFrequenciesRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.ApplyRecommendedFrequenciesResponse), global::DampingFormulationServiceDefinition.ApplyRecommendedFrequenciesResponse.Parser, new[]{ "Success", "ErrorMessage", "Settings" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetDampingCurveTableRequest), global::DampingFormulationServiceDefinition.GetDampingCurveTableRequest.Parser, new[]{ "ModelID", "ProfileName" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetDampingCurveTableResponse), global::DampingFormulationServiceDefinition.GetDampingCurveTableResponse.Parser, new[]{ "Success", "ErrorMessage", "Table", "Warnings" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetFrequencyDomainSolutionTablesRequest), global::DampingFormulationServiceDefinition.GetFrequencyDomainSolutionTablesRequest.Parser, new[]{ "ModelID", "MotionName", "ProfileName" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetFrequencyDomainSolutionTablesResponse), global::DampingFormulationServiceDefinition.GetFrequencyDomainSolutionTablesResponse.Parser, new[]{ "Success", "ErrorMessage", "FourierTransferFunctionTable", "SpectralAccelerationTable", "Warnings" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetTimeDomainSolutionTablesRequest), global::DampingFormulationServiceDefinition.GetTimeDomainSolutionTablesRequest.Parser, new[]{ "ModelID", "MotionName", "ProfileName" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::DampingFormulationServiceDefinition.GetTimeDomainSolutionTablesResponse), global::DampingFormulationServiceDefinition.GetTimeDomainSolutionTablesResponse.Parser, new[]{ "Success", "ErrorMessage", "FourierTransferFunctionTable", "SpectralAccelerationTable", "Warnings" }, null, null, null, null)
            }));
    }
    #endregion
  }
}

#endregion
