/*
 * Runs the server side of one incoming cluster connection, reading commands from one stream and
 * answering on the other. RunSession blocks on Listen, which repeats the hello exchange until it
 * is accepted, then reads a single command. It passes that command to the Join, Invite or
 * StartDirect handler, or answers BadProtocol. A normal return unsubscribes the close handlers and
 * raises OnComplete without closing the streams. Any exception, or a close notice from either SSH
 * stream, goes through Stop, which runs once, cancels the token, closes the socket and streams and
 * raises OnComplete.
 */
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using App.Cluster;
using App.Resume;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Common.SKvm;
using VelbeBex.Net;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;

namespace App.Connection;

internal class ConnectionSession {
    /// <summary>
    /// Static lock shared by all sessions: it guards the instance counter and also each session's
    /// _stopped flag in Stop.
    /// </summary>
    private static readonly object _padlock = new object();
    /// <summary>
    /// Next session number, read and incremented under _padlock so each session gets a distinct
    /// _no, which is used only to tag log lines.
    /// </summary>
    private static uint _count = 0;

    private readonly IClusterOperations _core;
    private readonly ICommandUtils _commandUtils;
    private readonly IRelayChannel _joinHandler;
    /// <summary>
    /// _streamServerRead is the stream commands are read from and _streamClientRead the one replies
    /// are written to; both stay null when the socket constructor is used.
    /// </summary>
    private Stream _streamServerRead, _streamClientRead;

    private IPEndPoint _localEp;

    public IPEndPoint RemoteEp;

    private readonly uint _no;
    private bool _stopped;

    private readonly CancellationTokenSource _cts = new CancellationTokenSource();

    /// <summary>
    /// The same two streams typed as SSH listener streams, kept so CloseReceived can be
    /// unsubscribed in Stop and after Listen; null for socket-based sessions.
    /// </summary>
    private SshListenerStream _streamServerRead_, _streamClientRead_;

    /// <summary>
    /// Raised when the session ends, either at the normal end of Listen or from Stop.
    /// </summary>
    public EventHandler OnComplete;

    private Socket _socket;

    public ConnectionSession(Socket socket, IClusterOperations core, ICommandUtils commandUtils, IRelayChannel joinHandler) {
        _socket = socket;
        _core = core;
        _commandUtils = commandUtils;
        _joinHandler = joinHandler;
        lock (_padlock) {
            _no = _count++;
        }
    }

    /// <summary>
    /// The first parameter becomes the write stream and the second the read stream; the
    /// CloseReceived events of both are routed to Stop.
    /// </summary>
    public ConnectionSession(SshListenerStream streamClientRead, SshListenerStream streamServerRead, IClusterOperations core, IRelayChannel joinHandler) {
        _streamServerRead = streamServerRead;
        _streamClientRead = streamClientRead;
        _core = core;
        _localEp = streamClientRead.LocalEp;
        RemoteEp = streamClientRead.RemoteEp;
        _joinHandler = joinHandler;
        lock (_padlock) {
            _no = _count++;
        }

        _streamServerRead_ = streamServerRead;
        _streamServerRead_.CloseReceived += OnSshStreamCloseReceived;
        _streamClientRead_ = streamClientRead;
        _streamClientRead_.CloseReceived += OnSshStreamCloseReceived;
    }
        
    public Exception RunSession() {
        try {
            // Listen catches its own exceptions and calls Stop, so this catch mainly sees the
            // wrapped exception from Wait, for example when _cts was cancelled before the task
            // started; the exception is returned, not thrown.
            Task.Factory.StartNew(() => Listen(), _cts.Token).Wait();
        }
        catch (Exception e) {
            Logger.LogError(e, $"Cancel connection [{_no}] with {Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) })}");
            Stop();
            return e;
        }

        return null;
    }

    /// <summary>
    /// Reads the peer's hello and writes back whatever HandleHello produces; returns false when
    /// that reply is an Error so the caller asks again.
    /// </summary>
    private bool ProcessReady() {
        Logger.LogDebug($"Cancel connection [{_no}] with read stream: {_streamServerRead}");
        var streamClientReadCommand = _streamServerRead.ReadCommand();
        Logger.LogDebug($"Connection [{_no}] with write stream: {_streamClientRead}");
        var response = AcknowledgementCommands.HandleHello(streamClientReadCommand, _core);
        _streamClientRead.SendCommand(response);
        return response.Type != BaseClusterCommand.Types.Type.Error;
    }

