/*
 * Carries out the join step of building a cluster over an already connected pair of streams. The
 * joining side sends the command from CreateSetupCommand. The accepting side runs
 * CreateJoinCommand under SyncLocks.CLUSTER, which either refuses the request with an ErrorType or
 * admits the client, registers the connection, sends the new state to the other members and
 * replies with that state. The joining side passes the reply to Relay, which throws the mapped
 * error or, in HandleJoinResponse, adopts the received state, registers the connection and opens
 * direct connections to the other online members. A non-empty resume cluster id brings stricter
 * checks on the accepting side. A cluster the joining side already holds with a newer timestamp
 * sends it down the recovery path.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net;

// ReSharper disable LocalizableElement

namespace App.Resume
{
    /// <summary>
    /// Has no fields, so one instance can serve any connection; all state lives behind
    /// IClusterOperations.
    /// </summary>
    internal class JoinCommandHandler : IRelayChannel
    {
        /// <summary>
        /// Generate a Join Request
        /// </summary>
        /// <param name="core"></param>
        /// <param name="localIp"></param>
        /// <param name="target"></param>
        /// <param name="guest"></param>
        /// <param name="resume"></param>
        /// <returns></returns>
        public BaseClusterCommand CreateSetupCommand(IClusterOperations core, IPEndPoint localIp,
            SetupType target, bool guest, string resume)
        {
            lock (SyncLocks.CLUSTER)
            {
                var cluster = core.GetCluster();
                var local = cluster.Local;
                var localInfo = local.GetClientInfo();

                // When the local endpoint of this connection is known, its address replaces the
                // one in the client info.
                if (localIp != null && localIp.Address != null)
                    localInfo.IpAddress = localIp.Address.ToString();
                var monitorid = String.Empty;
                // A monitor id is included only when the local client supports exactly one
                // monitor; otherwise it stays empty.
                if (local.SupportMoniterCount == 1)
                    monitorid = local.MonitorId;

                return BaseCommandFactory.A(target, monitorid, localInfo, guest, resume,
                    cluster.ClusterTimestamp);
            }
        }

        /// <summary>
        /// handle the join protocol for join request packet
        /// </summary>
        /// <param name="t"></param>
        /// <param name="r"></param>
        /// <param name="core"></param>
        /// <param name="localIp"></param>
        /// <param name="remoteIp"></param>
        /// <param name="s"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public BaseClusterCommand CreateJoinCommand(ulong t, CommandJoin r, IClusterOperations core,
            IPEndPoint localIp, IPEndPoint remoteIp, Stream s,
            Stream w)
        {
            // Everything runs under SyncLocks.CLUSTER, so the checks, membership changes and the
            // state sent back all come from one consistent view.
            lock (SyncLocks.CLUSTER)
            {
                var cluster = core.GetCluster();
                core.GetLocalClient();
                var clientId = r.Client.ClientId;

                // The refusals below are tested in a fixed order, and the first match wins:
                // already connected, then duplicate system id, then protocol version.
                var isClientRepeatedLogIn = core.HasClient(clientId);
                // Item1 of the cluster's latest version is compared with the requester's major
                // version only.
                var protocalDiff = cluster.GetLatestProtocolVersion().Item1 !=
                                   r.Client.ProtocolMajorVersion;
                var isFirstClient = !cluster.InCluster;
                var existFirstClient = core.IsCurrentClusterOnline();
                var hasResumeRequest = !String.IsNullOrEmpty(r.ResumeClusterId);
                // Example: a client id not yet in the cluster, not in system mode, reporting a
                // SystemClientId that a member already has, gets DuplicateSystemId. The same id
                // from a known client or a system-mode client passes.
                var isSystemClientIdDuplay =
                    cluster.getAllSystemClientIds().Contains(r.Client
                        .SystemClientId);

                if (isClientRepeatedLogIn)
                //While the remote client is connected，obsession client use the same ClientID to connect again
                    return BaseCommandFactory.A(t, ErrorType.AlreadyConnected);
                else if (!cluster.IsClientExist(clientId) &&
                         !r.Client.ClientFlag.IsSystemMode &&
                         isSystemClientIdDuplay) //Judge the ID of the system client 
                    return BaseCommandFactory.A(t, ErrorType.DuplicateSystemId);
                else if (protocalDiff)
                    return BaseCommandFactory.A(t, ErrorType.IncompatibleProcotol);

                // With no online cluster, a resume cannot be served, and a first join creates the
                // cluster locally.
                if (!existFirstClient)
                {
                    if (hasResumeRequest) //if a Machine send join req once more
                        return BaseCommandFactory.A(t, ErrorType.ClientOffline);
                    if (isFirstClient &&
                        !hasResumeRequest) //means these 2 servers are the first node
                    {
                        // A fresh GUID becomes the cluster id; the current name is kept, the setup
                        // type comes from the request, and localIp is recorded.
                        var id = Guid.NewGuid().ToString();
                        cluster.InitCluster(id, cluster.ClusterName, r.Setup,
                            localIp);
                    }
                    
                }
                // The address observed on the connection overrides the address the client
                // reported, so the stored remote entry and later direct connections use the
                // observed one.
                if (remoteIp != null && remoteIp.Address != null &&
                    r.Client.IpAddress != remoteIp.Address.ToString())
                {
                    Logger.LogDebug(
                        $"{StringResources.GetString1597()}{Logger.BuildPrivacyText(new PrivacyValue(VelbeBex.PrivacyType.IP, remoteIp.Address))}{StringResources.GetString1598()}{Logger.BuildPrivacyText(new PrivacyValue(VelbeBex.PrivacyType.IP, r.Client.IpAddress))}{StringResources.GetString78()}");
                    r.Client.IpAddress = remoteIp.Address.ToString();
                }

                //处理恢复会话
                if (hasResumeRequest)
                {
                    // isSameCluster is true when the ids differ, and that case is refused with
                    // WrongCluster.
                    var isSameCluster = !cluster.ClusterId.Equals(r.ResumeClusterId);
                    // Likewise, isClientInCluster is true when the client is not known to this
                    // cluster.
                    var isClientInCluster = !cluster.IsClientExist(clientId);
                    if (isSameCluster)
                        return BaseCommandFactory.A(t, ErrorType.WrongCluster);
                    // Example: with a local timestamp of 50, a request timestamp of 40 and an
                    // unknown client, the result is ClientNotExist. With a request timestamp of
                    // 60, the unknown client is added below. The single & evaluates both plain
                    // bools.
                    if (r.ResumeClusterTimestamp <= cluster.ClusterTimestamp & isClientInCluster) 
                        return BaseCommandFactory.A(t, ErrorType.ClientNotExist);

                    //在远程客户中重新寻找客户呼叫
                    var rcl = cluster.GetRemote(clientId);
                    // A known client is updated in place and keeps its stored id; otherwise it is
                    // added unless the cluster is full.
                    if (rcl != null)
                    {
                        rcl.Set(r.Client, core.NetworkPort);
                        // clientId is re-read from the stored record because the connection below
                        // is registered under it.
                        clientId = rcl.ClientId; //Update to current client
                    }
                    else
                    {
                        if (cluster.IsFull())
                            return BaseCommandFactory.A(t, ErrorType.ClusterFull);
                        var rmCli =
                            RemoteClient.From(r.Client, core.NetworkPort);
                        cluster.AddRemoteClient(rmCli);
                    }
                }
                //处理普通加入会话
                else
                {
                    // A plain join skips the resume checks but updates or adds the client the same
                    // way.
                    var rcl = cluster.GetRemote(clientId);
                    if (rcl != null)
                    {
                        rcl.Set(r.Client, core.NetworkPort);
                        clientId = rcl.ClientId;
                    }
                    else
                    {
                        if (cluster.IsFull())
                            return BaseCommandFactory.A(t, ErrorType.ClusterFull);
                        var rmCli =
                            RemoteClient.From(r.Client, core.NetworkPort);
                        cluster.AddRemoteClient(rmCli);
                    }
                }

                // The accepting side passes its streams as (s, w) with true; HandleJoinResponse on
                // the joining side passes (w, s) with false.
                var conn = new RemoteConnection(remoteIp, s, w, true);
                core.RegisterRemoteConnection(clientId, conn);
                core.SendHotkeysToAll();
                // NotifyClients skips the newcomer, which receives the state in this method's
                // reply instead.
                NotifyClients(core, clientId);
                // SetActive is called with the current term and active client, so the existing
                // active client is applied again after the membership change.
                cluster.SetActive(cluster.ActiveTerm, cluster.ActiveClientId);
                core.UpdateUI();

                cluster.ClearEmptyHotkeys();

                // State and data are read after all changes, so the reply includes the new member.
                var (state, data) = core.GetClusterStateAndData();

                return BaseCommandFactory.A(t, cluster.Local.ClientId, state, data);
            }
        }

        /// <summary>
        /// notify clients in the cluster system
        /// </summary>
        /// <param name="core"></param>
        /// <param name="newcoming"></param>
        private static void NotifyClients(IClusterOperations core, string newcoming)
        {
            var cluster = core.GetCluster();
            var (item1, item2) = core.GetClusterStateAndData();

            var state = item1;
            var data = item2;
            var n = BaseCommandFactory.A(state, data);
            // One command object is sent to every remote except the one compare matches to the
            // newcomer.
            foreach (var id in cluster.GetRemoteClientIds())
            {
                if (!cluster.compare(id, newcoming))
                    core.SendClusterCommand(id, n); //issue state and data by command ClusterCommand with Data attached 
            }

            // The cluster is saved after the other members have been sent the new state.
            core.SaveCluster(core.GetCluster());
        }

        /// <summary>
        /// Deal with the Join return packet returned after the Join request packet is sent
        /// </summary>
        /// <param name="b"></param>
        /// <param name="core"></param>
        /// <param name="localIp"></param>
        /// <param name="remoteIp"></param>
        /// <param name="s"></param>
        /// <param name="w"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public void Relay(BaseClusterCommand b, IClusterOperations core, IPEndPoint localIp,
            IPEndPoint remoteIp, Stream s, Stream w)
        {
            // A JoinResponse is handled, an Error becomes the mapped exception, and anything else
            // raises BadProtocolException.
            if (b.Type == BaseClusterCommand.Types.Type.JoinResponse)
                this.HandleJoinResponse(b.JoinResponse, core, localIp, remoteIp, s, w);
            else if (b.Type == BaseClusterCommand.Types.Type.Error)
                throw ProtoErrorMapper.ToException(b.Error);
            else
                throw new BadProtocolException();
        }

        private void HandleJoinResponse(CommandJoinResponse r, IClusterOperations core, IPEndPoint localIp,
            IPEndPoint remoteIp, Stream s, Stream w)
        {
            // Only the hotkey cleanup runs under SyncLocks.CLUSTER; the rest calls
            // IClusterOperations without it.
            lock (SyncLocks.CLUSTER)
            {
                var cluster = core.GetCluster();
                cluster.ClearEmptyHotkeys();
            }

            // Recovery is chosen when this client already holds the responder's cluster with a
            // newer timestamp than the response and knows the responder as a member. Example:
            // stored 200, response 150, responder known, so recovery runs; with stored 100 a plain
            // join runs.
            if (core.GetClusterTimestamp(r.ClusterId) > r.ClusterData.Timestamp &&
                core.IsClientInCluster(r.ClusterId, r.ClientId)) //If the request is a recovery request
            {
                // The stored copy is discarded before the response's state is applied.
                core.RemoveCluster(r.ClusterId);
                core.SetClusterState(r.ClusterState);
                // Streams are passed as (w, s) with false, mirroring the (s, w, true) used on the
                // accepting side.
                var rmc = new RemoteConnection(remoteIp, w, s, false);
                core.RegisterRemoteConnection(r.ClientId, rmc);
                core.SetSecureConnected(r.ClientId, true, true);
                var (item1, item2) = core.GetClusterStateAndData();
                var lclCS = item1;
                var localClientId = core.GetCluster().Local.ClientId;

                //new client called to recovery the cluster
                //working process: check old cluster clients with new request client
                //if there is a pair same, then start connecting with this machine, connect() is obsession with interrupted packets
                foreach (var rc in r.ClusterState.Clients)
                {
                    // A direct connection is made only to a client listed both in the response and
                    // in the local state read above, that is online, and that is neither this
                    // client nor the responder.
                    foreach (var lc in lclCS
                                 .Clients) //parsered clients' machines in the old cluster
                    {
                        if (rc.ClientId == lc.ClientId && rc.IsOnline &&
                            rc.ClientId != localClientId &&
                            rc.ClientId != r.ClientId)
                        {
                            // IPAddress.Parse throws FormatException on a malformed address, which
                            // ends this method.
                            var rep = new IPEndPoint(
                                IPAddress.Parse(rc.IpAddress),
                                core.NetworkPort);
                            // Every member is reached on the same NetworkPort, so only the address
                            // varies.
                            core.StartDirectConnection(rep, rc.ClientId);
                        }
                    }
                }

                // Hotkeys are synced after the direct connections are started.
                core.SyncHotkey();
            }
            else // if the request is just a simple join request
            {
                core.UpdateClusterStateWithEndPoint(r.ClusterState, r.ClusterData, localIp);
                core.SetSetupType(r.ClusterState.Setup);
                var rmc = new RemoteConnection(remoteIp, w, s, false);
                core.RegisterRemoteConnection(r.ClientId, rmc);
                core.SetSecureConnected(r.ClientId, true, true); 
                var localClientId = core.GetCluster().Local.ClientId;

                foreach (var rc in r.ClusterState.Clients)
                {
                    // Unlike the recovery path, clients already connected (HasClient) are skipped,
                    // and there is no cross-check against local state.
                    if (rc.IsOnline && rc.ClientId != localClientId &&
                        rc.ClientId !=
                        r.ClientId && !core.HasClient(rc.ClientId))
                    {
                        var rep = new IPEndPoint(IPAddress.Parse(rc.IpAddress),
                            core.NetworkPort); 
                        core.StartDirectConnection(rep, rc.ClientId);
                    }
                }

                // Discovery is started only after a plain join, not after recovery.
                core.StartDiscovery();
            }

            // Single-display and Pbp setups resync positions after either path.
            if (core.GetCluster().Setup == SetupType.SingleDisplay || 
                core.GetCluster().Setup == SetupType.Pbp)
            {
                core.SyncSingleDisplayPositions();
            }
        }
    }
}
