/*
 * Exposes a project's soil profiles to scripts over gRPC. Each public override passes its request
 * to ScriptingRpcRunner.RunScriptingFunction along with the matching private Impl method. The Impl
 * loads the project by ModelID and then reads or changes the profile list, the active profile, the
 * layers or the output depths. It turns any RpcException or other exception into a reply with
 * Success false and an error message. Adds and removes go through PublishProfileListChanges, while
 * renames and depth edits only raise a project-modified notice. Name lookups use
 * SoilLayerScriptingResolver, and some Impls also resolve through the instance's
 * ScriptingData.ObjectReferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DeepSoilProject.Helpers;
using System.Runtime.CompilerServices;

using AppAPI;
using DeepSoilProject.ViewModels;
using DeepSoilFile;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Input;
using Grpc.Core;

namespace DeepSoilProject.Scripting
{
    public class ProfileServiceImpl : ProfileServiceDefinition.ProfileService.ProfileServiceBase
    {
        public ProfileServiceImpl(Dallatix.Scripting.RPCSupport.ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Handed to the runner on every call. It also supplies ObjectReferences, which makes the
        /// ListSoilLayers and output-depth Impls instance methods rather than static ones.
        /// </summary>
        private Dallatix.Scripting.RPCSupport.ScriptingData ScriptingData { get; }

        /// <summary>
        /// Each wrapper below only forwards the request and call context to the runner together
        /// with its Impl. Validation, lookups and the mapping of errors to replies all happen
        /// inside the Impl.
        /// </summary>
        public override Task<ProfileServiceDefinition.ListProfilesResponse> ListProfiles(ProfileServiceDefinition.ListProfilesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListProfilesImpl);
        }
        public override Task<ProfileServiceDefinition.GetActiveProfileResponse> GetActiveProfile(ProfileServiceDefinition.GetActiveProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetActiveProfileImpl);
        }
        public override Task<ProfileServiceDefinition.SetActiveProfileResponse> SetActiveProfile(ProfileServiceDefinition.SetActiveProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetActiveProfileImpl);
        }
        public override Task<ProfileServiceDefinition.ListSoilLayersResponse> ListSoilLayers(ProfileServiceDefinition.ListSoilLayersRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListSoilLayersImpl);
        }
        public override Task<ProfileServiceDefinition.GetBedrockLayerResponse> GetBedrockLayer(ProfileServiceDefinition.GetBedrockLayerRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetBedrockLayerImpl);
        }

        public override Task<ProfileServiceDefinition.CreateProfileResponse> CreateProfile(ProfileServiceDefinition.CreateProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, CreateProfileImpl);
        }

        public override Task<ProfileServiceDefinition.CopyProfileResponse> CopyProfile(ProfileServiceDefinition.CopyProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, CopyProfileImpl);
        }

        public override Task<ProfileServiceDefinition.DeleteProfileResponse> DeleteProfile(ProfileServiceDefinition.DeleteProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, DeleteProfileImpl);
        }

        public override Task<ProfileServiceDefinition.RenameActiveProfileResponse> RenameActiveProfile(ProfileServiceDefinition.RenameActiveProfileRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, RenameActiveProfileImpl);
        }
        public override Task<ProfileServiceDefinition.GetOutputDepthsResponse> GetOutputDepths(ProfileServiceDefinition.GetOutputDepthsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetOutputDepthsImpl);
        }
        public override Task<ProfileServiceDefinition.SetOutputDepthsResponse> SetOutputDepths(ProfileServiceDefinition.SetOutputDepthsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetOutputDepthsImpl);
        }
        private static ProfileServiceDefinition.ListProfilesResponse ListProfilesImpl(ProfileServiceDefinition.ListProfilesRequest request)
        {
            try
            {
                // Whatever this lookup throws lands in the catch blocks below, so the script gets
                // a reply with Success false and the error text.
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var response = new ProfileServiceDefinition.ListProfilesResponse
                {
                    Success = true
                };

                // Entries come out in profileList order. The active flag is decided by reference
                // identity with project.activeProfile, not by name, so two profiles with equal
                // names cannot both be flagged.
                foreach (var profile in project.profileList)
                {
                    response.Profiles.Add(ScriptingConverters.ToProfileEntry(
                        profile,
                        ReferenceEquals(profile, project.activeProfile)));
                }

                return response;
            }
            catch (RpcException ex)
            {
                return FailureListProfiles(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureListProfiles(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.GetActiveProfileResponse GetActiveProfileImpl(ProfileServiceDefinition.GetActiveProfileRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var profile = project.activeProfile;

                // Protobuf string setters reject null, so a null profile name is sent as an empty
                // string. The same pattern is used for every name field in this class.
                return new ProfileServiceDefinition.GetActiveProfileResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty,
                    LayerCount = profile.soilLayers.Count,
                    TotalThickness = profile.totalThickness
                };
            }
            catch (RpcException ex)
            {
                return FailureGetActiveProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetActiveProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.SetActiveProfileResponse SetActiveProfileImpl(ProfileServiceDefinition.SetActiveProfileRequest request)
        {
            try
            {
                // A blank or whitespace-only name is rejected before the project is loaded.
                if (string.IsNullOrWhiteSpace(request.ProfileName))
                {
                    return FailureSetActiveProfile(ScriptingServiceErrors.InvalidArgument("Profile name is required."));
                }

                var project = ModelBase.GetProjectFromId(request.ModelID);
                // The matching rules belong to the resolver. A null result means no profile
                // matched.
                var profile = SoilLayerScriptingResolver.FindProfile(project, request.ProfileName);
                if (profile == null)
                {
                    return FailureSetActiveProfile(ScriptingServiceErrors.NotFound($"Profile '{request.ProfileName}' was not found."));
                }

                // Only the active reference changes here. No notifier is called, unlike create,
                // copy and delete.
                project.activeProfile = profile;

                return new ProfileServiceDefinition.SetActiveProfileResponse
                {
                    Success = true
                };
            }
            catch (RpcException ex)
            {
                return FailureSetActiveProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetActiveProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ProfileServiceDefinition.ListSoilLayersResponse ListSoilLayersImpl(ProfileServiceDefinition.ListSoilLayersRequest request)
        {
            try
            {
                IProfile? profile;
                // An RpcException from the resolver is turned into null. The script then gets a
                // NotFound message that names the requested profile instead of the resolver's own
                // text. Any other exception reaches the outer catch.
                try
                {
                    var resolved = SoilLayerScriptingResolver.ResolveProfile(
                        ScriptingData.ObjectReferences,
                        request.ModelID,
                        request.ProfileName);
                    profile = resolved.Profile;
                }
                catch (RpcException)
                {
                    profile = null;
                }

                if (profile == null)
                {
                    return FailureListSoilLayers(ScriptingServiceErrors.NotFound($"Profile '{request.ProfileName}' was not found."));
                }

                var response = new ProfileServiceDefinition.ListSoilLayersResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty
                };

                // Layers are listed in soilLayers order. The ID is sent as its string form and
                // Index1Based is passed through unchanged.
                foreach (var layer in profile.soilLayers)
                {
                    response.Layers.Add(new ProfileServiceDefinition.SoilLayerEntry
                    {
                        LayerID = layer.ID.ToString(),
                        Index1Based = layer.Index1Based,
                        Name = layer.Name ?? string.Empty,
                        Thickness = layer.Thickness
                    });
                }

                return response;
            }
            catch (RpcException ex)
            {
                return FailureListSoilLayers(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureListSoilLayers(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.GetBedrockLayerResponse GetBedrockLayerImpl(ProfileServiceDefinition.GetBedrockLayerRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // A blank ProfileName selects the active profile; any other value is looked up by
                // name. If the name is blank and no profile is active, the NotFound message shows
                // empty quotes.
                var profile = string.IsNullOrWhiteSpace(request.ProfileName)
                    ? project.activeProfile
                    : SoilLayerScriptingResolver.FindProfile(project, request.ProfileName);

                if (profile == null)
                {
                    return FailureGetBedrockLayer(ScriptingServiceErrors.NotFound($"Profile '{request.ProfileName}' was not found."));
                }

                return new ProfileServiceDefinition.GetBedrockLayerResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty,
                    Bedrock = ScriptingConverters.ToProfileBedrockLayerEntry(profile.bedrockLayer)
                };
            }
            catch (RpcException ex)
            {
                return FailureGetBedrockLayer(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetBedrockLayer(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.CreateProfileResponse CreateProfileImpl(ProfileServiceDefinition.CreateProfileRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // The default name comes from the current count, so a project with 3 profiles gets
                // "Profile 4". That name is not made unique. If "Profile 4" already exists, the
                // duplicate check below fails the call instead of picking another name. An
                // explicit name is trimmed before use.
                var name = string.IsNullOrWhiteSpace(request.ProfileName)
                    ? GetDefaultNewProfileName(project.profileList.Count)
                    : request.ProfileName.Trim();

                // Duplicates are judged with the resolver's matching rules, the same ones used by
                // every name lookup here.
                if (SoilLayerScriptingResolver.FindProfile(project, name) != null)
                {
                    return FailureCreateProfile(ScriptingServiceErrors.InvalidArgument($"Profile '{name}' already exists."));
                }

                // The new profile starts from the default factory's Profile data, wrapped in a
                // ProfileVM.
                var profile = new ProfileVM(project.DefaultDataFactory.GetDefault<DeepSoilFile.Profile>());
                profile.Name = name;
                // The profile is appended and made active before publishing. Listeners therefore
                // receive a list that already holds it.
                project.profileList.Add(profile);
                project.activeProfile = profile;
                PublishProfileListChanges(project);

                return new ProfileServiceDefinition.CreateProfileResponse
                {
                    Success = true,
                    ProfileName = name
                };
            }
            catch (RpcException ex)
            {
                return FailureCreateProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureCreateProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.CopyProfileResponse CopyProfileImpl(ProfileServiceDefinition.CopyProfileRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var source = project.activeProfile;
                // The copy is taken from the active profile. Without a name, "<source> Copy" is
                // made unique, so "Site A Copy" becomes "Site A Copy (2)" when it is taken. An
                // explicit name is only trimmed, and the check below rejects it if it is taken.
                var name = string.IsNullOrWhiteSpace(request.ProfileName)
                    ? GetUniqueProfileName(project.profileList, source.Name + " Copy")
                    : request.ProfileName.Trim();

                if (SoilLayerScriptingResolver.FindProfile(project, name) != null)
                {
                    return FailureCopyProfile(ScriptingServiceErrors.InvalidArgument($"Profile '{name}' already exists."));
                }

                // The ProfileVM constructor builds the copy from the source, and then the copy
                // gets its new name. It is appended, made active and published just as in
                // CreateProfileImpl.
                var copy = new ProfileVM(source);
                copy.Name = name;
                project.profileList.Add(copy);
                project.activeProfile = copy;
                PublishProfileListChanges(project);

                return new ProfileServiceDefinition.CopyProfileResponse
                {
                    Success = true,
                    ProfileName = name
                };
            }
            catch (RpcException ex)
            {
                return FailureCopyProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureCopyProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.DeleteProfileResponse DeleteProfileImpl(ProfileServiceDefinition.DeleteProfileRequest request)
        {
            try
            {
                // The name is checked first, before the project lookup.
                if (string.IsNullOrWhiteSpace(request.ProfileName))
                {
                    return FailureDeleteProfile(ScriptingServiceErrors.InvalidArgument("Profile name is required."));
                }

                var project = ModelBase.GetProjectFromId(request.ModelID);
                // The list must keep at least one profile, so that an active profile can be picked
                // after the removal. This check runs before the name lookup. Naming a missing
                // profile in a single-profile project therefore reports FailedPrecondition, not
                // NotFound.
                if (project.profileList.Count <= 1)
                {
                    return FailureDeleteProfile(ScriptingServiceErrors.FailedPrecondition("At least one profile must remain in the project."));
                }

                var profile = SoilLayerScriptingResolver.FindProfile(project, request.ProfileName);
                if (profile == null)
                {
                    return FailureDeleteProfile(ScriptingServiceErrors.NotFound($"Profile '{request.ProfileName}' was not found."));
                }

                // The name, index and active state are captured before removal, because IndexOf
                // returns -1 once the profile is gone.
                var deletedName = profile.Name ?? string.Empty;
                var deletedIndex = project.profileList.IndexOf(profile);
                var wasActive = ReferenceEquals(profile, project.activeProfile);
                project.profileList.Remove(profile);

                // If the deleted profile was not active, the active profile stays as it was.
                if (wasActive)
                {
                    // The profile just before the deleted one becomes active. With [A, B, C],
                    // deleting active B (index 1) gives Min(0, 1) = 0, so A. Deleting active A
                    // (index 0) gives Min(-1, 1) = -1, clamped to 0, so B. Deleting active C
                    // (index 2) gives Min(1, 1) = 1, so B.
                    var newIndex = Math.Min(deletedIndex - 1, project.profileList.Count - 1);
                    if (newIndex < 0)
                    {
                        newIndex = 0;
                    }

                    project.activeProfile = project.profileList[newIndex];
                }

                PublishProfileListChanges(project);

                return new ProfileServiceDefinition.DeleteProfileResponse
                {
                    Success = true,
                    DeletedProfileName = deletedName,
                    ActiveProfileName = project.activeProfile.Name ?? string.Empty
                };
            }
            catch (RpcException ex)
            {
                return FailureDeleteProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureDeleteProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ProfileServiceDefinition.RenameActiveProfileResponse RenameActiveProfileImpl(ProfileServiceDefinition.RenameActiveProfileRequest request)
        {
            try
            {
                // Validation comes before the lookup. The new name is trimmed before any
                // comparison.
                if (string.IsNullOrWhiteSpace(request.NewProfileName))
                {
                    return FailureRenameActiveProfile(ScriptingServiceErrors.InvalidArgument("New profile name is required."));
                }

                var newName = request.NewProfileName.Trim();
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var profile = project.activeProfile;

                // A name equal to the current one, ignoring case, returns success with no change.
                // A case-only rename such as "site a" to "Site A" keeps the old name, and the
                // reply reports it.
                if (string.Equals(profile.Name, newName, StringComparison.OrdinalIgnoreCase))
                {
                    return new ProfileServiceDefinition.RenameActiveProfileResponse
                    {
                        Success = true,
                        ProfileName = profile.Name ?? string.Empty
                    };
                }

                // This runs after the same-name shortcut, so the active profile's own name never
                // blocks its rename.
                if (SoilLayerScriptingResolver.FindProfile(project, newName) != null)
                {
                    return FailureRenameActiveProfile(ScriptingServiceErrors.InvalidArgument($"Profile '{newName}' already exists."));
                }

                profile.Name = newName;
                // Only a project-modified notice is raised. The profile-list notification from
                // PublishProfileListChanges is not sent for renames.
                ScriptingNotifierHelper.NotifyProjectModified(project);

                return new ProfileServiceDefinition.RenameActiveProfileResponse
                {
                    Success = true,
                    ProfileName = newName
                };
            }
            catch (RpcException ex)
            {
                return FailureRenameActiveProfile(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureRenameActiveProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ProfileServiceDefinition.GetOutputDepthsResponse GetOutputDepthsImpl(ProfileServiceDefinition.GetOutputDepthsRequest request)
        {
            try
            {
                // Unlike ListSoilLayersImpl, resolver errors are not remapped here. They reach the
                // catch blocks and keep the resolver's own message.
                var resolved = SoilLayerScriptingResolver.ResolveProfile(
                    ScriptingData.ObjectReferences,
                    request.ModelID,
                    request.ProfileName);
                var profile = resolved.Profile;

                var response = new ProfileServiceDefinition.GetOutputDepthsResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty
                };
                // The depths are copied in the order they are stored.
                response.Depths.AddRange(profile.outputDepths);
                return response;
            }
            catch (RpcException ex)
            {
                return FailureGetOutputDepths(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetOutputDepths(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ProfileServiceDefinition.SetOutputDepthsResponse SetOutputDepthsImpl(ProfileServiceDefinition.SetOutputDepthsRequest request)
        {
            try
            {
                var resolved = SoilLayerScriptingResolver.ResolveProfile(
                    ScriptingData.ObjectReferences,
                    request.ModelID,
                    request.ProfileName);
                var profile = resolved.Profile;

                // The stored list is replaced outright. The request's values are added without
                // duplicates, in first-seen order, so [5, 10, 5, 20] becomes [5, 10, 20]. An empty
                // request clears every depth. No sorting or range check is done here.
                profile.outputDepths.Clear();
                foreach (var depth in request.Depths.Distinct())
                {
                    profile.outputDepths.Add(depth);
                }

                // The notice goes to the project the resolver returned together with the profile.
                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);

                return new ProfileServiceDefinition.SetOutputDepthsResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty
                };
            }
            catch (RpcException ex)
            {
                return FailureSetOutputDepths(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetOutputDepths(ScriptingServiceErrors.FromException(ex));
            }
        }
        /// <summary>
        /// Based on the count alone: 0 existing profiles gives "Profile 1".
        /// </summary>
        private static string GetDefaultNewProfileName(int existingCount)
        {
            return $"Profile {existingCount + 1}";
        }

        /// <summary>
        /// Returns baseName if no profile has that name, ignoring case. Otherwise it tries
        /// "baseName (2)", "baseName (3)" and so on, and returns the first free one. A profile with
        /// a null name never matches a candidate.
        /// </summary>
        private static string GetUniqueProfileName(IList<IProfile> profiles, string baseName)
        {
            if (profiles.All(p => !string.Equals(p.Name, baseName, StringComparison.OrdinalIgnoreCase)))
            {
                return baseName;
            }

            var suffix = 2;
            while (true)
            {
                var candidate = $"{baseName} ({suffix})";
                if (profiles.All(p => !string.Equals(p.Name, candidate, StringComparison.OrdinalIgnoreCase)))
                {
                    return candidate;
                }

                suffix++;
            }
        }

        /// <summary>
        /// soilLayersToModel runs on every profile before the models are gathered, so the models
        /// sent with the notice carry the current layers. The Cast throws if an entry is not a
        /// ProfileVM, and the calling Impl's catch then reports it.
        /// </summary>
        private static void PublishProfileListChanges(Project project)
        {
            foreach (var profile in project.profileList)
            {
                profile.soilLayersToModel();
            }

            var profilesData = project.profileList.Cast<ProfileVM>().Select(x => x.model).ToList();
            ScriptingNotifierHelper.NotifyProfilesChanged(project, profilesData);
            ScriptingNotifierHelper.NotifyProjectModified(project);
        }

        /// <summary>
        /// Every Failure helper sets Success false and turns a null error into an empty string,
        /// because protobuf string fields cannot hold null.
        /// </summary>
        private static ProfileServiceDefinition.ListProfilesResponse FailureListProfiles(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.GetActiveProfileResponse FailureGetActiveProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.SetActiveProfileResponse FailureSetActiveProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.ListSoilLayersResponse FailureListSoilLayers(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.GetBedrockLayerResponse FailureGetBedrockLayer(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.CreateProfileResponse FailureCreateProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.CopyProfileResponse FailureCopyProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.DeleteProfileResponse FailureDeleteProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.RenameActiveProfileResponse FailureRenameActiveProfile(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.GetOutputDepthsResponse FailureGetOutputDepths(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };

        private static ProfileServiceDefinition.SetOutputDepthsResponse FailureSetOutputDepths(string error)
            => new() { Success = false, ErrorMessage = error ?? string.Empty };
    }
}
