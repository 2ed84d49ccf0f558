using System;

using App.Cluster;
using Resources;
using VelbeBex;
using VelbeBex.Common.Proto;

namespace App.Connection
{
    internal class MachineLevelAuthenticator : SecurityBase
    {
        private readonly IClusterOperations _core;

        private object _userAuthLock = new object();

        // username<->password
        private Tuple<string, string> _userAuthAccount;

        private AuthorizedKeysStore _authorizedKeysStore = new AuthorizedKeysStore();

        private KnownHostStore _knownHostsStore = new KnownHostStore();
        public MachineLevelAuthenticator(IClusterOperations core, SKvmSystemManager systemManager, ISKvmSettings skvmSettings)
            : base(core, systemManager, skvmSettings, KeyParameterSets.MachineLevelKeyParameters)
        {
            _core = core;
        }

        public override void RefreshSecurityState()
        {
            base.RefreshSecurityState();
            KeyInitializer.SaveToFile(KeyInitializer.GetPublicKey(true), KeyPathManager.GetMachinePublicKeyFilePath());
            KeyInitializer.SaveToFile(KeyInitializer.GetPrivateKey(true), KeyPathManager.GetMachineKeyFilePath());

            _userAuthAccount = new Tuple<string, string>(USERNAME_MD, string.Empty);
            _authorizedKeysStore.Build();
            _authorizedKeysStore.Load(KeyPathManager.GetMachineAuthorizedKeysFilePath());
            _knownHostsStore.Clear();
            _knownHostsStore.LoadFile(KeyPathManager.GetMachineKnownHostsFilePath());
        }
        public override void InitializeKeys()
        {
            base.InitializeKeys();
            // 先保存一次额外的连接时使用的公钥.私钥.
            KeyInitializer.SaveToFile(KeyInitializer.GetPublicKey(true), KeyPathManager.GetMachinePublicKeyFilePath());
            KeyInitializer.SaveToFile(KeyInitializer.GetPrivateKey(true), KeyPathManager.GetMachineKeyFilePath());
        }
        public override void ApplySetup(SetupType setupType)
        {
            // Nothing
        }
        public override void SaveKeyPair(string username, string password)
        {
            // Nothing
        }
        public override Tuple<string, string> GetKeyPair()
        {
            lock (_userAuthLock)
            {
                return new Tuple<string, string>(_userAuthAccount.Item1, _userAuthAccount.Item2);
            }
        }
        public override bool TryVerifyKey(string username, string password)
        {
            return false;
        }

        public override bool VerifyHostKey(string usernameAndIP, string identity, string identityBase64)
        {
            string publicKeyID = StringResources.GetString21();
            var result = _authorizedKeysStore.TryGetIdentity(identity, identityBase64, ref publicKeyID);
            return result;
        }
        public override bool ValidateHostKey(string usernameAndIP, string identity, string identityBase64)
        {
            string publicKeyID = StringResources.GetString21();
            var result = _authorizedKeysStore.TryGetIdentity(identity, identityBase64, ref publicKeyID);
            var ownKey = _core.IsClusterMember(publicKeyID);
            return result && ownKey;
        }

        public override void SetFeatureEnabled(string clientId, bool allKnownHost)
        {
            // Nothing
        }

        public override BaseClusterCommand CreateCommand(ulong sequenceId, string authorizedKeys)
        {
            return BaseCommandFactory.BuildSecuritySettings(sequenceId, string.Empty);
        }

        public override void SendCommand(string srcClientId, string sshAuthorizedKeys, BaseClusterCommand clusterCommand)
        {
            // Nothing
        }

        public override bool TrustHostKey(string host, int port, string keyName, byte[] fingerPrint)
        {
            return _knownHostsStore.ContainsHostKey(host, port, keyName, Convert.ToBase64String(fingerPrint));
        }

        public override void SetClusterEnabled(string clientId, bool allKnownHost)
        {
            // Nothing
        }

        public override BaseClusterCommand CreateKeyScanCommand(ulong sequenceId, CommandSshKeyScan commandSshKeyScan)
        {
            return BaseCommandFactory.BuildSshKeyScan(sequenceId, string.Empty);
        }
    }
}
