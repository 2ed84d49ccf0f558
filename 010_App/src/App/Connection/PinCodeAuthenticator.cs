using System;
using System.Collections.Generic;
using System.IO;

using App.Cluster;
using Resources;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Security;

namespace App.Connection
{
    internal class PinCodeAuthenticator : SecurityBase
    {
        private readonly IClusterOperations _core;
        private readonly ISKvmSystemManager _systemManager;
        private readonly ISKvmSettings _skvmSettings;

        private object _userAuthLock = new object();

        // username<->password
        private Tuple<string, string> _userAuthAccount;

        private object _authorizedAccountsLock = new object();

        // username<->temporary password for password login
        private Dictionary<string, string> _authorizedAccounts = new Dictionary<string, string>();

        private AuthorizedKeysStore _authorizedKeysStore = new AuthorizedKeysStore();

        private KnownHostStore _knownHostsStore = new KnownHostStore();

        private int _pinCodeAuthFailures = 0;
        private int _pinCodeAuthSuccesses = 0;

        private readonly int PinCodeForbidCounts = 10;

        public PinCodeAuthenticator(IClusterOperations core, ISKvmSystemManager systemManager , ISKvmSettings skvmSettings)
            : base(core , systemManager, skvmSettings, KeyParameterSets.UsersKeyParameters)
        {
            _core = core;
            _systemManager = systemManager;
            _skvmSettings = skvmSettings;
        }

        public override void RefreshSecurityState()
        {
            base.RefreshSecurityState();

            lock (_authorizedAccountsLock)
            {
                _authorizedAccounts.Clear();
                _authorizedAccounts.Add(USERNAME_SD, string.Empty);
                if (!IsSecurityLocked())
                {
                    _pinCodeAuthFailures = 0;
                }
            }
            lock (_userAuthLock)
            {
                _userAuthAccount = new Tuple<string, string>(USERNAME_MD, string.Empty);
            }
            _authorizedKeysStore.Build();
            _authorizedKeysStore.Load(KeyPathManager.GetAuthorizedKeysFilePath());

            Logger.LogDebug(StringResources.GetString1462());

            _knownHostsStore.Clear();
            _knownHostsStore.LoadFile(KeyPathManager.GetKnownHostsFilePath());
        }

        #region User Authentication

        private string GenerateDefinedSingleDisplayPwd()
        {
            string modelName = _systemManager.ModelName;
            if (modelName.Length > 4 && modelName.StartsWith(StringResources.GetString1440(), StringComparison.OrdinalIgnoreCase))
            {
                modelName = modelName.Substring(4);
            }
            string serviceTag = _systemManager.ServiceTag;
            if (serviceTag.Length > 7)
            {
                serviceTag = serviceTag.Substring(0, 7);
            }
            string serialNumbr = string.Empty;
            int num;
            if (int.TryParse(_systemManager.SerialNumber, out num))
            {
                var stringBuilder = new System.Text.StringBuilder();
                foreach (byte b in BitConverter.GetBytes(num))
                {
                    stringBuilder.Append(b.ToString(StringResources.GetString118()));
                }
                serialNumbr = stringBuilder.ToString();
            }
            return Sha256Hasher.ComputeSha256Hex(modelName.Trim() + serviceTag.Trim() + serialNumbr.Trim());
        }

        private string GenerateDefinedMultipleDisplayPwd()
        {
            return RandomText.CreateRandomStringFromSet(6);
        }

        public void SetPinCode(string pinCode)
        {
            if (string.IsNullOrEmpty(pinCode))
            {
                Logger.LogDebug(StringResources.GetString1463());
                ClearPinCode();
                return;
            }
            Logger.LogDebug(StringResources.GetString1464());
            EnsurePinCode(pinCode);
        }

        private void EnsurePinCode(string pinCode = null)
        {
            lock (_authorizedAccountsLock)
            {
                if (_authorizedAccounts.ContainsKey(USERNAME_MD))
                {
                    return;
                }
                _authorizedAccounts.Add(USERNAME_MD, string.IsNullOrEmpty(pinCode) ? GenerateDefinedMultipleDisplayPwd() : pinCode);
                _pinCodeAuthSuccesses = 0;
            }
        }

        private void ClearPinCode()
        {
            lock (_authorizedAccountsLock)
            {
                if (_authorizedAccounts.ContainsKey(USERNAME_MD))
                {
                    _authorizedAccounts.Remove(USERNAME_MD);
                }
            }
        }

