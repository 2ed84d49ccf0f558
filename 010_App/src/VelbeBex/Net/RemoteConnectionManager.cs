/*
 * Declares the registry of peer connections, addressed by client id, and the ways to join or
 * invite a peer over a pair of read streams, send to one peer or to all, remove links and
 * reconnect, plus the Transition enum. The stream pairs use the clientRead and serverRead naming
 * of RemoteConnection, and SetConnection takes an IRemoteConnection such as that class.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SqlTypes;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;

using Serilog;

using Microsoft.DevTunnels.Ssh;

using VelbeBex.Common;
using VelbeBex.Utils;
using VelbeBex.Common.Proto;
using VelbeBex.Timestamp;

namespace VelbeBex.Net
{
    /// <summary>
    /// Backed by uint with no explicit values, so SkvmOn is 0 and each later member adds one,
    /// ending with After at 9.
    /// </summary>
    public enum Transition : uint
    {
        SkvmOn,
        PowerStateResume,
        ResumeAll,
        MonitorChanged,
        NetworkChange,
        UserSelect,
        ResumeSelect,
        Cancel,
        Finish,
        After
    }

    public interface IRemoteConnectionManager
    {
        public bool StartListen(int port);
        public void StopListen();
        /// <summary>
        /// Both resume forms default KnownHostOnly to true and carry a cluster id with a long
        /// timestamp, the same pair IRemoteConnectTask.StartWithStream takes.
        /// </summary>
        public void JoinAsResume(IPEndPoint ep, SetupType setup, string resumeClusterId, long resumeTimestamp, Stream streamClientRead, Stream streamServerRead, bool KnownHostOnly = true);
        public void Invite(IPEndPoint ep, SetupType setup, Stream streamClientRead, Stream streamServerRead);
        public void InviteAsResume(IPEndPoint ep, SetupType setup, string resumeClusterId, long resumeTimestamp, Stream streamClientRead, Stream streamServerRead, bool KnownHostOnly = true);
        public BaseClusterCommand GetHelloResponse(IPEndPoint ep, SetupType setup);
        public void StartDirect(IPEndPoint ep, string remoteClientId);
        public void SetConnection(string clientId, IRemoteConnection newConnection);
        /// <summary>
        /// This Send returns nothing, while IRemoteConnection.Send returns a bool; here only
        /// SendAll returns a bool.
        /// </summary>
        public void Send(string clientId, BaseClusterCommand cmd);
        public BaseClusterCommand SendAndWaitResponse(string clientId, BaseClusterCommand cmd);
        public bool SendAll(BaseClusterCommand cmd);

        public void Remove(string clientId);
        public void RemoveWithoutClose(string clientId);
        public void RemoveConnection(IRemoteConnection connection);
        public void RemoveAll();
        public bool Exist(string clientId);
        public string getRemotehostip(string clientId);
        public void DoDisconnect(string clientId);
        public void SendAllandWaitResponseforDissconnect(BaseClusterCommand cmd);

        public void RetryToReconnect(string clientId);

        public event EventHandler<string> RemoteConnectionStarted;

        public event EventHandler<string> AskUserFeedback;

        public void cancelretry();

        public void Connect(IPEndPoint ep, SetupType setup, string resumeClusterId, long resumeTimestamp, bool isResume, bool isKnowHost);

        /// <summary>
        /// NewConnect takes a CancellationToken and returns an Exception; EnqueueNewConnectTask
        /// also takes a timestamp and an optional CancellationTokenSource, null by default, and
        /// returns the Exception wrapped in a Task.
        /// </summary>
        public Exception NewConnect(IPEndPoint ep, SetupType setup, string ClusterId, CancellationToken ct, bool IsUserActive = false , bool InviteClientFlag = false, bool IsResume = false, bool IsKnowhost = false,  string ClientId = "");

        public void reconnect(IPEndPoint ep, SetupType setup, string resumeClusterId, long resumeTimestamp, bool inviteflag = false, bool IsCurrentClusterOnline = false);

        public Task<Exception> EnqueueNewConnectTask(IPEndPoint ep, SetupType setup, string clusterId, long clustertimestamp, bool IsUserActive = false, bool InviteClientFlag = false, System.Threading.CancellationTokenSource cts = null, bool IsResume = false, bool IsKnowhost = false, string clientId = "");
    }
}
