/*
 * Manages a node's links to remote cluster members. Connection attempts are put in a queue as
 * unstarted tasks; one background loop starts them one at a time and waits for each with a
 * timeout. NewConnect opens two SSH streams, exchanges a hello, and from the reply and local
 * cluster state picks a handler: invite, invite-as-resume or join-as-resume. Established links are
 * kept in a dictionary keyed by client id, and the send, remove and disconnect methods work on
 * that dictionary. A listener can also be started so remote peers can connect in, and a separate
 * retry loop can reconnect a dropped client.
 */
using App.Cluster;
using App.Connection;
using Resources;
using Serilog;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Interface;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using System.Collections.Concurrent;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;
using System.Net;
using ILogger = VelbeBex.Common.Interface.ILogger;
using VelbeBex.Net;
using static VelbeBex.Common.Proto.BaseClusterCommand.Types;
using System.IO.Pipes;

namespace App.Resume
{
    internal class RemoteConnectionManager : VelbeBex.Net.IRemoteConnectionManager {
        private IClusterOperations _core;
        private IStreamConnector _connectionBuilder;
        private IRelayChannel _joinHandler;
        private ICommandUtils _commandUtils;
        /// <summary>
        /// Established links keyed by remote client id; SetConnection adds them, and the Remove
        /// methods, RemoveAll and RemoveConnection take them out.
        /// </summary>
        private readonly Dictionary<string, RemoteConnection> _connections = new();
        private readonly Dictionary<string, UnknowConnection> _newconnections = new();
        /// <summary>
        /// Serializes the handshake and handler-binding methods below, so only one of them runs at
        /// a time on this manager.
        /// </summary>
        private readonly object _connectionLock = new();
        private ConnectionListener _listener;
        public event EventHandler<string>? RemoteConnectionStarted;
        public event EventHandler<string>? AskUserFeedback;
        public event EventHandler<TaskExceptionEventArgs>? TaskExceptionOccurred;

        /// <summary>
        /// Holds unstarted connect tasks; each enqueue releases _taskAvailable once, and
        /// ProcessTaskQueue drains this queue after each wake-up.
        /// </summary>
        private ConcurrentQueue<QueuedConnectTask> _taskQueue = new ConcurrentQueue<QueuedConnectTask>();
        private Task? _taskProcessor;
        /// <summary>
        /// Stops only the queue loop; each queued item carries its own token source for the connect
        /// attempt itself.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private SemaphoreSlim _taskAvailable = new SemaphoreSlim(0);
       
        /// <summary>
        /// Pairs a cold connect task with the cluster id it is meant for and the token source the
        /// processor cancels on cluster mismatch or timeout.
        /// </summary>
        private class QueuedConnectTask
        {
            public Task Task { get; set; }
            public string ClusterId { get; set; }
            /// <summary>
            /// Nothing in this class sets Type, so it stays NewConnect and the processor's log
            /// lines always show that value.
            /// </summary>
            public ConnectTaskType Type { get; set; } = ConnectTaskType.NewConnect;
            public CancellationTokenSource cts { get; set; }

            public QueuedConnectTask(Task task, string clusterId, CancellationTokenSource cts)
            {
                Task = task;
                ClusterId = clusterId;
                this.cts = cts;
            }

            public enum ConnectTaskType
            {
                Invite,
                InviteAsResume,
                JoinAsResume,
                NewConnect
            }
        }

        public class TaskExceptionEventArgs : EventArgs
        {
            public Exception Exception { get; }

            public TaskExceptionEventArgs(Exception exception)
            {
                Exception = exception;
            }
        }

