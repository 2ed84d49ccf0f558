using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace App.Connection
{
    /// <summary>
    /// The authorized_keys of one security level: the public keys of the peers' identities, each
    /// with the client id it belongs to, guarded by _storeLock. A key is held once.
    /// </summary>
    internal class AuthorizedKeysStore
    {
        private readonly List<IdentityKeyFile> _identities = new();
        private readonly object _storeLock = new object();

        /// <summary>
        /// Starts again from no keys.
        /// </summary>
        public void Build()
        {
            lock (_storeLock)
            {
                _identities.Clear();
            }
        }

        /// <summary>
        /// Each client's keys are replaced as a set by the ones given for it.
        /// </summary>
        public void BuildFromIdentityKeyFiles(List<IdentityKeyFile> identities)
        {
            lock (_storeLock)
            {
                OnRemoteClientIds(identities.Select(i => i.ClientId).Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList());
                foreach (var identity in identities)
                {
                    Add(identity);
                }
            }
        }

        /// <summary>
        /// Drops every key of the given clients.
        /// </summary>
        public void OnRemoteClientIds(List<string> clientIds)
        {
            lock (_storeLock)
            {
                _identities.RemoveAll(i => clientIds.Contains(i.ClientId));
            }
        }

        /// <summary>
        /// Adds the keys of an authorized_keys file; a missing file adds none, and lines that don't
        /// parse are skipped.
        /// </summary>
        public void Load(string path)
        {
            lock (_storeLock)
            {
                if (!File.Exists(path))
                    return;
                foreach (var line in File.ReadAllLines(path))
                {
                    Add(new IdentityKeyFile(line));
                }
            }
        }

        public void Save(string path)
        {
            lock (_storeLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, _identities.Select(i => i.ToString()));
            }
        }

        /// <summary>
        /// True when the key is authorized; clientId then names the client it belongs to.
        /// </summary>
        public bool TryGetIdentity(string keyType, string base64Key, ref string clientId)
        {
            lock (_storeLock)
            {
                var identity = _identities.FirstOrDefault(i => i.KeyType == keyType && i.Base64Key == base64Key);
                if (identity == null)
                    return false;
                clientId = identity.ClientId;
                return true;
            }
        }

        private void Add(IdentityKeyFile identity)
        {
            if (string.IsNullOrEmpty(identity.KeyType) || string.IsNullOrEmpty(identity.Base64Key))
                return;
            _identities.RemoveAll(i => i.KeyType == identity.KeyType && i.Base64Key == identity.Base64Key);
            _identities.Add(identity);
        }
    }
}
