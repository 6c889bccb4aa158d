/*
 * Runs the headless Motion Manager operations behind gRPC calls: converting text and AT2 motion
 * files into the motion library, deleting motions by name, authenticating with and searching
 * ground-motion databases, importing records, finding horizontal motion pairs in a folder,
 * building target spectra, and scaling pairs to a target spectrum. Each operation first validates
 * its request with the shared Require helpers, which throw RpcException with InvalidArgument or
 * NotFound. It then hands the work to view-model and calculator statics and maps their failures to
 * FailedPrecondition, Unauthenticated or Internal statuses. Output directories must already appear
 * in the preferences fetched through the weak-reference messenger. Search, import and automatic
 * matching take their client from GroundMotionDatabaseClientRegistry, where AuthenticateDatabase
 * registers one, and the import, scaling and spectra-generation paths stage files in a fresh
 * temporary folder that is deleted in a finally block.
 */
namespace DeepSoilProject.Scripting;

using DeepSoilFile;
using DeepSoilProject.Calculators;
using DeepSoilProject.Clients;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.GroundMotionScaling;
using CommunityToolkit.Mvvm.Messaging;
using Grpc.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Motion Manager scripting operations backing the headless Motion Manager gRPC RPCs.
/// </summary>
internal static class MotionManagerScripting
{
    /// <summary>
    /// These strings become the detail text of the RpcException statuses thrown below. Because they
    /// are internal, other code in the assembly can reference the same text.
    /// </summary>
    internal const string MotionConversionFailedMessage = "Motion conversion failed.";

    internal const string SourceFilePathRequiredMessage = "sourceFilePath is required.";

    internal const string MotionNameRequiredMessage = "motionName is required.";

    internal const string OutputDirectoryRequiredMessage = "outputDirectory is required.";

    /// <summary>
    /// Thrown by RequireMotionPreferenceDirectory when the normalized path is not an exact match
    /// for a preference directory. The same error is raised when the preferences or their directory
    /// list cannot be obtained at all.
    /// </summary>
    internal const string OutputDirectoryNotInPreferencesMessage =
        "Directory is not in Motion Manager preferences. Add the directory first before converting or importing motions.";

    internal const string AccelerationUnitRequiredMessage = "accelerationUnit is required.";

    internal const string LayoutRequiredMessage = "layout is required.";

    internal const string DelimiterRequiredMessage = "delimiter is required.";

    internal const string TimeStepRequiredMessage = "timeStep is required for acceleration-only layout.";

    internal const string AtLeastOneMotionNameRequiredMessage = "At least one motion name is required.";
    internal const string UsernameRequiredMessage = "username is required.";
    internal const string PasswordRequiredMessage = "password is required.";
    internal const string SearchFiltersRequiredMessage = "At least one search filter is required.";
    internal const string RecordsRequiredMessage = "At least one record is required.";
    internal const string DatabaseRequiredMessage = "database is required.";
    internal const string AuthenticationFailedMessage = "Authentication failed.";
    internal const string FolderPathRequiredMessage = "Folder path is required.";
    internal const string FolderPathNotFoundMessage = "Folder does not exist.";
    internal const string PairsRequiredMessage = "At least one motion pair is required.";
    internal const string TargetSpectraRequiredMessage = "Target spectra are required.";
    internal const string TargetSpectraModelRequiredMessage = "Target spectra model is required.";
    internal const string TargetSpectraFilePathRequiredMessage = "User-defined target spectra file path is required.";
    internal const string TargetSpectraPointsRequiredMessage = "Target spectra require at least two period–Sa points.";
    internal const string TargetSpectraGenerationFailedMessage = "Target spectra generation failed.";
    internal const string NoUsablePairsMessage = "No usable motion pairs could be loaded from the request.";
    internal const string MatchScalingFailedMessage = "Amplitude scaling to the target spectra failed.";
    /// <summary>
    /// MotionManagerScripting checks for this case before the general database check, so a CESMD
    /// request gets this specific message instead of the generic database one.
    /// </summary>
    internal const string AutomaticCesmdNotSupportedMessage = "Automatic match-to-target does not support CESMD. Use GMDB or ESM.";
    internal const string AutomaticSelectionFailedMessage = "Automatic record selection to the target spectra failed.";
    internal const string AutomaticNoMotionsSelectedMessage = "Automatic record selection returned no motions.";

    /// <summary>
    /// The AT2 path hands all five candidate separators to its preview reader, whereas the text
    /// path passes only the single delimiter named in the request.
    /// </summary>
    private static readonly string[] AllDelimiterSymbols = new[] { " ", "\t", ",", ";", ":" };

    /// <summary>
    /// Changes the DeepSoil unit system.
    /// </summary>
    internal static void ChangeUnitSystem(MotionLibrary library, bool useMetric)
    {
        // Throws ArgumentNullException, not RpcException, because a null library is a wiring error
        // rather than bad request input.
        ArgumentNullException.ThrowIfNull(library);
        // When the flag already has the requested value, the method returns here, so
        // OnUnitsUpdated subscribers are not notified about a change that did not happen.
        if (library.Units.isMetric == useMetric)
        {
            return;
        }

        library.Units.isMetric = useMetric;
        // Subscribers run only after the flag is set, so they see the new unit system. If nobody
        // subscribes, the flag still changes.
        library.Units.OnUnitsUpdated?.Invoke();
    }