        public override void RegenerateKeys()
        {
            Logger.LogDebug(StringResources.GetString1465());
            base.RegenerateKeys();
            _knownHostsStore.Clear();
            _authorizedKeysStore.Build();
            _knownHostsStore.SaveToFile(KeyPathManager.GetKnownHostsFilePath());
            _authorizedKeysStore.Save(KeyPathManager.GetAuthorizedKeysFilePath());
        }

        public void OnRemoteClientIdsByPinCode(List<string> remoteClientIds)
        {
            if (remoteClientIds == null || remoteClientIds.Count == 0)
            {
                return;
            }
            List<string> logClientIds = remoteClientIds.ConvertAll(clientId => Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
            Logger.LogDebug(StringResources.GetString1466() + string.Join(StringResources.GetString136(), logClientIds));
            _knownHostsStore.RemoveClients(remoteClientIds);
            _authorizedKeysStore.OnRemoteClientIds(remoteClientIds);
            _knownHostsStore.SaveToFile(KeyPathManager.GetKnownHostsFilePath());
            _authorizedKeysStore.Save(KeyPathManager.GetAuthorizedKeysFilePath());
        }

        public override void ApplySetup(SetupType setupType)
        {
            if (setupType == SetupType.SingleDisplay || setupType == SetupType.Pbp)
            {
                SaveKeyPair(USERNAME_SD, string.Empty);
            }
            else
            {
                SaveKeyPair(USERNAME_MD, string.Empty);
            }
        }

        public override void SaveKeyPair(string username, string password)
        {
            lock (_userAuthLock)
            {
                if (username.Equals(USERNAME_SD) || username.Equals(USERNAME_MD))
                {
                    _userAuthAccount = new Tuple<string, string>(username, password);
                }
            }
        }

        public override Tuple<string, string> GetKeyPair()
        {
            lock (_userAuthLock)
            {
                if (string.IsNullOrEmpty(_userAuthAccount.Item1))
                {
                    return new Tuple<string, string>(String.Empty, String.Empty);
                }
                if (_userAuthAccount.Item1.Equals(USERNAME_SD))
                {
                    return new Tuple<string, string>(USERNAME_SD, GenerateDefinedSingleDisplayPwd());
                }
                return new Tuple<string, string>(_userAuthAccount.Item1, _userAuthAccount.Item2);
            }
        }

        public override bool TryVerifyKey(string username, string password)
        {
            bool verified = false;
            string expectedPassword = StringResources.GetString21();
            bool emptyPwd = string.IsNullOrEmpty(password);
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }
            lock (_authorizedAccountsLock)
            {
                if (_authorizedAccounts.TryGetValue(username, out expectedPassword))
                {
                    if (username.Equals(USERNAME_MD))
                    {
                        var hashedPwd = Sha256Hasher.ComputeSha256Hex(VelbeBex.Utils.CommonUtils.GetHex_5(expectedPassword));
                        if (!string.IsNullOrEmpty(hashedPwd) && hashedPwd.Equals(password))
                        {
                            verified = true;
                        }
                        else
                        {
                            verified = false;
                        }
                    }
                    else if (username.Equals(USERNAME_SD))
                    {
                        expectedPassword = GenerateDefinedSingleDisplayPwd();
                        if (!string.IsNullOrEmpty(expectedPassword) && expectedPassword.Equals(password))
                        {
                            verified = true;
                        }
                        else
                        {
                            verified = false;
                        }
                    }
                }

                if (username.Equals(USERNAME_MD))
                {
                    if (IsSecurityLocked())
                    {
                        NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.ForbidPinCode, _skvmSettings.SecurityLockFeatureTime));
                        return verified;
                    }

                    if (emptyPwd)
                    {
                        // 查询配对码
                        ClearPinCode();
                        EnsurePinCode();
                        if (_authorizedAccounts.TryGetValue(USERNAME_MD, out expectedPassword) && !string.IsNullOrEmpty(expectedPassword))
                        {
                            Logger.LogDebug(StringResources.GetString1467());
                            NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.ShowPinCode, expectedPassword));
                        }
                        return verified;
                    }

                    if (verified)
                    {
                        _pinCodeAuthSuccesses++;
                        _pinCodeAuthFailures = 0;
                    }
                    else
                    {
                        _pinCodeAuthSuccesses = 0;
                        _pinCodeAuthFailures++;
                    }

