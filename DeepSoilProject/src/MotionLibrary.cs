/*
 * Bundles the unit, project-settings, option-directory and motion providers built from user
 * preferences. It shares one instance through the default WeakReferenceMessenger. Register
 * installs a handler that answers MotionLibraryRequestMessage. Get sends that request and returns
 * the reply. ReloadFromPreferences rebuilds only the option directory and pushes it into the
 * motion provider; Units and ProjectSettings keep their first values.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject;

public sealed class MotionLibrary
{
    /// <summary>
    /// Each library gets its own messenger for its units view model, separate from
    /// WeakReferenceMessenger.Default.
    /// </summary>
    private readonly WeakReferenceMessenger unitsMessenger = new();

    public MotionLibrary(IDeepsoilPreferences preferences)
    {
        ArgumentNullException.ThrowIfNull(preferences);

        Units = new DeepSoilUnitsVM(new DeepSoilUnits(preferences.isMetric), unitsMessenger);
        ProjectSettings = new ProjectSettingsVM(new DeepSoilDefaultsProvider(preferences).GetDefaultProjectSettings());
        OptionDirectory = new OptionDirectoryProvider(preferences);
        // Built last because it takes the Units and OptionDirectory created just above.
        MotionProvider = new MotionProvider(Units, OptionDirectory);
    }

    public IMotionProvider MotionProvider { get; }
    public IProvideUnits Units { get; }
    public IProjectSettings ProjectSettings { get; }
    public IOptionDirectoryProvider OptionDirectory { get; private set; }

    public static MotionLibrary Get()
    {
        var provider = WeakReferenceMessenger.Default.Send(new MotionLibraryRequestMessage()).Response;
        // A null reply is turned into an RpcException with status FailedPrecondition.
        if (provider is null)
        {
            throw new Grpc.Core.RpcException(new Grpc.Core.Status(Grpc.Core.StatusCode.FailedPrecondition, "Motion library is not available."));
        }

        return provider;
    }

    /// <summary>
    /// Answers MotionLibraryRequestMessage for the program: the library is created from the
    /// preferences on the first request and handed to every later one.
    /// </summary>
    /// <param name="recipient">Kept alive by the caller; the messenger holds it weakly.</param>
    public static void Register(object recipient, IDeepsoilPreferences preferences)
    {
        MotionLibrary? library = null;
        // The toolkit throws InvalidOperationException if the same recipient registers for this
        // message type twice.
        WeakReferenceMessenger.Default.Register<MotionLibraryRequestMessage>(recipient, (r, m) => m.Reply(library ??= new MotionLibrary(preferences)));
    }

    public void ReloadFromPreferences(IDeepsoilPreferences preferences)
    {
        ArgumentNullException.ThrowIfNull(preferences);

        OptionDirectory = new OptionDirectoryProvider(preferences);
        // The constructor assigns the concrete MotionProvider, and the cast reaches
        // updateMotionProvider on it; Units is passed on unchanged.
        if (MotionProvider is MotionProvider motionProvider)
        {
            motionProvider.updateMotionProvider(OptionDirectory, Units);
        }
    }
}
