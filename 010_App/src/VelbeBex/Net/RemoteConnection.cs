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
}
