/*
 * Dials a remote system over two SSH connections and, after a hello and a join exchange, registers
 * the pair as the remote connection for a given remote client id. Run checks that id and calls
 * Loop, which makes up to three attempts. Each attempt connects to the write port, then the read
 * port. If either exchange fails, both streams are closed and the attempt is retried after a short
 * pause. Failures are logged rather than thrown to the caller.
 */
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net;
using VelbeBex.Net.Ssh;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace App.Resume
{
    /// <summary>
    /// Connect to other systems for resume.
    /// </summary>
    internal class SshClusterDialer : RemoteTarget
    {
        readonly string _remoteClientId;
        readonly IClusterOperations _core;
        SshNetStream _streamClientRead;
        SshNetStream _streamServerRead;

        public SshClusterDialer(IPEndPoint remoteEp, string remoteClientId, IClusterOperations core)
        {
            RemoteEp = remoteEp;
            _remoteClientId = remoteClientId;
            _core = core;
        }

        public void Run()
        {
            try
            {
                // A null or blank remote client id fails before any connection is made; the
                // exception is caught and logged below like any other.
                if (string.IsNullOrWhiteSpace(_remoteClientId))
                {
                    throw new ArgumentException(StringResources.RemoteId());
                }
                Loop();
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"Connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) }));
            }
        }

        private void Loop()
        {
            // Example: three failed attempts run with retries at 3, 2 and 1, each followed by a 50
            // ms sleep, and Loop then returns normally; a success sets retries to 0 to end the
            // loop.
            var retries = 3;
            while (retries > 0)
            {
                try
                {
                    retries--;
                    // IPEndPoint is a class, so setting Port here changes the object that RemoteEp
                    // returned rather than a copy of it.
                    var writeSetting = RemoteEp;
                    writeSetting.Port = _core.NetworkWritePort;
                    var client = new SshNetClient(writeSetting, _core.GetSecurityManager());
                    if (!client.Connect(ConnectionTimings.SSH_CONNECT_TIMEOUT, true))
                    {
                        throw new Exception($"connecting to primary port {client}");
                    }
                    Logger.LogDebug("main tcp " + client);


                    // The connection on NetworkWritePort becomes _streamServerRead, the stream
                    // written to, matching the listener's TX side.
                    _streamServerRead = new SshNetStream(client);
                    _streamServerRead.ChannelClosed += StreanRX_ClosedHandler;

                    var readSetting = RemoteEp;
                    readSetting.Port = _core.NetworkPort;
                    client = new SshNetClient(readSetting, _core.GetSecurityManager());
                    if (!client.Connect(ConnectionTimings.SSH_CONNECT_TIMEOUT, true))
                    {
                        throw new Exception($"connecting to primary port {client}");
                    }
                    Logger.LogDebug("main tcp " + client);


                    // The connection on NetworkPort becomes _streamClientRead, the stream read
                    // from, matching the listener's RX side.
                    _streamClientRead = new SshNetStream(client);
                    _streamClientRead.ChannelClosed += StreanRX_ClosedHandler;

                    ReadWrite(_streamClientRead, _streamServerRead);
                    WriteAndReadJoin(_streamClientRead, _streamServerRead);
                    retries = 0;
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"Connecting to control address " + Logger.BuildPrivacyText(new[] { new PrivacyValue(RemoteEp) }));
                    _streamClientRead?.Close();
                    _streamServerRead?.Close();
                    Thread.Sleep(50);
                }
                // Close handlers are detached after every attempt, successful or not, so once
                // registered, the streams are no longer closed together by this class.
                if (_streamClientRead != null)
                {
                    _streamClientRead.ChannelClosed -= StreanRX_ClosedHandler;
                }
                if (_streamServerRead != null)
                {
                    _streamServerRead.ChannelClosed -= StreanRX_ClosedHandler;
                }
            }
        }

        private void ReadWrite(Stream clientRead, Stream serverWrite)
        {
            Logger.LogDebug($"Connection resume communication initialization writing to stream " + serverWrite);
            // The hello carries an empty string and zero; ParseResponse examines the reply, and
            // any exception it throws fails the attempt.
            var joinCommand = AcknowledgementCommands.CreateHello(_core, string.Empty, 0);
            CommandStream.WriteCommand(serverWrite, joinCommand);

            Logger.LogDebug($"Connection resume communication initialization read " + clientRead);
            var result = CommandStream.ReadCommand(clientRead);

            AcknowledgementCommands.ParseResponse(result);
        }

        private void WriteAndReadJoin(Stream clientRead, Stream fromServer)
        {
            string clientId;
            string clusterId;
            SetupType setup;
            string monitorId;
            // The four local values are read under the cluster lock so they come from one
            // consistent state.
            lock (SyncLocks.CLUSTER)
            {
                clientId = _core.GetLocalClient().ClientId;
                clusterId = _core.GetCluster().ClusterId;
                setup = _core.GetCluster().Setup;
                monitorId = _core.GetLocalClient().MonitorId;
            }
            Logger.LogDebug($"Connecting writing join command " + fromServer);
            // This overload takes the cluster id, client id, setup and monitor id, unlike the
            // five-argument form JoinInitiator uses.
            var joinCommand = BaseCommandFactory.CreateJoinCommand(clusterId, clientId, setup, monitorId);
            CommandStream.WriteCommand(fromServer, joinCommand);

            Logger.LogDebug($"Connecting read join response " + clientRead);
            var result = CommandStream.ReadCommand(clientRead);

            if (result.Type == BaseClusterCommand.Types.Type.Success)
            {
                HandleSuccess(clientRead, fromServer);
                return;
            }
            else if (result.Type == BaseClusterCommand.Types.Type.Error)
            {
                HandleError(result.Error);
                return;
            }

            // Any reply type other than Success or Error is treated as a protocol violation.
            throw new BadProtocolException();
        }

        private void HandleSuccess(Stream clientRead, Stream fromServer)
        {
            // The remote connection is built from the read stream and the write stream, in that
            // order.
            var connection = new RemoteConnection(RemoteEp, clientRead, fromServer, true);
            _core.RegisterRemoteConnection(_remoteClientId, connection);
            // Once this is registered, the security manager exchanges keys with this remote over
            // it (for this remote only, not all known hosts).
            _core.SetSecureConnected(_remoteClientId, false, false);
            return;
        }

        private void HandleError(CommandError error)
        {
            throw ProtoErrorMapper.ToException(error);
        }

        private void StreanRX_ClosedHandler(object sender, EventArgs e)
        {
            Logger.LogDebug($"RemoteConnectHandler read closed");
            // The fields are copied first, so the queued closes act on the streams present when
            // the event fired, even if a later attempt reassigns the fields.
            var streamClientRead = _streamClientRead;
            var streamServerRead = _streamServerRead;
            Task.Run(() => streamClientRead?.Close());
            Task.Run(() => streamServerRead?.Close());
        }

        private void CloseStreamRX()
        {
            _streamClientRead?.Close();
        }

        private void CloseStreamTX()
        {
            _streamServerRead?.Close();
        }
    }
}
