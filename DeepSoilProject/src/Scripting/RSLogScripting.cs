/*
 * Turns scripting requests into calls against a remote borehole-log account or an exported JSON
 * file, and into profile changes on an open project. Authenticate and VerifyTwoFactor check the
 * company, log in and store a session in RSLogSessionRegistry. The account-based list and import
 * paths then require that session, while the file-based paths need only an existing JSON file.
 * ListProjects, ListBoreholes and ImportBoreholes dispatch on the request's source and resolve the
 * project and its boreholes. ImportBoreholes then applies the unit, multi-profile, auto-profile
 * and groundwater choices before ConvertAndApplyBoreholes writes the profiles into the project.
 * Hard failures are thrown as RpcException with a status code, and softer problems come back as
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.ImportRSLog;
using Dallatix.ImportRSLog.ImportRSLog;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Host-independent implementation of RSLog scripting commands described by
    /// <c>RSLogServiceDefinition</c>.
    /// </summary>
    internal static class RSLogScripting
    {
        /// <summary>
        /// Shared error texts. Each one is put into an RpcException status, mostly InvalidArgument,
        /// when the matching field is null or whitespace.
        /// </summary>
        internal const string CompanyRequiredMessage = "company is required.";
        internal const string UsernameRequiredMessage = "username is required.";
        internal const string PasswordRequiredMessage = "password is required.";
        internal const string TwoFactorCodeRequiredMessage = "twoFactorCode is required.";
        internal const string SourceRequiredMessage = "source is required (account or file).";
        internal const string ProjectIdRequiredMessage = "projectId is required.";
        internal const string BoreholesRequiredMessage = "At least one borehole import spec is required.";
        internal const string PiezometerIdRequiredMessage = "piezometerId is required.";
        internal const string JsonFilePathRequiredMessage = "jsonFilePath is required.";
        internal const string AuthenticationFailedMessage = "Authentication failed.";
        internal const string TwoFactorRequiredMessage =
            "Two-factor authentication is required. Call VerifyTwoFactor.";

        /// <summary>
        /// First half of login. After the required fields are trimmed and the company is checked, a
        /// login without a code is attempted. When the server asks for a second factor, the result
        /// reports success with TwoFactorRequired set and no session stored. The caller must then
        /// send the same credentials plus the code to VerifyTwoFactor.
        /// </summary>
        internal static RSLogAuthenticateComputation Authenticate(RSLogServiceDefinition.AuthenticateRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var company = RequireNonEmpty(request.Company, CompanyRequiredMessage);
            var username = RequireNonEmpty(request.Username, UsernameRequiredMessage);
            var password = RequireNonEmpty(request.Password, PasswordRequiredMessage);
            // A blank server falls back to the client's default server.
            var server = ResolveServer(request.Server);

            // The company check runs before the login, so an unknown company fails with
            // InvalidArgument rather than Unauthenticated.
            ValidateCompany(server, company);

            RSLogTokenResponse? login;
            try
            {
                // The async login is run synchronously through RunAsync; the null argument is the
                // absent two-factor code.
                login = RunAsync(() =>
                    DeepSoilRSLog.RequestAndParseLoginResponse(server, username, password, company, null));
            }
            catch (RpcException)
            {
                // RpcExceptions pass through with their own status. Anything else thrown by the
                // login becomes Unauthenticated, carrying the inner message.
                throw;
            }
            catch (Exception ex)
            {
                throw new RpcException(new Status(StatusCode.Unauthenticated, FlattenExceptionMessage(ex)));
            }

            // A null parsed response is treated as failed credentials.
            if (login is null)
            {
                throw new RpcException(new Status(StatusCode.Unauthenticated, AuthenticationFailedMessage));
            }

            if (login.twoFactorAuthenticationRequired)
            {
                // Do not register yet; caller must verify.
                return new RSLogAuthenticateComputation(
                    Success: true,
                    ErrorMessage: string.Empty,
                    TwoFactorRequired: true);
            }

            // A session is stored only for a login that did not demand a second factor.
            RegisterSession(server, login);
            return new RSLogAuthenticateComputation(Success: true, ErrorMessage: string.Empty, TwoFactorRequired: false);
        }

        /// <summary>
        /// Second half of login: repeats the company check and the login with the code attached. If
        /// the server still demands a second factor, the code is treated as rejected and
        /// Unauthenticated is thrown. Otherwise the session is stored exactly as in Authenticate.
        /// </summary>
        internal static RSLogAuthenticateComputation VerifyTwoFactor(
            RSLogServiceDefinition.VerifyTwoFactorRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var company = RequireNonEmpty(request.Company, CompanyRequiredMessage);
            var username = RequireNonEmpty(request.Username, UsernameRequiredMessage);
            var password = RequireNonEmpty(request.Password, PasswordRequiredMessage);
            var twoFactorCode = RequireNonEmpty(request.TwoFactorCode, TwoFactorCodeRequiredMessage);
            var server = ResolveServer(request.Server);

            ValidateCompany(server, company);

            RSLogTokenResponse? login;
            try
            {
                login = RunAsync(() =>
                    DeepSoilRSLog.RequestAndParseLoginResponse(server, username, password, company, twoFactorCode));
            }
            catch (RpcException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RpcException(new Status(StatusCode.Unauthenticated, FlattenExceptionMessage(ex)));
            }

            if (login is null)
            {
                throw new RpcException(new Status(StatusCode.Unauthenticated, AuthenticationFailedMessage));
            }

            if (login.twoFactorAuthenticationRequired)
            {
                // Reaching this means the submitted code did not complete the login.
                throw new RpcException(new Status(StatusCode.Unauthenticated, TwoFactorRequiredMessage));
            }

            RegisterSession(server, login);
            return new RSLogAuthenticateComputation(Success: true, ErrorMessage: string.Empty, TwoFactorRequired: false);
        }

        /// <summary>
        /// Needs a stored session, since RSLogSessionRegistry.Require supplies the server and
        /// token. A failed list fetch yields a failed result here. RequireAccountProject, by
        /// contrast, throws FailedPrecondition for the same failure.
        /// </summary>
        internal static RSLogListProjectsComputation ListProjectsFromAccount(bool onlyProjectsWithTestHoles)
        {
            var session = RSLogSessionRegistry.Require();
            var list = new ImportRSLogProjectSelectionVM();
            bool ok = list.UpdateProjectListFromWeb(session.Server, session.Login);
            if (!ok)
            {
                return new RSLogListProjectsComputation(
                    Success: false,
                    ErrorMessage: "Could not obtain project list.",
                    Projects: Array.Empty<RSLogServiceDefinition.RSLogProjectInfo>());
            }

            var projects = MapProjects(list.ProjectList, onlyProjectsWithTestHoles);
            return new RSLogListProjectsComputation(Success: true, ErrorMessage: string.Empty, Projects: projects);
        }

        /// <summary>
        /// RequireAccountProject fetches the project list again to find the id, and then the test
        /// holes are fetched for that project. The test-hole fetch has no return value checked, so
        /// the reply always reports success and may hold an empty list.
        /// </summary>
        internal static RSLogListBoreholesComputation ListBoreholesFromAccount(string projectId)
        {
            var session = RSLogSessionRegistry.Require();
            var id = RequireNonEmpty(projectId, ProjectIdRequiredMessage);

            var project = RequireAccountProject(session, id);
            var boreholes = new ImportRSLogTestHoleSelectionVM();
            boreholes.UpdateTestHoleListFromWeb(session.Server, session.Login, project);

            return new RSLogListBoreholesComputation(
                Success: true,
                ErrorMessage: string.Empty,
                Boreholes: MapBoreholes(boreholes.TestHoleList));
        }

        internal static RSLogListPiezometerGroundwaterComputation ListPiezometerGroundwaterMeasurements(
            RSLogServiceDefinition.ListPiezometerGroundwaterMeasurementsRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var session = RSLogSessionRegistry.Require();
            var piezometerId = RequireNonEmpty(request.PiezometerId, PiezometerIdRequiredMessage);
            // A blank request server keeps the session's server; otherwise it is normalised like a
            // login server. The token always comes from the session.
            var server = string.IsNullOrWhiteSpace(request.Server)
                ? session.Server
                : ResolveServer(request.Server);

            // Only the id is known here, so it fills both Id and No of the Piezometer passed to
            // the view model.
            var piezometer = new Piezometer { Id = piezometerId, No = piezometerId };
            var vm = new ImportRSLogPiezometerGroundwatersVM(piezometer, true, server, session.Login);

            // The list is read straight after construction. An empty list is reported as a
            // failure, so a piezometer without measurements gets the same reply as one that could
            // not be fetched.
            if (!vm.GroundwaterMeasurements.Any())
            {
                return new RSLogListPiezometerGroundwaterComputation(
                    Success: false,
                    ErrorMessage: "Could not obtain groundwater measurement list.",
                    Measurements: Array.Empty<RSLogServiceDefinition.GroundwaterMeasurementInfo>());
            }

            // Each measurement is mapped through ToGroundwaterMeasurementInfo, which blanks unset
            // dates.
            var items = vm.GroundwaterMeasurements.Select(ToGroundwaterMeasurementInfo).ToList();
            return new RSLogListPiezometerGroundwaterComputation(
                Success: true,
                ErrorMessage: string.Empty,
                Measurements: items);
        }

        /// <summary>
        /// File counterpart of ListProjectsFromAccount. No session is needed, and a missing file is
        /// rejected with NotFound before any parsing.
        /// </summary>
        internal static RSLogListProjectsComputation ListProjectsFromFile(
            string jsonFilePath,
            bool onlyProjectsWithTestHoles)
        {
            var path = RequireExistingJsonFile(jsonFilePath);

            var list = new ImportRSLogProjectSelectionVM();
            bool ok = list.UpdateProjectListFromFile(path);
            if (!ok)
            {
                return new RSLogListProjectsComputation(
                    Success: false,
                    ErrorMessage: "Could not obtain project list.",
                    Projects: Array.Empty<RSLogServiceDefinition.RSLogProjectInfo>());
            }

            var projects = MapProjects(list.ProjectList, onlyProjectsWithTestHoles);
            return new RSLogListProjectsComputation(Success: true, ErrorMessage: string.Empty, Projects: projects);
        }

        /// <summary>
        /// File counterpart of ListBoreholesFromAccount. The project is looked up in the same file
        /// that the test holes are then read from.
        /// </summary>
        internal static RSLogListBoreholesComputation ListBoreholesFromFile(string jsonFilePath, string projectId)
        {
            var path = RequireExistingJsonFile(jsonFilePath);
            var id = RequireNonEmpty(projectId, ProjectIdRequiredMessage);

            var project = RequireFileProject(path, id);
            var boreholes = new ImportRSLogTestHoleSelectionVM();
            boreholes.UpdateTestHoleListFromFile(path, project);

            return new RSLogListBoreholesComputation(
                Success: true,
                ErrorMessage: string.Empty,
                Boreholes: MapBoreholes(boreholes.TestHoleList));
        }

        /// <summary>
        /// Dispatches on the source oneof. RequireSource already rejects null and None, so the
        /// default arm is reached only by a case not listed here.
        /// </summary>
        internal static RSLogListProjectsComputation ListProjects(RSLogServiceDefinition.ListProjectsRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var source = RequireSource(request.Source);
            return source.SourceCase switch
            {
                RSLogServiceDefinition.RSLogSource.SourceOneofCase.Account =>
                    ListProjectsFromAccount(request.OnlyProjectsWithTestHoles),
                RSLogServiceDefinition.RSLogSource.SourceOneofCase.File =>
                    ListProjectsFromFile(source.File.JsonFilePath, request.OnlyProjectsWithTestHoles),
                _ => throw new RpcException(new Status(StatusCode.InvalidArgument, SourceRequiredMessage))
            };
        }

        /// <summary>
        /// Same dispatch as ListProjects; projectId is validated inside each branch.
        /// </summary>
        internal static RSLogListBoreholesComputation ListBoreholes(RSLogServiceDefinition.ListBoreholesRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var source = RequireSource(request.Source);
            return source.SourceCase switch
            {
                RSLogServiceDefinition.RSLogSource.SourceOneofCase.Account =>
                    ListBoreholesFromAccount(request.ProjectId),
                RSLogServiceDefinition.RSLogSource.SourceOneofCase.File =>
                    ListBoreholesFromFile(source.File.JsonFilePath, request.ProjectId),
                _ => throw new RpcException(new Status(StatusCode.InvalidArgument, SourceRequiredMessage))
            };
        }

        /// <summary>
        /// Full import pipeline. It validates the request and loads the project and boreholes from
        /// the chosen source. It then applies, in order, the unit policy, the multi-profile policy,
        /// the auto-profile policy and the single-borehole limit of automatic generation. Finally
        /// it resolves each spec to a borehole and converts the selected boreholes. Settings
        /// changed by an earlier step stay changed if a later step throws.
        /// </summary>
        internal static RSLogImportBoreholesComputation ImportBoreholes(
            RSLogServiceDefinition.ImportBoreholesRequest request,
            DeepSoilProject.Project project)
        {
            ArgumentNullException.ThrowIfNull(request);
            ArgumentNullException.ThrowIfNull(project);
            var source = RequireSource(request.Source);
            var projectId = RequireNonEmpty(request.ProjectId, ProjectIdRequiredMessage);

            // An empty borehole list is rejected before any remote call or file read.
            if (request.Boreholes is null || request.Boreholes.Count == 0)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, BoreholesRequiredMessage));
            }

            Dallatix.ImportRSLog.RSLogProject rsLogProject;
            IReadOnlyList<RSLogBorehole> availableBoreholes;

            // RequireSource has excluded None, so any case other than Account is read as a file
            // source.
            if (source.SourceCase == RSLogServiceDefinition.RSLogSource.SourceOneofCase.Account)
            {
                var session = RSLogSessionRegistry.Require();
                rsLogProject = RequireAccountProject(session, projectId);
                availableBoreholes = LoadBoreholesFromAccount(session, rsLogProject);
            }
            else
            {
                var path = RequireExistingJsonFile(source.File.JsonFilePath);
                rsLogProject = RequireFileProject(path, projectId);
                availableBoreholes = LoadBoreholesFromFile(path, rsLogProject);
            }

            var warnings = new List<string>();

            // Runs first. With AdoptRslog it may flip project units, and with Fail it throws
            // before anything else in the project is changed.
            ApplyUnitMismatchPolicy(request.UnitMismatchPolicy, project, rsLogProject, warnings);

            var specs = request.Boreholes.ToList();
            // An unspecified multi-profile policy means EnableIfNeeded.
            bool multiProfilePolicyUnspecified = request.MultiProfilePolicy == RSLogServiceDefinition.MultiProfilePolicy.Unspecified;
            var multiProfilePolicy = multiProfilePolicyUnspecified
                ? RSLogServiceDefinition.MultiProfilePolicy.EnableIfNeeded
                : request.MultiProfilePolicy;

            // Example: three specs under ImportFirstOnly become one, so the next check sees a
            // count of 1 and leaves multipleProfiles alone.
            if (multiProfilePolicy == RSLogServiceDefinition.MultiProfilePolicy.ImportFirstOnly && specs.Count > 1)
            {
                warnings.Add("Multi-profile policy ImportFirstOnly: only the first borehole will be imported.");
                specs = new List<RSLogServiceDefinition.BoreholeImportSpec> { specs[0] };
            }

            // With two or more specs and multiple profiles off, FailIfDisabled throws.
            // EnableIfNeeded, and any other value, switches the project setting on instead.
            if (specs.Count > 1 && !project.projectSettings.multipleProfiles)
            {
                if (multiProfilePolicy == RSLogServiceDefinition.MultiProfilePolicy.FailIfDisabled)
                {
                    throw new RpcException(new Status(
                        StatusCode.FailedPrecondition,
                        "Multiple profiles are disabled. Enable multiple profiles or use " +
                        "MULTI_PROFILE_POLICY_IMPORT_FIRST_ONLY / ENABLE_IF_NEEDED."));
                }

                project.projectSettings.multipleProfiles = true;
                warnings.Add("Multiple profiles were enabled to import more than one borehole.");
            }

            // An unspecified auto-profile policy means Keep, which ApplyAutoProfilePolicy handles
            // in its default branch: a warning only.
            var autoProfilePolicy = request.AutoProfilePolicy == RSLogServiceDefinition.AutoProfilePolicy.Unspecified
                ? RSLogServiceDefinition.AutoProfilePolicy.Keep
                : request.AutoProfilePolicy;

            ApplyAutoProfilePolicy(autoProfilePolicy, project, availableBoreholes, specs, warnings);

            // Automatic generation, whether it was already on or was just enabled, allows a single
            // borehole, so the specs are cut to the first. ConvertAndApplyBoreholes also stops
            // after the first success for the same setting.
            if (project.projectSettings.automaticProfileGeneration && specs.Count > 1)
            {
                warnings.Add("Automatic profile generation is enabled: only the first borehole will be imported.");
                specs = new List<RSLogServiceDefinition.BoreholeImportSpec> { specs[0] };
            }

            // An unspecified merge mode means ReplaceAll.
            var mergeMode = request.ProfileMergeMode == RSLogServiceDefinition.ProfileMergeMode.Unspecified
                ? RSLogServiceDefinition.ProfileMergeMode.ReplaceAll
                : request.ProfileMergeMode;

            var selectedBoreholes = new List<RSLogBorehole>();
            var failedIds = new List<string>();

            // Spec ids are matched case-insensitively against the loaded boreholes, and the first
            // match wins. A blank id throws InvalidArgument mid-loop, after the policy changes
            // above have already reached the project.
            foreach (var spec in specs)
            {
                var boreholeId = RequireNonEmpty(spec.BoreholeId, "boreholeId is required.");
                var borehole = availableBoreholes.FirstOrDefault(b =>
                    string.Equals(b.Id, boreholeId, StringComparison.OrdinalIgnoreCase));

                if (borehole is null)
                {
                    // Unknown ids do not stop the import; they are collected and reported
                    // alongside conversion failures.
                    failedIds.Add(boreholeId);
                    warnings.Add($"Borehole '{boreholeId}' was not found in the RSLog project.");
                    continue;
                }

                // The groundwater choice is written into the borehole object itself, where the
                // later conversion reads it.
                ApplyGroundwaterSelection(borehole, spec.Groundwater);
                selectedBoreholes.Add(borehole);
            }

            var import = ConvertAndApplyBoreholes(
                project,
                selectedBoreholes,
                mergeMode,
                request.SetMeanProfileFromFirst,
                warnings);

            // The `with` copy replaces only the failed-id list: not-found ids come first, then the
            // ids that failed conversion.
            if (failedIds.Count > 0)
            {
                return import with
                {
                    FailedBoreholeIds = failedIds.Concat(import.FailedBoreholeIds).ToList(),
                };
            }

            return import;
        }

        /// <summary>
        /// Converts selected RSLog boreholes into profiles and applies them to <paramref name="project"/>.
        /// </summary>
        internal static RSLogImportBoreholesComputation ConvertAndApplyBoreholes(
            DeepSoilProject.Project project,
            IReadOnlyList<RSLogBorehole> boreholes,
            RSLogServiceDefinition.ProfileMergeMode mergeMode,
            bool setMeanProfileFromFirst,
            List<string>? warnings = null)
        {
            // Also callable on its own, so it repeats the null checks and the merge-mode default.
            // A supplied warnings list is appended to and handed back in the result.
            ArgumentNullException.ThrowIfNull(project);
            ArgumentNullException.ThrowIfNull(boreholes);
            warnings ??= new List<string>();

            if (mergeMode == RSLogServiceDefinition.ProfileMergeMode.Unspecified)
            {
                mergeMode = RSLogServiceDefinition.ProfileMergeMode.ReplaceAll;
            }

            // The converter's static autoProfileWarning is shared across calls, so it is cleared
            // before this batch converts.
            DeepSoilRSLog.autoProfileWarning = false;

            var profiles = new List<DeepSoilFile.Profile>();
            var failedIds = new List<string>();

            foreach (var borehole in boreholes)
            {
                // A null borehole id is recorded as an empty string in the failure list.
                var id = borehole.Id ?? string.Empty;
                var convert = DeepSoilRSLog.ConvertRSLogBoreholeToProfile(
                    in borehole,
                    project.DefaultDataFactory,
                    project.settings,
                    out var profile);

                if (!convert)
                {
                    failedIds.Add(id);
                    warnings.Add($"Failed to convert borehole '{id}'.");
                    continue;
                }

                profiles.Add(profile);

                // With automatic generation on, only the first successful conversion is kept.
                // Failures before it are still recorded.
                if (project.projectSettings.automaticProfileGeneration)
                {
                    break;
                }
            }

            // When nothing converted, a failed result is returned and the project's profiles are
            // left untouched.
            if (!profiles.Any())
            {
                return new RSLogImportBoreholesComputation(
                    Success: false,
                    ErrorMessage: "No boreholes were imported.",
                    ImportedProfileNames: Array.Empty<string>(),
                    FailedBoreholeIds: failedIds,
                    Warnings: warnings);
            }

            // Sorted by name, ignoring case. For example, "B2" then "a1" become a1, B2, so
            // imported[0], later used for the mean profile, is a1 whatever the request order.
            var imported = profiles.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();

            // Append places the existing profiles before the imported ones. ReplaceAll, and any
            // other mode, uses the imported profiles alone.
            IList<DeepSoilFile.Profile> profileList = mergeMode switch
            {
                RSLogServiceDefinition.ProfileMergeMode.Append => BuildAppendedProfileList(project, imported),
                _ => imported
            };

            // The project's whole profile list is replaced in both modes, and listeners are then
            // told of the profile and project changes.
            project.ReplaceProfileListFromModels(profileList);
            ScriptingNotifierHelper.NotifyProfilesChanged(project, profileList);
            ScriptingNotifierHelper.NotifyProjectModified(project);

            // The mean profile is copied from imported[0] when the caller asks for it or when
            // automatic generation is on.
            if (setMeanProfileFromFirst || project.projectSettings.automaticProfileGeneration)
            {
                ApplyMeanProfileFromImport(project, imported[0]);
            }

            // The note about subdividing layers is added only when automatic generation is off.
            if (!project.projectSettings.automaticProfileGeneration)
            {
                warnings.Add(
                    "Imported RSLog layers may need to be subdivided into smaller sub-layers in RSSeismic to meet the required maximum frequency in an analysis.");
            }

            return new RSLogImportBoreholesComputation(
                Success: true,
                ErrorMessage: string.Empty,
                ImportedProfileNames: imported.Select(p => p.Name).ToList(),
                FailedBoreholeIds: failedIds,
                Warnings: warnings);
        }

        /// <summary>
        /// Copies the token fields of the parsed response into the Login type held by the session.
        /// The account-based methods read it back through RSLogSessionRegistry.Require.
        /// </summary>
        private static void RegisterSession(string server, RSLogTokenResponse login)
        {
            RSLogSessionRegistry.Register(new RSLogSession
            {
                Server = server,
                Login = new Dallatix.ImportRSLog.ImportRSLog.Login
                {
                    AccessToken = login.access_token,
                    TokenType = login.token_type,
                    ExpiresIn = login.expires_in,
                },
            });
        }

        /// <summary>
        /// Asks the server about the company. A thrown exception, a null reply and an unsuccessful
        /// reply all become InvalidArgument; for an exception, its message is appended.
        /// </summary>
        private static void ValidateCompany(string server, string company)
        {
            Company? result;
            try
            {
                result = RunAsync(() => RSLogApiClient.RequestCompany(server, company));
            }
            catch (Exception ex)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    "Invalid company name. " + FlattenExceptionMessage(ex)));
            }

            if (result is null || !result.Success)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "Invalid company name."));
            }
        }

        /// <summary>
        /// Example: " host/ " becomes "host", and "host//" also becomes "host", because TrimEnd
        /// removes every trailing slash.
        /// </summary>
        private static string ResolveServer(string? server)
        {
            return string.IsNullOrWhiteSpace(server)
                ? RSLogApiClient.DefaultRSLogServer
                : server.Trim().TrimEnd('/');
        }

        /// <summary>
        /// A null source or an unset oneof is rejected with InvalidArgument.
        /// </summary>
        private static RSLogServiceDefinition.RSLogSource RequireSource(
            RSLogServiceDefinition.RSLogSource? source)
        {
            if (source is null || source.SourceCase == RSLogServiceDefinition.RSLogSource.SourceOneofCase.None)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, SourceRequiredMessage));
            }

            return source;
        }

        /// <summary>
        /// The path is trimmed before the existence check, and the NotFound message includes that
        /// trimmed path.
        /// </summary>
        private static string RequireExistingJsonFile(string? jsonFilePath)
        {
            var path = RequireNonEmpty(jsonFilePath, JsonFilePathRequiredMessage);
            if (!File.Exists(path))
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"JSON file not found: {path}"));
            }

            return path;
        }

        /// <summary>
        /// Fetches the account's project list and looks up the id, ignoring case. A failed fetch
        /// gives FailedPrecondition, and an unknown id gives NotFound.
        /// </summary>
        private static Dallatix.ImportRSLog.RSLogProject RequireAccountProject(
            RSLogSession session,
            string projectId)
        {
            var list = new ImportRSLogProjectSelectionVM();
            if (!list.UpdateProjectListFromWeb(session.Server, session.Login))
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "Could not obtain project list."));
            }

            var project = list.ProjectList.FirstOrDefault(p =>
                string.Equals(p.Id, projectId, StringComparison.OrdinalIgnoreCase));
            if (project is null)
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"RSLog project '{projectId}' was not found."));
            }

            return project;
        }

        /// <summary>
        /// Same lookup as RequireAccountProject, with the list read from the JSON file instead of
        /// the account.
        /// </summary>
        private static Dallatix.ImportRSLog.RSLogProject RequireFileProject(string jsonFilePath, string projectId)
        {
            var list = new ImportRSLogProjectSelectionVM();
            if (!list.UpdateProjectListFromFile(jsonFilePath))
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "Could not obtain project list."));
            }

            var project = list.ProjectList.FirstOrDefault(p =>
                string.Equals(p.Id, projectId, StringComparison.OrdinalIgnoreCase));
            if (project is null)
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"RSLog project '{projectId}' was not found."));
            }

            return project;
        }

        /// <summary>
        /// Unwraps the checklist items into plain boreholes. These objects are the ones
        /// ApplyGroundwaterSelection later changes.
        /// </summary>
        private static IReadOnlyList<RSLogBorehole> LoadBoreholesFromAccount(
            RSLogSession session,
            Dallatix.ImportRSLog.RSLogProject project)
        {
            var vm = new ImportRSLogTestHoleSelectionVM();
            vm.UpdateTestHoleListFromWeb(session.Server, session.Login, project);
            return vm.TestHoleList.Select(x => x.TestHole).ToList();
        }

        /// <summary>
        /// File counterpart of LoadBoreholesFromAccount.
        /// </summary>
        private static IReadOnlyList<RSLogBorehole> LoadBoreholesFromFile(
            string jsonFilePath,
            Dallatix.ImportRSLog.RSLogProject project)
        {
            var vm = new ImportRSLogTestHoleSelectionVM();
            vm.UpdateTestHoleListFromFile(jsonFilePath, project);
            return vm.TestHoleList.Select(x => x.TestHole).ToList();
        }

        /// <summary>
        /// A null TotalTestholes counts as 0. With the filter on, counts null, 0 and 4 keep only
        /// the project with 4.
        /// </summary>
        private static IReadOnlyList<RSLogServiceDefinition.RSLogProjectInfo> MapProjects(
            IEnumerable<Dallatix.ImportRSLog.RSLogProject> projects,
            bool onlyWithTestHoles)
        {
            var query = projects;
            if (onlyWithTestHoles)
            {
                query = query.Where(p => (p.TotalTestholes ?? 0) > 0);
            }

            // Null ids and titles become empty strings, so every entry has non-null text fields.
            return query.Select(p => new RSLogServiceDefinition.RSLogProjectInfo
            {
                Id = p.Id ?? string.Empty,
                Name = p.Title ?? string.Empty,
                IsMetric = p.IsMetric,
                TotalTestHoles = p.TotalTestholes ?? 0,
            }).ToList();
        }

        private static IReadOnlyList<RSLogServiceDefinition.RSLogBoreholeInfo> MapBoreholes(
            IEnumerable<TestHoleChecklistItemVM> holes)
        {
            // Text fields default to empty strings, and the layer and sample counts are 0 when
            // those collections are null.
            return holes.Select(h => h.TestHole).Select(borehole =>
            {
                var info = new RSLogServiceDefinition.RSLogBoreholeInfo
                {
                    Id = borehole.Id ?? string.Empty,
                    Name = borehole.Name ?? string.Empty,
                    StratigraphyLayerCount = borehole.Stratigraphy?.Count ?? 0,
                    SampleCount = borehole.Samples?.Count ?? 0,
                };

                // The numeric fields are assigned only when the source value is present; otherwise
                // they keep the message defaults.
                if (borehole.Depth is not null)
                    info.Depth = borehole.Depth.Value;
                if (borehole.Latitude is not null)
                    info.Latitude = borehole.Latitude.Value;
                if (borehole.Longitude is not null)
                    info.Longitude = borehole.Longitude.Value;
                if (borehole.Elevation is not null)
                    info.Elevation = borehole.Elevation.Value;

                // Only the drilling groundwater depth is reported here. The short- and long-term
                // fallbacks used by ApplyGroundwaterSelection are not.
                if (borehole.DrillingGroundWaterLevels?.GroundwaterDepth is not null)
                    info.DefaultDrillingGroundwaterDepth = borehole.DrillingGroundWaterLevels.GroundwaterDepth.Value;

                // One entry per piezometer; its measurement count is the number of groundwater ids
                // it holds.
                if (borehole.Piezometers is not null)
                {
                    foreach (var piezometer in borehole.Piezometers)
                    {
                        info.Piezometers.Add(new RSLogServiceDefinition.PiezometerInfo
                        {
                            Id = piezometer.Id ?? string.Empty,
                            Number = piezometer.No ?? string.Empty,
                            GroundwaterMeasurementCount = piezometer.GroundwaterIds?.Count ?? 0,
                        });
                    }
                }

                return info;
            }).ToList();
        }

        /// <summary>
        /// DateTime.MinValue is treated as no date and becomes empty. Any other date is written in
        /// the round-trip "o" format with the invariant culture.
        /// </summary>
        private static RSLogServiceDefinition.GroundwaterMeasurementInfo ToGroundwaterMeasurementInfo(
            GroundwaterMeasurement measurement)
        {
            return new RSLogServiceDefinition.GroundwaterMeasurementInfo
            {
                Depth = measurement.Depth,
                Date = measurement.Date == DateTime.MinValue
                    ? string.Empty
                    : measurement.Date.ToString("o", CultureInfo.InvariantCulture),
                WaterLevelPresent = measurement.WaterLevelPresent,
                WeatherCondition = measurement.WeatherCondition ?? string.Empty,
            };
        }

        /// <summary>
        /// Does nothing when both unit systems agree, so the policy, including Fail, matters only
        /// on a mismatch. Unspecified means KeepProject.
        /// </summary>
        private static void ApplyUnitMismatchPolicy(
            RSLogServiceDefinition.UnitMismatchPolicy policy,
            DeepSoilProject.Project project,
            Dallatix.ImportRSLog.RSLogProject rsLogProject,
            List<string> warnings)
        {
            bool projectIsMetric = project.units.isMetric;
            bool logIsMetric = rsLogProject.IsMetric;
            if (projectIsMetric == logIsMetric)
            {
                return;
            }

            var effective = policy == RSLogServiceDefinition.UnitMismatchPolicy.Unspecified
                ? RSLogServiceDefinition.UnitMismatchPolicy.KeepProject
                : policy;

            switch (effective)
            {
                case RSLogServiceDefinition.UnitMismatchPolicy.AdoptRslog:
                    // The systems differ, so this always flips the project's unit system.
                    project.units.isMetric = logIsMetric;
                    warnings.Add(
                        $"Project units changed to {(logIsMetric ? "metric" : "imperial")} to match the RSLog project.");
                    break;
                case RSLogServiceDefinition.UnitMismatchPolicy.Fail:
                    throw new RpcException(new Status(StatusCode.FailedPrecondition,
                        $"Unit systems differ (project={(projectIsMetric ? "metric" : "imperial")}, RSLog={(logIsMetric ? "metric" : "imperial")})."));
                // KeepProject, and any other value, only warn.
                default:
                    warnings.Add(
                        $"RSLog project units ({(logIsMetric ? "metric" : "imperial")}) differ from the open project; keeping project units.");
                    break;
            }
        }

        /// <summary>
        /// Skipped when automatic generation is already on. Only specs whose id matches a loaded
        /// borehole are checked; unknown ids are ignored here and reported later by the import
        /// loop.
        /// </summary>
        private static void ApplyAutoProfilePolicy(
            RSLogServiceDefinition.AutoProfilePolicy policy,
            DeepSoilProject.Project project,
            IReadOnlyList<RSLogBorehole> availableBoreholes,
            IReadOnlyList<RSLogServiceDefinition.BoreholeImportSpec> specs,
            List<string> warnings)
        {
            if (project.projectSettings.automaticProfileGeneration)
            {
                return;
            }

            var wouldPrompt = specs.Any(spec =>
            {
                var borehole = availableBoreholes.FirstOrDefault(b =>
                    string.Equals(b.Id, spec.BoreholeId, StringComparison.OrdinalIgnoreCase));
                return borehole is not null && WouldPromptForAutoProfile(borehole);
            });

            if (!wouldPrompt)
            {
                return;
            }

            // The caller has already mapped Unspecified to Keep, and Keep falls to the default
            // branch.
            switch (policy)
            {
                case RSLogServiceDefinition.AutoProfilePolicy.EnableIfNeeded:
                    project.projectSettings.automaticProfileGeneration = true;
                    warnings.Add(
                        "Automatic profile generation was enabled because multiple tests were found in a borehole.");
                    break;
                case RSLogServiceDefinition.AutoProfilePolicy.FailOnPrompt:
                    throw new RpcException(new Status(StatusCode.FailedPrecondition,
                        "Automatic profile generation would be prompted for one or more boreholes. " +
                        "Enable it first or use AUTO_PROFILE_POLICY_ENABLE_IF_NEEDED."));
                default:
                    warnings.Add("Automatic profile generation was left disabled (scripting default).");
                    break;
            }
        }

        /// <summary>
        /// A stratum triggers a prompt when it holds more than one sample lying wholly within its
        /// inclusive bounds, or more than one velocity test with a depth inside them. Example: for
        /// a stratum from 0 to 5, samples at 0–2 and 2–4 count as two and return true; a sample at
        /// 4–6 is not counted.
        /// </summary>
        private static bool WouldPromptForAutoProfile(RSLogBorehole borehole)
        {
            if (borehole.Stratigraphy is null)
            {
                return false;
            }

            foreach (var stratum in borehole.Stratigraphy)
            {
                var samplesInLayer = borehole.Samples?
                    .Where(s => s.FromDepth >= stratum.FromDepth && s.ToDepth <= stratum.ToDepth)
                    .ToList();
                if (samplesInLayer is not null && samplesInLayer.Count > 1)
                {
                    return true;
                }

                var swvtInLayer = borehole.ShearWaveVelocityFieldTests?
                    .Where(s => s.Depth != null && s.Depth >= stratum.FromDepth && s.Depth <= stratum.ToDepth)
                    .ToList();
                if (swvtInLayer is not null && swvtInLayer.Count > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the borehole's GroundwaterDepth from the spec's choice before conversion.
        /// </summary>
        private static void ApplyGroundwaterSelection(
            RSLogBorehole borehole,
            RSLogServiceDefinition.GroundwaterSelection? selection)
        {
            if (selection is null ||
                selection.SelectionCase == RSLogServiceDefinition.GroundwaterSelection.SelectionOneofCase.None ||
                selection.SelectionCase == RSLogServiceDefinition.GroundwaterSelection.SelectionOneofCase.UseDefault)
            {
                // With no choice or UseDefault, the first non-null of the drilling, short-term and
                // long-term depths is used; the result is null if all are absent.
                borehole.GroundwaterDepth = borehole.DrillingGroundWaterLevels?.GroundwaterDepth
                                            ?? borehole.DrillingGroundWaterLevels?.GroundwaterDepthAfterShortTerm
                                            ?? borehole.DrillingGroundWaterLevels?.GroundwaterDepthAfterLongTerm;
                return;
            }

            if (selection.SelectionCase == RSLogServiceDefinition.GroundwaterSelection.SelectionOneofCase.Depth)
            {
                // An explicit depth is used exactly as given.
                borehole.GroundwaterDepth = selection.Depth;
                return;
            }

            if (selection.SelectionCase == RSLogServiceDefinition.GroundwaterSelection.SelectionOneofCase.Piezometer)
            {
                // The oneof is set to Piezometer but its message is null, which is rejected as
                // InvalidArgument.
                var pizSel = selection.Piezometer
                    ?? throw new RpcException(new Status(StatusCode.InvalidArgument,
                        "piezometer groundwater selection is required."));

                // The id is checked only when the borehole lists piezometers and an id was given.
                // Otherwise the depth is accepted without any check.
                if (borehole.Piezometers is not null &&
                    !string.IsNullOrWhiteSpace(pizSel.PiezometerId))
                {
                    var found = borehole.Piezometers.Any(p =>
                        string.Equals(p.Id, pizSel.PiezometerId, StringComparison.OrdinalIgnoreCase));
                    if (!found)
                    {
                        throw new RpcException(new Status(StatusCode.NotFound,
                            $"Piezometer '{pizSel.PiezometerId}' was not found on borehole '{borehole.Id}'."));
                    }
                }

                // The depth comes from the selection itself, not from the piezometer's
                // measurements.
                borehole.GroundwaterDepth = pizSel.Depth;
            }
        }

        /// <summary>
        /// Each existing profile first pushes its view-model layers into its model, so the models
        /// reflect current edits. Every entry of profileList must be a ProfileVM, or Cast throws
        /// InvalidCastException.
        /// </summary>
        private static List<DeepSoilFile.Profile> BuildAppendedProfileList(
            DeepSoilProject.Project project,
            IList<DeepSoilFile.Profile> imported)
        {
            foreach (DeepSoilProject.IProfile profile in project.profileList)
            {
                profile.soilLayersToModel();
            }

            var existing = project.profileList
                .Cast<DeepSoilProject.ViewModels.ProfileVM>()
                .Select(x => x.model)
                .ToList();

            // Sized for both lists; the existing profiles keep their order ahead of the imported
            // ones.
            var combined = new List<DeepSoilFile.Profile>(existing.Count + imported.Count);
            combined.AddRange(existing);
            combined.AddRange(imported);
            return combined;
        }

        /// <summary>
        /// The layers are replaced only when the mean profile is a MeanProfileVM, and are then
        /// pushed to its model. The change message is sent whenever UI notification is allowed,
        /// whatever the mean profile's type.
        /// </summary>
        private static void ApplyMeanProfileFromImport(
            DeepSoilProject.Project project,
            DeepSoilFile.Profile sourceProfile)
        {
            if (project.meanProfile is DeepSoilProject.ViewModels.MeanProfileVM mean)
            {
                mean.soilLayers.Clear();
                foreach (var layer in sourceProfile.soilLayers)
                {
                    mean.soilLayers.Add(new DeepSoilProject.ViewModels.MeanProfileSoilLayerVM(layer));
                }

                mean.soilLayersToModel();
            }

            if (ScriptingNotifierHelper.ShouldNotifyUi(project))
            {
                WeakReferenceMessenger.Default.Send(new MeanProfileChangedMessage(sourceProfile, project));
            }
        }

        /// <summary>
        /// Whitespace-only input counts as missing. Accepted input is returned trimmed, for example
        /// " p1 " becomes "p1".
        /// </summary>
        private static string RequireNonEmpty(string? value, string message)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, message));
            }

            return value.Trim();
        }

        /// <summary>
        /// Blocks the calling thread on work started with Task.Run. An AggregateException with an
        /// inner exception is replaced by that inner one, so callers' typed catch clauses see the
        /// real exception.
        /// </summary>
        private static T RunAsync<T>(Func<Task<T>> work)
        {
            try
            {
                return Task.Run(work).GetAwaiter().GetResult();
            }
            catch (AggregateException ae) when (ae.InnerException is not null)
            {
                throw ae.InnerException;
            }
        }

        /// <summary>
        /// Unwraps a single level: an AggregateException yields its inner exception's message, and
        /// any other exception yields its own message.
        /// </summary>
        private static string FlattenExceptionMessage(Exception ex)
        {
            return ex is AggregateException ae && ae.InnerException is not null
                ? ae.InnerException.Message
                : ex.Message;
        }
    }
}
