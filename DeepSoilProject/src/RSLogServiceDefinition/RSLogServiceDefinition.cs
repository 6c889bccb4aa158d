/*
 * Declares four protobuf enums of policy and mode options. Each member pairs a wire number with,
 * through OriginalName, the protobuf name that Google.Protobuf uses when formatting and parsing
 * JSON.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace RSLogServiceDefinition {
  /// <summary>
  /// Zero is the proto3 default, so a field of this type that was never set reads back as
  /// Unspecified. Renumbering a member changes what already serialized data decodes to.
  /// </summary>
  public enum AutoProfilePolicy {
    [pbr::OriginalName("AUTO_PROFILE_POLICY_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("AUTO_PROFILE_POLICY_KEEP")] Keep = 1,
    [pbr::OriginalName("AUTO_PROFILE_POLICY_ENABLE_IF_NEEDED")] EnableIfNeeded = 2,
    [pbr::OriginalName("AUTO_PROFILE_POLICY_FAIL_ON_PROMPT")] FailOnPrompt = 3,
  }

  public enum MultiProfilePolicy {
    [pbr::OriginalName("MULTI_PROFILE_POLICY_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("MULTI_PROFILE_POLICY_ENABLE_IF_NEEDED")] EnableIfNeeded = 1,
    [pbr::OriginalName("MULTI_PROFILE_POLICY_FAIL_IF_DISABLED")] FailIfDisabled = 2,
    [pbr::OriginalName("MULTI_PROFILE_POLICY_IMPORT_FIRST_ONLY")] ImportFirstOnly = 3,
  }

  /// <summary>
  /// C# enums accept any int, so a number outside these three can still arrive as an undefined
  /// value; switches should keep a default branch.
  /// </summary>
  public enum ProfileMergeMode {
    [pbr::OriginalName("PROFILE_MERGE_MODE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("PROFILE_MERGE_MODE_REPLACE_ALL")] ReplaceAll = 1,
    [pbr::OriginalName("PROFILE_MERGE_MODE_APPEND")] Append = 2,
  }

  public enum UnitMismatchPolicy {
    [pbr::OriginalName("UNIT_MISMATCH_POLICY_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("UNIT_MISMATCH_POLICY_KEEP_PROJECT")] KeepProject = 1,
    [pbr::OriginalName("UNIT_MISMATCH_POLICY_ADOPT_RSLOG")] AdoptRslog = 2,
    [pbr::OriginalName("UNIT_MISMATCH_POLICY_FAIL")] Fail = 3,
  }

}