    private void Listen(Stream streamServerRead, Stream streamClientRead) {
        _core.CheckNetworkChanged(_localEp);
        var command = streamServerRead.ReadCommand();
        Logger.LogDebug($"Cancel connection [{_no}] with read stream [{streamServerRead}] - command: {command}");

        // Only the first command after the hello is dispatched; each handler returns after its own
        // exchange.
        if (command.Type == BaseClusterCommand.Types.Type.Join) {
            ListenJoin(streamServerRead, streamClientRead, command.Id, command.Join);
        } else if (command.Type == BaseClusterCommand.Types.Type.Invite) {
            ListenInvite(streamServerRead, streamClientRead, command.Id, command.Invite);
        } else if (command.Type == BaseClusterCommand.Types.Type.StartDirect) {
            ListenStartDirect(command.Id, command.StartDirect);
        } else {
            WriteError(streamClientRead, command.Id, ErrorType.BadProtocol);
        }
    }

    private void ListenInvite(Stream streamServerRead, Stream streamClientRead, ulong id,
        CommandInvite commandInvite) {
        Logger.LogDebug($"Connection [{_no}] start listening Invite of: {streamServerRead}");

        var isAlreadyConnected = _core.IsClusterMember(commandInvite.ClientId);
        // A duplicate SystemClientId only counts when the local cluster is not a system cluster;
        // for example, an invite listing both the local SystemClientId and the local ClientId
        // skips the DuplicateSystemId error and goes on to Ok.
        var isDuplicateSystemId = commandInvite.SystemIds.Contains(_core.GetCluster().Local.SystemClientId) &&
                                  !_core.GetCluster().isSystem;
        var isDuplicateClientId = commandInvite.ClientIds.Contains(_core.GetCluster().Local.ClientId);

        // The checks are ordered: a resume in progress wins over AlreadyConnected, which wins over
        // DuplicateSystemId.
        if (ResumeManager.IsResuming()) {
            WriteError(streamClientRead, id, ErrorType.WrongCluster);
        }
        else if (isAlreadyConnected) {
            WriteError(streamClientRead, id, ErrorType.AlreadyConnected);
        } else if (isDuplicateSystemId && (!isDuplicateClientId)) {
            WriteError(streamClientRead, id, ErrorType.DuplicateSystemId);
        }
        else {
            // A resume in progress and pending connection retries are cancelled before Ok is
            // sent, so neither runs during the setup exchange.
            _core.CancelResume();
            _core.CancelRetry();
            var response = id.CreateOkResponse();
            Logger.LogDebug($"Connection [{_no}] send Ok: {streamClientRead}");
            streamClientRead.SendCommand(response);
            // After Ok the same streams go on to the setup exchange and the relay.
            Listen(streamServerRead, streamClientRead, commandInvite.Setup);
        }
    }

    private void WriteError(Stream streamClientRead, ulong id, ErrorType errorType) {
        Logger.LogDebug($"Connection [{_no}] send error to {streamClientRead} ({(int)errorType})");
        var response = id.CreateErrorResponse(errorType);
        streamClientRead.SendCommand(response);
    }

    private void Listen(Stream streamServerRead, Stream streamClientRead, SetupType setup) {
        Logger.LogDebug($"Connection [{_no}] start listening {Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, streamClientRead) })}");
        // Our setup command is sent before the peer's is read, then Relay takes over both streams
        // using the peer's setup; Listen returns when Relay does.
        var myConfigureCommands = _joinHandler.CreateSetupCommand(_core, _localEp, setup, true, String.Empty);
        streamClientRead.SendCommand(myConfigureCommands);
        Logger.LogDebug($"Connection [{_no}] contining listening: {streamServerRead}");
        var theirConfigureCommands = streamServerRead.ReadCommand();
        Logger.LogDebug($"Connection [{_no}] start handling commands");
        _joinHandler.Relay(theirConfigureCommands, _core, _localEp, RemoteEp,
            streamServerRead, streamClientRead);
    }

    private void ListenJoin(Stream streamServerRead, Stream streamClientRead, ulong id, CommandJoin join) {
        Logger.LogDebug($"Connection [{_no}] start listening Join with {Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, streamServerRead) })}");
        // The join handler gets both streams and builds the reply; only its returned command is
        // written here.
        BaseClusterCommand response = _joinHandler.CreateJoinCommand(id, join, _core, _localEp, RemoteEp, 
            /*writeStream*/ streamClientRead,
            /*readStream*/ streamServerRead);
 
        Logger.LogDebug($"Connection [{_no}] send Ok: {streamClientRead}");
        streamClientRead.SendCommand(response);
    }

