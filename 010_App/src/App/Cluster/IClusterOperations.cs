/*
 * Collects in one contract what the App.Cluster code asks of the running cluster. That covers
 * reading the cluster and the local client, forwarding drag, keyboard and mouse input, and
 * switching the active client. It also covers sending commands, connecting, reconnecting and
 * disconnecting, keeping cluster state and data, storing recent clusters, discovery, syncing and
 * refreshing the UI. Clients and clusters are named by plain string ids throughout. No call order
 * is declared here.
 */
#pragma warning disable 1591
using System;
using System.Net;
using System.Collections.Generic;
using VelbeBex.DragDrop;

namespace App.Cluster {

using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Net;

internal interface IClusterOperations {
     Cluster GetCluster();

     global::VelbeBex.Common.LocalClient GetLocalClient();

     void StartDrag(DragData _dropItem);

     /// <summary>
     /// The subtype is nested in CommandKeyboard.Types, the form Google.Protobuf generates for a
     /// nested enum. The key is a Windows Forms Keys value.
     /// </summary>
     void SendKeyboardCommand(CommandKeyboard.Types.SubType _subtype, global::System.Windows.Forms.Keys _key);

     void SendMouseCommand(CommandMouse.Types.SubType _subtype, int _param1, int _param2, int _param3);

     /// <summary>
     /// Takes the client id and a start point given as two floats named as percentages, not pixel
     /// coordinates.
     /// </summary>
     void ChangeActiveByMouseCrossing(string _clientId, float _startPercentX, float _startPercentY);

     void ChangeActiveByHotkey(int _position);

     void SendClusterCommand(string _clientId, BaseClusterCommand _cmd);

     /// <summary>
     /// Unlike SendClusterCommand, this waits for the client's response and returns it.
     /// </summary>
     BaseClusterCommand SendAndWaitResponse(string _clientId, BaseClusterCommand _cmd);

     void DisconnectClient(string _clientId);

     void LeaveClient(string _clientId);

     void ForceStop();

     void RaiseNotification(string _notice);

     List<FoundClient> GetFoundClients();

     /// <summary>
     /// ISKvmSettings declares the same three ports as read-only ints.
     /// </summary>
     int NetworkPort { get; }

     int NetworkWritePort { get; }

     int ContentTransferPort { get; }

     void RegisterRemoteConnection(string _clientId, IRemoteConnection _connection);

     void StartDirectConnection(IPEndPoint _endPoint, string _remoteClientId);

     bool IsClientOnline(string _clientId);

     /// <summary>
     /// State and data travel as a pair. The two Update calls take both, each Set call takes one,
     /// and GetClusterStateAndData returns both in one ValueTuple. Only the WithEndPoint form also
     /// receives an IPEndPoint, named _from.
     /// </summary>
     void UpdateClusterStateWithEndPoint(ClusterState _state, ClusterData _info, IPEndPoint _from);

     void UpdateClusterState(ClusterState _state, ClusterData _info);

     void SetClusterState(ClusterState _state);

     void SetClusterData(ClusterData _info);

     void SetSetupType(SetupType _type);

     ValueTuple<ClusterState, ClusterData> GetClusterStateAndData();

     bool HasClient(string _clientId);

     bool IsCurrentClusterOnline();

     bool IsClusterMember(string _clientId);

     void ResetCluster();

     void SyncHotkey();

     void SyncState();

     void SyncAll();

     void Pause();

     global::App.Connection.SecurityBase GetSecurityManager();

     void SetSecureConnected(string _clientId, bool _requestRelay, bool _scanAll);

     void SetExpiryDate(DateTime _launchTime);

     void ShowSettingsWindow();

     void UpdateSecurityUI(SKvmSecurityForUi _security);

     void SyncSingleDisplayPositions();

     string GetMonitorDeviceName();

     int GetConnectionCount();

     int GetClientCount();

     void UpdateBoundary();

     void UpdateUI();

     void DoUpdateUI();

     void HandleIdentify();

     void ReportError(ErrorType _error);

     void SendHotkeysToAll();

     void SaveCluster(Cluster _cluster);

     /// <summary>
     /// Timestamps are long, matching IDisplayRecentClusterManager.RecClustergetClusterTimestamp.
     /// </summary>
     long GetClusterTimestamp(string _clusterid);

     bool IsClientInCluster(string _clusterid, string _clientId);

     void RemoveCluster(string _clusterid);

     void SaveCurrentCluster();

     /// <summary>
     /// Receives the settings object as an argument rather than reading it through this interface.
     /// </summary>
     void CheckPrivacyFlag(ISKvmSettings _settings);

     /// <summary>
     /// Returns the exception instead of throwing it; the two flags default to false.
     /// </summary>
     global::System.Exception Reconnect(string _clientId, bool _isUserActive = false, bool _inviteClientFlag = false);

     void ApplyHotkeys(List<HotkeyInfo> _hotkeyInfo);

     void CheckNetworkChanged(IPEndPoint _endPoint);

     void TrySyncClipboard(string _clientId);

     List<SkvmRecentCluster> GetRecentClusters();

     void StartDiscovery();

     void StopDiscovery();

     void CancelResume();

     void CancelRetry();

     void CheckContentTransferSFTP();

     void CheckPreferCluster();

     /// <summary>
     /// Returns a BaseClusterCommand, the type that SendClusterCommand and SendAndWaitResponse
     /// accept, so the result can be passed to either.
     /// </summary>
     BaseClusterCommand CreateDisconnectCommand(string _clientId);

     void AddRecentCluster(SkvmRecentCluster _skvmRecentCluster);

     void LoadRecentClusterOne();

     bool IsConnected();

     /// <summary>
     /// Returns an Exception rather than throwing; every parameter after the setup type is
     /// optional, and the client and cluster ids default to empty strings.
     /// </summary>
     global::System.Exception NewConnect(IPAddress _address, SetupType _type, bool _isUserActive = false, bool _inviteClientFlag = false, System.Threading.CancellationTokenSource ctsCancelTask = null, bool _isResume = false, bool isForAuthentication = default (bool), string _clientId = "", string _clusterId = "");

     /// <summary>
     /// Unlike CancelRetry, which takes no argument, this limits cancelling to one cluster id.
     /// </summary>
     void CancelRetryForCluster(string _clusterId);

     string FindResourceString(string _resourceName);

     void SetScanNetworkInterfaceId(string _networkInterfaceId);

     void Shutdown();
}

}
