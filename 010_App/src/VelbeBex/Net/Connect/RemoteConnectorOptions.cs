/*
 * Holds the settings for one outbound connection: target endpoint, setup type, known-host
 * restriction and resume cluster id and timestamp.
 */
using System.Net;

namespace VelbeBex.Net.Connect;

public class RemoteConnectorOptions {
    public IPEndPoint EndPoint { get; set; }
    public Common.Proto.SetupType Setup { get; set; }
    public bool KnownHostOnly { get; set; }
    public string ResumeClusterId { get; set; } = String.Empty;
    public bool IsResume { get; set; } = false;
    public long ResumeClusterTimestamp { get; set; }

    /// <summary>
    /// Leaves EndPoint null and Setup Invalid until the caller sets them.
    /// </summary>
    public RemoteConnectorOptions() {
        EndPoint = null;
        Setup = Common.Proto.SetupType.Invalid;
        KnownHostOnly = false;
        ResumeClusterId = String.Empty;
    }
}
