/*
 * Declares the context of a download manager's states: a settable current BaseState, a connection
 * count, starting on a port, stopping, and cancelling requests not yet started, plus a Status enum
 * whose first member, Invalid, is 0.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;

using Serilog;
using Google.Protobuf;

using VelbeBex.Common.Proto;
using VelbeBex.Common;
using VelbeBex.FileTransfer.Download;

namespace VelbeBex.FileTransfer.DownloadManagerState
{
    public interface IContext
    {
        BaseState State { get; set; }

        int ConnectionCount { get; }

        void StartManager(int port);

        void StopManager();

        void CancelNonStartedRequest();
    }

    public enum Status
    {
        Invalid, Init, Online, Offline, Locked
    }
}
