using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using App.Cluster;
using App.Connection;
using App.Resume;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.FileTransfer;
using VelbeBex.Net;
using VelbeBex.Service;
using VelbeBex.Utils;

namespace VelbeBex
{
    /// <summary>
    /// The desktop program's network KVM: one desktop core (CoreServiceImpl) made by Initialize
    /// from the program's settings and system manager, and what the UI calls on it. The core's
    /// events come out here; its work is the core's.
    /// </summary>
    public class SKvmControl
    {
        private static readonly object _padlock = new object();
        private static SKvmControl _instance;

        private readonly CoreServiceImpl _core;
        private readonly SKvmSystemManager _systemManager;
        private readonly ISKvmSettings _settings;
        /// <summary>
        /// The link to the input service (it injects input on the secure desktop). The service is
        /// not part of this program, so nothing hands one in: the core injects input itself.
        /// </summary>
        private IShareMouseServiceConnection _serviceConnection;

        public event EventHandler<SKvmStatusForUi> StatusUpdated;
        /// <summary>Raised with each status of the cluster, as StatusUpdated is.</summary>
        public event EventHandler<SKvmStatusForUi> ClusterStatusUpdated;
        public event EventHandler<SKvmSecurityForUi> SecurityUpdated;
        public event EventHandler<SKvmServiceStatusForUi> ServiceStatusUpdated;
        public event EventHandler<SKvmStatusForUi> Identify;
        public event EventHandler<string> Notified;
        public event EventHandler Started;
        public event EventHandler Stopped;
        /// <summary>The cluster's hotkeys changed: the program takes them as its own.</summary>
        public event EventHandler<List<HotkeyInfo>> HotkeyChanged;
        public event EventHandler<SKvmFileDownloadForUi> FileDownloading;
        public event EventHandler<SKvmFileOverwritePromptArg> FileOverwritePrompt;

        /// <summary>
        /// Only the first call makes the core; later calls keep it.
        /// </summary>
        public static void Initialize(ISKvmSettings settings, SKvmSystemManager systemManager)
        {
            lock (_padlock)
            {
                _instance ??= new SKvmControl(settings, systemManager);
            }
        }

        /// <summary>
        /// Null before Initialize.
        /// </summary>
        public static SKvmControl GetInstance()
        {
            lock (_padlock)
            {
                return _instance;
            }
        }

        private SKvmControl(ISKvmSettings settings, SKvmSystemManager systemManager)
        {
            _settings = settings;
            _systemManager = systemManager;
            _core = new CoreServiceImpl(settings, systemManager);
            _core.CheckPrivacyFlag(settings);
            _core.StatusUpdated += (s, status) =>
            {
                StatusUpdated?.Invoke(this, status);
                ClusterStatusUpdated?.Invoke(this, status);
            };
            _core.SecurityUpdated += (s, e) => SecurityUpdated?.Invoke(this, e);
            _core.Identify += (s, e) => Identify?.Invoke(this, e);
            _core.Notified += (s, e) => Notified?.Invoke(this, e);
            _core.Started += (s, e) => Started?.Invoke(this, e);
            _core.Stopped += (s, e) => Stopped?.Invoke(this, e);
            _core.HotkeyChanged += (s, e) => HotkeyChanged?.Invoke(this, e);
            var downloads = _core.GetDownloadManager();
            downloads.Downloading += (s, e) => FileDownloading?.Invoke(this, e);
            downloads.OverwritePrompt += (s, e) => FileOverwritePrompt?.Invoke(this, e);
        }

        public void Start()
        {
            _core.Start();
            StartServiceConnection();
        }

        public void Stop()
        {
            StopServiceConnection();
            _core.Stop();
        }

        public bool IsRunning() => _core.Running;

        /// <summary>
        /// Some other member of the cluster is linked now.
        /// </summary>
        public bool IsOnline() => IsRunning() && _core.IsCurrentClusterOnline();

        public void UpdateUI() => _core.UpdateUI();

        public SKvmStatusForUi GetStatus() => _core.GetStatus();

        public SKvmSetup GetSetup() => GetStatus().Setup;

