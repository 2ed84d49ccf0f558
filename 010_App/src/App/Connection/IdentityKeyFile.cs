using System;
using System.Security.Cryptography;
using VelbeBex.Security;

namespace App.Connection
{
    /// <summary>
    /// An authorized_keys line (key type, public key, client id). Made from a private key (a base64
    /// CSP blob) it holds only that key's public half, as ssh-copy-id sends it: under the key's
    /// own type (ssh-rsa), as the SSH server is shown the key at sign-in, whatever signature
    /// algorithm the key is used with.
    /// </summary>
    internal class IdentityKeyFile : PublicKeyFile
    {
        public IdentityKeyFile(string contents) : base(contents)
        {
        }

        public IdentityKeyFile(string keyType, string privateKey, string clientId)
            : base(ToKeyPair(privateKey)?.KeyAlgorithmName ?? keyType, ToPublicKey(privateKey), clientId)
        {
        }

        /// <summary>
        /// The public key in SSH wire form, base64; an empty or unreadable key gives an empty
        /// string, which the store skips.
        /// </summary>
        private static string ToPublicKey(string privateKey)
        {
            var keyPair = ToKeyPair(privateKey);
            return keyPair == null ? string.Empty : keyPair.GetPublicKeyBytes(keyPair.KeyAlgorithmName).ToBase64();
        }

        private static Microsoft.DevTunnels.Ssh.Algorithms.Rsa.KeyPair ToKeyPair(string privateKey)
        {
            if (string.IsNullOrEmpty(privateKey))
                return null;
            try
            {
                using var rsa = new RSACryptoServiceProvider();
                rsa.ImportCspBlob(Convert.FromBase64String(privateKey));
                var keyPair = new Microsoft.DevTunnels.Ssh.Algorithms.Rsa.KeyPair();
                keyPair.ImportParameters(rsa.ExportParameters(false));
                return keyPair;
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return null;
            }
        }
    }
}
