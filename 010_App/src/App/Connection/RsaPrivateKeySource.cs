using Renci.SshNet;
using Renci.SshNet.Security;
using Renci.SshNet.Security.Cryptography;

namespace App.Connection
{
    /// <summary>
    /// A private key for SSH.NET's public-key sign-in, offered under one signature algorithm only.
    /// SSH.NET's own PrivateKeyFile offers an RSA key as ssh-rsa (SHA-1) first, which the peers'
    /// servers (DevTunnels) answer by dropping the connection.
    /// </summary>
    internal class RsaPrivateKeySource : IPrivateKeySource
    {
        public RsaPrivateKeySource(Key key, string algorithmName, DigitalSignature signature)
        {
            HostKeyAlgorithms = new HostAlgorithm[] { new KeyHostAlgorithm(algorithmName, key, signature) };
        }

        public IReadOnlyCollection<HostAlgorithm> HostKeyAlgorithms { get; }
    }
}
