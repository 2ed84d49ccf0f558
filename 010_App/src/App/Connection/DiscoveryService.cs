/*
 * Runs the LAN discovery protocol over one UdpClient bound to LocalEp. Start opens the socket and
 * runs Listen on a pool thread. Listen blocks on Receive and hands each datagram to HandleReceived
 * on its own task, which decodes it with DiscoveryCodec and dispatches Ping or Pong. A Ping that
 * passes MatchesCriteria is answered with a reply sent straight back to the sender. A Pong becomes
 * a DiscoveryReport.Item and is stored in the DiscoveryReportStore under the echoed report tag.
 * Broadcast sends already-encoded frames to BroadcastEp. Errors surface through the ErrorRestart
 * event, and a detected flood stops the service and raises ErrorLock with a time one day ahead.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using App.Cluster;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;


namespace App.Connection
{
    /// Discovery protocol implementation
    internal class DiscoveryService
    {
        /// <summary>
        /// Gives access to local client and cluster state; the reads made here take
        /// SyncLocks.CLUSTER.
        /// </summary>
        private readonly IClusterOperations _core;
        public readonly IPEndPoint LocalEp;
        public readonly IPEndPoint BroadcastEp;

        // ReSharper restore InconsistentNaming


        /// report collector
        private DiscoveryReportStore _reportCollector;

        /// <summary>
        /// Created by Start and closed by Stop; the socket is shared by the listener, ping replies
        /// and Broadcast.
        /// </summary>
        private UdpClient _udpClient;
        /// <summary>
        /// Cancelled by Stop; Listen checks its token between receives.
        /// </summary>
        private CancellationTokenSource _listenCts;

        /// is initiated
        private bool _started;

        /// Occurs when listening udp thread catches exceptions
        public event EventHandler ErrorRestart;

        /// <summary>
        /// Raised with the time until which discovery stays locked after a UDP flood.
        /// </summary>
        public event EventHandler<DateTime> ErrorLock;


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="core"></param>
        /// <param name="localEp"></param>
        /// <param name="broadcastEp"></param>
        /// <param name="reportCollector"></param>
        public DiscoveryService(IClusterOperations core, IPEndPoint localEp, IPEndPoint broadcastEp,
            DiscoveryReportStore reportCollector)
        {
            _core = core;
            LocalEp = localEp;
            BroadcastEp = broadcastEp;
            _reportCollector = reportCollector;
        }

        /// <summary>
        /// Initiate and listen to local port
        /// </summary>
        public void Start()
        {
            // Repeated Start calls are ignored, so at most one socket and one listener exist at a
            // time.
            if (_started)
                return;

            _started = true;

            // Broadcast is enabled because Broadcast sends to BroadcastEp from this same socket.
            _udpClient = new UdpClient(LocalEp)
            {
                MulticastLoopback = false,
                EnableBroadcast = true
            };

            _listenCts = new CancellationTokenSource();

            // The listener runs on a thread-pool task because Receive blocks; Start returns at
            // once.
            Task.Run(RunListener);
        }

        /// <summary>
        /// handle the received data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="remoteEp"></param>
        /// <param name="hasError"></param>
        /// <param name="ex"></param>
        private void HandleReceived(byte[] data, IPEndPoint remoteEp, ref bool hasError,
            ref Exception ex)
        {
            try
            {
                Logger.LogDebug(
                    $"{StringResources.GetString572()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}{StringResources.GetString573()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}{StringResources.GetString574()}{data.Length}");
                // A datagram whose source equals LocalEp came from this service itself, for
                // example its own broadcast, and is not answered.
                if (LocalEp.Equals(remoteEp))
                {
                    if (Logger.VERBOSE_DISCOVERY)
                        Logger.LogVerbose(
                            $"{StringResources.GetString575()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}{StringResources.GetString573()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}{StringResources.GetString574()}{data.Length}");
                    return;
                }

                if (Logger.VERBOSE_DISCOVERY)
                    Logger.LogVerbose(
                        $"{StringResources.GetString575()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}{StringResources.GetString573()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}{StringResources.GetString574()}{data.Length}");

                // Decode returns null for short, malformed or unparsable data, and such datagrams
                // are dropped here. A flood exception from Decode lands in the catch below.
                var cmd = DiscoveryCodec.Decode(data);
                if (cmd == null)
                    return;

                // Other command types are ignored.
                if (cmd.Type == BaseDiscoveryCommand.Types.Type.Ping)
                    HandlePing(cmd.ReportTag, cmd.Ping, remoteEp);
                else if (cmd.Type == BaseDiscoveryCommand.Types.Type.Pong)
                    HandlePong(cmd.ReportTag, cmd.Pong, remoteEp);
            }
            catch (Exception e)
            {
                // The exception is stored rather than thrown, because this runs on a separate task
                // whose exceptions Listen would never see; Listen reads the two ref flags instead.
                hasError = true;
                ex = e;
            }
        }


        private void Listen(CancellationToken cts)
        {
            Logger.LogInfo($"{StringResources.GetString576()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
            bool _hasError = false;
            Exception taskException = null;
            // Cancellation is only checked between receives. A blocked Receive returns only when a
            // datagram arrives or Stop closes the socket.
            while (!cts.IsCancellationRequested)
            {
                try
                {
                    var remoteEp = new IPEndPoint(IPAddress.Any, 0);
                    // Receive fills remoteEp with the sender's address and port.
                    var data = _udpClient.Receive(ref remoteEp);

                    // Each datagram gets its own task, so handlers can run concurrently and finish
                    // out of order; they share _hasError and taskException through the ref
                    // arguments.
                    Task.Run(() =>
                        HandleReceived(data, remoteEp, ref _hasError, ref taskException));

                    // The flags are cleared as the error is taken, so one failed packet is
                    // reported once rather than on every later receive.
                    if (_hasError && taskException != null)
                    {
                        // The check runs right after the new task is started, so the error seen
                        // here can come from a handler of an earlier datagram rather than the one
                        // just received.
                        var error = taskException;
                        _hasError = false;
                        taskException = null;
                        throw error; //交给上层 Catch 处理
                    }
                }
                catch (UDPFloodException ex)
                {
                    // A flood from Decode arrives here because the stored exception is rethrown
                    // with its original type.
                    Logger.LogError(ex, $"{StringResources.GetString577()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
                    // Stop cancels the token, so once this catch finishes the loop condition ends
                    // the listener.
                    Stop();
                    DateTime lockTime = DateTime.Now;
                    // Example: a flood at 10:00 locks discovery until 10:00 the next day; the same
                    // time goes to the security UI and to ErrorLock.
                    lockTime = lockTime.AddDays(1);
                    _core.UpdateSecurityUI(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.UDPFlood,lockTime));
                    ErrorLock?.Invoke(this,lockTime);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, $"{StringResources.GetString578()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
                    // The loop keeps running after other errors. After Stop has closed the socket,
                    // Receive fails, this event fires once, and the next token check ends the
                    // loop.
                    ErrorRestart?.Invoke(this, null);
                }
            }

            Logger.LogInfo($"{StringResources.GetString579()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
        }

        private void HandlePing(string t, CommandPing r, IPEndPoint remoteEp)
        {
            Logger.LogDebug($"{StringResources.GetString580()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}");
            BaseDiscoveryCommand resp;
            // The reply is built under SyncLocks.CLUSTER but sent only after the lock is released,
            // so network I/O does not hold it.
            lock (SyncLocks.CLUSTER)
            {
                // A ping that fails the filter gets no reply at all, so the pinging side never
                // sees this client.
                if (!MatchesCriteria(r))
                    return;

                var localc = _core.GetLocalClient();
                var cluster = _core.GetCluster();
                // The report tag t is echoed so the pinging side can file the reply under the
                // report it created.
                resp = PongBuilder.A(t, localc.ClientId, localc.ClientName,
                    cluster.ClusterId, cluster.ClusterName,
                    _core.IsCurrentClusterOnline(), IsSameMonitor(r));
            }

            try
            {
                var respBytes = DiscoveryCodec.Encode(resp);
                Logger.LogDebug($"{StringResources.GetString581()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}");
                // The reply goes to the pinger's source endpoint, not to BroadcastEp.
                _udpClient.Send(respBytes, respBytes.Length, remoteEp);
            }
            catch (UDPFloodException ex)
            {
                Logger.LogError(ex, $"{StringResources.GetString577()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
                // Here a flood stops the service and raises ErrorRestart, not ErrorLock.
                Stop();
                ErrorRestart?.Invoke(this,null);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{StringResources.GetString578()}{Logger.BuildPrivacyText(new PrivacyValue(LocalEp))}");
                ErrorRestart?.Invoke(this,null);
            }
        }


        private bool IsSameMonitor(CommandPing r)
        {
            // C# lock is reentrant, so taking SyncLocks.CLUSTER again while HandlePing already
            // holds it does not block.
            lock (SyncLocks.CLUSTER)
            {
                var local = _core.GetLocalClient();
                // The result is true only when the ping names a monitor, the local client supports
                // exactly one monitor, and the ids match. A blank id or a client with any other
                // monitor count gives false.
                if (string.IsNullOrWhiteSpace(r.MonitorId))
                    return false;
                if (local.SupportMoniterCount == 1 &&
                    local.MonitorId == r.MonitorId)
                    return true;
            }

            return false;
        }

        // 检查是否匹配相同的协议和过滤
        private bool MatchesCriteria(CommandPing r)
        {
            lock (SyncLocks.CLUSTER)
            {
                var local = _core.GetLocalClient();
                // The major version is checked even for pings that carry no criteria.
                if (local.ProtocolMajorVersion != r.ProtocolMajorVersion)
                    return false;

                if (!r.HasCriteria)
                    return true;

                // Example: with ClientIds {A, B} and local client C, there is no reply; an empty
                // list matches every client.
                if (r.ClientIds.Count > 0 &&
                    !r.ClientIds.Contains(local.ClientId))
                    return false;


                return true;
            }
        }

        private void HandlePong(string t, CommandPong r, IPEndPoint remoteEp)
        {
            Logger.LogDebug($"{StringResources.GetString582()}{t}{StringResources.GetString583()}{Logger.BuildPrivacyText(new PrivacyValue(remoteEp))}");
            // IpAddress is taken from the UDP source, not from the reply's payload.
            var record = new DiscoveryReport.Item
            {
                ClientId = r.ClientId,
                ClientName = r.ClientName,
                ClusterId = r.ClusterId,
                ClusterName = r.ClusterName,
                IpAddress = remoteEp.Address,
                IsOnline = r.IsOnline,
                IsSameMoniter = r.IsSameMonitor
            };
            // The item is added to the report created for t; the store also invokes any handler
            // registered under that tag.
            _reportCollector.AddReportItem(t, record);
        }

        /// <summary>
        /// send a data frame via discovery protocol. use local port to SENDTO server's local port(i.e. BroadcastEp)
        /// </summary>
        /// <param name="data"></param>
        public void Broadcast(byte[] data)
        {
            // Before Start there is no socket, so the call does nothing; a null frame is also
            // skipped.
            if (!_started || data == null)
                return;

            try
            {
                _udpClient.Send(data, data.Length, BroadcastEp);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{StringResources.GetString584()}{Logger.BuildPrivacyText(new PrivacyValue(BroadcastEp))}");
                ErrorRestart?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Terminate the protocol
        /// </summary>
        public void Stop()
        {
            // Calling Stop before Start, or a second time, does nothing. Closing the socket is
            // what releases a Receive blocked in Listen, since Receive does not observe the token.
            if (!_started)
                return;

            // 取消监听任务
            _listenCts?.Cancel();
            // 关闭 socket
            _udpClient?.Close();
            // 清理状态
            _started = false;
        }

        private void RunListener()
        {
            // _listenCts is read when the task runs, so Start must assign it before starting this
            // task, as it does.
            Listen(_listenCts.Token);
        }
    }
}
