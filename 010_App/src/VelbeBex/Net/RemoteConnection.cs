using Google.Protobuf;
using Google.Protobuf.Collections;

using Serilog;

using VelbeBex.Net.Ssh;
using VelbeBex.Net.Connect;
using VelbeBex.Common.Proto;

using System.IO;
using System.Security.Cryptography;
using Renci.SshNet;
using static System.Net.Mime.MediaTypeNames;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using System.Net;
using VelbeBex.Common.SKvm;

namespace VelbeBex.Net
{
    /// <summary>
    /// A connect task works on two streams, one for each direction.
    /// </summary>
    public interface IRemoteConnectTask
    {
        public BaseClusterCommand Response { get; }
        /// <summary>
        /// An empty clusterId and a timestamp of 0 are the defaults for a call without a cluster.
        /// </summary>
        public void StartWithStream(Stream streamClientRead, Stream streamServerRead, string clusterId = "", long ClusterTimeStamp = 0);

    }

    public interface IRemoteConnection
    {
        public string ClientId { get; set; }

        public void Start();

        public bool Send(BaseClusterCommand cmd);

        /// <summary>
        /// Blocks until a reply arrives, unlike Send, which only returns a bool.
        /// </summary>
        public BaseClusterCommand SendAndWaitResponse(BaseClusterCommand cmd);

        public void Close();

        public void DoDisconnect();
        /// <summary>
        /// The property has a setter, so IsDisconnect can be changed from outside as well as by
        /// DoDisconnect.
        /// </summary>
        public bool IsDisconnect { get; set; }
    }

    /// <summary>
    /// The live link with one peer over its two channels, as the handshake leaves them: the
    /// clientRead channel (the one the dialer reads during the handshake) and the serverRead
    /// channel. The two ends of a link are made with opposite isClient values, so they agree which
    /// channel each writes: the isClient end reads clientRead and writes serverRead, the other end
    /// the reverse. Each side reads the peer's requests and the replies to its own requests from
    /// its read channel; a request handled by OnRequestReceived is answered with the same Id and
    /// IsResponse set. Ids of SendAndWaitResponse are odd on the isClient end and even on the
    /// other, so a peer's request never completes a wait of this side.
    /// </summary>
    public class RemoteConnection : IRemoteConnection
    {
        private readonly Stream _streamClientRead;
        private readonly Stream _streamServerRead;
        private readonly Stream _readStream;
        private readonly Stream _writeStream;
        private readonly object _writeLock = new object();
        private readonly ConcurrentDictionary<ulong, TaskCompletionSource<BaseClusterCommand>> _waiting = new();
        private long _nextId;
        private int _started;
        private int _closed;
        private volatile bool _moveCommandEnabled;
        private long _lastSentTicks;
        private long _lastReceivedTicks;
        private System.Threading.Timer _aliveTimer;

        public string ClientId { get; set; }
        public string LocalClientId { get; set; }
        public IPEndPoint RemoteEp { get; }
        public bool IsDisconnect { get; set; }

        /// <summary>
        /// Gets each request of the peer with the local and remote endpoints; the command it
        /// returns, if any, is sent back as the reply.
        /// </summary>
        public event Func<BaseClusterCommand, IPEndPoint, IPEndPoint, BaseClusterCommand> OnRequestReceived;
        /// <summary>
        /// Raised once, when the link ends for any reason (Close, DoDisconnect, the peer closing,
        /// a failed write or no traffic for ALIVE_TIMEOUT).
        /// </summary>
        public event Action<IRemoteConnection> OnClosed;

        public RemoteConnection(IPEndPoint remoteEp, Stream streamClientRead, Stream streamServerRead, bool isClient)
        {
            RemoteEp = remoteEp;
            _streamClientRead = streamClientRead;
            _streamServerRead = streamServerRead;
            _readStream = isClient ? streamClientRead : streamServerRead;
            _writeStream = isClient ? streamServerRead : streamClientRead;
            _nextId = isClient ? -1 : 0;
        }

        /// <summary>
        /// Starts reading the peer and the keep-alive; a second call does nothing.
        /// </summary>
        public void Start()
        {
            if (Interlocked.Exchange(ref _started, 1) == 1)
            {
                return;
            }
            _lastSentTicks = _lastReceivedTicks = Environment.TickCount64;
            Task.Factory.StartNew(ReadLoop, TaskCreationOptions.LongRunning);
            var interval = App.Connection.ConnectionTimings.ALIVE_CHECK_INTERVAL;
            _aliveTimer = new System.Threading.Timer(_ => CheckAlive(), null, interval, interval);
        }

