/*
 * Lets a dialog start and stop the scripting RPC server, and choose whether it listens on an
 * automatically found free port or on a port the user types in. The constructor gets the server
 * through a messenger request and copies its running state and active port into observable fields.
 * Each observable field raises change notices for the display properties that depend on it and
 * re-checks whether the toggle command can run. The toggle command starts or stops the server, and
 * every path ends by reading the server's state again, so the dialog shows what the server is
 * really doing rather than what was requested.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Messaging;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Windows;

namespace DeepSoilProject.ViewModels;

public partial class ScriptingServerManagerWindowVM : DialogViewModelBase
{
    private readonly IRPCServer scriptingServer;
    private readonly int defaultPortNumber;

    /// <summary>
    /// Setting this through IsConnected re-notifies the status text, the panel visibility, the
    /// button label, the port-setting switch and CurrentPort, and re-checks the command; writing
    /// the backing field directly would leave all of them stale.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(EnablePortSetting)), NotifyPropertyChangedFor(nameof(StatusText)), NotifyPropertyChangedFor(nameof(ConnectedPanelVisibility)), NotifyPropertyChangedFor(nameof(ConnectToggleBtnName)), NotifyPropertyChangedFor(nameof(CurrentPort)), NotifyCanExecuteChangedFor(nameof(ConnectToggleCommand))]
    private bool isConnected = false;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEnableConnectToggleBtn)), NotifyPropertyChangedFor(nameof(CurrentPort)), NotifyCanExecuteChangedFor(nameof(ConnectToggleCommand))]
    private int specifyPort = 0;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsSpecifyPortChecked)), NotifyPropertyChangedFor(nameof(IsEnableConnectToggleBtn)), NotifyPropertyChangedFor(nameof(CurrentPort)), NotifyCanExecuteChangedFor(nameof(ConnectToggleCommand))]
    private bool isAutoAssignChecked = true;

    public ScriptingServerManagerWindowVM(int defaultPortNumber)
    {
        this.defaultPortNumber = defaultPortNumber;
        // Some registered recipient must answer ScriptingServerRequestMessage with a server,
        // because a null response throws and the dialog is never built.
        scriptingServer = WeakReferenceMessenger.Default.Send(new ScriptingServerRequestMessage()).Response ?? throw new InvalidOperationException("Scripting server was not set up correctly");

        IsConnected = scriptingServer.IsServerRunning();
        // An already running server shows its live port; otherwise the box starts at the default
        // port.
        SpecifyPort = IsConnected ? scriptingServer.GetActivePort() : defaultPortNumber;
        IsAutoAssignChecked = true;
    }

    public override string DefaultTitle => "Scripting Server Manager";

    public int MinPort => GRPCServer.MinScriptingPort;
    public int MaxPort => GRPCServer.MaxScriptingPort;

    public bool EnablePortSetting => !IsConnected;

    public string StatusText => IsConnected ? "Connected" : "Disconnected";

    public Visibility ConnectedPanelVisibility => IsConnected ? Visibility.Visible : Visibility.Collapsed;

    public string ConnectToggleBtnName => IsConnected ? "Disconnect" : "Connect";

    /// <summary>
    /// The button stays enabled while connected, so the user can disconnect, and while auto-assign
    /// is on; only a port the user typed in is checked, so a busy port greys out Connect.
    /// </summary>
    public bool IsEnableConnectToggleBtn => IsConnected || IsAutoAssignChecked || scriptingServer.IsPortAvailable(SpecifyPort);

    /// <summary>
    /// Shows the port Connect would use. Under auto-assign each read runs the GetAvailablePort scan
    /// again.
    /// </summary>
    public int CurrentPort => IsConnected ? scriptingServer.GetActivePort() : IsAutoAssignChecked ? GetAvailablePort() : SpecifyPort;

    /// <summary>
    /// Inverse of IsAutoAssignChecked, for a second radio button; setting it writes the negated
    /// value to the auto-assign flag.
    /// </summary>
    public bool IsSpecifyPortChecked { get => !IsAutoAssignChecked; set => IsAutoAssignChecked = !value; }

    partial void OnIsAutoAssignCheckedChanged(bool value) => OnPropertyChanged(nameof(IsSpecifyPortChecked));

    /// <summary>
    /// Finds the first free port, searching upward from the default port to MaxPort and then
    /// downward to MinPort. For example, with a default of 50000 and every port from 50000 to
    /// MaxPort taken, it returns the first free port below 50000.
    /// </summary>
    private int GetAvailablePort()
    {
        for (int ii = defaultPortNumber; ii <= MaxPort; ii++)
        {
            if (scriptingServer.IsPortAvailable(ii)) return ii;
        }
        //if we can't find a port above the default port, search downward from the default port to the minimum supported port
        for (int ii = defaultPortNumber; ii >= MinPort; ii--)
        {
            if (scriptingServer.IsPortAvailable(ii)) return ii;
        }
        //if both directions failed we have no idea what's going on - send back the port that was requested and hope (it probably still)
        //won't work, but at least we defaulted to a port number that errored out elsewhere
        //note: the port number used has to be within the allowed number range of:
        //grpc: 1 to 65535
        //DS: 49152 - 65535 to avoid conflict with SolverServer and null port number
        return SpecifyPort;
    }

    [RelayCommand(CanExecute = nameof(CanConnectToggle))]
    private void ConnectToggle()
    {
        // Decides from the server's live state rather than from IsConnected, which might be out of
        // date.
        if (scriptingServer.IsServerRunning())
        {
            Disconnect();
        }
        else
        {
            Connect();
        }
    }

    private bool CanConnectToggle() => IsEnableConnectToggleBtn;

    private void Connect()
    {
        // Makes sure StartServer is always called on a stopped server.
        if (scriptingServer.IsServerRunning())
        {
            scriptingServer.StopServer();
        }
        // On failure the error is shown, and the refresh below leaves IsConnected false.
        if (!scriptingServer.StartServer(CurrentPort, out string error))
        {
            MessageBox.Show(error, "Start Server Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        RefreshServerState();
    }

    private void Disconnect()
    {
        if (!scriptingServer.IsServerRunning())
        {
            RefreshServerState();
            return;
        }

        scriptingServer.StopServer();
        RefreshServerState();
    }

    private void RefreshServerState()
    {
        IsConnected = scriptingServer.IsServerRunning();
        if (IsConnected)
        {
            // The port is copied back only while the server runs, so a failed start keeps the port
            // the user typed.
            SpecifyPort = scriptingServer.GetActivePort();
        }
    }

    [RelayCommand]
    private void Cancel() => Close();
}
