/*
 * Declares a download server that starts on a port, stops, locks and unlocks, and builds a
 * response command for a file request identified by a ulong id, the requesting client and a path.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using Serilog;

using Google.Protobuf;

using VelbeBex.Common.Proto;
using VelbeBex.Common;
using VelbeBex.FileTransfer.Download;

namespace VelbeBex.FileTransfer
{
    public interface IDownloadServer
    {
        public void Start(int port);
        public void Stop();
        public void Lock();
        public void Unlock();
        public BaseClusterCommand GetResponse(ulong cId, string requestClientId, string filePath);

        public void SetWhiteListPaths(List<FileItem> paths);

        /// <summary>
        /// Besides the bool, the check passes back an int reason through the out parameter.
        /// </summary>
        public bool IsInWhiteListPaths(string path, out int reason);
    }
}