        /// <summary>
        /// Opens the pair of SSH streams a connection needs: the first to the peer's
        /// NetworkWritePort, the second to its NetworkPort, each with a 5000 ms connect timeout.
        /// </summary>
        public class SshConnectionBuilder : IStreamConnector
        {
            public (Stream, Stream) OpenStreams(RemoteConnectorOptions e, IClusterOperations f)
            {
                // IPEndPoint is a reference type, so the ports set below change the caller's
                // endpoint object; on success its Port ends at NetworkPort.
                IPEndPoint endPoint = e.EndPoint;
                endPoint.Port = f.NetworkWritePort;
                SshNetClient sshNetClient =
                    new SshNetClient(endPoint,
                        f.GetSecurityManager());
                if (!sshNetClient.Connect(TimeSpan.FromMilliseconds(5000.0), e.KnownHostOnly))
                {
                    throw new Exception($"{StringResources.RF()}{sshNetClient}");
                }

                Logger.LogDebug($"{StringResources.Rf()}{sshNetClient}");
                IPEndPoint localIpEndpoint = sshNetClient.GetLocalIPEndpoint();
                SshNetStream result = new SshNetStream(sshNetClient);
                endPoint.Port = f.NetworkPort;
                // If the second connect fails, the first stream is disposed before rethrowing, so
                // a half-open pair is not left behind.
                try
                {
                    sshNetClient =
                        new SshNetClient(endPoint,
                            f.GetSecurityManager());
                    if (!sshNetClient.Connect(TimeSpan.FromMilliseconds(5000.0), e.KnownHostOnly))
                    {
                        throw new Exception($"{StringResources.RF()}{sshNetClient}");
                    }
                }
                catch
                {
                    result.Dispose();
                    throw;
                }

                // The local endpoint of the first connection is only checked after both
                // connections succeed.
                f.CheckNetworkChanged(localIpEndpoint);
                SshNetStream item = new SshNetStream(sshNetClient);
                return (result, item);
            }
        }

        /// <summary>
        /// The queue processor starts here, so tasks enqueued right after construction are picked
        /// up without a separate start call.
        /// </summary>
        public RemoteConnectionManager(IClusterOperations core, IStreamConnector connection, IRelayChannel handler) {
            _core = core;
            _connectionBuilder = connection;
            StartTaskProcessor();
            _joinHandler = handler;
        }

        //创建连接时，有些耗时，需要使用
        public Task<Exception?> EnqueueNewConnectTask(IPEndPoint ep, SetupType setup, string ClusterId, Int64 clustertimestamp, bool IsUserActive = false, bool InviteClientFlag = false, CancellationTokenSource? cts = null, bool IsResume=false, bool IsKnowhost = false, String ClientId = "") {
            Task<Exception?>? task = null;
            try
            {
                if (cts == null)
                {
                    cts = new CancellationTokenSource();
                }
                task = new Task<Exception?>(() => NewConnect(ep, setup, ClusterId, cts.Token, IsUserActive, InviteClientFlag, IsResume, IsKnowhost, ClientId));
                _taskQueue.Enqueue(new QueuedConnectTask(task, ClusterId, cts));
            }
            catch (Exception) {
                return null;
            }            

            // Released only after the enqueue, so the processor finds the item once it wakes.
            _taskAvailable.Release();
            return task;
        }

        /// <summary>
        /// The task passed in must not be started yet, since the processor calls Start on it. The
        /// call completes with the task's own result; an enqueue failure is returned as the
        /// exception.
        /// </summary>
        public async Task<Exception?> EnqueueConnectAsync(Task<Exception?> c, String ClusterId, CancellationTokenSource cts) {//创建工作中的连接重试

            try
            {
                _taskQueue.Enqueue(new QueuedConnectTask(c, ClusterId, cts));
            }
            catch (Exception exception)
            {
                return exception;
            }

            _taskAvailable.Release();
            return await c;
        }

        protected virtual void OnTaskExceptionOccurred(TaskExceptionEventArgs e)
        {
            TaskExceptionOccurred?.Invoke(this, e);
        }

