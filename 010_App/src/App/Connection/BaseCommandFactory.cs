using System.Collections.Generic;
using Google.Protobuf;
using VelbeBex.Common.Proto;
using Type = VelbeBex.Common.Proto.BaseClusterCommand.Types.Type;

namespace App.Connection;

/// <summary>
/// Builds the cluster commands. A reply takes the Id of the request it answers; a request leaves Id
/// at 0. Each command carries the one payload that its Type names.
/// </summary>
internal static class BaseCommandFactory
{
    public const uint PROTOCOL_MAJOR_VERSION = 5;

    public static BaseClusterCommand CreateAck(ulong id) => new() { Id = id, Type = Type.Success, Success = new() };

    public static BaseClusterCommand CreateOkResponse(this ulong id) => CreateAck(id);

    public static BaseClusterCommand CreateErrorResponse(this ulong id, ErrorType error, string message = "", string detail = "") =>
        new() { Id = id, Type = Type.Error, Error = new() { Error = error, Message = message, Detail = detail } };

    public static BaseClusterCommand A(ulong id, ErrorType error, string message = "", string detail = "") => CreateErrorResponse(id, error, message, detail);

    public static BaseClusterCommand CreateError(ulong id, ErrorType error, string message, string detail) => CreateErrorResponse(id, error, message, detail);

    public static BaseClusterCommand CreateErrorCommand(ulong id, ErrorType error) => CreateErrorResponse(id, error);

    public static BaseClusterCommand CreateFileResponse(ulong id, ErrorType error) => CreateErrorResponse(id, error);

    public static BaseClusterCommand CreateFileResponse(ulong id, ByteString data) =>
        new() { Id = id, Type = Type.DownloadResponse, DownloadResponse = new() { Data = data } };

    /// <summary>Hello: the resume cluster id and timestamp name the cluster being resumed, if any.</summary>
    public static BaseClusterCommand A(string clientId, uint major, uint minor, string resumeClusterId, long resumeTimestamp) =>
        new() { Type = Type.Hello, Hello = new() {
            ClientId = clientId, ProtocolMajorVersion = major, ProtocolMinorVersion = minor,
            ResumeClusterId = resumeClusterId, ResumeClusterTimestamp = resumeTimestamp } };

    public static BaseClusterCommand A(ulong id, string clusterId, string clientId, uint major, uint minor, bool isActive, string activeClientAddress, bool isOnline) =>
        new() { Id = id, Type = Type.HelloResponse, HelloResponse = new() {
            ClusterId = clusterId, ClientId = clientId, ProtocolMajorVersion = major, ProtocolMinorVersion = minor,
            IsActive = isActive, ActiveClientAddress = activeClientAddress, IsOnline = isOnline } };

    public static BaseClusterCommand A(SetupType setup, string monitorId, ClientInfo client, bool guest, string resumeClusterId, long resumeTimestamp) =>
        new() { Type = Type.Join, Join = new() {
            Setup = setup, MonitorId = monitorId, Client = client, Guest = guest,
            ResumeClusterId = resumeClusterId, ResumeClusterTimestamp = resumeTimestamp } };

    public static BaseClusterCommand A(ulong id, string clientId, ClusterState state, ClusterData data) =>
        new() { Id = id, Type = Type.JoinResponse, JoinResponse = new() { ClusterId = state.ClusterId, ClientId = clientId, ClusterState = state, ClusterData = data } };

    /// <summary>SyncFull: the whole cluster, state and data.</summary>
    public static BaseClusterCommand A(ClusterState state, ClusterData data) =>
        new() { Type = Type.SyncFull, SyncFull = new() { ClusterId = state.ClusterId, ClusterState = state, ClusterData = data } };

    public static BaseClusterCommand NewSyncState(ClusterState state) =>
        new() { Type = Type.SyncState, SyncState = new() { ClusterId = state.ClusterId, ClusterState = state } };

    public static BaseClusterCommand NewSyncData(ClusterData data) =>
        new() { Type = Type.SyncData, SyncData = new() { ClusterId = data.ClusterId, ClusterData = data } };

    public static BaseClusterCommand NewSyncHotkey(string clusterId, string sourceClientId, IEnumerable<HotkeyInfo> hotkeys) =>
        new() { Type = Type.SyncHotkey, SyncHotkey = new() { ClusterId = clusterId, SourceClientId = sourceClientId, Hotkeys = { hotkeys } } };

