using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using App.Connection;
using Microsoft.DevTunnels.Ssh;
using Microsoft.DevTunnels.Ssh.Algorithms;
using Microsoft.DevTunnels.Ssh.Events;
using Serilog;

namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// The SSH server end of the cluster ports (Microsoft.DevTunnels.Ssh): one SSH session per
    /// TCP connection, signed in through SecurityBase (password: TryVerifyKey; public key:
    /// VerifyHostKey for the query, ValidateHostKey once signed), with this machine's key as host
    /// key. The shell channel of each signed-in session is handed out by AcceptSocket.
    /// </summary>
    internal class DevTunnelsSshListener : SshListener
    {
        private readonly IPAddress _address;
        private readonly int _port;
        private readonly SecurityBase _security;
        private readonly TraceSource _trace;
        private readonly BlockingCollection<SshListenerStream> _accepted = new();
        private readonly CancellationTokenSource _cts = new();
        private TcpListener _tcpListener;

        public DevTunnelsSshListener(IPAddress address, int port, SecurityBase security, TraceSource trace)
        {
            _address = address;
            _port = port;
            _security = security;
            _trace = trace ?? new TraceSource(nameof(DevTunnelsSshListener));
        }

        /// <summary>
        /// Throws when the port can't be bound.
        /// </summary>
        public override void Start()
        {
            _tcpListener = new TcpListener(_address, _port);
            _tcpListener.Start();
            Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Blocks until a peer has opened its channel; throws once Stop was called.
        /// </summary>
        public override SshListenerStream AcceptSocket() => _accepted.Take(_cts.Token);

        public override void Stop()
        {
            _cts.Cancel();
            _tcpListener?.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    var tcp = await _tcpListener.AcceptTcpClientAsync(_cts.Token);
                    _ = OpenSession(tcp);
                }
                catch (Exception e)
                {
                    Log.Debug(e, "SSH listener on {Port} stopped accepting", _port);
                    return;
                }
            }
        }

        private async Task OpenSession(TcpClient tcp)
        {
            var localEp = (IPEndPoint)tcp.Client.LocalEndPoint;
            var remoteEp = (IPEndPoint)tcp.Client.RemoteEndPoint;
            var hostKey = new Rsa.KeyPair();
            hostKey.ImportParameters(_security.GetRsaParameters());
            var session = new SshServerSession(SshSessionConfiguration.Default, _trace)
            {
                Credentials = new SshServerCredentials(new IKeyPair[] { hostKey }),
            };
            session.Authenticating += (sender, e) =>
                e.AuthenticationTask = Task.FromResult(Authenticate(_security, e, remoteEp.Address) ? new ClaimsPrincipal() : null);
            session.ChannelOpening += (sender, e) =>
            {
                var channel = e.Channel;
                channel.Request += (s, request) =>
                {
                    if (request.RequestType == "shell" && request.Principal != null)
                    {
                        request.IsAuthorized = true;
                        _accepted.Add(new SshListenerStream(channel, localEp, remoteEp));
                    }
                };
            };
            try
            {
                await session.ConnectAsync(tcp.GetStream(), _cts.Token);
            }
            catch (Exception e)
            {
                Log.Debug(e, "SSH session from {Endpoint} failed", remoteEp);
                session.Dispose();
                tcp.Dispose();
            }
        }

        /// <summary>
        /// Also the sign-in of the file-transfer server (SshDownloadServer's Authenticate).
        /// </summary>
        internal static bool Authenticate(SecurityBase security, SshAuthenticatingEventArgs e, IPAddress remote)
        {
            var usernameAndIp = $"{e.Username}@{remote}";
            switch (e.AuthenticationType)
            {
                case SshAuthenticationType.ClientPassword:
                    return security.TryVerifyKey(e.Username, e.Password);
                case SshAuthenticationType.ClientPublicKeyQuery:
                    return security.VerifyHostKey(usernameAndIp, e.PublicKey.KeyAlgorithmName,
                        e.PublicKey.GetPublicKeyBytes(e.PublicKey.KeyAlgorithmName).ToBase64());
                case SshAuthenticationType.ClientPublicKey:
                    return security.ValidateHostKey(usernameAndIp, e.PublicKey.KeyAlgorithmName,
                        e.PublicKey.GetPublicKeyBytes(e.PublicKey.KeyAlgorithmName).ToBase64());
                default:
                    return false;
            }
        }
    }
}