        /// <summary>
        /// Mouse move commands go out only once the peer speaks protocol 5.1 or later; until then
        /// Send drops them.
        /// </summary>
        public void SetMoveCommandStatus(bool enabled)
        {
            _moveCommandEnabled = enabled;
        }

        public bool Send(BaseClusterCommand cmd)
        {
            if (IsClose())
            {
                return false;
            }
            if (!_moveCommandEnabled && cmd.Type == BaseClusterCommand.Types.Type.Mouse &&
                cmd.Mouse.Type == CommandMouse.Types.SubType.Move)
            {
                return true;
            }
            try
            {
                lock (_writeLock)
                {
                    _writeStream.SendCommand(cmd);
                }
                _lastSentTicks = Environment.TickCount64;
                return true;
            }
            catch (Exception e)
            {
                Log.Debug(e, "RemoteConnection send {Type} failed", cmd.Type);
            }
            Close();
            return false;
        }

        /// <summary>
        /// Gives the command a new Id and waits RESPONSE_TIMEOUT_SEC for the reply with that Id;
        /// null when none came or the link is closed.
        /// </summary>
        public BaseClusterCommand SendAndWaitResponse(BaseClusterCommand cmd)
        {
            var id = (ulong)Interlocked.Add(ref _nextId, 2);
            var reply = new TaskCompletionSource<BaseClusterCommand>(TaskCreationOptions.RunContinuationsAsynchronously);
            _waiting[id] = reply;
            cmd.Id = id;
            if (Send(cmd) && reply.Task.Wait(TimeSpan.FromSeconds(App.Connection.ConnectionTimings.RESPONSE_TIMEOUT_SEC)))
            {
                return reply.Task.Result;
            }
            _waiting.TryRemove(id, out _);
            return null;
        }

        public void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) == 1)
            {
                return;
            }
            _aliveTimer?.Dispose();
            foreach (var stream in new[] { _streamClientRead, _streamServerRead })
            {
                try
                {
                    stream.Close();
                }
                catch (Exception e)
                {
                    Log.Debug(e, "RemoteConnection closing a channel");
                }
            }
            foreach (var id in _waiting.Keys)
            {
                if (_waiting.TryRemove(id, out var waiter))
                {
                    waiter.TrySetResult(null);
                }
            }
            OnClosed?.Invoke(this);
        }

        public bool IsClose() => Volatile.Read(ref _closed) == 1;

        /// <summary>
        /// Ends the link on purpose: IsDisconnect tells the closed handler not to reconnect.
        /// </summary>
        public void DoDisconnect()
        {
            IsDisconnect = true;
            Close();
        }

        private void ReadLoop()
        {
            try
            {
                while (!IsClose())
                {
                    var cmd = _readStream.ReadCommand();
                    if (cmd == null)
                    {
                        break;
                    }
                    _lastReceivedTicks = Environment.TickCount64;
                    if (cmd.Id != 0 && _waiting.TryRemove(cmd.Id, out var waiter))
                    {
                        waiter.TrySetResult(cmd);
                        continue;
                    }
                    if (cmd.IsResponse)
                    {
                        continue;
                    }
                    BaseClusterCommand response = null;
                    try
                    {
                        response = OnRequestReceived?.Invoke(cmd, null, RemoteEp);
                    }
                    catch (Exception e)
                    {
                        Log.Debug(e, "RemoteConnection handling {Type} failed", cmd.Type);
                    }
                    if (response != null)
                    {
                        response.IsResponse = true;
                        Send(response);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(e, "RemoteConnection read ended");
            }
            Close();
        }

        private void CheckAlive()
        {
            var now = Environment.TickCount64;
            if (now - Interlocked.Read(ref _lastReceivedTicks) > App.Connection.ConnectionTimings.ALIVE_TIMEOUT.TotalMilliseconds)
            {
                Close();
            }
            else if (now - Interlocked.Read(ref _lastSentTicks) >= App.Connection.ConnectionTimings.ALIVE_RESEND_TIME.TotalMilliseconds)
            {
                Send(new BaseClusterCommand { Type = BaseClusterCommand.Types.Type.Alive, Alive = new CommandAlive() });
            }
        }
    }
}
