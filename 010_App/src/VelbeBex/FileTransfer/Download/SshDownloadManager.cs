using System.Collections.Concurrent;
using App.Cluster;
using App.Connection;
using Renci.SshNet;
using Serilog;
using VelbeBex.Common;
using VelbeBex.FileTransfer.DownloadManagerState;
using VelbeBex.Net.Ssh;
using static VelbeBex.Common.SKvmFileDownloadForUi;
using static VelbeBex.Common.SKvmFileOverwritePromptArg;

namespace VelbeBex.FileTransfer.Download
{
    /// <summary>
    /// The receiving side of drag and drop: downloads the paths a peer offered from that peer's
    /// SshDownloadServer (the port given to Start) over SFTP into the folder they were dropped
    /// on, folders with all they hold. Requests run one after another. Every file is reported
    /// through Downloading (the UI may set the report's Status to Canceled, which stops that
    /// file); a file already there is only replaced when OverwritePrompt answers Yes, or All for
    /// the rest of the request. Start, Stop, Lock and Unlock go through the DownloadManagerState
    /// states, which call back StartManager, StopManager and CancelNonStartedRequest.
    /// </summary>
    internal class SshDownloadManager : IDownloadManager, IContext
    {
        private readonly IClusterOperations _core;
        private readonly object _stateLock = new object();
        private readonly object _queueLock = new object();
        private readonly List<DownloadRequest> _pending = new List<DownloadRequest>();
        private readonly ConcurrentDictionary<string, CancellationTokenSource> _files = new();
        private CancellationTokenSource _current;
        private bool _working;
        private volatile bool _started;
        private int _port;
        private int _connectionCount;
        private int _lastId;

        public event EventHandler<SKvmFileDownloadForUi> Downloading;
        public event EventHandler<SKvmFileOverwritePromptArg> OverwritePrompt;

        public BaseState State { get; set; }
        public int ConnectionCount => _connectionCount;

        public SshDownloadManager(IClusterOperations core)
        {
            _core = core;
            State = new Init(this);
        }

        public void Start(int port) { lock (_stateLock) { State.Start(port); } }
        public void Stop() { lock (_stateLock) { State.Stop(); } }
        public void Lock() { lock (_stateLock) { State.Lock(); } }
        public void Unlock() { lock (_stateLock) { State.Unlock(); } }

        public void StartManager(int port)
        {
            _port = port;
            _started = true;
        }

        public void StopManager()
        {
            _started = false;
            CancelAllRequests();
        }

        public void CancelNonStartedRequest()
        {
            lock (_queueLock)
            {
                _pending.Clear();
            }
        }

        public void CancelAllRequests()
        {
            lock (_queueLock)
            {
                _pending.Clear();
                _current?.Cancel();
            }
        }

