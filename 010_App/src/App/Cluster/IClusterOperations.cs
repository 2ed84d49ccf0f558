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

/// <summary>
/// Cluster control surface used by the UI and the network layer; every member is abstract and has
/// no shown behaviour of its own.
/// </summary>
internal interface IClusterOperations {
     Cluster GetCluster();

     global::VelbeBex.Common.LocalClient GetLocalClient();

     void StartDrag(DragData _dropItem);

     void SendKeyboardCommand(CommandKeyboard.Types.SubType _subtype, global::System.Windows.Forms.Keys _key);

     void SendMouseCommand(CommandMouse.Types.SubType _subtype, int _param1, int _param2, int _param3);

     void SetClientCursorPosition(string _clientId, float _scrollX, float _scrollY);

     void SetActiveMonitor(int _sourceMonitorId);

     void SendClusterCommand(string _clientId, BaseClusterCommand _cmd);

     /// <summary>
     /// Unlike SendClusterCommand, this returns a command, so callers can keep a handle on what was
     /// queued.
     /// </summary>
     BaseClusterCommand QueueClusterCommand(string _clientId, BaseClusterCommand _cmd);

     void DisconnectClient(string _clientId);

     void LeaveClient(string _clientId);

     void StopService();

     void RaiseNotification(string _notice);

     List<FoundClient> GetFoundClients();

     int NetworkPort { get; }

     int NetworkWritePort { get; }

     int ContentTransferPort { get; }

     void RegisterRemoteConnection(string _clientId, IRemoteConnection _connection);

     void AddDiscoveredClient(IPEndPoint _endPoint, string _description);

     bool IsClientOnline(string _clientId);

     /// <summary>
     /// Same update as UpdateClusterState, with the sender endpoint passed along as well.
     /// </summary>
     void UpdateClusterStateWithEndPoint(ClusterState _state, ClusterData _info, IPEndPoint _from);

     void UpdateClusterState(ClusterState _state, ClusterData _info);

     void SetClusterState(ClusterState _state);

     void SetClusterData(ClusterData _info);

     void SetSetupType(SetupType _type);

     /// <summary>
     /// Returns state and data together so a caller reads both as one pair rather than through two
     /// separate calls.
     /// </summary>
     ValueTuple<ClusterState, ClusterData> GetClusterStateAndData();

     bool HasClient(string _clientId);

     bool IsReady();

     bool IsClusterMember(string _clientId);

     void ResetCluster();

     void ReleaseResources();

     void StartService();

     void Refresh();

     void Pause();

     global::App.Connection.SecurityBase GetSessionToken();

     void SetAutoConnect(string _clientId, bool _skipWarnAboutWrongArrangement, bool _allowRetry);

     void SetExpiryDate(DateTime _launchTime);

     void ShowSettingsWindow();

     void ApplySecuritySettings(SKvmSecurityForUi _security);

     void LockSecurityUi();

     string GetCurrentStatus();

     int GetConnectionCount();

     int GetClientCount();

     void ClearHotkeys();

     void Initialize();

     void Restart();

     void CloseAllWindows();

     void ReportError(ErrorType _error);

     void ScheduleRefresh();

     void AddCluster(Cluster _cluster);

     /// <summary>
     /// A long timestamp per cluster id; the result for an unknown id is left to the
     /// implementation.
     /// </summary>
     long GetClusterTimestamp(string _clusterid);

     bool IsClientInCluster(string _clusterid, string _nameShouldNotBe);

     void RemoveCluster(string _clusterid);

     void SaveRecentClusters();

     void ApplySettings(ISKvmSettings _settings);

     /// <summary>
     /// Returns the exception instead of throwing it; the two flags default to false, so the extra
     /// checks run only on request.
     /// </summary>
     global::System.Exception BuildError(string _message, bool _checkServiceIsRunning = false, bool _checkMonitorCount = false);

     void ApplyHotkeys(List<HotkeyInfo> _hotkeyInfo);

     void ConnectToEndPoint(IPEndPoint _endPoint);

     void SelectCluster(string _message);

     List<SkvmRecentCluster> GetRecentClusters();

     void StartDiscovery();

     void StopDiscovery();

     void ResumeSessions();

     void ClearSessions();

     void ShowHotkeyEditor();

     void HideHotkeyEditor();

     BaseClusterCommand CreateClusterCommand(string _clientId);

     void AddRecentCluster(SkvmRecentCluster _skvmRecentCluster);

     void SaveSettings();

     bool IsConnected();

     /// <summary>
     /// Returns an Exception rather than throwing; every parameter after the setup type is
     /// optional, and the key paths default to empty strings.
     /// </summary>
     global::System.Exception StartClusterSetup(IPAddress _address, SetupType _type, bool _overwriteWarnings = false, bool skipLBTest = false, System.Threading.CancellationTokenSource ctsCancelTask = null, bool _isFirstTimeSetup = false, bool isForAuthentication = default (bool), string userKeyPath = "", string systemKeyPath = "");

     void RenameCluster(string _registerId);

     string ResolveClusterName(string _registerId);

     void SetLocalClientName(string _message);

     void Shutdown();
}

}