    public static BaseClusterCommand A(ulong id, string clusterId, string clientId, int monitorWindow) => CreateMonitorWindowResponse(id, clusterId, clientId, monitorWindow);

    public static BaseClusterCommand CreateMonitorWindowResponse(ulong id, string clusterId, string clientId, int monitorWindow) =>
        new() { Id = id, Type = Type.GetMonitorWindowResponse, GetMonitorWindowResponse = new() { ClusterId = clusterId, ClientId = clientId, Positions = { monitorWindow } } };

    public static BaseClusterCommand NewGetMonitorWindow(string clusterId) =>
        new() { Type = Type.GetMonitorWindow, GetMonitorWindow = new() { ClusterId = clusterId } };

    /// <summary>Invite: the ids already in the inviting side's cluster go along for the duplicate checks.</summary>
    public static BaseClusterCommand CreateJoinCommand(string clientId, SetupType setup, string monitorId, IEnumerable<string> systemIds, IEnumerable<string> clientIds) =>
        new() { Type = Type.Invite, Invite = new() { ClientId = clientId, Setup = setup, MonitorId = monitorId, SystemIds = { systemIds }, ClientIds = { clientIds } } };

    /// <summary>StartDirect: rejoins a known member of the cluster.</summary>
    public static BaseClusterCommand CreateJoinCommand(string clusterId, string clientId, SetupType setup, string monitorId) =>
        new() { Type = Type.StartDirect, StartDirect = new() { ClusterId = clusterId, ClientId = clientId, Setup = setup, MonitorId = monitorId } };

    public static BaseClusterCommand NewSetActive(string clusterId, string fromClientId, string toClientId, CommandSetActive.Types.ActiveReason reason, float startPercentX, float startPercentY, ulong term) =>
        new() { Type = Type.SetActive, SetActive = new() {
            ClusterId = clusterId, FromClientId = fromClientId, ToClientId = toClientId, Reason = reason,
            StartPercentX = startPercentX, StartPercentY = startPercentY, Term = term } };

    public static BaseClusterCommand NewKeyboard(string clusterId, CommandKeyboard.Types.SubType type, VirtualKey vkCode) =>
        new() { Type = Type.Keyboard, Keyboard = new() { ClusterId = clusterId, Type = type, VkCode = vkCode } };

    public static BaseClusterCommand NewMouse(string clusterId, CommandMouse.Types.SubType type, int dx, int dy, int delta) =>
        new() { Type = Type.Mouse, Mouse = new() { ClusterId = clusterId, Type = type, Dx = dx, Dy = dy, Delta = delta } };

    public static BaseClusterCommand NewDisconnect(string clusterId, string disconnectClientId, CommandDisconnect.Types.DisconnectReason reason, string sourceClientId) =>
        new() { Type = Type.Disconnect, Disconnect = new() { ClusterId = clusterId, DisconnectClientId = disconnectClientId, Reason = reason, SourceClientId = sourceClientId } };

    public static BaseClusterCommand BuildSshCopyId(string sourceIdentities, string sourceClientId, bool requestRelay) =>
        new() { Type = Type.SshCopyId, SshCopyId = new() { SourceIdentities = sourceIdentities, SourceClientId = sourceClientId, RequestRelay = requestRelay } };

    /// <summary>The reply to SshCopyId: this side's identities.</summary>
    public static BaseClusterCommand BuildSecuritySettings(ulong id, string destIdentities) =>
        new() { Id = id, Type = Type.SshCopyIdResponse, SshCopyIdResponse = new() { DestIdentities = destIdentities } };

    public static BaseClusterCommand BuildSshKeyScan(string sourceKnownHosts, string sourceClientId, bool requestScanAll) =>
        new() { Type = Type.SshKeyScan, SshKeyScan = new() { SourceKnownHosts = sourceKnownHosts, SourceClientId = sourceClientId, RequestScanAll = requestScanAll } };

    public static BaseClusterCommand BuildSshKeyScan(ulong id, string destKnownHosts) =>
        new() { Id = id, Type = Type.SshKeyScanResponse, SshKeyScanResponse = new() { DestKnownHosts = destKnownHosts } };
}
