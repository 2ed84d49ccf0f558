/*
 * Declares binding a client and a server stream wrapper under connector options, with a cluster
 * command exposed afterwards as Response.
 */
using VelbeBex.Common.Proto;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Ssh;

namespace App.Connection
{
    internal interface IStreamBinder
    {
        void BindStreams(RemoteConnectorOptions options, IStreamWrapper clientStream, IStreamWrapper serverStream);

        BaseClusterCommand Response { get; }
    }
}
