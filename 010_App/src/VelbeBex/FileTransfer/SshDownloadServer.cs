/*
 * An SSH server that serves SFTP downloads and acts as the context for the download server states.
 * Start, Stop, Lock and Unlock take _stateLock and forward to the current State, which calls back
 * into StartServer and StopServer and reads or sets ServerStarted, ServerLocked and
 * ConnectionCount. StartServer builds an SshServer with an RSA host key, wires the authentication
 * and channel-request handlers, and accepts sessions on a background task. An authenticated sftp
 * subsystem request gets an SftpChannelHandler bound to its channel, and _sftpSubCount tracks open
 * channels so Locked can wait for them to drain. IsInWhiteListPaths checks requested paths against
 * a whitelist that StartServer and StopServer both clear.
 */
using App.Connection;
using App.Cluster;
using VelbeBex.Common.Proto;
using Microsoft.DevTunnels.Ssh;
using Microsoft.DevTunnels.Ssh.Algorithms;
using Microsoft.DevTunnels.Ssh.Events;
using Microsoft.DevTunnels.Ssh.Messages;
using Microsoft.DevTunnels.Ssh.Tcp;
using Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Buffer = Microsoft.DevTunnels.Ssh.Buffer;

namespace VelbeBex.FileTransfer
{
    public class SshDownloadServer : IDownloadServer, VelbeBex.FileTransfer.DownloadServerState.IContext
    {
        /// <summary>
        /// Hooks supplied by the owner. The defaults accept every address, refuse every
        /// authentication and ignore port-occupied notifications.
        /// </summary>
        public class SkvmCallback
        {
            public Func<string, bool> IsValidAddress;
            public Func<SshAuthenticatingEventArgs, bool> Authenticate;
            public Action<int> PortOccupiedNotification;
            public SkvmCallback()
            {
                IsValidAddress = (destAddr) => true;
                Authenticate = ac => false;
                PortOccupiedNotification = p => { };
            }
        }

        private int _port;
        private readonly object _serverLock;
        private SshServer _server;
        private Task _observeServerTask;
        private TraceSource _traceSource;
        private int _sftpSubCount;
        public SkvmCallback Callback = new SkvmCallback();
        private List<FileItem> _whiteListPaths;

        private readonly object _stateLock;
        private VelbeBex.FileTransfer.DownloadServerState.BaseState _state;
        /// <summary>
        /// The state classes replace this value during transitions, which run inside _stateLock
        /// when entered through Start, Stop, Lock or Unlock below.
        /// </summary>
        public VelbeBex.FileTransfer.DownloadServerState.BaseState State { get => _state; set => _state = value; }

        private bool _serverStarted;
        private bool _serverLocked;
        public bool ServerStarted { get => _serverStarted; private set => _serverStarted = value; }
        public bool ServerLocked { get => _serverLocked; set => _serverLocked = value; }
        /// <summary>
        /// Counts open sftp subsystem channels; it is changed only through Interlocked in the
        /// channel handler.
        /// </summary>
        public int ConnectionCount => _sftpSubCount;

        public SshDownloadServer()
        {
            _serverLock = new object();
            _whiteListPaths = new List<FileItem>();
            
            _stateLock = new object();
            State = new DownloadServerState.Init(this);
            ServerStarted = false;
            // ServerLocked starts true, so authentications and channel requests are rejected until
            // a state's Start clears it.
            ServerLocked = true;
            _sftpSubCount = 0;
        }

        public void Start(int port)
        {
            lock (_stateLock)
            {
                // A port change stops the server first. For example, Online on 22 followed by
                // Start(2222) runs Online.Stop into Offline, then Offline.Start(2222). From Init
                // the stored Port is 0, so Init.Stop returns and Init.Start runs. Online with the
                // same port makes Start a no-op.
                if (State.Port != port)
                    State.Stop();
                State.Start(port);
            }
        }
        public void Stop() { lock (_stateLock) { State.Stop(); } }
        public void Lock() { lock (_stateLock) { State.Lock(); } }
        public void Unlock() { lock (_stateLock) { State.Unlock(); } }

        #region Download Server APIs
        public BaseClusterCommand GetResponse(ulong cId, string requestClientId, string filePath)
        {
            // Always returns null, whatever request is passed.
            return null;
        }
        #endregion

        #region Local APIs

        public void SetWhiteListPaths(List<FileItem> paths)
        {
            // A null list clears the whitelist. Otherwise the paths are appended to the current
            // entries, and duplicates are kept.
            if(paths == null) { _whiteListPaths.Clear(); return; }
            _whiteListPaths.AddRange(paths);
        }

