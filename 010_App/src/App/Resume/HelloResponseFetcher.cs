/*
 * Performs a single hello exchange with a remote host over a pair of stream wrappers and keeps the
 * reply. BindStreams stores the options and endpoints, subscribes to the ChannelClosed event of
 * both wrappers, and calls Connect. Connect writes a hello carrying the resume cluster id and
 * timestamp and reads one command into Response. The finally block in BindStreams always
 * unsubscribes and closes both wrappers, so each call ends the streams whatever the outcome.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Common.SKvm;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;

namespace App.Resume;

internal class HelloResponseFetcher : RemoteTarget, IStreamBinder {
    private readonly IClusterOperations _core;

    private IPEndPoint _localEp;
    private IStreamWrapper _streamClientRead, _streamServerRead;

    private RemoteConnectorOptions _options;

    /// <summary>
    /// Starts as an UnknownError reply with id 0, so callers see an error when the exchange never
    /// produced a response.
    /// </summary>
    public BaseClusterCommand Response { get; private set; } = BaseCommandFactory.CreateErrorResponse(0, ErrorType.UnknownError, StringResources.GetString21(), StringResources.GetString21());
    
    public HelloResponseFetcher(IClusterOperations core) {
        _core = core;
    }

    public void BindStreams(RemoteConnectorOptions options, IStreamWrapper streamServerWrite,
        IStreamWrapper streamClientRead) {
        try {
            _options = options;
            RemoteEp = options.EndPoint;
            _localEp = _core.GetLocalClient().PreferredEp;

            // The parameter named streamClientRead is stored as _streamServerRead, and Connect
            // writes the hello to it and reads the reply from streamServerWrite.
            _streamServerRead = streamClientRead;
            _streamServerRead.ChannelClosed += OnSshStreamChannelClosed;
            _streamClientRead = streamServerWrite;
            _streamClientRead.ChannelClosed += OnSshStreamChannelClosed;

            Connect(_streamClientRead.GetStream(), _streamServerRead.GetStream());
        }
        catch (Renci.SshNet.Common.SshAuthenticationException e) {
            Logger.LogError(e, $"Failed to connect to {Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) })}");
            throw new ConnectAuthFailedException();
        }
        catch (Exception e) {
            Logger.LogError(e, $"Connect to {Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) })} error");
            throw;
        }
        finally {
            if (_streamServerRead != null) {
                _streamServerRead.ChannelClosed -= OnSshStreamChannelClosed;
            }

            if (_streamClientRead != null) {
                _streamClientRead.ChannelClosed -= OnSshStreamChannelClosed;
            }

            _streamClientRead?.Close();
            _streamServerRead?.Close();
        }
    }

    private AcknowledgementCommands.HandshakeResult Connect(Stream remoteReadStream, Stream remoteWriteStream) {
        Logger.LogDebug($"Send Join command to to write stream: {remoteWriteStream}");
        remoteWriteStream.SendCommand(AcknowledgementCommands.CreateHello(_core, this._options.ResumeClusterId, this._options.ResumeClusterTimestamp));
        Logger.LogDebug($"Reading command from read stream: {remoteReadStream}");
        this.Response = remoteReadStream.ReadCommand();
        return AcknowledgementCommands.ParseResponse(Response);
    }

    private void OnSshStreamChannelClosed(object sender, EventArgs args) {
        Logger.LogDebug($"Session ChannelClosed event");
        // Both closes run on thread-pool tasks so the handler returns without waiting on them.
        Task.Run(CloseClientStream);
        Task.Run(CloseSeverStream);
    }

    private void CloseClientStream() {
        _streamClientRead?.Close();
    }

    private void CloseSeverStream() {
        _streamServerRead?.Close();
    }
}