                    if (verified)
                    {
                        if (_pinCodeAuthSuccesses == 1)
                        {
                            return verified;
                        }
                        ClearPinCode();
                        NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.HidePinCode));
                        return verified;
                    }

                    // 配对码错误累计
                    bool verifyOverCount = VerifyPinCodeOverCountFail();
                    if (verifyOverCount)
                    {
                        ClearPinCode();
                        NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.ForbidPinCode, _skvmSettings.SecurityLockFeatureTime));
                        return verified;
                    }

                    ClearPinCode();
                    EnsurePinCode();
                    if (_authorizedAccounts.TryGetValue(USERNAME_MD, out expectedPassword) && !string.IsNullOrEmpty(expectedPassword))
                    {
                        Logger.LogDebug(StringResources.GetString1468());
                        NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.ShowPinCode, expectedPassword));
                    }
                }
            }
            return verified;
        }

        private bool VerifyPinCodeOverCountFail()
        {
            if (_pinCodeAuthFailures < PinCodeForbidCounts)
            {
                return false;
            }
            // 一天后才能刷新密码
            DateTime forbidTip = DateTime.Now.AddDays(1);
            this.ApplySecurityLock(this, forbidTip);
            return true;
        }

        #endregion

        #region Client Authentication

        public override bool VerifyHostKey(string usernameAndIP, string identity, string identityBase64)
        {
            string publicKeyID = StringResources.GetString21();
            var result = _authorizedKeysStore.TryGetIdentity(identity, identityBase64, ref publicKeyID);
            return result ;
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
            Logger.LogDebug(StringResources.GetString1469() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
            BaseClusterCommand clusterCommand = BaseCommandFactory.BuildSshCopyId(GetIdentityText() , _core.GetLocalClient().ClientId, allKnownHost);
            BaseClusterCommand response = _core.SendAndWaitResponse(clientId, clusterCommand);
            if (response != null && response.Type == BaseClusterCommand.Types.Type.SshCopyIdResponse)
            {
                Logger.LogDebug(StringResources.GetString1470() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
                SaveAndReloadAsAuthorizedKeys(response.SshCopyIdResponse.DestIdentities);
            }
            else
            {
                Logger.LogError(StringResources.GetString1471() + clusterCommand.Id + StringResources.GetString1472() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
            }
        }

        private string GetIdentityText()
        {
            GetAuthorizeUserAgent();
            var clientRsaKeyFile = new IdentityKeyFile(KeyInitializer.GetKeyParameters(), KeyInitializer.GetPrivateKey(false), _core.GetLocalClient().ClientId);
            var clientMachineKeyFile = new IdentityKeyFile(KeyInitializer.GetKeyParameters(), KeyInitializer.LoadKey(KeyPathManager.GetMachineKeyFilePath()), _core.GetLocalClient().ClientId);
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine(clientRsaKeyFile.ToString());
            stringBuilder.AppendLine(clientMachineKeyFile.ToString());
            return stringBuilder.ToString();
        }

        private string GetAuthorizeUserAgent()
        {
            System.Text.StringBuilder authorizeUserAgent = new System.Text.StringBuilder();
            string domain = Environment.UserDomainName;
            string userName = Environment.UserName;
            string machineName = Environment.MachineName;
            if (!string.IsNullOrEmpty(domain) && !domain.Equals(machineName))
            {
                authorizeUserAgent.Append(domain);
                authorizeUserAgent.Append(StringResources.GetString144());
            }
            authorizeUserAgent.Append(userName);
            authorizeUserAgent.Append(StringResources.GetString248());
            authorizeUserAgent.Append(machineName);
            return authorizeUserAgent.ToString();
        }

        private void SaveAndReloadAsAuthorizedKeys(string destNodeIdentities)
        {
            try
            {
                var clientKeyFiles = new List<IdentityKeyFile>();
                StringReader strReader = new StringReader(destNodeIdentities); 
                while (strReader.Peek() > 0)
                {
                    string identityLine = strReader.ReadLine();
                    if (!string.IsNullOrWhiteSpace(identityLine))
                    {
                        clientKeyFiles.Add(new IdentityKeyFile(identityLine));
                    }
                }
                Logger.LogDebug(StringResources.GetString1473() + clientKeyFiles.Count + StringResources.GetString1474());
                _authorizedKeysStore.BuildFromIdentityKeyFiles(clientKeyFiles);
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString1475());
            }
            _authorizedKeysStore.Save(KeyPathManager.GetAuthorizedKeysFilePath());
        }

        #endregion

        #region Server HostKeys

        public override BaseClusterCommand CreateCommand(ulong sequenceId, string sshAuthorizedKeys)
        {
            Logger.LogDebug(StringResources.GetString1476() + sequenceId);

            SaveAndReloadAsAuthorizedKeys(sshAuthorizedKeys);

            return BaseCommandFactory.BuildSecuritySettings(sequenceId, GetIdentityText());
        }

        public override void SendCommand(string srcClientId, string sshAuthorizedKeys, BaseClusterCommand clusterCommand)
        {
            Logger.LogDebug(StringResources.GetString1477() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, srcClientId) }));
            var remoteClientIds = _core.GetCluster().GetRemoteClientIds();
            foreach (var remoteId in remoteClientIds)
            {
                if (remoteId.Equals(srcClientId))
                {
                    continue;
                }
                SyncSecuritySettings(remoteId, sshAuthorizedKeys);
            }
            _core.SendClusterCommand(srcClientId, clusterCommand);
        }

        private void SyncSecuritySettings(string remoteClientId, string sshAuthorizedKeys)
        {
            Logger.LogDebug(StringResources.GetString1478() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, remoteClientId) }));
            BaseClusterCommand clusterCommand = BaseCommandFactory.BuildSshCopyId(sshAuthorizedKeys, _core.GetLocalClient().ClientId , false);
            BaseClusterCommand response = _core.SendAndWaitResponse(remoteClientId, clusterCommand);
            if (response == null || response.Type != BaseClusterCommand.Types.Type.SshCopyIdResponse)
            {
                Logger.LogError(StringResources.GetString1479() + clusterCommand.Id + StringResources.GetString1480() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, remoteClientId) }));
            }
        }

        #endregion

        #region SSH Known Host Keys

        public override bool TrustHostKey(string host, int port, string keyName, byte[] fingerPrint)
        {
            return _knownHostsStore.ContainsHostKey(host, port, keyName, Convert.ToBase64String(fingerPrint));
        }
        
        public override void SetClusterEnabled(string clientId, bool allKnownHost)
        {
            Logger.LogDebug(StringResources.GetString1481() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
            BaseClusterCommand clusterCommand = BaseCommandFactory.BuildSshKeyScan(GetKnownHost() , _core.GetLocalClient().ClientId, allKnownHost);
            BaseClusterCommand response = null;
            int trytimes = 3;
            while (trytimes > 0)
            {
                trytimes--;
                response = _core.SendAndWaitResponse(clientId, clusterCommand);
                if (response != null && response.Type == BaseClusterCommand.Types.Type.SshKeyScanResponse)
                {
                    Logger.LogDebug(StringResources.GetString1482() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
                    SaveAndReloadAsKnownHosts(response.SshKeyScanResponse.DestKnownHosts);
                    break;
                }
                Logger.LogError(StringResources.GetString1483() + clusterCommand.Id + StringResources.GetString1480() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, clientId) }));
                System.Threading.Thread.Sleep(50);
            }
        }

        private string GetKnownHost()
        {
            var peerEp = _core.GetLocalClient().PreferredEp;
            if (peerEp == null)
            {
                return null;
            }
            var clientHostKeyFile = new KnownHostEntry(peerEp.Address.ToString(), peerEp.Port, KeyInitializer.GetKeyParameters(), KeyInitializer.GetPublicKey(false), _core.GetLocalClient().ClientId);
            var clientHostKeyFileForMachineKey = new KnownHostEntry(peerEp.Address.ToString(), peerEp.Port, KeyInitializer.GetKeyParameters(), KeyInitializer.LoadKey(KeyPathManager.GetMachinePublicKeyFilePath()), _core.GetLocalClient().ClientId);
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine(clientHostKeyFile.ToString());
            stringBuilder.Append(clientHostKeyFileForMachineKey.ToString());
            return stringBuilder.ToString();
        }

        private void SaveAndReloadAsKnownHosts(string destNodeKnownHosts)
        {
            try
            {
                var clientHostKeyFiles = new List<KnownHostEntry>();
                StringReader strReader = new StringReader(destNodeKnownHosts);
                while (strReader.Peek() > 0)
                {
                    string knownHost = strReader.ReadLine();
                    if (!string.IsNullOrWhiteSpace(knownHost))
                    {
                        clientHostKeyFiles.Add(new KnownHostEntry(knownHost));
                    }
                }
                var debugHosts = this.ToHostnameList(clientHostKeyFiles);
                Logger.LogDebug(StringResources.GetString1473() + clientHostKeyFiles.Count + StringResources.GetString1484() + string.Join(',', debugHosts));
                _knownHostsStore.RemoveClients(clientHostKeyFiles);
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString454());
            }
            _knownHostsStore.SaveToFile(KeyPathManager.GetKnownHostsFilePath());
        }
        public override BaseClusterCommand CreateKeyScanCommand(ulong sequenceId, CommandSshKeyScan commandSshKeyScan)
        {
            Logger.LogDebug(StringResources.GetString1485() + sequenceId);

            SaveAndReloadAsKnownHosts(commandSshKeyScan.SourceKnownHosts);

            var knownHost = new System.Text.StringBuilder();
            knownHost.AppendLine(GetKnownHost());
            if (commandSshKeyScan.RequestScanAll)
            {
                knownHost.AppendLine(GetScanKnownHostForPeers(commandSshKeyScan.SourceClientId));
            }
            return BaseCommandFactory.BuildSshKeyScan(sequenceId, knownHost.ToString());
        }

        private string GetScanKnownHostForPeers(string exceptClientId)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var remoteClientIds = _core.GetCluster().GetRemoteClientIds();
            foreach (var remoteId in remoteClientIds)
            {
                if (remoteId.Equals(exceptClientId))
                {
                    continue;
                }
                RemoteClient remoteClient = _core.GetCluster().GetRemote(remoteId);
                if (remoteClient == null)
                {
                    continue;
                }
                List<KnownHostEntry> knownHostKeyFilesForPeerClient = _knownHostsStore.FindByHostnamePrefix(remoteClient.Ep.Address.ToString());
                var debugHosts = this.ToHostnameList(knownHostKeyFilesForPeerClient);
                Logger.LogDebug(StringResources.GetString1486() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, remoteId) }) + StringResources.GetString1420() + string.Join(',', debugHosts));
                foreach (var identity in knownHostKeyFilesForPeerClient)
                {
                    stringBuilder.AppendLine(identity.ToString());
                }
            }
            return stringBuilder.ToString();
        }

        private List<string> ToHostnameList(List<KnownHostEntry> knownHostKeyFilesForPeerClient)
        {
            var hostnameList = new List<string>();
            foreach (KnownHostEntry hostKeyFile in knownHostKeyFilesForPeerClient)
            {
                string[] arr = hostKeyFile.Hostname.Split(StringResources.GetString244(), StringSplitOptions.None);
                char[] charsToTrim = { '[', ']' };
                if (arr.Length >= 2 && System.Net.IPEndPoint.TryParse(arr[0].Trim(charsToTrim) + StringResources.GetString244() + arr[1], out var ipEndPoint))
                {
                    hostnameList.Add(Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(ipEndPoint) }));
                }
                else if (System.Net.IPEndPoint.TryParse(arr[0].Trim(charsToTrim), out var pureEndPoint))
                {
                    hostnameList.Add(Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.IP, pureEndPoint.Address.ToString()) }));
                }
                else
                {
                    hostnameList.Add(Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.HostName, arr[0].Trim(charsToTrim)) }));
                }
            }
            return hostnameList;
        }

        #endregion

        public override void StartSecurityLock(DateTime nextReloadPinCodeTime)
        {
            base.StartSecurityLock(nextReloadPinCodeTime);
        }
        
        public override void ReleaseSecurityLock()
        {
            base.ReleaseSecurityLock();
            lock (_authorizedAccountsLock)
            {
                _pinCodeAuthFailures = 0;
            }
        }

        public override void StopAndClearKeys()
        {
            base.StopAndClearKeys();

            _authorizedKeysStore.Save(KeyPathManager.GetAuthorizedKeysFilePath());
            _knownHostsStore.SaveToFile(KeyPathManager.GetKnownHostsFilePath());
            NotifyUi(new SKvmSecurityForUi(SKvmSecurityForUi.SecurityAction.HidePinCode));
        }
    }
}