        /// <summary>
        /// Waits on the semaphore, then drains every queued item in turn. Because one wake-up can
        /// drain several items, later releases may find the queue empty and simply wait again.
        /// </summary>
        private async Task ProcessTaskQueue()
        {
            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
               
                // StopProcessing cancels this wait, which ends the loop.
                try
                {
                    await _taskAvailable.WaitAsync(_cancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }

                while (_taskQueue.TryDequeue(out var taskData))
                {                    
                    try
                    {
                        // An item tagged with the GetString21 value is exempt; any other item
                        // whose cluster id no longer matches the current cluster has its token
                        // cancelled before starting, so NewConnect returns
                        // OperationCanceledException at its first check.
                        if(taskData.ClusterId != StringResources.GetString21())
                        if (_core.GetCluster()?.ClusterId != taskData.ClusterId)
                        {
                            taskData.cts.Cancel();
                        }
                        Logger.LogDebug($"{StringResources.RG()}{taskData.ClusterId}{taskData.Type}{StringResources.GetString58()}");
                        // Start throws if the task was already started; that is caught below and
                        // only logged.
                        taskData.Task.Start();
                        Task? task = null;
                        // The delay shares the item's token, so a cancelled item makes the delay
                        // end at once. The delay finishing first counts as a timeout and cancels
                        // the attempt; the loop then moves on without waiting further for that
                        // task.
                        task = Task.Delay(ConnectionTimings.CONNECT_TIMEOUT, taskData.cts.Token);
                        if (await Task.WhenAny(taskData.Task, task) == task)//超时    
                        {
                            taskData.cts.Cancel();
                            Logger.LogDebug($"{StringResources.Rg()}");
                        }
                        Logger.LogDebug($"{StringResources.RG()}{taskData.ClusterId}{taskData.Type}{StringResources.RH()}");
                        task = null;

                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebug($"{StringResources.Rh()}{ex.Message}");
                    }

                }
            }
            Logger.LogDebug($"{StringResources.RI()}");

        }

        

        /// <summary>
        /// Runs the loop on the thread pool; the token is the same one StopProcessing cancels.
        /// </summary>
        private void StartTaskProcessor() {
            _taskProcessor = Task.Run(() => ProcessTaskQueue(), _cancellationTokenSource.Token);
        }
        //关闭线程关闭时用
        public void StopProcessing()
        {
            _cancellationTokenSource.Cancel();
            _taskProcessor?.Wait(); // 等待任务处理器退出
        }

        //similar service side  // tcplisten
        public bool StartListen(int port) {
            if (_listener != null)
            {
                return true;
            }
            ConnectionListener listener = new ConnectionListener(_core,port, _joinHandler,this);

            var flag = listener.Start();
            if (flag)
            {
                _listener = listener;
            }
            return flag;
        }

        public void StopListen()
        {
            _listener?.Stop3();
            _listener = null;            
        }