        /// <summary>
        /// Sets reason to 0 on success, 2 for a null, missing or unresolvable path, and 3 when the
        /// path exists but matches no whitelist entry.
        /// </summary>
        public bool IsInWhiteListPaths(string path, out int reason)
        {
            reason = 0;
            if (path == null)
            {
                Logger.LogDebug(StringResources.PathIsNullMessage());
                reason = 2;
                return false;
            }

            // Existence is checked before normalization, so a relative path is resolved against
            // the process's current directory.
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                Logger.LogDebug(Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.PathNotFoundMessage());
                reason = 2;
                return false;
            }

            try
            {
                path = Path.GetFullPath(path);
            }
            catch(Exception e)
            {
                Logger.LogError(e, StringResources.InvalidPathMessage() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.FilePath, path) }));
                reason = 2;
                return false;
            }
            
            if(path == null)
            {
                Logger.LogDebug(StringResources.FullPathIsNullMessage());
                reason = 2;
                return false;
            }
            
            foreach(var p in _whiteListPaths)
            {
                if(p == null || p.Path == null)
                {
                    Logger.LogDebug(StringResources.InvalidWhiteListItemMessage());
                    continue;
                }
                else if(String.Compare(path, p.Path) == 0) { return true; }
                else if(p.isDirectory)
                {
                    // A path shorter than the entry cannot lie inside that directory.
                    if (path.Length < p.Path.Length) continue;
                    var dirPath = p.Path;
                    // The trailing separator makes the prefix match stop at a directory boundary:
                    // an entry for C:\data matches C:\data\a.txt but not C:\database\a.txt.
                    if (!Path.EndsInDirectorySeparator(dirPath)) dirPath = dirPath + Path.DirectorySeparatorChar;
                    // Only the first dirPath.Length characters are compared, so any file or folder
                    // at any depth below the entry matches.
                    if (String.Compare(path, 0, dirPath, 0, dirPath.Length) == 0) return true;
                }
            }

            Logger.LogDebug(Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.PathNotInWhiteListMessage());
            reason = 3;
            return false;
        }

        public void StartServer(int port)
        {
            lock (_serverLock)
            {
                // A second StartServer while running only logs a warning, so the port and host key
                // stay as they were.
                if(ServerStarted)
                {
                    Logger.LogWarning(StringResources.ServerAlreadyStartedMessage());
                    return;
                }

                // The whitelist is emptied on every start, so paths set before StartServer are
                // lost and must be set again afterwards.
                _whiteListPaths.Clear();
                ServerStarted = true;
                _port = port;
                _traceSource = new TraceSource(StringResources.SshTraceSourceName());
                var file = new TextWriterTraceListener(Path.Combine(Logger.LogFolder, StringResources.SshTraceLogFileName()));
                file.TraceOutputOptions = TraceOptions.DateTime;
                _traceSource.Listeners.Add(file);
                _traceSource.Switch.Level = SourceLevels.All;
                _server = new SshServer(SshSessionConfiguration.Default, _traceSource);

                // The pair is generated at 4096 bits, and ImportParameters then loads the key from
                // GetLocalHostKey, which is the key used as the host key.
                var hostKey = new Rsa.KeyPair(4096);
                hostKey.ImportParameters(GetLocalHostKey());
                _server.Credentials = new IKeyPair[] { hostKey };
                _server.SessionAuthenticating += Server_SessionAuthenticating;
                _server.ChannelRequest += Server_ChannelRequest;
                _server.ExceptionRaised += TunnelHost_ServerExceptionRaised;
                // AcceptSessionsAsync keeps listening on _port. If it throws a SocketException,
                // the owner is notified through the callback and Stop runs the normal state
                // transition toward Offline.
                _observeServerTask = Task.Run(async () =>
                {
                    try
                    {
                        await _server.AcceptSessionsAsync(_port);
                    }
                    catch (SocketException e)
                    {
                        Logger.LogError(e, StringResources.PortOccupiedMessage());
                        Callback.PortOccupiedNotification(_port);
                        Stop();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e, StringResources.AcceptSessionsFailedMessage());
                    }
                });
            }
        }

        public void StopServer()
        {
            lock (_serverLock)
            {
                if(!ServerStarted)
                {
                    Logger.LogWarning(StringResources.ServerNotStartedMessage());
                    return;
                }
                Logger.LogDebug(StringResources.StoppingServerMessage());
                try
                {
                    // The handlers are detached before Dispose so that they do not run against a
                    // server being torn down.
                    _server.SessionAuthenticating -= Server_SessionAuthenticating;
                    _server.ChannelRequest -= Server_ChannelRequest;
                    _server.ExceptionRaised -= TunnelHost_ServerExceptionRaised;

                    _server.Dispose();
                    _traceSource.Flush();
                    _traceSource.Close();
                }
                catch (Exception e)
                {
                    Logger.LogError(e, StringResources.StopServerFailedMessage() + e.Message);
                }
                // The whitelist and ServerStarted are reset even if disposal threw, so a later
                // StartServer can run again.
                _whiteListPaths.Clear();
                ServerStarted = false;
            }
        }
        private System.Security.Cryptography.RSAParameters GetLocalHostKey()
        {
            return RsaKeyHelper.ExportRsaParameters(new KeyGenerationRequest(KeyParameterSets.RSA_KEY_TYPE, KeyParameterSets.RSA_KEY_LENGTH, KeyParameterSets.HostGuid));
        }
        
        private void Server_SessionAuthenticating(object sender, SshAuthenticatingEventArgs e)
        {
            Logger.LogDebug(StringResources.SessionAuthenticatingPrefix() +
                (e.PublicKey?.KeyAlgorithmName ?? StringResources.NoPublicKeyText())
                + StringResources.AuthenticationTypeLabel() + e.AuthenticationType);

            // Returning without setting AuthenticationTask leaves the attempt unauthenticated.
            if(ServerLocked)
            {
                Logger.LogDebug(StringResources.AuthenticationRejectedLockedMessage());
                return;
            }
            
            if (Callback.Authenticate(e))
            {
                // Any principal counts as success. Channel requests then check e.Principal for
                // null to decide whether to authorize.
                e.AuthenticationTask = Task.FromResult(new ClaimsPrincipal());
            }
        }

        private void Server_ChannelRequest(object sender, SshRequestEventArgs<ChannelRequestMessage> e)
        {
            var channel = sender as SshChannel;
            // Only requests sent on a channel are handled; others are ignored.
            if (channel == null) return;

            if (ServerLocked)
            {
                Logger.LogDebug(StringResources.ChannelRequestRejectedLockedMessage());
                return;
            }
            
            if (e.RequestType == StringResources.SubsystemRequestType())
            {
                var req = e.Request.ConvertTo<CommandRequestMessage>(false);
                // Requests from sessions without a principal are marked unauthorized, and nothing
                // more happens.
                e.IsAuthorized = e.Principal != null;
                if (!e.IsAuthorized) return;
                if (req.Command == StringResources.SftpSubsystemName())
                {
                    // Downloads use a fixed folder under the temp path. A failure to create it is
                    // logged, and the handler is still created.
                    var ddir = Path.Combine(Path.GetTempPath(), StringResources.GetString349());
                    try
                    {
                        Directory.CreateDirectory(ddir);
                    }
                    catch(Exception exp)
                    {
                        Logger.LogError(exp, StringResources.CreateDownloadDirectoryFailedMessage() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.FilePath, ddir) }));
                    }
                    var sftpsub = new SftpChannelHandler(channel.ChannelId, ddir, this);
                    // Incremented for each sftp channel and decremented in OnChannelClosed; Locked
                    // waits for this count to reach zero.
                    Interlocked.Increment(ref _sftpSubCount);
                    Logger.LogDebug(StringResources.SftpChannelOpenedMessage() + _sftpSubCount);
                    void OnChannelDataReceived(object sender, Buffer buffer)
                    {
                        // The window is widened by the bytes just consumed so the client can keep
                        // sending packets.
                        channel.AdjustWindow((uint)buffer.Count);
                        sftpsub.HandlePacket(buffer.ToArray());
                    }
                    void OnChannelOut(object sender, byte[] data)
                    {
                        // The send is not awaited, so the handler's output is queued without
                        // blocking it.
                        channel.SendAsync(Buffer.From(data), CancellationToken.None);
                    }
                    void OnChannelClosed(object sender, SshChannelClosedEventArgs args)
                    {
                        // On close, both subscriptions are removed and the handler is disposed
                        // before the count drops, releasing the closure that captured the channel.
                        channel.DataReceived -= OnChannelDataReceived;
                        sftpsub.OnOutput -= OnChannelOut;
                        sftpsub.Dispose();
                        Interlocked.Decrement(ref _sftpSubCount);
                        Logger.LogDebug(StringResources.SftpChannelClosedMessage() + _sftpSubCount);
                    }
                    channel.DataReceived += OnChannelDataReceived;
                    sftpsub.OnOutput += OnChannelOut;
                    channel.Closed += OnChannelClosed;
                }
            }
        }

        private void TunnelHost_ServerExceptionRaised(object sender, Exception e)
        {
            // Server exceptions are only logged at debug level, and the server keeps running.
            Logger.LogDebug(e, StringResources.ServerExceptionMessage());
        }

        #endregion
    }
}