    private void ListenStartDirect(ulong id, CommandStartDirect commandStartDirect) {
        Logger.LogDebug($"Connection [{_no}] start listening StartDirect: {_streamServerRead}");

        BaseClusterCommand response;
        // All checks and the registration run under the cluster lock, so HasClient and
        // RegisterRemoteConnection see the same state; the reply is sent after the lock is
        // released.
        lock (SyncLocks.CLUSTER) {
            var cluster = _core.GetCluster();
            // False both when the id is the local client's own and when the cluster does not know
            // it, so either case yields ClientNotExist.
            bool clientCheck =
                cluster.Local.ClientId != commandStartDirect.ClientId &&
                cluster.IsClientExist(commandStartDirect.ClientId);

            if (cluster.ClusterId != commandStartDirect.ClusterId) {
                response = id.CreateErrorResponse(ErrorType.WrongCluster);
            }
            else if (clientCheck == false) {
                response = id.CreateErrorResponse(ErrorType.ClientNotExist);
            }
            else if (_core.HasClient(commandStartDirect.ClientId)) {
                response = id.CreateErrorResponse(ErrorType.AlreadyConnected);
            }
            else {
                cluster.ClearEmptyHotkeys();
                // The session's streams are handed to the RemoteConnection, and the normal return
                // from Listen does not close them.
                var peer = new RemoteConnection(RemoteEp, _streamClientRead, _streamServerRead, false);
                _core.RegisterRemoteConnection(commandStartDirect.ClientId, peer);
                response = id.CreateOkResponse();
            }
        }

        Logger.LogDebug($"Connection [{_no}] send back response: {_streamClientRead}");
        _streamClientRead.SendCommand(response);
    }


    public void Stop() {
        lock (_padlock) {
            // Only the first caller passes; later calls, such as one from the close event after an
            // error, log and return.
            if (_stopped) {
                Logger.LogDebug($"Connection [{_no}] already canceled");
                return;
            }

            _stopped = true;
        }

        Logger.LogDebug($"Connection [{_no}] cancel");

        if (_streamServerRead_ != null) {
            _streamServerRead_.CloseReceived -= OnSshStreamCloseReceived;
        }
        if (_streamClientRead_ != null) {
            _streamClientRead_.CloseReceived -= OnSshStreamCloseReceived;
        }

        if (!_cts.IsCancellationRequested) {
            _cts.Cancel();
        }

        _socket?.Close();

        // Each close is wrapped on its own so a failure on one stream still lets the other close
        // and OnComplete fire.
        try {
            _streamServerRead?.Close();
        }
        catch (Exception e) {
            Logger.LogError(e, $"Connection [{_no}] failed to close ServerStream");
        }

        try {
            _streamClientRead?.Close();
        }
        catch (Exception e) {
            Logger.LogError(e, $"Connection [{_no}] failed to close ClientStream");
        }

        OnComplete?.Invoke(this, null);
        Logger.LogDebug($"Connection [{_no}] canceled");
    }

    /// <summary>
    /// Fired by either SSH stream; cancels the token and then runs the full Stop.
    /// </summary>
    private void OnSshStreamCloseReceived(object sender, EventArgs args) {
        Logger.LogDebug($"Connection [{_no}] CloseReceived event");
        if (!_cts.IsCancellationRequested) {
            _cts.Cancel();
        }

        Stop();
    }

    private void Listen() {
        try {
            Logger.LogInfo($"Connection [{_no}] with new client: {Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) })}");
            // Keeps exchanging hellos until one gets a non-Error answer; there is no retry limit
            // here.
            while (!ProcessReady()) {
            }

            Listen(_streamServerRead, _streamClientRead);
            // Unsubscribing here keeps a later close notice from running Stop on this finished
            // session.
            if (_streamServerRead_ != null) {
                _streamServerRead_.CloseReceived -= OnSshStreamCloseReceived;
            }

            if (_streamClientRead_ != null) {
                _streamClientRead_.CloseReceived -= OnSshStreamCloseReceived;
            }
            OnComplete?.Invoke(this, null);
        }
        catch (Exception e) {
            Logger.LogError(e, $"Listen client [{_no}] error: {Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) })}");
            Stop();
        }
    }
}