        /// <summary>
        /// Returns the failure as an exception instead of throwing; null means a handler was bound.
        /// After the hello, checks go in order: resume client mismatch, then user-active invite,
        /// then local cluster online, then the remote reply. For example, IsUserActive true,
        /// cluster offline and a HelloResponse with IsOnline false leads to Invite.
        /// </summary>
        public Exception? NewConnect(IPEndPoint ep, SetupType setup, String ClusterId, CancellationToken ct, bool IsUserActive = false, bool InviteClientFlag = false,
            bool IsResume = false, bool IsKnowhost = false, String ClientId = "") { //连接初次建立或现有的连接过程中的再创建
            // Resume mode needs both a real cluster id and a real client id; either one equal to
            // the GetString21 value is rejected before any network work.
            if (IsResume)//断点续接模式
            {
                if (ClusterId == StringResources.GetString21()) {
                    Logger.LogDebug(StringResources.oX());
                    return new WrongClusterException();
                }

                if (ClientId == StringResources.GetString21() ) {
                    Logger.LogDebug(StringResources.ox());
                    return new WrongClientException();
                }
            }
            Stream? clientReadStream = null, serverReadStream = null;
            try {
                if (ct.IsCancellationRequested)
                {
                    return new OperationCanceledException();
                }

                var option = new RemoteConnectorOptions()
                {
                    EndPoint = ep,
                    Setup = setup,

                };
                // KnownHostOnly is set only when requested; otherwise the option's default is
                // used.
                if (IsKnowhost)
                {
                    option.KnownHostOnly = true;
                }

                var task = new RemoteConnectTask(_core);

                (clientReadStream, serverReadStream) = _connectionBuilder.OpenStreams(option,_core);
                BaseClusterCommand? helloReply = null;
                // A resume hello carries the local cluster's id and timestamp; any other hello
                // carries the GetString21 value and no timestamp.
                if (IsResume)
                {
                    helloReply = ConnectWithStreams(serverReadStream, clientReadStream, task, _core.GetCluster().ClusterId, _core.GetCluster().ClusterTimestamp);
                }
                else {
                      helloReply = ConnectWithStreams(serverReadStream, clientReadStream, task, StringResources.GetString21());
                }
               
                      
                // On resume, the expected client id must match the one in the reply, or the
                // streams are closed and WrongClientException returned.
                if (IsResume && helloReply.Type == BaseClusterCommand.Types.Type.HelloResponse) {
                    CommandHelloResponse reply = helloReply.HelloResponse;
                    if (!_core.GetCluster().compare(ClientId,reply.ClientId))
                    {
                        CloseStreams(clientReadStream, serverReadStream);
                        return new WrongClientException();
                    }
                }
                
                // A user-started reconnect with the invite flag set skips the rest of the reply
                // checks and invites directly.
                if (IsUserActive& InviteClientFlag) {
                    //重连操作
                    if (ct.IsCancellationRequested) {
                        return new OperationCanceledException();
                    }

                    Invite(ep, setup, serverReadStream, clientReadStream);
                    return null;

                }

                // While the local cluster is online the peer is invited to resume into it; passing
                // !IsUserActive as KnownHostOnly means background attempts accept only known
                // hosts.
                if (_core.IsCurrentClusterOnline())
                {
                    if (ct.IsCancellationRequested)
                    {
                        return new OperationCanceledException();
                    }
                    InviteAsResume(ep, setup, ClusterId, _core.GetClusterTimestamp(ClusterId), serverReadStream, clientReadStream, !IsUserActive);
                    return null;
                }

                if (helloReply.Type == BaseClusterCommand.Types.Type.HelloResponse)
                {
                    CommandHelloResponse reply = helloReply.HelloResponse;
                    if (reply.IsOnline)
                    {
                        // An online peer is joined only if no specific cluster was requested or it
                        // reports that cluster. For example, a request for cluster A to a peer
                        // reporting cluster B returns WrongClusterException with the streams
                        // closed.
                        if (ClusterId == StringResources.GetString21() || reply.ClusterId == ClusterId)
                        {
                            if (ct.IsCancellationRequested)
                            {
                                return new OperationCanceledException();
                            }
                            JoinAsResume(ep, setup, ClusterId, _core.GetClusterTimestamp(ClusterId), serverReadStream, clientReadStream);
                        }
                        else {
                            CloseStreams(clientReadStream, serverReadStream);
                            return new WrongClusterException();
                        }

                    }
                    else
                    {
                        // For an offline peer, a user-started attempt sends a fresh invite; a
                        // background one invites as a resume of the given cluster.
                        if (IsUserActive)
                        {
                            if (ct.IsCancellationRequested)
                            {
                                return new OperationCanceledException();
                            }
                            Invite(ep, setup, serverReadStream, clientReadStream);

                        }
                        else
                        {
                            if (ct.IsCancellationRequested)
                            {
                                return new OperationCanceledException();
                            }
                            InviteAsResume(ep, setup, ClusterId, _core.GetClusterTimestamp(ClusterId), serverReadStream, clientReadStream, !IsUserActive);

                        }
                    }

                }
                else {
                    // A reply that is neither hello nor error is treated as a protocol violation.
                    if (helloReply.Type == BaseClusterCommand.Types.Type.Error)
                    {
                        CloseStreams(clientReadStream, serverReadStream);
                        return ProtoErrorMapper.ToException(helloReply.Error);
                    }
                    else
                    {
                        CloseStreams(clientReadStream, serverReadStream);
                        return new BadProtocolException();
                    }
                        
                }

            }
            catch (ConnectAuthFailedException e) {
                CloseStreams(clientReadStream, serverReadStream);
                return e;
            }
            catch (Exception e) {
                CloseStreams(clientReadStream, serverReadStream);
                return e;
            }
            return null;
        }

        private static void CloseStreams(Stream? a, Stream? b)
        {
            a?.Dispose();
            b?.Dispose();
        }

        /// <summary>
        /// Static, so one retry loop is shared by every instance and client id; starting a new loop
        /// cancels the previous one.
        /// </summary>
        private static CancellationTokenSource CancellationTokenSourceinside = new CancellationTokenSource();
        public void Connect(IPEndPoint ep, SetupType setup, String ClusterId, Int64 ClusterTimestamp,bool isResume = false, bool IsKnowHost = true) {

        }

