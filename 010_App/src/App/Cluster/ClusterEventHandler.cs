using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using App.Connection;
using Resources;

namespace App.Cluster;

/// <summary>
/// Turns cluster, connection and display events into updates of local input handling and messages
/// to peers.
/// </summary>
internal class ClusterEventHandler
{
    private IClusterOperations _core;
    private VelbeBex.Common.Cluster _cluster;
    private VelbeBex.Net.IRemoteConnectionManager _remoteConnectionManager;
    private ClusterCommandHandler _remoteRequestHandler;
    private VelbeBex.Keyboard.LocalKeyboardHandler _localKeyboardHandler;
    private VelbeBex.Mouse.LocalMouseHandler _localMouseHandler;
    private VelbeBex.ISKvmSystemManager _systemManager;
    private VelbeBex.Service.IShareMouseServiceConnection _shareMouseServiceConnection;

    private string _strClusterState = StringResources.GetString288();

    private System.Windows.Forms.Timer _fakeTimer;
    private VelbeBex.DragDrop.TorritixDisplayManager24_Full _fakeSourceForm;
    private const int FakeSourceFormSize = 400;

    public ClusterEventHandler(IClusterOperations core, VelbeBex.Common.Cluster cluster, VelbeBex.Net.IRemoteConnectionManager remoteConnectionManager, ClusterCommandHandler remoteRequestHandler, VelbeBex.Keyboard.LocalKeyboardHandler localKeyboardHandler, VelbeBex.Mouse.LocalMouseHandler localMouseHandler, VelbeBex.ISKvmSystemManager systemManager, VelbeBex.Service.IShareMouseServiceConnection shareMouseServiceConnection)
    {
        _core = core;
        _cluster = cluster;
        _remoteConnectionManager = remoteConnectionManager;
        _remoteRequestHandler = remoteRequestHandler;
        _localKeyboardHandler = localKeyboardHandler;
        _localMouseHandler = localMouseHandler;
        _systemManager = systemManager;
        _shareMouseServiceConnection = shareMouseServiceConnection;
    }

    /// <summary>
    /// Runs on the WPF dispatcher because the form must be made on the UI thread; it does nothing
    /// when no WPF Application exists.
    /// </summary>
    private void UpdateFakeSourceForm(bool hide)
    {
        Action action;
        if (!hide)
        {
            action = new Action(ShowFakeSourceForm);
            System.Windows.Application.Current?.Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal);
        }
        else
        {
            action = new Action(this.CloseFakeSourceForm);
            System.Windows.Application.Current?.Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
    public void OnActiveClusterChanged(object sender, VelbeBex.Common.Cluster cluster)
    {
        Logger.LogDebug(StringResources.GetString289() + $"{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(VelbeBex.PrivacyType.ClientID, cluster.ActiveClientId) })}{StringResources.GetString290()}{cluster.ActiveTerm}");

        // When this machine is active the local cursor and keyboard are given back; otherwise
        // input is taken from them and sent on.
        if (cluster.IsActive())
        {
            _shareMouseServiceConnection?.DisableRedirect();
            _localMouseHandler.DisableRedirect(cluster, this._systemManager.PbpLayout);
            _localKeyboardHandler.DisableRedirect();

            // Without the service connection, the system cursor is shown or hidden directly
            // instead.
            if (_shareMouseServiceConnection == null) { InputSimulator.ShowCursor(); }
        }
        else
        {
            // Disappear Windows Pointer
            _localMouseHandler.EnableRedirect();
            _localKeyboardHandler.EnableRedirect();
            _shareMouseServiceConnection?.EnableRedirect();

            if (_shareMouseServiceConnection == null) { InputSimulator.HideCursor(); }
        }

        this._core.UpdateUI();
    }

    public void OnArrangementChanged(object sender, VelbeBex.Common.Cluster cluster)
    {
        var arrangement = cluster.GetArrangement().ConvertAll((string clientId) => Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(VelbeBex.PrivacyType.ClientID, clientId) }));
        Logger.LogDebug(StringResources.GetString291() + string.Join(", ", arrangement));