    /// <summary>
    /// Converts a tabular motion file through the Motion Manager workflow.
    /// </summary>
    internal static MotionConvertComputation ConvertMotionText(
        MotionManagerServiceDefinition.ConvertMotionTextRequest request,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(library);

        // Checks run in a fixed order: source file, motion name, output directory, then unit,
        // layout, delimiter and time step. The first one that fails decides the status the caller
        // sees. ToTimeStep receives the time-step-only flag from ToLayout, so the layout must be
        // parsed first.
        var sourceFilePath = RequireExistingFilePath(request.SourceFilePath, SourceFilePathRequiredMessage);
        var motionName = RequireNonEmpty(request.MotionName, MotionNameRequiredMessage);
        var outputDirectory = RequireMotionPreferenceDirectory(request.OutputDirectory);
        var acceleration = ScriptingConverters.ToRequiredAccelerationUnit(request.AccelerationUnit);
        var (timeStepOnly, accelTimeOnly) = ScriptingConverters.ToLayout(request.Layout);
        var delimiter = ScriptingConverters.ToDelimiter(request.Delimiter);
        var timeStep = ScriptingConverters.ToTimeStep(request, timeStepOnly);
        var firstLineNumber = request.FirstLine <= 0 ? 1 : request.FirstLine;
        var firstLine = firstLineNumber.ToString(CultureInfo.InvariantCulture);
        // A non-positive LastLine is passed as null instead of a number, both to the preview and
        // to the conversion.
        string? lastLine = request.LastLine <= 0 ? null : request.LastLine.ToString(CultureInfo.InvariantCulture);

        // ReadFilePreview takes these by ref and may rewrite them. Only the copies of time step
        // and layout flags go to the preview, so ConvertMotion still gets the request's own
        // values. The headerLines, firstLine and lastLine values the preview leaves behind are the
        // ones conversion uses.
        var timeStepForPreview = timeStep;
        var timeStepOnlyForPreview = timeStepOnly;
        var accelTimeOnlyForPreview = accelTimeOnly;
        var headerLines = 0;
        string? scaleFactor = null;
        // A preview failure returns the reader's own error text as InvalidArgument, and no
        // conversion is attempted.
        if (!InputMotionUCVM.ReadFilePreview(
                sourceFilePath,
                new[] { delimiter },
                ref timeStepForPreview,
                ref timeStepOnlyForPreview,
                ref accelTimeOnlyForPreview,
                ref headerLines,
                ref scaleFactor,
                ref firstLine,
                ref lastLine,
                out var error))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, error));
        }

        // The provider is resolved only after the preview succeeds. It must be the concrete
        // MotionProvider, because ConvertMotion and BuildConvertResult both take that type.
        var motionProvider = RequireMotionProvider(library.MotionProvider);

        // Column numbers are sent as invariant-culture strings, the data type is fixed to
        // ACCELERATION, and the request's Overwrite flag is passed through unchanged.
        var converted = InputMotionUCVM.ConvertMotion(
            timeStep,
            sourceFilePath,
            motionName,
            request.AccelerationColumn.ToString(CultureInfo.InvariantCulture),
            request.TimeColumn.ToString(CultureInfo.InvariantCulture),
            firstLine,
            lastLine,
            headerLines,
            timeStepOnly,
            accelTimeOnly,
            acceleration,
            delimiter,
            outputDirectory,
            eAT2DataType.ACCELERATION,
            true,
            motionProvider,
            library.Units,
            request.Overwrite);

        // ConvertMotion reports only true or false, so a failure becomes FailedPrecondition with
        // the generic conversion message and no further detail.
        if (!converted)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, MotionConversionFailedMessage));
        }

        // The result is built from the provider after conversion, so it reflects whatever motion
        // the library now holds at the expected file path.
        return BuildConvertResult(motionProvider, outputDirectory, motionName);
    }

    /// <summary>
    /// Converts a PEER <c>.AT2</c> acceleration file through the Motion Manager workflow.
    /// </summary>
    internal static MotionConvertComputation ConvertMotionAT2(
        MotionManagerServiceDefinition.ConvertMotionAT2Request request,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(library);

        var sourceFilePath = RequireExistingFilePath(request.SourceFilePath, SourceFilePathRequiredMessage);
        var motionName = RequireNonEmpty(request.MotionName, MotionNameRequiredMessage);
        var outputDirectory = RequireMotionPreferenceDirectory(request.OutputDirectory);

        // These are starting values for ReadAT2FilePreview, which takes each by ref. Whatever the
        // preview leaves in scale, the layout flags, line bounds, data type and parsed unit then
        // drives the conversion. Here scale sits in the argument slot where the text path passes
        // its time step.
        var scale = string.Empty;
        var timeStepOnly = true;
        var accelTimeOnly = false;
        var headerLines = 0;
        string? scaleFactor = null;
        var firstLine = "1";
        string? lastLine = null;
        var dataType = eAT2DataType.NONE;
        var parsedAccelerationUnit = string.Empty;

        if (!InputMotionUCVM.ReadAT2FilePreview(
                sourceFilePath,
                AllDelimiterSymbols,
                ref scale,
                ref timeStepOnly,
                ref accelTimeOnly,
                ref headerLines,
                ref scaleFactor,
                ref firstLine,
                ref lastLine,
                ref dataType,
                ref parsedAccelerationUnit,
                out var error))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, error));
        }

        // Only acceleration records are accepted. Any other data type the preview finds, including
        // the initial NONE if it sets nothing, is rejected as InvalidArgument.
        if (dataType != eAT2DataType.ACCELERATION)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "This data record type is unsupported. Only acceleration in PEER (.AT2) files is currently supported."));
        }

        // If the request leaves the unit Unspecified, the unit parsed from the file header is
        // used; otherwise the request's unit replaces it.
        var acceleration = request.AccelerationUnit == MotionManagerServiceDefinition.MotionAccelerationUnit.Unspecified
            ? parsedAccelerationUnit
            : ScriptingConverters.ToRequiredAccelerationUnit(request.AccelerationUnit);

        var motionProvider = RequireMotionProvider(library.MotionProvider);

        // Column indices are fixed at "1" and the delimiter is a single space, whatever delimiter
        // set the preview was given. The detected data type is passed instead of a constant.
        var converted = InputMotionUCVM.ConvertMotion(
            scale,
            sourceFilePath,
            motionName,
            "1",
            "1",
            firstLine,
            lastLine,
            headerLines,
            timeStepOnly,
            accelTimeOnly,
            acceleration,
            " ",
            outputDirectory,
            dataType,
            false,
            motionProvider,
            library.Units,
            request.Overwrite);

        // As with text conversion, a false result carries no detail and is reported with the
        // generic conversion message.
        if (!converted)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, MotionConversionFailedMessage));
        }

        return BuildConvertResult(motionProvider, outputDirectory, motionName);
    }

    /// <summary>
    /// Deletes one or more converted motions from the Motion Library tree by display name.
    /// </summary>
    internal static DeleteMotionsComputation DeleteMotionsByNames(
        IEnumerable<string> motionNames,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(motionNames);
        ArgumentNullException.ThrowIfNull(library);

        // Blank entries are dropped, the rest trimmed, and duplicates removed case-insensitively,
        // keeping the first spelling. For example, [" Kobe ", "kobe", ""] becomes ["Kobe"].
        var names = motionNames
            .Where(name => !string.IsNullOrWhiteSpace(name))
            .Select(name => name.Trim())
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        // The check comes after normalization, so a request made only of blank names is rejected
        // just like an empty one.
        if (names.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, AtLeastOneMotionNameRequiredMessage));
        }

        var motionProvider = RequireMotionProvider(library.MotionProvider);

        // Before deleting, the method records which requested names exist in the library and the
        // library's own spelling of each. The classification afterwards needs this snapshot,
        // because deleted motions can no longer be looked up.
        var targetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var displayNameByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var name in names)
        {
            var match = motionProvider.motionList.FirstOrDefault(
                m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

            if (match is not null)
            {
                targetNames.Add(name);
                displayNameByKey[name] = match.Name ?? name;
            }
        }

        // Every normalized name is passed to DeleteMotions, including names that matched nothing.
        // The provider is passed by ref, so the loop below reads the list DeleteMotions leaves
        // behind.
        MotionViewVM.DeleteMotions(ref motionProvider, names, true);

        var deleted = new List<string>();
        var skipped = new List<string>();
        // Each name is classified against the before and after state. Names absent before are
        // skipped. Names present before and gone now are deleted and reported in library spelling.
        // Names still present are skipped. Example: the library holds "Kobe" and the request is
        // ["kobe", "Missing"]; after a successful delete the result is deleted ["Kobe"], skipped
        // ["Missing"].
        foreach (var name in names)
        {
            var motion = motionProvider.motionList.FirstOrDefault(
                m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

            if (!targetNames.Contains(name))
            {
                skipped.Add(name);
            }
            else if (motion is null)
            {
                deleted.Add(displayNameByKey.TryGetValue(name, out var display) ? display : name);
            }
            else
            {
                skipped.Add(name);
            }
        }

        return new DeleteMotionsComputation(deleted, skipped);
    }

    /// <summary>
    /// Builds a new client for the chosen database, validates the credentials that client's access
    /// method needs, authenticates, and registers the client, with its token, in
    /// GroundMotionDatabaseClientRegistry for later search, import and selection calls.
    /// </summary>
    internal static void AuthenticateDatabase(MotionManagerServiceDefinition.AuthenticateDatabaseRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The database is checked before the username, so an unknown database is reported even
        // when the username is also missing.
        var client = CreateDatabaseClient(request.Database);
        RequireNonEmpty(request.Username, UsernameRequiredMessage);

        // A password is required only for the UsernamePassword access method. Other methods
        // authenticate with the trimmed username and an empty string in place of a missing
        // password.
        if (client.AccessMethod == eDatabaseAccessMethod.UsernamePassword)
        {
            RequireNonEmpty(request.Password, PasswordRequiredMessage);
        }

        string? token;
        try
        {
            // Any exception from authentication, unwrapped by RunAsync, becomes Unauthenticated
            // carrying the inner message.
            token = RunAsync(() => client.AuthenticateAsync(request.Username.Trim(), request.Password ?? string.Empty));
        }
        catch (Exception ex)
        {
            throw new RpcException(new Status(StatusCode.Unauthenticated, FlattenExceptionMessage(ex)));
        }

        // A blank token counts as success only when the client's access method is None; for every
        // other method it means authentication failed.
        if (string.IsNullOrWhiteSpace(token) && client.AccessMethod != eDatabaseAccessMethod.None)
        {
            throw new RpcException(new Status(StatusCode.Unauthenticated, AuthenticationFailedMessage));
        }

        // The token, which may be blank for the None method, is stored before registration, so the
        // registered client already carries it.
        client.UpdateAccessToken(token);
        GroundMotionDatabaseClientRegistry.Register(request.Database, client);
    }

    internal static SearchDatabaseRecordsComputation SearchDatabaseRecords(
        MotionManagerServiceDefinition.SearchDatabaseRecordsRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Filters are built and checked before the registry lookup, so filter errors are reported
        // even when no client has been registered.
        var filters = BuildMetadataFilters(request.Database, request.Filters);
        var client = GroundMotionDatabaseClientRegistry.Require(request.Database);

        List<MotionRequestInfo> results;
        try
        {
            results = RunAsync(() => client.SearchEvents(filters));
        }
        catch (Exception ex)
        {
            throw new RpcException(new Status(StatusCode.Internal, FlattenExceptionMessage(ex)));
        }

        // The search returns null instead of throwing when it is cancelled or fails, so null gets
        // its own FailedPrecondition status.
        if (results == null)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Database search was cancelled or failed."));
        }

        IEnumerable<MotionRequestInfo> items = results;
        // The cap applies only when MaxResults is present and positive; zero or a negative value
        // returns every result. For example, 250 hits with MaxResults 100 returns the first 100 in
        // search order.
        if (request.HasMaxResults && request.MaxResults > 0)
        {
            items = results.Take(request.MaxResults);
        }

        return new SearchDatabaseRecordsComputation(items.Select(ScriptingConverters.ToDatabaseRecordInfo).ToList());
    }

    /// <summary>
    /// Downloads each requested record through the registered client and saves its motions into a
    /// preference directory. Problems with a single record only add its id to the skipped list;
    /// they do not fail the whole request.
    /// </summary>
    internal static ImportDatabaseRecordsComputation ImportDatabaseRecords(
        MotionManagerServiceDefinition.ImportDatabaseRecordsRequest request,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(library);

        if (request.Records is null || request.Records.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, RecordsRequiredMessage));
        }

        // Directory, provider and registry are checked before the temp folder is created, so a
        // rejected request leaves nothing on disk.
        var outputDirectory = RequireMotionPreferenceDirectory(request.OutputDirectory);
        var motionProvider = RequireMotionProvider(library.MotionProvider);
        var client = GroundMotionDatabaseClientRegistry.Require(request.Database);
        var importedFiles = new List<string>();
        var skippedRecordIds = new List<string>();

        // Each call gets its own subfolder named by a new GUID in "N" form (32 hex digits, no
        // hyphens), so downloads from separate calls do not mix. The finally block below removes
        // it.
        var tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempFolder);
        try
        {
            foreach (var record in request.Records)
            {
                // Records without an id are reported as "(missing id)", so every skipped entry
                // still has a label.
                var recordLabel = string.IsNullOrWhiteSpace(record.Id) ? "(missing id)" : record.Id.Trim();
                try
                {
                    // Records missing the identifiers their database needs are skipped before any
                    // download is attempted.
                    if (!IsRecordReadyForDownload(request.Database, record))
                    {
                        skippedRecordIds.Add(recordLabel);
                        continue;
                    }

                    var requestInfo = record.ToMotionRequestInfo(tempFolder);
                    IList<IMotion> motions;
                    try
                    {
                        // A failed download skips this record and moves on to the next one.
                        motions = RunAsync(() => client.DownloadWaveform(requestInfo, library.Units));
                    }
                    catch (Exception)
                    {
                        skippedRecordIds.Add(recordLabel);
                        continue;
                    }

                    if (motions is null || motions.Count == 0)
                    {
                        skippedRecordIds.Add(recordLabel);
                        continue;
                    }

                    // A record also counts as skipped when saving fails or saves zero files. The
                    // save error text is discarded here.
                    if (!DatabaseMotionSelectionVM.SaveMotionsToLibrary(
                            motions,
                            tempFolder,
                            outputDirectory,
                            motionProvider,
                            request.Overwrite,
                            out _,
                            out var savedFiles) || savedFiles.Count == 0)
                    {
                        skippedRecordIds.Add(recordLabel);
                        continue;
                    }

                    importedFiles.AddRange(savedFiles);
                }
                catch (Exception)
                {
                    // This catches anything else thrown while handling a record, for example by
                    // ToMotionRequestInfo, and records the label instead of aborting the batch.
                    skippedRecordIds.Add(recordLabel);
                }
            }
        }
        finally
        {
            // Errors while deleting the temp folder are swallowed, so cleanup never replaces the
            // result or an exception already in flight.
            try
            {
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, recursive: true);
                }
            }
            catch
            {
            }
        }

        // Even if every record was skipped, the result is returned without an error status;
        // callers must inspect the two lists.
        return new ImportDatabaseRecordsComputation(importedFiles, skippedRecordIds);
    }

    /// <summary>
    /// Scans a folder and all its subfolders for motions and groups them into horizontal pairs,
    /// without requiring the folder to be a preference directory.
    /// </summary>
    internal static DiscoverMotionPairsComputation DiscoverMotionPairsInFolder(
        MotionManagerServiceDefinition.DiscoverMotionPairsInFolderRequest request,
        IProvideUnits units)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(units);

        var resolvedPath = RequireExistingDirectory(request.FolderPath, FolderPathRequiredMessage);
        var searchPaths = new List<string> { resolvedPath };
        // The resolved folder comes first, followed by every nested subdirectory found
        // recursively.
        searchPaths.AddRange(Directory.EnumerateDirectories(resolvedPath, "*", SearchOption.AllDirectories));

        // A separate MotionProvider is built over these paths instead of using the library's
        // provider, so the pairs reflect only the files under the requested folder.
        var motionProvider = new MotionProvider(units, new OptionDirectoryProvider(searchPaths));
        var pairs = HorizontalMotionPair.GenerateMotionPairs(motionProvider.motionList)
            .Select(ScriptingConverters.ToMotionPairEntry)
            .ToList();

        return new DiscoverMotionPairsComputation(resolvedPath, pairs);
    }

    /// <summary>
    /// Produces validated target-spectrum points from whichever model source the request sets: a
    /// user file, or one of the two generator-backed models.
    /// </summary>
    internal static GetTargetSpectraComputation GetTargetSpectra(
        MotionManagerServiceDefinition.GetTargetSpectraRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Both a missing model and a model whose source oneof is unset are rejected with the same
        // message.
        if (request.Model is null || request.Model.SourceCase == MotionManagerServiceDefinition.TargetSpectraModel.SourceOneofCase.None)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraModelRequiredMessage));
        }

        // Every branch returns spectra that have already passed BuildValidatedTargetSpectra, so
        // the result has at least two finite points with non-zero periods.
        var points = request.Model.SourceCase switch
        {
            MotionManagerServiceDefinition.TargetSpectraModel.SourceOneofCase.UserDefined
                => LoadUserDefinedTargetSpectra(request.Model.UserDefined),
            MotionManagerServiceDefinition.TargetSpectraModel.SourceOneofCase.Rexel
                => LoadRexelTargetSpectra(request.Model.Rexel),
            MotionManagerServiceDefinition.TargetSpectraModel.SourceOneofCase.Nshmp
                => LoadNshmpTargetSpectra(request.Model.Nshmp),
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraModelRequiredMessage))
        };

        return new GetTargetSpectraComputation(points);
    }

    /// <summary>
    /// Scales caller-supplied H1/H2 file pairs to a target spectrum, saves the scaled motions into
    /// a preference directory, and returns the saved files, the pair ids that could not be loaded,
    /// and one scale factor per pair.
    /// </summary>
    internal static MatchToTargetSpectraComputation MatchToTargetSpectraManual(
        MotionManagerServiceDefinition.MatchToTargetSpectraManualRequest request,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(library);

        if (request.Pairs is null || request.Pairs.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, PairsRequiredMessage));
        }

        var outputDirectory = RequireMotionPreferenceDirectory(request.OutputDirectory);
        // The target spectrum is validated before any pair is loaded, so a bad spectrum fails fast
        // without reading motion files.
        var (targetPeriods, targetSpectraValues) = RequireTargetSpectraPeriods(request.TargetSpectra);
        var amplitude = request.Amplitude.ToAmplitudeApproach();
        var motionProvider = RequireMotionProvider(library.MotionProvider);

        var pairs = new List<HorizontalMotionPair>();
        var skipped = new List<string>();
        // Each pair loads independently. Any load failure, including a missing file or a blank id,
        // records the label and continues.
        foreach (var pair in request.Pairs)
        {
            var pairLabel = string.IsNullOrWhiteSpace(pair.PairId) ? "(missing pair id)" : pair.PairId.Trim();
            try
            {
                pairs.Add(LoadMotionPair(pair, library.Units));
            }
            catch (Exception)
            {
                skipped.Add(pairLabel);
            }
        }

        // Scaling continues as long as at least one pair loaded; the others are reported as
        // skipped.
        if (pairs.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, NoUsablePairsMessage));
        }

        var tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempFolder);
        try
        {
            var calculator = new AmplitudeScalingCalculator(library.Units);
            ScalingResults scalingResults;
            try
            {
                // Calculator exceptions become FailedPrecondition with their inner message, or the
                // generic scaling message when that message is blank.
                scalingResults = calculator.RunScaling(
                    pairs,
                    targetPeriods,
                    targetSpectraValues,
                    0.05,
                    (amplitude.T1, amplitude.T2),
                    amplitude.LowerScaleFactor,
                    amplitude.UpperScaleFactor);
            }
            catch (Exception ex)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, FlattenExceptionMessage(ex, MatchScalingFailedMessage)));
            }

            // Scaled motions are first written into the temp folder and then passed, with that
            // folder and the output directory, to SaveMotionsToLibrary.
            var scaledMotions = calculator.ExportScaledMotions(pairs, scalingResults!, tempFolder);
            if (!DatabaseMotionSelectionVM.SaveMotionsToLibrary(
                    scaledMotions,
                    tempFolder,
                    outputDirectory,
                    motionProvider,
                    request.Overwrite,
                    out var saveError,
                    out var savedFiles) || savedFiles.Count == 0)
            {
                // A non-blank error from the save step is preferred over the generic scaling
                // message.
                throw new RpcException(new Status(
                    StatusCode.FailedPrecondition,
                    string.IsNullOrWhiteSpace(saveError) ? MatchScalingFailedMessage : saveError));
            }

            // Factors pair up with pairs by position, and the loop stops at the shorter list. For
            // example, three pairs with two returned factors yield two entries.
            var factors = new List<(string Id, double ScaleFactor)>();
            for (var index = 0; index < pairs.Count && index < scalingResults!.scaleFactors.Count; index++)
            {
                factors.Add((pairs[index].id, scalingResults.scaleFactors[index]));
            }

            return new MatchToTargetSpectraComputation(savedFiles, skipped, factors);
        }
        finally
        {
            try
            {
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, recursive: true);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Asks the registered database client to pick and scale records that match a target spectrum,
    /// saves both horizontal components of each chosen record, and returns the saved files with
    /// per-record scale factors.
    /// </summary>
    internal static MatchToTargetSpectraComputation MatchToTargetSpectraAutomatic(
        MotionManagerServiceDefinition.MatchToTargetSpectraAutomaticRequest request,
        MotionLibrary library)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(library);

        if (request.Database == MotionManagerServiceDefinition.GroundMotionDatabase.Cesmd)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, AutomaticCesmdNotSupportedMessage));
        }

        // Apart from CESMD, which was handled above, only Gmdb and Fdsn get past this point; any
        // other value is rejected.
        if (request.Database is not (MotionManagerServiceDefinition.GroundMotionDatabase.Gmdb
            or MotionManagerServiceDefinition.GroundMotionDatabase.Fdsn))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, DatabaseRequiredMessage));
        }

        // Validation and lookups finish before the temp folder is created, so early failures leave
        // no folder behind.
        var outputDirectory = RequireMotionPreferenceDirectory(request.OutputDirectory);
        var motionProvider = RequireMotionProvider(library.MotionProvider);
        var client = GroundMotionDatabaseClientRegistry.Require(request.Database);
        var metadataFilters = BuildMetadataFilters(request.Database, request.Filters);

        var selectionParams = ScriptingConverters.ToSelectionParams(request.Database, request.Selection);
        var amplitude = request.Amplitude.ToAmplitudeApproach();

        // The selection period window comes from the amplitude approach's T1 and T2.
        var calculationParams = new RecordSelectionOptions(
            client,
            metadataFilters,
            selectionParams)
        {
            PeriodMin = amplitude.T1,
            PeriodMax = amplitude.T2
        };
        // These assignments happen after construction, so they replace any scale limits
        // ToSelectionParams put into the selection parameters.
        calculationParams.SelectionParams.MaxScale = amplitude.UpperScaleFactor;
        calculationParams.SelectionParams.MinScale = amplitude.LowerScaleFactor;

        // The target spectrum is validated and wrapped as a motion before the temp folder exists,
        // so an invalid spectrum fails without touching disk.
        var targetMotion = BuildTargetSpectraMotion(request.TargetSpectra, library.Units);

        var tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempFolder);
        try
        {
            List<MotionTriplet> recordsSelected;
            RecordSelection.SelectionState selectionState;
            try
            {
                // Calculate returns a tuple; the middle item is not used here.
                var calculator = new RecordSelectionCalculator(calculationParams, library.Units);
                (recordsSelected, _, selectionState) = RunAsync(
                    () => calculator.Calculate(targetMotion, tempFolder));
            }
            catch (Exception ex)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, FlattenExceptionMessage(ex, AutomaticSelectionFailedMessage)));
            }

            // OfType drops null entries, and the filter keeps only triplets that have both
            // horizontal components.
            var recordsWithMotions = recordsSelected
                .OfType<MotionTriplet>()
                .Where(triplet => triplet.h1 is not null && triplet.h2 is not null)
                .ToList();

            if (recordsWithMotions.Count == 0)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, AutomaticNoMotionsSelectedMessage));
            }

            // Motions are added as h1 then h2 for each triplet, so the saved list holds two
            // motions per selected record.
            var scaledMotions = new List<IMotion>();
            foreach (var triplet in recordsWithMotions)
            {
                scaledMotions.Add(triplet.h1!);
                scaledMotions.Add(triplet.h2!);
            }

            if (!DatabaseMotionSelectionVM.SaveMotionsToLibrary(
                    scaledMotions,
                    tempFolder,
                    outputDirectory,
                    motionProvider,
                    request.Overwrite,
                    out var saveError,
                    out var savedFiles) || savedFiles.Count == 0)
            {
                throw new RpcException(new Status(
                    StatusCode.FailedPrecondition,
                    string.IsNullOrWhiteSpace(saveError) ? AutomaticSelectionFailedMessage : saveError));
            }

            var factors = new List<(string Id, double ScaleFactor)>();
            // Scale factors are matched to the filtered records by position and stop at the
            // shorter list. A missing record id is reported as an empty string.
            for (var index = 0; index < recordsWithMotions.Count && index < selectionState.ScaleFac.Count; index++)
            {
                factors.Add((recordsWithMotions[index].id ?? string.Empty, selectionState.ScaleFac[index]));
            }

            // Automatic mode has no per-record skip reporting, so it always returns an empty
            // skipped list.
            return new MatchToTargetSpectraComputation(savedFiles, Array.Empty<string>(), factors);
        }
        finally
        {
            try
            {
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, recursive: true);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Wraps validated spectrum points in a motion view model named with the target-spectra name,
    /// so the selection calculator can take the target in the same form as a motion.
    /// </summary>
    private static IMotion BuildTargetSpectraMotion(
        MotionManagerServiceDefinition.TargetSpectra targetSpectra,
        IProvideUnits units)
    {
        var (periods, saValues) = RequireTargetSpectraPeriods(targetSpectra);
        var points = new List<(double Period, double Sa)>(periods.Count);
        for (var i = 0; i < periods.Count; i++)
        {
            points.Add((periods[i], saValues[i]));
        }

        var motion = new DeepSoilFile.Motion
        {
            Name = TargetSpectraCalculatorVM.TARGET_SPECTRA_NAME
        };

        // The spectral points are assigned directly to spectralAccelerationPeriodData, together
        // with the fixed constructor arguments shown.
        return new MotionVM(motion, units, 30.0, 0.01)
        {
            Name = TargetSpectraCalculatorVM.TARGET_SPECTRA_NAME,
            spectralAccelerationPeriodData = points
        };
    }

    /// <summary>
    /// Splits validated points into two parallel lists of equal length, where index i of each list
    /// forms one point. For example, (0.1, 0.5) and (1.0, 0.2) become periods [0.1, 1.0] and values
    /// [0.5, 0.2].
    /// </summary>
    internal static (IList<double> Periods, IList<double> SaValues) RequireTargetSpectraPeriods(MotionManagerServiceDefinition.TargetSpectra targetSpectra)
    {
        var validated = BuildValidatedTargetSpectra(targetSpectra);
        var periods = validated.Points.Select(p => p.Period).ToList();
        var saValues = validated.Points.Select(p => p.Sa).ToList();
        return (periods, saValues);
    }

    /// <summary>
    /// Returns a new message instead of changing the input. Point order is preserved, and negative
    /// periods are kept because only zero is excluded.
    /// </summary>
    internal static MotionManagerServiceDefinition.TargetSpectra BuildValidatedTargetSpectra(
        MotionManagerServiceDefinition.TargetSpectra? targetSpectra)
    {
        if (targetSpectra is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraRequiredMessage));
        }

        var validated = new MotionManagerServiceDefinition.TargetSpectra();
        foreach (var point in targetSpectra.Points)
        {
            // Points with a zero period or a non-finite period or ordinate are dropped. For
            // example, (0, 1.0), (0.2, NaN), (0.5, 0.8), (1.0, 0.4) leaves the last two points.
            if (point.Period == 0 || !double.IsFinite(point.Period) || !double.IsFinite(point.Sa))
            {
                continue;
            }

            validated.Points.Add(new MotionManagerServiceDefinition.SpectralPoint
            {
                Period = point.Period,
                Sa = point.Sa
            });
        }

        // The count is checked after filtering, so an input of three points where two are invalid
        // is rejected.
        if (validated.Points.Count < 2)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraPointsRequiredMessage));
        }

        return validated;
    }

    private static MotionManagerServiceDefinition.TargetSpectra LoadUserDefinedTargetSpectra(
        MotionManagerServiceDefinition.UserDefinedTargetSpectra? userDefined)
    {
        if (userDefined is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraModelRequiredMessage));
        }

        // A missing user-defined file is reported as NotFound by RequireExistingFilePath. User
        // files are read with the default unit factor of 1.0.
        var filePath = RequireExistingFilePath(userDefined.FilePath, TargetSpectraFilePathRequiredMessage);
        return LoadTargetSpectraFromFile(filePath);
    }

    private static MotionManagerServiceDefinition.TargetSpectra LoadRexelTargetSpectra(
        MotionManagerServiceDefinition.RexelTargetSpectra? rexel)
    {
        if (rexel is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraModelRequiredMessage));
        }

        // The model's own generator and unit factor are used, so generated spectra are scaled the
        // same way as for this model elsewhere.
        var model = TargetSpectraModelVM.REXELTargetSpectrum;
        return GenerateTargetSpectraFromModel(
            rexel.ToRexelParameters(),
            model.GeneratorFunction,
            model.UnitFactor);
    }

    private static MotionManagerServiceDefinition.TargetSpectra LoadNshmpTargetSpectra(
        MotionManagerServiceDefinition.NshmpTargetSpectra? nshmp)
    {
        if (nshmp is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, TargetSpectraModelRequiredMessage));
        }

        // Same flow as the Rexel loader, using the Nshmp model's generator and unit factor.
        var model = TargetSpectraModelVM.NSHMPDynamicHazard;
        return GenerateTargetSpectraFromModel(
            nshmp.ToNshmpParameters(),
            model.GeneratorFunction,
            model.UnitFactor);
    }

    /// <summary>
    /// Runs a spectrum generator that writes a file into a fresh temp folder and returns its path,
    /// then reads and validates that file.
    /// </summary>
    private static MotionManagerServiceDefinition.TargetSpectra GenerateTargetSpectraFromModel(
        ISpectraParameters parameters,
        Func<ISpectraParameters, string, Task<string>> generator,
        double unitFactor)
    {
        ArgumentNullException.ThrowIfNull(parameters);
        ArgumentNullException.ThrowIfNull(generator);

        var tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempFolder);
        try
        {
            string filePath;
            try
            {
                // ArgumentException from the generator is treated as bad parameters
                // (InvalidArgument). Other exceptions become Internal, while an RpcException
                // passes through unchanged thanks to the filter.
                filePath = RunAsync(() => generator(parameters, tempFolder));
            }
            catch (ArgumentException ex)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, FlattenExceptionMessage(ex)));
            }
            catch (Exception ex) when (ex is not RpcException)
            {
                throw new RpcException(new Status(StatusCode.Internal, FlattenExceptionMessage(ex, TargetSpectraGenerationFailedMessage)));
            }

            // A blank path or a path to a file that does not exist is treated as a failed
            // generation.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                throw new RpcException(new Status(StatusCode.Internal, TargetSpectraGenerationFailedMessage));
            }

            // The file is read here, inside the try, because the finally block deletes the temp
            // folder that holds it.
            return LoadTargetSpectraFromFile(filePath, unitFactor);
        }
        finally
        {
            try
            {
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, recursive: true);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Reads (period, ordinate) tuples through TargetSpectralDataVM with the given unit factor and
    /// then applies the same point filtering and two-point minimum as for request-supplied spectra.
    /// </summary>
    internal static MotionManagerServiceDefinition.TargetSpectra LoadTargetSpectraFromFile(string filePath, double unitFactor = 1.0)
    {
        var targetSpectra = new MotionManagerServiceDefinition.TargetSpectra();
        foreach (var point in TargetSpectralDataVM.ReadFromFile(filePath, unitFactor))
        {
            var period = point.Item1;
            var ordinate = point.Item2;
            targetSpectra.Points.Add(new MotionManagerServiceDefinition.SpectralPoint
            {
                Period = period,
                Sa = ordinate
            });
        }

        return BuildValidatedTargetSpectra(targetSpectra);
    }

    /// <summary>
    /// Both ids and paths must be present and both files must exist, otherwise an RpcException is
    /// thrown. MatchToTargetSpectraManual turns any such failure into a skipped pair id.
    /// </summary>
    private static HorizontalMotionPair LoadMotionPair(
        MotionServiceDefinition.MotionPairEntry entry,
        IProvideUnits units)
    {
        ArgumentNullException.ThrowIfNull(entry);

        var pairId = RequireNonEmpty(entry.PairId, "Motion pair id is required.");
        var h1Path = RequireExistingFilePath(entry.MotionH1FilePath, "Motion H1 file path is required.");
        var h2Path = RequireExistingFilePath(entry.MotionH2FilePath, "Motion H2 file path is required.");

        var motion1 = LoadMotionFromFile(h1Path, units, entry.MotionH1Name);
        var motion2 = LoadMotionFromFile(h2Path, units, entry.MotionH2Name);

        return new HorizontalMotionPair(pairId, motion1, motion2);
    }

    private static MotionVM LoadMotionFromFile(string filePath, IProvideUnits units, string? preferredName)
    {
        // With no preferred name, the file name without its extension is used; for example, a path
        // ending in kobe_h1.txt gives the name "kobe_h1".
        var name = string.IsNullOrWhiteSpace(preferredName)
            ? Path.GetFileNameWithoutExtension(filePath)
            : preferredName.Trim();

        var motion = new DeepSoilFile.Motion();
        // Folder becomes an empty string when GetDirectoryName returns null, as it does for a root
        // path.
        return new MotionVM(motion, units, filePath)
        {
            Name = name,
            FileName = filePath,
            Folder = Path.GetDirectoryName(filePath) ?? string.Empty
        };
    }

    private static string RequireExistingDirectory(string? value, string requiredMessage)
    {
        // The path is trimmed and made absolute before the existence check, and the NotFound
        // message includes the resolved path.
        var path = NormalizeDirectoryPath(RequireNonEmpty(value, requiredMessage));
        if (!Directory.Exists(path))
        {
            throw new RpcException(new Status(StatusCode.NotFound, FolderPathNotFoundMessage + ": " + path));
        }

        return path;
    }

    /// <summary>
    /// Unwraps one AggregateException level and substitutes the fallback when the resulting message
    /// is blank.
    /// </summary>
    private static string FlattenExceptionMessage(Exception ex, string fallback)
    {
        var message = FlattenExceptionMessage(ex);
        return string.IsNullOrWhiteSpace(message) ? fallback : message;
    }

    private static IGroundMotionDatabaseClient CreateDatabaseClient(MotionManagerServiceDefinition.GroundMotionDatabase database)
    {
        // Each call builds a new client instance. An enum value that matches none of the three
        // arms is rejected as InvalidArgument.
        return database switch
        {
            MotionManagerServiceDefinition.GroundMotionDatabase.Gmdb => new GMDBClient(),
            MotionManagerServiceDefinition.GroundMotionDatabase.Cesmd => new CESMDClient(),
            MotionManagerServiceDefinition.GroundMotionDatabase.Fdsn => new FDSNClient(),
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, DatabaseRequiredMessage))
        };
    }

    internal static bool IsRecordReadyForDownload(
        MotionManagerServiceDefinition.GroundMotionDatabase database,
        MotionManagerServiceDefinition.DatabaseRecordInfo record)
    {
        ArgumentNullException.ThrowIfNull(record);

        // GMDB records need a time-series metadata id, while CESMD and FDSN records need both an
        // id and a station. Any other database is never considered ready.
        return database switch
        {
            MotionManagerServiceDefinition.GroundMotionDatabase.Gmdb =>
                !string.IsNullOrWhiteSpace(record.TimeSeriesMetadataId),
            MotionManagerServiceDefinition.GroundMotionDatabase.Cesmd or
            MotionManagerServiceDefinition.GroundMotionDatabase.Fdsn =>
                !string.IsNullOrWhiteSpace(record.Id) && !string.IsNullOrWhiteSpace(record.Station),
            _ => false
        };
    }

    private static DatabaseMetadataFiltersVM BuildMetadataFilters(
        MotionManagerServiceDefinition.GroundMotionDatabase database,
        MotionManagerServiceDefinition.DatabaseSearchFilters filters)
    {
        // Null filters and filters that end up with no active entry for the chosen database are
        // both rejected with the same message.
        if (filters is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, SearchFiltersRequiredMessage));
        }

        var deepSoilDatabase = database.ToDeepSoilDatabase();
        var values = filters.ToSearchFilterValues();
        DatabaseMetadataFiltersVM metadataFilters;
        try
        {
            // ArgumentException from the converter, such as an invalid filter value, is reported
            // as InvalidArgument with its own message.
            metadataFilters = DatabaseSearchFilterValuesConverter.ToMetadataFilters(deepSoilDatabase, values);
        }
        catch (ArgumentException ex)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, ex.Message));
        }

        if (!metadataFilters.HasFilters(deepSoilDatabase))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, SearchFiltersRequiredMessage));
        }

        return metadataFilters;
    }

    private static T RunAsync<T>(Func<Task<T>> work)
    {
        try
        {
            // The work runs on the thread pool and the caller blocks for the result, which keeps
            // the async code off any synchronization context held by the calling thread. GetResult
            // rethrows the task's own exception instead of wrapping it.
            return Task.Run(work).GetAwaiter().GetResult();
        }
        catch (AggregateException ex) when (ex.InnerException is not null)
        {
            // If the task faulted with an AggregateException that has an inner exception, the
            // inner exception is thrown in its place.
            throw ex.InnerException;
        }
    }

    private static string FlattenExceptionMessage(Exception ex)
    {
        // Only one level is unwrapped: an AggregateException with an inner exception yields that
        // inner message, and anything else yields its own message.
        return ex is AggregateException aggregate && aggregate.InnerException is not null
            ? aggregate.InnerException.Message
            : ex.Message;
    }

    /// <summary>
    /// Builds the result metadata for a converted motion.
    /// </summary>
    private static MotionConvertComputation BuildConvertResult(
        MotionProvider motionProvider,
        string outputDirectory,
        string motionName)
    {
        // The expected file is the output directory plus the motion name and ".txt"; for example,
        // "D:\Motions" and "Kobe" give "D:\Motions\Kobe.txt". The library is searched by that file
        // name case-insensitively, then by name through ResolveLibraryMotion. The path is reported
        // whichever lookup finds the motion.
        var targetFilePath = Path.Combine(outputDirectory, motionName + ".txt");
        var savedMotion = motionProvider.motionList
            .OfType<MotionVM>()
            .FirstOrDefault(m => string.Equals(m.FileName, targetFilePath, StringComparison.OrdinalIgnoreCase))
            ?? MotionScripting.ResolveLibraryMotion(motionProvider, motionName);

        return new MotionConvertComputation(targetFilePath, motionName, savedMotion);
    }

    private static MotionProvider RequireMotionProvider(IMotionProvider motionProvider)
    {
        // Other IMotionProvider implementations are rejected, because the conversion, deletion and
        // save helpers here need the concrete MotionProvider.
        if (motionProvider is not MotionProvider provider)
        {
            throw new RpcException(new Status(StatusCode.Internal, "Unable to access the motion library provider."));
        }

        return provider;
    }

    private static string RequireNonEmpty(string? value, string message)
    {
        // Null, empty and whitespace-only values are all rejected, and the returned value is
        // always trimmed.
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, message));
        }

        return value.Trim();
    }

    /// <summary>
    /// Requires the target folder to be a direct Motion Manager preference directory. Any
    /// subdirectories must be added as separate directories in preferences first.
    /// </summary>
    internal static string RequireMotionPreferenceDirectory(string? value)
    {
        // The path is trimmed, made absolute and stripped of trailing separators before
        // comparison, so its form does not matter. Example: a preference of "C:\Motions\" matches
        // a request of "c:\motions", but "C:\Motions\Sub" does not match.
        var outputDirectory = NormalizeDirectoryPath(
            RequireNonEmpty(value, OutputDirectoryRequiredMessage));

        // The preferences are obtained by sending a request message through the default
        // weak-reference messenger; a null response is treated the same as a directory that is not
        // listed.
        var preferences = WeakReferenceMessenger.Default.Send(new PreferencesRequestMessage<DeepSoilPreferences>()).Response;
        if (preferences?.motionDirectories is null
            || !IsMotionPreferenceDirectory(outputDirectory, preferences.motionDirectories))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                OutputDirectoryNotInPreferencesMessage));
        }

        return outputDirectory;
    }

    /// <summary>
    /// Whether the directory path matches any configured Motion Manager preference directory exactly.
    /// </summary>
    internal static bool IsMotionPreferenceDirectory(
        string directoryPath,
        IEnumerable<string> motionDirectories)
        => motionDirectories.FirstOrDefault(
            d => !string.IsNullOrWhiteSpace(d) && string.Equals(
                NormalizeDirectoryPath(d), directoryPath, StringComparison.OrdinalIgnoreCase)) is not null;

    /// <summary>
    /// Trimming happens before GetFullPath, so surrounding spaces do not change the path. Relative
    /// input resolves against the current directory, and trailing separators of either kind are
    /// removed so that "C:\Motions\" and "C:\Motions" compare equal.
    /// </summary>
    private static string NormalizeDirectoryPath(string directoryPath)
        => Path.GetFullPath(directoryPath.Trim()).TrimEnd(
            Path.DirectorySeparatorChar,
            Path.AltDirectorySeparatorChar);

    private static string RequireExistingFilePath(string? value, string message)
    {
        // The path is made absolute before the existence check. The caller's message is used only
        // when the value is blank; a path that does not exist always gets the source-file text,
        // which includes the resolved path.
        var path = Path.GetFullPath(RequireNonEmpty(value, message));
        if (!File.Exists(path))
        {
            throw new RpcException(new Status(StatusCode.NotFound, "Source file does not exist: " + path));
        }

        return path;
    }
}
