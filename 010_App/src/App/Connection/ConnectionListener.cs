/*
 * Accepts incoming cluster connections as pairs of SSH streams, one from each of two listening
 * ports, and hands each completed pair to a new ConnectionSession. Start opens both listeners and
 * launches three background loops. Accept and AcceptSecure each block on one listener and file the
 * accepted stream into a pool keyed by remote IP address. StreamPairManager waits on an event,
 * takes every pool entry that has both halves, and starts a session for it. The pool and the list
 * of running sessions each have their own lock, and Stop3 cancels the loops, closes listeners,
 * sessions and half-open pairs, then waits for the loops to end.
 */
using App.Cluster;
using App.Resume;
using Resources;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net;
using VelbeBex.Net.Ssh;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace App.Connection
{
    /// <summary>
    /// Listening for new other systems connections
    /// </summary>
    internal class ConnectionListener
    {
        readonly IClusterOperations _core;
        readonly int _port;
        bool _running = false;
        TcpListener _listener;
        CancellationTokenSource _cts = new CancellationTokenSource();
        object _pendingConnectionLock = new object();
        /// <summary>
        /// Sessions started by StreamPairManager that have not yet raised OnComplete; Stop3 stops
        /// whatever is still listed here.
        /// </summary>
        List<ConnectionSession> _pendingConnections = new List<ConnectionSession>();
        object _streamPairPoolLock = new object();
        /// <summary>
        /// Half-open or complete pairs waiting for StreamPairManager, keyed by remote IP address
        /// only, so the two connections from one host are matched whatever their source ports.
        /// </summary>
        Dictionary<IPAddress, StreamPair> _streamPairPool = new Dictionary<IPAddress, StreamPair>();
        SshListener _securedListenerRX;
        SshListener _securedListenerTX;
        Task _task;
        Task[] _tasks = new Task[3];
        /// <summary>
        /// Signalled when a pool entry may have become complete; being auto-reset, several signals
        /// before the manager waits collapse into one wake-up, which is enough because each wake-up
        /// scans the whole pool.
        /// </summary>
        AutoResetEvent _streamPairAdded = new AutoResetEvent(false);
        IRelayChannel _joinhandler;
        IRemoteConnectionManager _remoteConnectionManager;

        public ConnectionListener(IClusterOperations core, int port, IRelayChannel joinhandler, RemoteConnectionManager remoteConnectionManager)
        {
            _core = core;
            _port = port;
            _joinhandler = joinhandler;
            _remoteConnectionManager = remoteConnectionManager;
        }

        public bool Start()
        {
            // A second Start while running returns true without opening new listeners or loops.
            if (_running)
            {
                return true;
            }
            try
            {
                // RX accepts on NetworkPort, which the dialer uses for the stream it reads from.
                // TX accepts on NetworkWritePort, which the dialer uses for the stream it writes
                // to. Both use the same security manager.
                _securedListenerRX = new DevTunnelsSshListener(IPAddress.Any, _core.NetworkPort, _core.GetSecurityManager(), null);
                _securedListenerRX.Start();
                _securedListenerTX = new DevTunnelsSshListener(IPAddress.Any, _core.NetworkWritePort, _core.GetSecurityManager(), null);
                _securedListenerTX.Start();
                // A fresh token source for each start, because Stop3 leaves the previous one
                // cancelled and the loops would otherwise exit at once.
                _cts = new CancellationTokenSource();
                Loop();
                // Set only after both listeners have started and the loops are launched; any
                // exception before this point leaves it false.
                _running = true;
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Starting listener port failed");
                try
                {
                    _securedListenerRX?.Stop();
                }
                catch (Exception stopError)
                {
                    Logger.LogError(stopError, "Stopping port listener RX");
                }
                // The user message comes from a resource lookup, falls back to a built-in string
                // when that yields null, and has its placeholders replaced with both port numbers.
                var displayMessage = _core.FindResourceString("cluster-listener-port-inuse");
                displayMessage = displayMessage ?? StringResources.GetString21();
                displayMessage = displayMessage?.Replace(StringResources.NetworkWritePortKey(), _core.NetworkWritePort.ToString());
                displayMessage = displayMessage?.Replace(StringResources.NetworkPortKey(), _core.NetworkPort.ToString());
                _core.RaiseNotification(displayMessage);
                return false;
            }
        }

        /// <summary>
        /// Loop on accepting 2 ssh connections as pairs
        /// </summary>
        private void Loop()
        {
            Logger.LogDebug($"ConnectionListener.Start");

            // Clears any signal left by the previous Stop3, so StreamPairManager begins by waiting
            // rather than scanning at once.
            _streamPairAdded.Reset();

            // Each stored task is the ContinueWith continuation, which by default runs however the
            // loop ended; Stop3 waits on these, so it waits for each loop and its closing log
            // line.
            _tasks[0] = Task.Factory.StartNew(Accept, _cts.Token).ContinueWith(task => Logger.LogDebug($"ConnectionListener.acceptTask stopped {task.Status}"));

            _tasks[1] = Task.Factory.StartNew(AcceptSecure, _cts.Token).ContinueWith(task => Logger.LogDebug($"ConnectionListener.acceptSecureTask stopped {task.Status}"));

            _tasks[2] = Task.Factory.StartNew(StreamPairManager, _cts.Token).ContinueWith(task => Logger.LogDebug($"ConnectionListener.streamPairManagerTask stopped {task.Status}"));
        }

        /// <summary>
        /// When an ssh connection is complete, this handler is called
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectionComplete(object sender, EventArgs e)
        {
            if (sender is ConnectionSession completeParam)
            {
                // Detaching first means that if a session raises OnComplete more than once, only
                // the first call reaches this handler.
                completeParam.OnComplete -= ConnectionComplete;
                lock (_pendingConnectionLock)
                {
                    Logger.LogDebug($"ConnectionListener.ConnectionComplete " + Logger.BuildPrivacyText(new[] { new PrivacyValue(completeParam.RemoteEp) }));
                    _pendingConnections.Remove(completeParam);
                }
            }
        }

        public void Stop3()
        {
            _cts?.Cancel();
            _listener?.Stop();
            try
            {
                _securedListenerRX?.Stop();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Stopping port listener RX");
            }
            try
            {
                _securedListenerTX?.Stop();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Stopping port listener TX");
            }
            lock (_pendingConnectionLock)
            {
                // The loop iterates over a copy, so the list may change while sessions stop; for
                // example, a session's completion handler running on this thread could re-enter
                // the lock, because Monitor locks are reentrant.
                var pendingList = new List<ConnectionSession>(_pendingConnections);
                foreach (var pending in pendingList)
                {
                    pending.Stop();
                }
            }

            // Pairs that never received their second half are closed and dropped here.
            lock (_streamPairPoolLock)
            {
                foreach (var pair in _streamPairPool)
                {
                    pair.Value.Close2();
                }
                _streamPairPool.Clear();
                // Wakes StreamPairManager so it can see the cancellation; without this it would
                // stay blocked in WaitOne, and Task.WaitAll below would not return.
                _streamPairAdded.Set();
            }

            try
            {
                // Returns only after all three loops end; the accept loops check for cancellation
                // only when AcceptSocket returns or throws.
                Task.WaitAll(_tasks);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Stopping ConnectionListener tasks");
            }
            Logger.LogDebug($"ConnectionListener.Stop");
            _running = false;
        }

        /// <summary>
        /// Accept connection in the cluster port
        /// </summary>
        private void Accept()
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    // Blocks until the RX listener yields a connection; the stream taken here
                    // becomes the pair's StreamClientRead.
                    var remote = _securedListenerRX.AcceptSocket();
                    Logger.LogDebug($"ConnectionListener.Accept accepting cluster {remote}");

                    lock (_streamPairPoolLock)
                    {
                        var remoteAddress = remote.RemoteEp.Address;
                        // Whichever of the two ports connects first creates the pair, and the
                        // second one completes it. If the same port connects twice from one
                        // address, the earlier half-open stream is closed and replaced.
                        if (_streamPairPool.ContainsKey(remoteAddress))
                        {
                            var StreamPair = _streamPairPool[remoteAddress];
                            StreamPair.StreamClientRead?.Close();
                            StreamPair.StreamClientRead = remote;
                            _streamPairAdded.Set();
                        }
                        else
                        {
                            var StreamPair = new StreamPair(client: remote, null);
                            _streamPairPool.Add(remoteAddress, StreamPair);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including an accept error, is logged, and the loop continues
                    // until cancellation is requested.
                    Logger.LogError(e, $"Accpeting next connection");
                }
            }
        }

        private void AcceptSecure()
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    // Mirrors Accept for the TX listener: the stream taken here becomes the pair's
                    // StreamServerRead, with the same create-or-complete rule under the same lock.
                    var remote = _securedListenerTX.AcceptSocket();
                    Logger.LogDebug($"ConnectionListener.AcceptSecure accepting cluster {remote}");
                    lock (_streamPairPoolLock)
                    {
                        var remoteAddress = remote.RemoteEp.Address;

                        if (_streamPairPool.ContainsKey(remoteAddress))
                        {
                            var StreamPair = _streamPairPool[remoteAddress];
                            StreamPair.StreamServerRead?.Close();
                            StreamPair.StreamServerRead = remote;
                            _streamPairAdded.Set();
                        }
                        else
                        {
                            var StreamPair = new StreamPair(client: null, remote);
                            _streamPairPool.Add(remoteAddress, StreamPair);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"Accpeting next connection");
                }
            }
        }

        /// <summary>
        /// The handler to keep track new connections made on ssh channel.
        /// When a pair of connection made, it starts the ConnectionSession connection handler
        /// to handle all new ssh channels on this connection
        /// </summary>
        private void StreamPairManager()
        {
            while (!_cts.IsCancellationRequested)
            {
                // Blocks until an accept loop completes or replaces a half; creating a new pool
                // entry does not signal.
                _streamPairAdded.WaitOne();
                var completeList = new List<KeyValuePair<IPAddress, StreamPair>>();
                lock (_streamPairPoolLock)
                {
                    // Complete pairs are removed while the lock is held, and sessions are built
                    // after it is released, so the accept loops do not wait on session setup.
                    completeList = _streamPairPool.Where(i => i.Value.StreamClientRead != null && i.Value.StreamServerRead != null).ToList();
                    foreach (var i in completeList)
                    {
                        _streamPairPool.Remove(i.Key);
                    }
                }

                foreach (var pending in completeList)
                {
                    Logger.LogDebug($"StreamPairManager starting new connection " + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, pending.Key) }));
                    // The half from the RX port and the half from the TX port are passed in that
                    // order.
                    var handler = new ConnectionSession(pending.Value.StreamClientRead, pending.Value.StreamServerRead, _core, _joinhandler);
                    handler.OnComplete += ConnectionComplete;
                    // The session is listed and its completion handler attached before it runs, so
                    // a session that finishes at once is still found and removed by
                    // ConnectionComplete.
                    lock (_pendingConnectionLock)
                    {
                        _pendingConnections.Add(handler);
                    }
                    // Each session runs on its own thread-pool task, so the manager goes back to
                    // waiting without waiting for the session.
                    Task.Run(() => handler.RunSession());
                }
            }
        }

        public class StreamPair
        {
            public SshListenerStream StreamClientRead;
            public SshListenerStream StreamServerRead;

            public StreamPair(SshListenerStream client, SshListenerStream server)
            {
                StreamClientRead = client;
                StreamServerRead = server;
            }

            /// <summary>
            /// Closes whichever halves are present; either can be null in a half-open pair.
            /// </summary>
            public void Close2()
            {
                StreamClientRead?.Close();
                StreamServerRead?.Close();
            }
        }
    }
}