        if (cluster.IsActive())
        {
            _localMouseHandler.UpdateBoundary(cluster, this._systemManager.PbpLayout);
        }
    }

    public void OnRemoteClientRemoved(object sender, string clientId)
    {
        this._remoteConnectionManager.Remove(clientId);
        this.SelectFallbackActiveClient();
        this._core.UpdateUI();
        this._core.UpdateBoundary();
        this._core.CheckContentTransferSFTP();
    }

    /// <summary>
    /// Keeps the active client if it is still connected; otherwise chooses the first connected
    /// client in join order, and the local client if none is left.
    /// </summary>
    private void SelectFallbackActiveClient()
    {
        if (this._core.HasClient(_cluster.ActiveClientId))
        {
            // Not disconnected.
            return;
        }

        var fallback = _cluster.GetJoinedSequence();
        // Remove does nothing when the active id is not in the list.
        fallback.Remove(_cluster.ActiveClientId); // Active is disconnected client.

        foreach (var id in fallback)
        {
            if (this._core.HasClient(id))
            {
                Logger.LogDebug(StringResources.GetString292() + $"{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(VelbeBex.PrivacyType.ClientID, id) })}");
                _cluster.SetActive(_cluster.ActiveTerm, id);
                return;
            }
        }

        Logger.LogDebug(StringResources.GetString293());
        _cluster.SetActive(_cluster.ActiveTerm, this._core.GetLocalClient().ClientId);
    }

    public VelbeBex.Common.Proto.BaseClusterCommand ProcessRequest(VelbeBex.Common.Proto.BaseClusterCommand command, System.Net.IPEndPoint localEndpoint, System.Net.IPEndPoint remoteEndpoint)
    {
        return this._remoteRequestHandler.HandleCommand(command, localEndpoint, remoteEndpoint);
    }

    public void OnRemoteConnectionClosed(VelbeBex.Net.IRemoteConnection connection)
    {
        this._remoteConnectionManager.RemoveConnection(connection);
        this._core.SendHotkeysToAll();
        this.SelectFallbackActiveClient();
        this._core.SyncState();

        this._core.UpdateUI();
        this._core.UpdateBoundary();
        Logger.LogDebug(StringResources.GetString294() + $"{connection.IsDisconnect}");

        // Retry to reconnect peer client.
        if (this._cluster != null && !connection.IsDisconnect && this._cluster.AutoConnect)
        {
            this._remoteConnectionManager.RetryToReconnect(connection.ClientId);
        }
        this._core.CheckContentTransferSFTP();
    }

    public void OnSessionRefresh(object sender, EventArgs args)
    {
        this._core.DisconnectClient(this._core.GetLocalClient().ClientId);
        this._core.CheckContentTransferSFTP();
    }

    public void OnDisplayChanged(object sender, VelbeBex.Common.DisplayChangedItem changedItems)
    {
        if(changedItems == VelbeBex.Common.DisplayChangedItem.None)
        {
            return;
        }

        // True when every bit of x is also set in y, that is, the change mask holds that flag.
        Func<VelbeBex.Common.DisplayChangedItem, VelbeBex.Common.DisplayChangedItem, bool> check =
            (x, y) => { return (x & y) == x; };

        Logger.LogDebug(StringResources.GetString295() + $"{changedItems}");

        _systemManager.RefreshBoundarys();

        if (check(VelbeBex.Common.DisplayChangedItem.PipPbpSourcesChanged, changedItems) ||
            check(VelbeBex.Common.DisplayChangedItem.MainSourceChanged, changedItems))
        {
            VelbeBex.Common.Proto.BaseClusterCommand command = null;
            lock (SyncLocks.CLUSTER)
            {
                // Returning here also skips the UpdateBoundary and UpdateUI at the end.
                if (_cluster == null) { return; }

                _cluster.UpdateSingleDisplayLocalClientPosition(_systemManager.PbpWindow);
                var local = _cluster.Local;
                // The command is built while holding the lock but sent after it is released, so
                // network sends never hold SyncLocks.CLUSTER.
                command = BaseCommandFactory.A(0, _cluster.ClusterId, local.ClientId, local.MonitorWindow);
            }

            _remoteConnectionManager.SendAll(command);

            _core.SendHotkeysToAll();
            _core.SyncState();
        }

        // Layout 0 is treated as no PbP split; a main source change in single-display setup resets
        // the whole cluster.
        if (_cluster?.Setup == VelbeBex.Common.Proto.SetupType.SingleDisplay &&
            _systemManager.PbpLayout == 0 &&
            check(VelbeBex.Common.DisplayChangedItem.MainSourceChanged, changedItems))
        {
            _core.ResetCluster();
        }

        // Keeps Setup matching the layout: layout 0 forces SingleDisplay with a reset, any other
        // layout changes SingleDisplay to Pbp without a reset.
        if (check(VelbeBex.Common.DisplayChangedItem.PipPbpModeChanged, changedItems))
        {
            if (_systemManager.PbpLayout == 0)
            {
                if (_cluster?.Setup == VelbeBex.Common.Proto.SetupType.Pbp)
                {
                    _cluster.Setup = VelbeBex.Common.Proto.SetupType.SingleDisplay;
                    _core.ResetCluster();
                }
            }
            else
            {
                if (_cluster?.Setup == VelbeBex.Common.Proto.SetupType.SingleDisplay)
                {
                    // Switch
                    _cluster.Setup = VelbeBex.Common.Proto.SetupType.Pbp;
                }
            }
        }

        if (check(VelbeBex.Common.DisplayChangedItem.MonitorsChanged, changedItems))
        {
            _core.SaveCurrentCluster();

            _core.SendHotkeysToAll();
            _core.SyncState();
        }

        _core.UpdateBoundary();
        _core.UpdateUI();
    }

    public void OnClusterRefreshed(object sender, EventArgs args)
    {
        _systemManager.RefreshBoundarys();
        VelbeBex.Common.Proto.BaseClusterCommand command = null;
        lock (SyncLocks.CLUSTER)
        {
            if (_cluster != null)
            {
                _cluster.UpdateSingleDisplayLocalClientPosition(_systemManager.PbpWindow);
                var local = _cluster.Local;
                command = BaseCommandFactory.A(0, _cluster.ClusterId, local.ClientId, local.MonitorWindow);
            }
        }

        // Sends only when the command carries a monitor window response, so peers are not sent
        // empty updates.
        if (command != null && command.GetMonitorWindowResponse != null)
        {
            Logger.LogDebug(StringResources.GetString296() + $"{command.GetMonitorWindowResponse}" + StringResources.GetString297());
            _remoteConnectionManager.SendAll(command);
        }

        lock (SyncLocks.CLUSTER)
        {
            Logger.LogDebug(StringResources.GetString298() + $"{_systemManager.PbpLayout.ToString(StringResources.GetString205())}" + StringResources.GetString299() + $"{_cluster?.Setup}");

            if (_systemManager.PbpLayout == 0)
            {
                if (_cluster != null && _cluster.Setup == VelbeBex.Common.Proto.SetupType.Pbp)
                {
                    _cluster.Setup = VelbeBex.Common.Proto.SetupType.SingleDisplay;
                }
            }
            else
            {
                if (_cluster != null && _cluster.Setup == VelbeBex.Common.Proto.SetupType.SingleDisplay)
                {
                    // Switch
                    _cluster.Setup = VelbeBex.Common.Proto.SetupType.Pbp;
                }
            }
        }

        _core.UpdateBoundary();
        _core.UpdateUI();
    }
    public void OnRemoteStatusChanged(object sender, string clientId)
    {
        _core.CheckContentTransferSFTP();
    }
    public void OnRemoteConnected(object sender, string clientId)
    {
    }

    private void CloseFakeSourceForm()
    {
        if (_fakeSourceForm != null && _fakeSourceForm.Visible)
        {
            _fakeSourceForm.Close();
        }
    }

    /// <summary>
    /// Any visible form is closed first so only one exists; the new 2x2 form is centred on the
    /// cursor.
    /// </summary>
    private void ShowFakeSourceForm()
    {
        if (_fakeSourceForm != null && _fakeSourceForm.Visible)
        {
            _fakeSourceForm.Close();
        }

        var point = InputSimulator.GetCursorLocation();
        int formWidth = 2;
        int formHeight = 2;

        _fakeSourceForm = new()
        {
            TopMost = true,
            Width = formWidth,
            Height = formHeight,
            Top = 0
        };

        int centerX = point.X - formWidth / 2;
        int centerY = point.Y - formHeight / 2;

        _fakeSourceForm.Location = new System.Drawing.Point(centerX, centerY);
        _fakeSourceForm.Show();
    }
}
