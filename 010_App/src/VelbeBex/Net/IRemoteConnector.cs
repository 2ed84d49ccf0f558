/*
 * Declares a connector started with RemoteConnectorOptions that exposes a BaseClusterCommand as
 * Response, the same property IStreamBinder declares.
 */
using Serilog;

using System.Data.SqlTypes;

using Google.Protobuf;
using Renci.SshNet;

using VelbeBex.Net.Ssh;
using VelbeBex.Timestamp;
using VelbeBex.Net.Connect;
using VelbeBex.Common.Proto;

namespace VelbeBex.Net
{
    public interface IRemoteConnector
    {
        public BaseClusterCommand Response { get; }
        public void StartWithOptions(RemoteConnectorOptions options);
    }
}
