/*
 * Declares opening a pair of streams from connector options and cluster operations, returned
 * together as one tuple.
 */
using System.IO;

using App.Cluster;
using VelbeBex.Net.Connect;

namespace App.Connection
{
    internal interface IStreamConnector
    {
        (Stream, Stream) OpenStreams(RemoteConnectorOptions options, IClusterOperations cluster);
    }
}