        public void reconnect(IPEndPoint ep, SetupType setup, String resumeClusterId, Int64 resumeTimestamp, Boolean inviteflag = false, Boolean IsCurrentClusterOnline = false) {//inviter断线重连专用

            if (!inviteflag)
            {
            }
        }


        /// <summary>
        /// Starts a resume handshake as the joining side with ResumeInitiator; the streams are
        /// wrapped in the order given and then owned by the handler.
        /// </summary>
        public void JoinAsResume(IPEndPoint ep, SetupType setup, String resumeClusterId, Int64 resumeTimestamp, Stream streamClientRead, Stream streamServerRead, bool KnownHostOnly = true) {
            lock (_connectionLock) {
                var handler = new ResumeInitiator(_core, _joinHandler);
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = ep,
                    Setup = setup,
                    KnownHostOnly = KnownHostOnly,
                    ResumeClusterId = resumeClusterId,
                    IsResume = true,
                    ResumeClusterTimestamp = resumeTimestamp
                };
                handler.BindStreams(option, new SshNetStreamWrapper(streamClientRead),
                    new SshNetStreamWrapper(streamServerRead));
            }
            
        }
        //用在hello
        public void StartConnector(IPEndPoint e, SetupType f, IRemoteConnector g)
        {
            lock (_connectionLock)
            {
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = e,
                    Setup = f,
               
                };
                g.StartWithOptions(option);
            }

        }

        /// <summary>
        /// Binds a JoinInitiator without resume data, for a fresh invite.
        /// </summary>
        public void Invite(IPEndPoint ep, SetupType setup, Stream streamClientRead, Stream streamServerRead) {
            lock (_connectionLock) {
                var handler = new JoinInitiator(_core, _joinHandler);
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = ep,
                    Setup = setup
                };
                handler.BindStreams(option, new SshNetStreamWrapper(streamClientRead),
                    new SshNetStreamWrapper(streamServerRead));
            }
        }

        /// <summary>
        /// Same handler as Invite, but the options carry the resume cluster id and timestamp so the
        /// peer is invited back into an existing cluster.
        /// </summary>
        public void InviteAsResume(IPEndPoint ep, SetupType setup, String resumeClusterId, Int64 resumeTimestamp, Stream streamClientRead, Stream streamServerRead, bool KnownHostOnly = true) {
            lock (_connectionLock) {
                var handler = new JoinInitiator(_core, _joinHandler);
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = ep,
                    Setup = setup,
                    KnownHostOnly = KnownHostOnly,
                    IsResume = true,
                    ResumeClusterId = resumeClusterId,
                    ResumeClusterTimestamp = resumeTimestamp
                };
                handler.BindStreams(option, new SshNetStreamWrapper(streamClientRead),
                    new SshNetStreamWrapper(streamServerRead));
            }
        }
        /// <summary>
        /// Opens its own stream pair with known-host-only set and returns the fetcher's response.
        /// The lock is held across the whole network exchange.
        /// </summary>
        public BaseClusterCommand GetHelloResponse(IPEndPoint ep, SetupType setup) {
            lock (_connectionLock) {
                HelloResponseFetcher task = new HelloResponseFetcher(_core);
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = ep,
                    Setup = setup,
                    KnownHostOnly = true
                };
                var (clientReadStream, serverReadStream) = _connectionBuilder.OpenStreams(option, _core);
                task.BindStreams(option, new SshNetStreamWrapper(serverReadStream),
                    new SshNetStreamWrapper(clientReadStream));
                return task.Response;
            }
        }

        /// <summary>
        /// Response is read after StartWithOptions returns; KnownHostOnly is forced on here, unlike
        /// StartConnector.
        /// </summary>
        public BaseClusterCommand StartConnectorAndGetResponse(IPEndPoint e, SetupType f, IRemoteConnector g)
        {
            lock (_connectionLock)
            {
                var option = new RemoteConnectorOptions()
                {
                    EndPoint = e,
                    Setup = f,
                    KnownHostOnly = true,
                };
                g.StartWithOptions(option);
                return g.Response;
            }

        }

        /// <summary>
        /// NewConnect calls this for its hello exchange, passing a cluster id and timestamp, then
        /// reads the reply from Response.
        /// </summary>
        public BaseClusterCommand ConnectWithStreams(Stream e, Stream f, IRemoteConnectTask g, string h = "", Int64 i=0)//普通重连
        {
            lock (_connectionLock)
            {
                g.StartWithStream(e, f, h, i);
                return g.Response;
            }

        }

        /// <summary>
        /// The dialer runs on the calling thread while the lock is held.
        /// </summary>
        public void StartDirect(IPEndPoint ep, string remoteClientId)
        {
            lock (_connectionLock)
            {
                var task = new SshClusterDialer(ep, remoteClientId, _core);
                task.Run();
            }
        }

       /// <summary>
       /// Only the concrete RemoteConnection type is accepted. An existing link for the same client
       /// is closed and removed first, so Add never meets a duplicate key. Ids are set before Start
       /// so the connection starts with them, and the event fires only after it is running.
       /// </summary>
       public  void SetConnection(String clientId,IRemoteConnection newConnection)
        {
            if (newConnection is not RemoteConnection connection) {
                throw new NullReferenceException();
            }

            if (_connections.Remove(clientId, out RemoteConnection oldConnection)) {
                oldConnection.Close();
            }
            connection.ClientId = clientId;
            connection.LocalClientId = _core.GetLocalClient().ClientId;
            _connections.Add(clientId, connection);
            connection.Start();
            RemoteConnectionStarted?.Invoke(this, clientId);
        }

        /// <summary>
        /// Cancels the running retry loop, if any; exceptions from Cancel are ignored.
        /// </summary>
        public void cancelretry() {
            try
            {
                CancellationTokenSourceinside.Cancel();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Replaces any earlier retry loop, then tries up to 12 times, sleeping 15 s before each,
        /// so about 180 s at most. The loop exits early when auto-connect is off or there is no
        /// cluster, or when a live link for the client already exists.
        /// </summary>
        public void RetryToReconnect(String clientId)
        {
            try
            {
                CancellationTokenSourceinside.Cancel();
            }
            catch (Exception) { }
            CancellationTokenSourceinside = new CancellationTokenSource();
            Task.Run(() => {
                CancellationToken ct = CancellationTokenSourceinside.Token;
                for (var i = 0; i < 12; i++)
                {
                    Thread.Sleep(15000);
                    // Cancellation is only seen after a sleep, so a cancelled loop can take up to
                    // 15 s to stop.
                    if (ct.IsCancellationRequested) { 
                        return; 
                    }
                    try {
                        if (!(_core.GetCluster()?.AutoConnect ?? false))
                        {
                            break;
                        }
                        if (_connections.ContainsKey(clientId) && !_connections[clientId].IsClose()) {
                            break;
                        }
                        Logger.LogDebug($"{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) })}{StringResources.Ri()}");
                        _core.Reconnect(clientId,false,false);
                        // The check is repeated after Reconnect so a reconnect made by that call
                        // ends the loop at once.
                        if (_connections.ContainsKey(clientId) && !_connections[clientId].IsClose())
                        {
                            break;//when connected and finished,interupt the thread
                        }
                        
                    }
                    catch (Exception e) {
                        Logger.LogDebug($"{StringResources.RJ()}{e.ToString()}");
                    }
                }



            }, CancellationTokenSourceinside.Token);
            
        }
        /// <summary>
        /// Does nothing when the client has no entry.
        /// </summary>
        public void Send(string clientId, BaseClusterCommand cmd)
        {
            if (_connections.TryGetValue(clientId, out RemoteConnection connection)) {
                connection.Send(cmd);
            }
        }

        /// <summary>
        /// Null means no link for this client, as distinct from a null reply from the connection.
        /// </summary>
        public BaseClusterCommand? SendAndWaitResponse(string clientId, BaseClusterCommand cmd)
        {
            if (_connections.TryGetValue(clientId, out RemoteConnection connection))
            {
                return connection.SendAndWaitResponse(cmd);
            }
            return null;
        }


        /// <summary>
        /// Disconnected links are skipped. A failed send does not stop the later sends; the
        /// result is false if any send failed.
        /// </summary>
        public bool SendAll(BaseClusterCommand cmd)
        {
            bool flag = true;
            foreach (RemoteConnection connection in this._connections.Values)
            {
                if (connection.IsDisconnect) {
                    Logger.LogDebug($"{StringResources.oY()}{cmd}");
                    continue;
                }
                // Send is the left operand so it still runs after an earlier failure; with flag
                // first, && would skip every later send.
                flag = connection.Send(cmd) && flag;
            }
            return flag;
        }

        /// <summary>
        /// A live link is marked disconnected first so SendAll skips it, is sent a disconnect
        /// command carrying the local client id and awaited, then closed. An already disconnected
        /// link is only dropped from the dictionary.
        /// </summary>
        public void Remove(string clientId) {
            if (_connections.TryGetValue(clientId, out RemoteConnection connection)) {
                if (!connection.IsDisconnect) {
                    //只能在已连接的情况下使用
                    connection.IsDisconnect = true;
                    Logger.LogDebug($"{StringResources.oy()}{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) })}");
                    BaseClusterCommand cmd = _core.CreateDisconnectCommand(connection.LocalClientId);
                    connection.SendAndWaitResponse(cmd);
                    connection.Close();
                    
                    
                }
                _connections.Remove(clientId);
                Logger.LogDebug($"{StringResources.oy()}{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) })}{StringResources.oZ()}");
            }
        }

        /// <summary>
        /// Drops the entry only; the connection is neither closed nor told, which is left to the
        /// caller.
        /// </summary>
        public void RemoveWithoutClose(string clientId) {
            if (_connections.TryGetValue(clientId, out RemoteConnection connection))
            {
                Logger.LogDebug($"{StringResources.oz()}{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) })}");
                _connections.Remove(clientId);

            }
        }
        /// <summary>
        /// Looks up by value with Equals and removes the first match. The break matters: changing
        /// the dictionary while enumerating it makes the next enumeration step throw.
        /// </summary>
        public void RemoveConnection(IRemoteConnection connection)
        {          
            try
            {
                foreach ((var _client, var _connection) in _connections)
                {
                    if (_connection.Equals(connection))
                    {
                        _connections.Remove(_client);
                        break;
                    }
                }

            }
            catch (Exception e) {
                Logger.LogError(e, StringResources.PA());
            }
        }

        /// <summary>
        /// Sends the command to every link in parallel and waits for all. IsDisconnect is set only
        /// on links whose exchange returned without throwing. Afterward RemoveAll closes every link
        /// and clears the dictionary either way.
        /// </summary>
        public void SendAllandWaitResponseforDissconnect(BaseClusterCommand cmd)
        {
            List<Task> tasks = new List<Task>();

            foreach (var connection in _connections.Values)
            {
                Task task = Task.Run(() => {
                    try
                    {
                        connection.SendAndWaitResponse(cmd);
                        connection.IsDisconnect = true; 
                    }
                    catch (Exception e) { 
                        Logger.LogError(e,StringResources.Rj());
                    }
                });
                tasks.Add(task);
            }

            // 等待所有任务完成
            Task.WhenAll(tasks).Wait();
            RemoveAll();
        }



        /// <summary>
        /// Each link is marked disconnected before Close, then the dictionary is cleared once after
        /// the loop, since removing inside the foreach would break the enumeration.
        /// </summary>
        public void RemoveAll()
        {
            foreach (RemoteConnection connection in this._connections.Values)
            {
                connection.IsDisconnect = true;
                connection.Close();
            }
            this._connections.Clear();
        }

        public bool Exist(string clientId)
        {
            return _connections.ContainsKey(clientId);
        }

        /// <summary>
        /// Returns null when the client has no entry.
        /// </summary>
        public string getRemotehostip(String clientId)
        {
            if (_connections.ContainsKey(clientId))
            {
                return _connections[clientId].RemoteEp.Address.ToString();
            }
            return null;
        }

        /// <summary>
        /// Delegates to the connection's own disconnect; the entry stays in the dictionary.
        /// </summary>
        public void DoDisconnect(String clientId) {
            if (_connections.TryGetValue(clientId, out RemoteConnection connection)) {
                Logger.LogDebug($"{StringResources.Pa()}{Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) })}{StringResources.PB()}");
                connection.DoDisconnect();
            }
        }
    }//class
}
