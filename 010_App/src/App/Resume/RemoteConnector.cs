/*
 * Carries out the dialing side's opening exchange on a pair of already-connected streams, one
 * written to and one read from. JoinInitiator sends a join command listing the local cluster's
 * identifiers and checks the reply. It then answers one join command from the remote through the
 * relay channel. ResumeInitiator sends a setup command built by the relay channel for resuming a
 * cluster and passes the reply back to that channel. In both, the streams' ChannelClosed events
 * close both streams while the exchange runs, and any failure closes both streams and is rethrown.
 */
using App.Cluster;
using App.Connection;
using Renci.SshNet.Common;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace App.Resume
{
    /// <summary>
    /// Connecting other systems
    /// </summary>
    internal class JoinInitiator : RemoteTarget, IStreamBinder
    {
        readonly IClusterOperations _core;
        readonly IRelayChannel _joinHandler;
        IPEndPoint _localEp;
        IStreamWrapper _streamServerRead;
        IStreamWrapper _streamClientRead;
        RemoteConnectorOptions _options;
        /// <summary>
        /// The last reply read in ReadWrite; it is set before the reply is checked, so it also
        /// holds error replies.
        /// </summary>
        public BaseClusterCommand Response { get; private set; }

        public JoinInitiator(IClusterOperations core, IRelayChannel joinHandler)
        {
            _core = core;
            _joinHandler = joinHandler;
        }

        #region IStreamBinder

        /// <summary>
        /// The stream passed as serverRead is written to, and clientRead is read from.
        /// </summary>
        public void BindStreams(RemoteConnectorOptions options, IStreamWrapper clientRead , IStreamWrapper serverRead)
        {
            try
            {
                _options = options;
                RemoteEp = options.EndPoint;
                _localEp = _core.GetLocalClient().PreferredEp;
                _streamServerRead = serverRead;
                // Both streams share one handler, so a close on either one closes both while the
                // exchange runs.
                _streamServerRead.ChannelClosed += StreamClientRead_ChannelClosed;
                _streamClientRead = clientRead;
                _streamClientRead.ChannelClosed += StreamClientRead_ChannelClosed;
                // ReadWrite must finish before JoinHandler because both read the same stream in
                // turn: first the reply to the local join, then the remote's own join. A failed or
                // error reply throws before JoinHandler reads anything.
                ReadWrite(_streamClientRead.GetStream(), _streamServerRead.GetStream());
                JoinHandler(_streamClientRead.GetStream(), _streamServerRead.GetStream());
            }
            catch (SshAuthenticationException e)
            {
                Logger.LogError(e, $"Cluster communication authentication failed while connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) }) + " failed");
                _streamClientRead?.Close();
                _streamServerRead?.Close();
                // Authentication failures reach the caller as ConnectAuthFailedException instead
                // of the SSH exception.
                throw new ConnectAuthFailedException();
            }
            catch (DuplicateSystemIdException e)
            {
                // A duplicate system id is rethrown without logging; both streams are closed first.
                // "throw e" also resets the stack trace to this line.
                _streamClientRead?.Close();
                _streamServerRead?.Close();
                throw e;
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"Connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) }));
                _streamClientRead?.Close();
                _streamServerRead?.Close();
                throw;
            }
            // The close handlers are detached only here, after both steps succeed; on the
            // exception paths above they stay attached.
            if (_streamClientRead != null)
            {
                _streamClientRead.ChannelClosed -= StreamClientRead_ChannelClosed;
            }
            if (_streamServerRead != null)
            {
                _streamServerRead.ChannelClosed -= StreamClientRead_ChannelClosed;
            }
        }

        internal void ReadWrite(Stream clientRead, Stream serverWrite)
        {
            Logger.LogDebug($"Connection communication initialization writing to stream " + $"{serverWrite}");
            var local = _core.GetCluster().Local;
            var cluster = _core.GetCluster();

            // The join carries the local client id, the requested setup, the local monitor id, and
            // the ids of all systems and clients in the local cluster.
            var joinCommand = BaseCommandFactory.CreateJoinCommand(local.ClientId, _options.Setup, local.MonitorId, cluster.getAllSystemClientIds(), cluster.getAllClientIds());
            CommandStream.WriteCommand(serverWrite, joinCommand);

            Logger.LogDebug($"Connection communication initialization read " + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, clientRead) }));
            var result = CommandStream.ReadCommand(clientRead);

            Response = result;
            // Success only logs, and Error throws the mapped exception. Any other type is treated
            // as a failure and maps whatever Error field the reply carries.
            switch (result.Type)
            {
                case BaseClusterCommand.Types.Type.Success:
                    HandleSuccess(result.Success);
                    break;
                case BaseClusterCommand.Types.Type.Error:
                    HandleError(result.Error);
                    break;
                default:
                    Logger.LogDebug($"Connecting " + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, clientRead) }) + " unexpected response " + result.Type);
                    throw ProtoErrorMapper.ToException(result.Error);
            }
        }

        private void HandleSuccess(CommandSuccess success)
        {
            Logger.LogDebug($"Connecting " + Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) }) + " success");
        }

        /// <summary>
        /// Every Error reply throws, so ReadWrite never returns normally after one.
        /// </summary>
        private void HandleError(CommandError error)
        {
            Logger.LogDebug($"Connecting " + Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) }) + $" error {error.Error}");
            throw ProtoErrorMapper.ToException(error);
        }

        private void JoinHandler(Stream clientRead, Stream serverWrite)
        {
            // Waits for the remote to send its own command on the read stream.
            var command = CommandStream.ReadCommand(clientRead);

            if (command.Type == BaseClusterCommand.Types.Type.Join)
            {
                Logger.LogDebug($"Join handling " + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, clientRead) }));
                // The reply is built by the relay channel from the remote's join, both endpoints
                // and both streams; this method only writes it back.
                var result = _joinHandler.CreateJoinCommand(command.Id, command.Join, _core, _localEp, RemoteEp, clientRead, serverWrite);
                Logger.LogDebug($"Join writing to " + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.IP, serverWrite) }));
                CommandStream.WriteCommand(serverWrite, result);
            }
            else
            {
                Logger.LogDebug($"Join protocol violation " + clientRead);
                // Any other command type gets a BadProtocol error reply carrying the received
                // command's id, and no exception is thrown here.
                var response = BaseCommandFactory.CreateErrorCommand(command.Id, ErrorType.BadProtocol);
                Logger.LogDebug($"Join protocol violation response " + serverWrite);
                CommandStream.WriteCommand(serverWrite, response);
            }
        }

        private void StreamClientRead_ChannelClosed(object sender, EventArgs e)
        {
            Logger.LogDebug($"ConnectHandler stream client read closed");
            // Both closes are queued on the thread pool, so the event handler returns at once
            // instead of waiting for either close.
            Task.Run(CloseStreamClientRead);
            Task.Run(CloseStreamClientWrite);
        }

        private void CloseStreamClientRead()
        {
            _streamClientRead?.Close();
        }

        private void CloseStreamClientWrite()
        {
            _streamServerRead?.Close();
        }

        #endregion
    }
    /// <summary>
    /// Resume counterpart of JoinInitiator, with the same stream binding and close handling but a
    /// single setup exchange whose reply goes to the relay channel. There is no
    /// DuplicateSystemIdException branch, so every failure other than authentication is logged
    /// before it is rethrown.
    /// </summary>
    internal class ResumeInitiator : RemoteTarget, IStreamBinder
    {
        readonly IClusterOperations _core;
        readonly IRelayChannel _joinHandler;
        IPEndPoint _localEp;
        IStreamWrapper _streamClientRead;
        IStreamWrapper _streamServerRead;
        RemoteConnectorOptions _options;
        public BaseClusterCommand Response { get; private set; }

        public ResumeInitiator(IClusterOperations core, IRelayChannel joinHandler)
        {
            _core = core;
            _joinHandler = joinHandler;
        }

        #region IStreamBinder

        public void BindStreams(RemoteConnectorOptions options, IStreamWrapper clientRead, IStreamWrapper serverRead)
        {
            try
            {
                _options = options;
                _localEp = _core.GetLocalClient().PreferredEp;
                RemoteEp = options.EndPoint;
                _streamServerRead = serverRead;
                _streamServerRead.ChannelClosed += StreamClientRead_ChannelClosed;
                _streamClientRead = clientRead;
                _streamClientRead.ChannelClosed += StreamClientRead_ChannelClosed;
                // There is no separate JoinHandler step here; what follows the reply is left to
                // the relay channel's Relay.
                ReadWrite(_streamClientRead.GetStream(), _streamServerRead.GetStream());
            }
            catch (SshAuthenticationException e)
            {
                Logger.LogError(e, $"Cluster communication authentication failed while connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) }) + " failed");
                _streamClientRead?.Close();
                _streamServerRead?.Close();
                throw new ConnectAuthFailedException();
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"Connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(_options.EndPoint) }));
                _streamClientRead?.Close();
                _streamServerRead?.Close();
                throw;
            }
            if (_streamClientRead != null)
            {
                _streamClientRead.ChannelClosed -= StreamClientRead_ChannelClosed;
            }
            if (_streamServerRead != null)
            {
                _streamServerRead.ChannelClosed -= StreamClientRead_ChannelClosed;
            }
        }

        private void ReadWrite(Stream clientRead, Stream serverWrite)
        {
            Logger.LogDebug($"Connection resume communication initialization writing to stream " + $"{serverWrite}");
            // The setup command is built by the relay channel from the local endpoint, the
            // requested setup, true, and the cluster id to resume.
            var joinCommand = _joinHandler.CreateSetupCommand(_core, _localEp, _options.Setup, true, _options.ResumeClusterId);
            CommandStream.WriteCommand(serverWrite, joinCommand);

            Logger.LogDebug($"Connection resume communication initialization read " + $"{clientRead}");
            var result = CommandStream.ReadCommand(clientRead);

            Response = result;
            // Relay receives the write stream before the read stream, the reverse of the order
            // JoinInitiator uses for CreateJoinCommand.
            _joinHandler.Relay(result, _core, _localEp, RemoteEp, serverWrite, clientRead);
        }

        private void StreamClientRead_ChannelClosed(object sender, EventArgs e)
        {
            Logger.LogDebug($"BConnectHandler stream client read closed");
            Task.Run(CloseStreamClientRead);
            Task.Run(CloseStreamClientWrite);
        }

        private void CloseStreamClientRead()
        {
            _streamClientRead?.Close();
        }

        private void CloseStreamClientWrite()
        {
            _streamServerRead?.Close();
        }
        #endregion
    }
}
