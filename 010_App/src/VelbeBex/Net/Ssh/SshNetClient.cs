using System.Net;
using System.Net.NetworkInformation;
using App.Connection;
using Renci.SshNet;
using System.Security.Cryptography;
using Renci.SshNet.Common;
using Renci.SshNet.Security;
using Renci.SshNet.Security.Cryptography;
using Serilog;
using static VelbeBex.Common.SKvmException;

namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// The dialing end of one SSH connection (SSH.NET). It signs in as the user of
    /// SecurityBase.GetKeyPair, first with this machine's key and then with the password, and
    /// takes the peer's host key only from the known hosts when asked to.
    /// </summary>
    internal class SshNetClient
    {
        private const string RSA_SHA256 = "rsa-sha2-256";
        private readonly IPEndPoint _ep;
        private readonly SecurityBase _security;
        private IPEndPoint _localEp;

        internal SshClient Client { get; private set; }

        public SshNetClient(IPEndPoint ep, SecurityBase security)
        {
            // A copy: callers move the port of their endpoint on to the next channel.
            _ep = new IPEndPoint(ep.Address, ep.Port);
            _security = security;
        }

        /// <summary>
        /// The sign-in of this machine as SecurityBase gives it, for the cluster channels and
        /// for the download client alike.
        /// </summary>
        internal static ConnectionInfo CreateConnectionInfo(string host, int port, SecurityBase security, TimeSpan timeout)
        {
            var (user, password) = security.GetKeyPair();
            var methods = new List<AuthenticationMethod>();
            var key = security.GetPrivateKeySource();
            if (key != null)
            {
                methods.Add(new PrivateKeyAuthenticationMethod(user, key));
            }
            methods.Add(new PasswordAuthenticationMethod(user, password ?? string.Empty));
            var info = new ConnectionInfo(host, port, user, methods.ToArray()) { Timeout = timeout };
            // The peers' servers (DevTunnels) sign with rsa-sha2-256 and write that name, not
            // ssh-rsa, into the host key they send; SSH.NET reads it once the name is put right.
            info.HostKeyAlgorithms.Clear();
            info.HostKeyAlgorithms.Add(RSA_SHA256, data =>
            {
                var key = new RsaKey(new SshKeyData("ssh-rsa", new SshKeyData(data).Keys));
                return new KeyHostAlgorithm(RSA_SHA256, key, new RsaDigitalSignature(key, HashAlgorithmName.SHA256));
            });
            return info;
        }

        /// <summary>
        /// Trusts any host key unless knownHostOnly, then only those SecurityBase.TrustHostKey
        /// knows.
        /// </summary>
        internal static void CheckHostKey(BaseClient client, string host, int port, SecurityBase security, bool knownHostOnly)
        {
            client.HostKeyReceived += (sender, e) =>
                e.CanTrust = !knownHostOnly || security.TrustHostKey(host, port, e.HostKeyName, e.HostKey);
        }

        /// <summary>
        /// False when the peer can't be reached or its host key isn't trusted; a refused sign-in
        /// throws ConnectAuthFailedException.
        /// </summary>
        public bool Connect(TimeSpan timeout, bool knownHostOnly)
        {
            var host = _ep.Address.ToString();
            SshClient client = null;
            try
            {
                client = new SshClient(CreateConnectionInfo(host, _ep.Port, _security, timeout));
                CheckHostKey(client, host, _ep.Port, _security, knownHostOnly);
                var before = LocalEndpointsTo(_ep);
                client.Connect();
                _localEp = LocalEndpointsTo(_ep).Except(before).FirstOrDefault();
                Client = client;
                return true;
            }
            catch (SshAuthenticationException)
            {
                client?.Dispose();
                throw new ConnectAuthFailedException();
            }
            catch (Exception e)
            {
                Log.Debug(e, "SSH connect to {Endpoint} failed", _ep);
                client?.Dispose();
                return false;
            }
        }

        /// <summary>
        /// This side's end of the TCP connection, as the peer sees it.
        /// </summary>
        public IPEndPoint GetLocalIPEndpoint() => _localEp;

        private static IPEndPoint[] LocalEndpointsTo(IPEndPoint remote) =>
            IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Where(c => Plain(c.RemoteEndPoint).Equals(remote)).Select(c => Plain(c.LocalEndPoint)).ToArray();

        private static IPEndPoint Plain(IPEndPoint ep) =>
            ep.Address.IsIPv4MappedToIPv6 ? new IPEndPoint(ep.Address.MapToIPv4(), ep.Port) : ep;

        public override string ToString() => _ep.ToString();
    }
}
