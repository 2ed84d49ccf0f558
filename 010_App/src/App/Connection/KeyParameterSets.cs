using System;
using System.Security.Cryptography;
using Renci.SshNet;
using VelbeBex;
using VelbeBex.Common;

namespace App.Connection
{
    /// <summary>
    /// The RSA key of one security level (the user's, or the machine's for the logon screen),
    /// kept in a Windows CAPI key container. The public and private key texts are read from the
    /// container once and cached until ClearKeys; an expired or illegal key gives nothing.
    /// </summary>
    internal class KeyParameterSets
    {
        public const string RSA_KEY_TYPE = "rsa-sha2-256";
        public const int RSA_KEY_LENGTH = 4096;
        /// <summary>
        /// Renewal moves the key expiry this far ahead.
        /// </summary>
        public const int KEY_VALID_DAYS = 365;
        /// <summary>
        /// The container of the user's key, which the file-transfer server also signs with, so
        /// that peers find it in the known_hosts that pairing gave them. The machine key has a
        /// container of the same name in the machine store. 003's command line deletes these
        /// containers to reset the keys.
        /// </summary>
        public const string HostGuid = "{F4A7452D-5694-4036-857B-390501B2BC1B}";

        public static readonly KeyGenerationRequest[] UsersKeyParameters =
        {
            new KeyGenerationRequest(RSA_KEY_TYPE, RSA_KEY_LENGTH, HostGuid),
        };

        public static readonly KeyGenerationRequest[] MachineLevelKeyParameters =
        {
            new KeyGenerationRequest(RSA_KEY_TYPE, RSA_KEY_LENGTH, HostGuid) { MachineKeyStore = true },
        };

        private readonly ISKvmSettings _settings;
        private readonly KeyGenerationRequest[] _requests;
        private readonly object _keyLock = new object();
        private string _publicKey;
        private string _privateKey;
        private bool _keyUnusable;

        public KeyParameterSets(ISKvmSettings settings, KeyPathResolver keyPathResolver, KeyGenerationRequest[] requests)
        {
            _settings = settings;
            _requests = requests;
        }

        private KeyGenerationRequest Request => _requests[0];

        /// <summary>
        /// An expired or illegal key is dropped and not handed out again until a state that is
        /// not expired comes in (after renewal).
        /// </summary>
        public void ApplySecurityState(SKvmSecurityForUi securityState)
        {
            lock (_keyLock)
            {
                _keyUnusable = securityState.Action == SKvmSecurityForUi.SecurityAction.KeyExpired ||
                               securityState.Action == SKvmSecurityForUi.SecurityAction.KeyIllegal;
                _publicKey = null;
                _privateKey = null;
            }
        }

        /// <summary>
        /// Makes the keys (opening a container creates its key) and starts a new validity period.
        /// </summary>
        public void InitializeKeys()
        {
            RsaKeyHelper.ExportPublicKeys(_requests);
            _settings.AuthenticationKeyExpiryDate = DateTime.Now.AddDays(KEY_VALID_DAYS);
            lock (_keyLock)
            {
                _keyUnusable = false;
                _publicKey = null;
                _privateKey = null;
            }
        }

        /// <summary>
        /// Deletes the keys from their containers; InitializeKeys makes new ones.
        /// </summary>
        public void RegenerateKeys()
        {
            RsaKeyHelper.ClearKeyContainers(_requests);
            _settings.AuthenticationKeyExpiryDate = default(DateTime);
            ClearKeys();
        }

        public void ClearKeys()
        {
            lock (_keyLock)
            {
                _publicKey = null;
                _privateKey = null;
            }
        }

        public string GetKeyParameters() => Request.Type;

        /// <summary>
        /// The public key in SSH wire form, base64; refresh reads it from the container again.
        /// </summary>
        public string GetPublicKey(bool refresh = false)
        {
            lock (_keyLock)
            {
                if (_keyUnusable)
                    return string.Empty;
                if (refresh || _publicKey == null)
                    _publicKey = RsaKeyHelper.ExportPublicKey(Request);
                return _publicKey;
            }
        }

        /// <summary>
        /// The private key as a base64 CSP blob (the identity that IdentityKeyFile turns into an
        /// authorized key); refresh reads it from the container again.
        /// </summary>
        public string GetPrivateKey(bool refresh = false)
        {
            lock (_keyLock)
            {
                if (_keyUnusable)
                    return string.Empty;
                if (refresh || _privateKey == null)
                    _privateKey = RsaKeyHelper.ExportCspBlob(Request);
                return _privateKey;
            }
        }

        /// <summary>
        /// The private key as PKCS#1 PEM text.
        /// </summary>
        public string GetPrivateKeyText()
        {
            if (IsUnusable())
                return string.Empty;
            using (var rsa = new RSACryptoServiceProvider(Request.Bits, Request.CreateCspParameters()))
            {
                return rsa.ExportRSAPrivateKeyPem();
            }
        }

        public RSAParameters GetRsaParameters() => IsUnusable() ? default(RSAParameters) : RsaKeyHelper.ExportRsaParameters(Request);

        public IPrivateKeySource GetPrivateKeySource() => IsUnusable() ? null : RsaKeyHelper.CreatePrivateKeySource(Request);

        /// <summary>
        /// A key saved by SaveToFile, or an empty string when the file is missing.
        /// </summary>
        public string LoadKey(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }

        public void SaveToFile(string key, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, key);
        }

        private bool IsUnusable()
        {
            lock (_keyLock)
            {
                return _keyUnusable;
            }
        }
    }
}
