/*
 * Runs a one-shot handshake over a pair of streams. A hello command is built from the cluster
 * operations, cluster id and timestamp and written to the server-side stream. The reply read from
 * the client-side stream becomes Response. Until a reply arrives, Response holds an unknown-error
 * command. When the handshake ends, whether it succeeds or throws, any stored stream wrappers are
 * detached from the channel-closed handler and closed. That handler itself closes both wrappers on
 * background tasks.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using App.Cluster;
using App.Connection;
using Renci.SshNet.Common;
using Resources;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
using VelbeBex.Net;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;

namespace App.Resume;

internal class RemoteConnectTask : IRemoteConnectTask
{
    private readonly IClusterOperations _core;
    private IStreamWrapper? _streamClientRead;
    private IStreamWrapper? _streamServerRead;
    private RemoteConnectorOptions? _options;


    public BaseClusterCommand Response { get; private set; }


    public RemoteConnectTask(IClusterOperations core)
    {
        _core = core;
        // Default reply, so a caller reading Response when no reply was read sees an unknown-error
        // command rather than null.
        Response = BaseCommandFactory.A(0ul, ErrorType.UnknownError, StringResources.GetString21(), StringResources.GetString21());
    }


    private AcknowledgementCommands.HandshakeResult PerformHandshake(Stream clientStream, Stream serverStream, string clusterId = "", long clusterTimeStamp = 0)
    {
        Logger.LogDebug($"{StringResources.Pt()}{serverStream}");
        CommandStream.WriteCommand(serverStream, AcknowledgementCommands.CreateHello(_core, clusterId, clusterTimeStamp));
        Logger.LogDebug($"{StringResources.PU()}{clientStream}");
        // Response is stored before parsing, so the raw reply stays available whatever
        // ParseResponse makes of it.
        Response = CommandStream.ReadCommand(clientStream);
        return AcknowledgementCommands.ParseResponse(Response);
    }


    private void OnChannelClosed(object? sender, EventArgs e)
    {
        Logger.LogDebug(StringResources.Pu());
        // Each close runs on its own task, so the code raising the event is not blocked by either
        // close.
        Task.Run(CloseClientRead);
        Task.Run(CloseServerRead);
    }


    public void StartWithStream(Stream streamClientRead, Stream streamServerRead, string clusterId = "", long ClusterTimeStamp = 0)
    {
        try
        {
            PerformHandshake(streamClientRead, streamServerRead, clusterId, ClusterTimeStamp);
        }
        catch (SshAuthenticationException)
        {
            // An SSH authentication failure during the handshake surfaces as
            // ConnectAuthFailedException, and every other exception propagates.
            throw new ConnectAuthFailedException();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // Unsubscribing before Close keeps OnChannelClosed from running for these wrappers
            // afterwards.
            if (_streamServerRead != null)
            {
                _streamServerRead.ChannelClosed -= OnChannelClosed;
            }
            if (_streamClientRead != null)
            {
                _streamClientRead.ChannelClosed -= OnChannelClosed;
            }
            _streamClientRead?.Close();
            _streamServerRead?.Close();
        }
    }


    private void CloseClientRead()
    {
        _streamClientRead?.Close();
    }


    private void CloseServerRead()
    {
        _streamServerRead?.Close();
    }


    public delegate void OptionsCallback(RemoteConnectorOptions options);
}