        public string GetCurrentClusterName() => GetStatus().ClusterName;

        /// <summary>
        /// This PC's address on the network it is reached on; before a start, the first network
        /// that is up. Null without a network.
        /// </summary>
        public IPAddress GetLocalClientIP()
        {
            IPEndPoint ep = IsRunning() ? _core.GetLocal()?.PreferredEp : null;
            return ep?.Address ?? NetworkUtils.GetInstance().GetAvailableNetworks().FirstOrDefault()?.IpAddress;
        }

        /// <summary>
        /// Connects to the PC at address; a failure is thrown (ConnectAuthFailedException when
        /// the PC asks for its PIN, which it shows then).
        /// </summary>
        public void NewConnect(IPAddress address, SKvmSetup setup)
        {
            var e = NewConnect(address, setup, string.Empty, true, true, false, false, string.Empty);
            if (e != null)
            {
                throw e;
            }
        }

        /// <summary>
        /// Connects to the PC at address signing in with the PIN it shows (empty: asks it to show
        /// one; null: keeps the sign-in of the last connect). The failure is returned, null on
        /// success. A resume links to the member clientId again; a known host needs no PIN.
        /// </summary>
        public Exception NewConnect(IPAddress address, SKvmSetup setup, string pin, bool isUserActive, bool inviteClientFlag, bool isResume, bool isKnownHost, string clientId)
        {
            if (!IsRunning())
            {
                return new SKvmException.ClientOfflineException();
            }
            if (pin != null)
            {
                string password = pin.Length == 0 ? string.Empty : Sha256Hasher.ComputeSha256Hex(CommonUtils.GetHex_5(pin));
                _core.GetSecurityManager().SaveKeyPair(SecurityBase.USERNAME_MD, password);
            }
            var ep = new IPEndPoint(address, _core.NetworkPort);
            return _core.Connect(ep, ToSetupType(setup), isUserActive, inviteClientFlag, null, isResume, isKnownHost, clientId ?? string.Empty);
        }

        /// <summary>
        /// Links again to a member of the cluster; the failure is returned, null on success.
        /// </summary>
        public Exception Reconnect(string clientId, bool isUserActive, bool inviteClientFlag) =>
            _core.Reconnect(clientId, isUserActive, inviteClientFlag);

        /// <summary>
        /// KeepCurrentHostMode and the setups that name none keep the cluster's own setup, or
        /// multiple displays when there is none yet.
        /// </summary>
        internal SetupType ToSetupType(SKvmSetup setup)
        {
            switch (setup)
            {
                case SKvmSetup.SingleDisplay:
                    return SetupType.SingleDisplay;
                case SKvmSetup.MultipleDisplays:
                    return SetupType.MultipleDisplays;
                default:
                    var current = _core.GetCluster()?.Setup ?? SetupType.Invalid;
                    return current == SetupType.Invalid || current == SetupType.Offline ? SetupType.MultipleDisplays : current;
            }
        }

        public void Disconnect(string clientId) => _core.Disconnect(clientId);

        public void DisconnectSelf()
        {
            if (IsRunning())
                _core.DisconnectSelf();
        }

        public void Leave(string clientId) => _core.Leave(clientId);

        /// <summary>
        /// Leaves the cluster and forgets it among the recent ones.
        /// </summary>
        public void RemoveCurrentCluster()
        {
            var cluster = _core.GetCluster();
            if (cluster == null)
                return;
            string clusterId = cluster.ClusterId;
            _core.Leave(cluster.Local.ClientId);
            _settings.RecentClusterManager?.RecClusterRemoveClusterWithId(clusterId);
        }

        /// <summary>
        /// The two members change places in the arrangement, which the peers are sent.
        /// </summary>
        public void Swap(string clientId1, string clientId2)
        {
            var cluster = _core.GetCluster();
            if (cluster == null)
                return;
            lock (SyncLocks.CLUSTER)
            {
                cluster.SwapArrangement(clientId1, clientId2);
            }
            _core.SyncAll();
            _core.UpdateBoundary();
            _core.UpdateUI();
        }

