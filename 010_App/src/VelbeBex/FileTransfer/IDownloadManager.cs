/*
 * Declares a download manager that runs on a port, can be locked and unlocked, sends download
 * requests and cancels them, and reports progress and overwrite prompts through events. Request
 * returns a uint, the same type CancelRequest takes as requestId, so callers can keep the returned
 * value to cancel that request later.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;

using Serilog;

using Google.Protobuf;

using VelbeBex.Common;
using VelbeBex.Common.Proto;

namespace VelbeBex.FileTransfer
{
    public interface IDownloadManager
    {
        public void Start(int port);
        public void Stop();
        public void Lock();
        public void Unlock();
        public void CancelAllRequests();
        public void CancelRequest(uint requestId, string host, string srcPath, string destPath);

        public uint Request(string sourceClientId, List<string> sourcePaths, string dstFolder);
        public event EventHandler<SKvmFileDownloadForUi> Downloading;
        public event EventHandler<SKvmFileOverwritePromptArg> OverwritePrompt;
        public Dictionary<string, int> GetEventHandlersSubscribeCount();
        /// <summary>
        /// Takes the same source client, paths and destination folder as Request, together with a
        /// DownloadStatus value from the UI download type.
        /// </summary>
        public void ErrorRequest(string sourceClientId, List<string> sourcePaths, string dstFolder, SKvmFileDownloadForUi.DownloadStatus e);
    }
}
