/*
 * Declares the context of a download server's states: a settable current BaseState, flags for
 * started and locked, a connection count, and start and stop by port, plus a Status enum.
 * ServerStarted is read-only here, while ServerLocked can also be set through the context.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;

using Serilog;
using Google.Protobuf;

using VelbeBex.Common.Proto;
using VelbeBex.Common;
using VelbeBex.FileTransfer.Download;

namespace VelbeBex.FileTransfer.DownloadServerState
{
    public interface IContext
    {
        BaseState State { get; set; }

        bool ServerStarted { get; }
        bool ServerLocked { get; set; }

        int ConnectionCount { get; }

        void StartServer(int port);

        void StopServer();
    }

    public enum Status
    {
        Invalid, Init, Online, Offline, Locked
    }
}