        /// <summary>
        /// Every member shows its number on its screens.
        /// </summary>
        public void SendIdentify()
        {
            var cluster = _core.GetCluster();
            if (!IsRunning() || cluster == null)
                return;
            _core.HandleIdentify();
            foreach (var clientId in cluster.GetRemoteClientIds())
            {
                _core.Send(clientId, new BaseClusterCommand { Type = BaseClusterCommand.Types.Type.Identify, Identify = new CommandIdentify() });
            }
        }

        public void SyncSingleDisplayPositions() => _core.SyncSingleDisplayPositions();

        /// <summary>
        /// Looks for the PCs running the network KVM on the network interfaceId (null or unknown:
        /// every network): the report as answers come in through found, and whole at the end.
        /// Null when not running.
        /// </summary>
        public Task<DiscoveryReport> Scan(string interfaceId, DiscoveryReportHandler found, CancellationToken ct) =>
            IsRunning() ? _core.Discovery.ScanAll(interfaceId, found, ct) : Task.FromResult<DiscoveryReport>(null);

        /// <summary>The recent clusters as the program keeps them (null when it keeps none).</summary>
        public IDisplayRecentClusterManager RecentClusterManager => _settings.RecentClusterManager;

        /// <summary>
        /// The settings window's auto connect and content transfer of a recent cluster: the
        /// running cluster takes them when it is that cluster, and its peers are sent them.
        /// </summary>
        public void SetClusterSwitches(string clusterId, bool autoConnect, bool contentTransfer) =>
            _core.SetClusterSwitches(clusterId, autoConnect, contentTransfer);

        /// <summary>
        /// The PIN this PC shows: a peer signs in with it once.
        /// </summary>
        public void SetConnectPinCode(string pin) => (_core.GetSecurityManager() as PinCodeAuthenticator)?.SetPinCode(pin);

        public void ResetConnectPinCode() => SetConnectPinCode(null);

        public void CancelAllDownload() => _core.GetDownloadManager().CancelAllRequests();

        /// <summary>
        /// The UI cancels one file of a download.
        /// </summary>
        public void OnDownloadProgressChangedFromUI(object sender, SKvmFileNotifyFromUI e)
        {
            if (e?.Status == SKvmFileDownloadForUi.DownloadStatus.Canceled)
                _core.GetDownloadManager().CancelRequest(e.RequestId, e.Host, e.SrcPath, e.DestPath);
        }

        public void StartListen() => _core.StartListen();

        public void StopListen() => _core.StopListen();

        public void Suspend() => _core.Suspend();

        public void Resume() => _core.Resume();

        public void RenewSecurityKeys() => _core.RenewSecurityKeys();

        public void CancelResume() => _core.CancelResume();

        public void CancelAutoConnectSingleDisplay() => _core.CancelAutoConnectSingleDisplay();

        /// <summary>
        /// Links again to the recent clusters on the given network: PCs sharing this monitor in
        /// PbP are looked for on the network, the others resumed through the resume manager as after
        /// a wake from sleep (PowerStateResume, which the machine takes from outside).
        /// Null when not running.
        /// </summary>
        public async Task<AutoConnectResult> ResumeAllRecentClustersWithInterface(string networkInterfaceId, CancellationToken ct)
        {
            if (!IsRunning())
                return null;
            if (_systemManager.PbpLayoutCount > 1)
                return await _core.AutoConnectSingleDisplay(networkInterfaceId, ct);
            var resume = ResumeManager.GetInstance()?.ConnectAsync(new Input(Transition.PowerStateResume, networkInterfaceId, _systemManager.MonitorId, ct));
            return resume == null ? null : await resume;
        }

        /// <summary>
        /// Starts the link to the input service, when there is one, and tells the UI its state.
        /// </summary>
        public void StartServiceConnection()
        {
            if (_serviceConnection == null)
                return;
            _serviceConnection.Start();
            ServiceStatusUpdated?.Invoke(this, _serviceConnection.GetStatus());
        }

        public void StopServiceConnection()
        {
            if (_serviceConnection == null)
                return;
            _serviceConnection.Stop();
            ServiceStatusUpdated?.Invoke(this, _serviceConnection.GetStatus());
        }
    }
}