        public void CancelRequest(uint requestId, string host, string srcPath, string destPath)
        {
            if (_files.TryGetValue(FileKey(requestId, srcPath, destPath), out var cts))
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// Queues the download and returns its id; 0, with every path reported Failed, when the
        /// manager isn't started or the peer's address isn't known.
        /// </summary>
        public uint Request(string sourceClientId, List<string> sourcePaths, string dstFolder)
        {
            var host = HostOf(sourceClientId);
            if (!_started || host == null)
            {
                ErrorRequest(sourceClientId, sourcePaths, dstFolder, DownloadStatus.Failed);
                return 0;
            }
            var request = new DownloadRequest((uint)Interlocked.Increment(ref _lastId), host);
            foreach (var src in sourcePaths)
            {
                request.CopyPaths.Add((src, Path.Combine(dstFolder, NameOf(src))));
            }
            lock (_queueLock)
            {
                _pending.Add(request);
                if (!_working)
                {
                    _working = true;
                    Task.Run(Work);
                }
            }
            return request.Id;
        }

        public void ErrorRequest(string sourceClientId, List<string> sourcePaths, string dstFolder, DownloadStatus e)
        {
            var host = HostOf(sourceClientId) ?? sourceClientId;
            foreach (var src in sourcePaths)
            {
                Report(0, host, src, Path.Combine(dstFolder, NameOf(src)), e, 0, 1);
            }
        }

        public Dictionary<string, int> GetEventHandlersSubscribeCount() => new Dictionary<string, int>
        {
            [nameof(Downloading)] = Downloading?.GetInvocationList().Length ?? 0,
            [nameof(OverwritePrompt)] = OverwritePrompt?.GetInvocationList().Length ?? 0,
        };

        private string HostOf(string clientId)
        {
            lock (SyncLocks.CLUSTER)
            {
                return _core.GetCluster()?.GetRemote(clientId)?.Ep?.Address?.ToString();
            }
        }

        private static string NameOf(string path)
        {
            var trimmed = path.TrimEnd('/', '\\');
            return trimmed.Substring(trimmed.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }

        private static string FileKey(uint requestId, string srcPath, string destPath) => $"{requestId}|{srcPath}|{destPath}";

        private void Work()
        {
            while (true)
            {
                DownloadRequest request;
                CancellationToken token;
                lock (_queueLock)
                {
                    if (_pending.Count == 0)
                    {
                        _working = false;
                        _current = null;
                        return;
                    }
                    request = _pending[0];
                    _pending.RemoveAt(0);
                    _current = new CancellationTokenSource();
                    token = _current.Token;
                }
                try
                {
                    Download(request, token);
                }
                catch (Exception e)
                {
                    Log.Debug(e, "Download {Id} stopped", request.Id);
                }
            }
        }

        private void Download(DownloadRequest request, CancellationToken token)
        {
            Interlocked.Increment(ref _connectionCount);
            SftpClient sftp = null;
            var overwriteAll = false;
            try
            {
                var security = _core.GetSecurityManager();
                sftp = new SftpClient(SshNetClient.CreateConnectionInfo(request.Host, _port, security, ConnectionTimings.SSH_CONNECT_TIMEOUT));
                SshNetClient.CheckHostKey(sftp, request.Host, _port, security, true);
                sftp.Connect();
                foreach (var (src, dst) in request.CopyPaths)
                {
                    try
                    {
                        var attributes = sftp.GetAttributes(src);
                        Copy(sftp, request, src, dst, attributes.IsDirectory, attributes.Size, ref overwriteAll, token);
                    }
                    catch (Exception e) when (sftp.IsConnected)
                    {
                        Log.Debug(e, "Download {Id}: a path from {Host} failed", request.Id, request.Host);
                        Report(request.Id, request.Host, src, dst, token.IsCancellationRequested ? DownloadStatus.Canceled : DownloadStatus.Failed, 0, 1);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(e, "Download {Id} from {Host} failed", request.Id, request.Host);
                foreach (var (src, dst) in request.CopyPaths)
                {
                    Report(request.Id, request.Host, src, dst, token.IsCancellationRequested ? DownloadStatus.Canceled : DownloadStatus.Failed, 0, 1);
                }
            }
            finally
            {
                sftp?.Dispose();
                Interlocked.Decrement(ref _connectionCount);
            }
        }

        private void Copy(SftpClient sftp, DownloadRequest request, string src, string dst, bool isDirectory, long size, ref bool overwriteAll, CancellationToken token)
        {
            if (!isDirectory)
            {
                CopyFile(sftp, request, src, dst, size, ref overwriteAll, token);
                return;
            }
            Directory.CreateDirectory(dst);
            foreach (var entry in sftp.ListDirectory(src))
            {
                if (entry.Name != "." && entry.Name != "..")
                {
                    Copy(sftp, request, entry.FullName, Path.Combine(dst, entry.Name), entry.IsDirectory, entry.Length, ref overwriteAll, token);
                }
            }
        }

        private void CopyFile(SftpClient sftp, DownloadRequest request, string src, string dst, long size, ref bool overwriteAll, CancellationToken token)
        {
            if (File.Exists(dst) && !overwriteAll)
            {
                var prompt = new SKvmFileOverwritePromptArg { DestPath = dst };
                OverwritePrompt?.Invoke(this, prompt);
                if (prompt.Result == OverwriteResult.No)
                {
                    return;
                }
                overwriteAll = prompt.Result == OverwriteResult.All;
            }
            var total = Math.Max(1, size);
            var key = FileKey(request.Id, src, dst);
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
            _files[key] = cts;
            try
            {
                if (Report(request.Id, request.Host, src, dst, DownloadStatus.Downloading, 0, total) == DownloadStatus.Canceled)
                {
                    cts.Cancel();
                }
                using (var output = File.Create(dst))
                {
                    var progress = new ReportNow(done =>
                    {
                        if (Report(request.Id, request.Host, src, dst, DownloadStatus.Downloading, Math.Min((long)done, total - 1), total) == DownloadStatus.Canceled)
                        {
                            cts.Cancel();
                        }
                    });
                    sftp.DownloadFileAsync(src, output, progress, cts.Token).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                Log.Debug(e, "Download of a file from {Host} ended early", request.Host);
                File.Delete(dst);
                Report(request.Id, request.Host, src, dst, cts.IsCancellationRequested ? DownloadStatus.Canceled : DownloadStatus.Failed, 0, total);
                return;
            }
            finally
            {
                _files.TryRemove(key, out _);
            }
            Report(request.Id, request.Host, src, dst, DownloadStatus.Completed, total, total);
            FileHelper.OnFileSaved(dst);
        }

        /// <summary>
        /// Raises Downloading and returns the status the report holds afterwards.
        /// </summary>
        private DownloadStatus Report(uint requestId, string host, string src, string dst, DownloadStatus status, long downloaded, long size)
        {
            var report = new SKvmFileDownloadForUi
            {
                RequestId = requestId,
                Host = host,
                SrcPath = src,
                DestPath = dst,
                Status = status,
                Downloaded = downloaded,
                Size = size,
            };
            Downloading?.Invoke(this, report);
            return report.Status;
        }

        /// <summary>
        /// Runs the progress callback on the download's own thread, so reports stay in order.
        /// </summary>
        private class ReportNow : IProgress<DownloadFileProgressReport>
        {
            private readonly Action<ulong> _report;

            public ReportNow(Action<ulong> report) => _report = report;

            public void Report(DownloadFileProgressReport value) => _report(value.TotalBytesDownloaded);
        }
    }
}
