using System.Net;
using App.Connection;
using App.Resume;
using Resources;
using VelbeBex;
using VelbeBex.Clipboard;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.FileTransfer;
using VelbeBex.FileTransfer.Download;
using VelbeBex.Net;
using VelbeBex.Net.Ssh;
using static VelbeBex.Common.SKvmException;

namespace App.Cluster
{
    /// <summary>
    /// The desktop core (SKvmCore is its other name): the logon core's cluster, connections and
    /// input sharing, plus what the desktop program adds on top, resume by MultiDisplayResumer
    /// and SingleDisplayAutoConnector among it. What creates and starts it is the desktop
    /// program's (SKvmControl).
    /// The desktop pairs by PIN (PinCodeAuthenticator; the logon core's MachineLevelAuthenticator
    /// holds the machine's key), serves and fetches dropped files over SFTP on the
    /// content-transfer port, resumes recent clusters (ResumeManager) and debounces the UI's
    /// status (ActionDebouncer).
    /// </summary>
    internal class CoreServiceImpl : SKvmLogonCore
    {
        private SingleDisplayAutoConnector _singleDisplayAutoConnector;

        public CoreServiceImpl(ISKvmSettings settings, SKvmSystemManager systemManager) : base(settings, systemManager)
        {
        }

        /// <summary>
        /// After a peer's state or data has been applied: the screen edges follow the new
        /// members and positions, the content transfer the cluster's setting.
        /// </summary>
        public void RefreshState()
        {
            UpdateBoundary();
            ApplyContentTransfer();
        }

        /// <summary>
        /// The settings window switched auto connect or content transfer of a recent cluster:
        /// when it is the cluster this PC is in, the running cluster takes both and the peers are
        /// sent them.
        /// </summary>
        public void SetClusterSwitches(string clusterId, bool autoConnect, bool contentTransfer)
        {
            lock (SyncLocks.CLUSTER)
            {
                var cluster = GetCluster();
                if (cluster == null || !cluster.InCluster || cluster.ClusterId != clusterId)
                    return;
                cluster.AutoConnect = autoConnect;
                cluster.ContentTransferEnabled = contentTransfer;
            }
            ApplyContentTransfer();
            SyncData();
        }

        /// <summary>
        /// The recent clusters the program keeps (the settings' RecentClusterManager), the latest
        /// first: resume goes through them, and a peer's resume or recovery is checked against
        /// them.
        /// </summary>
        public override List<SkvmRecentCluster> GetRecentClusters() =>
            Settings.RecentClusterManager?.RecClusterGetRecentCluster() ?? base.GetRecentClusters();

        public override long getClusterTimestamp(string ClusterId) =>
            Settings.RecentClusterManager?.RecClustergetClusterTimestamp(ClusterId) ?? 0;

        public override bool isClientExsist(string clusterid, string Clientid) =>
            Settings.RecentClusterManager?.RecClusterIsClientIdExist(clusterid, Clientid) ?? false;

        public override void RemoveClusterWithId(string clusterId) =>
            Settings.RecentClusterManager?.RecClusterRemoveClusterWithId(clusterId);

        /// <summary>
        /// The cluster being resumed (with its members' new addresses) is kept on top of the
        /// recent ones.
        /// </summary>
        public override void LoadRecentCluster(SkvmRecentCluster targetMdrc)
        {
            var list = Settings.getRecentClusters();
            list.RemoveAll(c => c.ClusterId == targetMdrc.ClusterId);
            list.Insert(0, targetMdrc);
            Settings.setRecentClusters(list);
        }

        public void ShowNotification(string notificationKey)
        {
            RaiseNotification(notificationKey);
        }

        public IDownloadManager GetDownloadManager() => DownloadManager;

        public event EventHandler<List<HotkeyInfo>> HotkeyChanged;

        /// <summary>
        /// A peer's hotkeys (the usable ones) become the cluster's, and the program's.
        /// </summary>
        public override void TryToUpdateHotkeys(List<HotkeyInfo> hotkeyInfos)
        {
            lock (SyncLocks.CLUSTER)
            {
                foreach (var hotkeyInfo in hotkeyInfos)
                    GetCluster().SetHotkey(hotkeyInfo.HotkeyFunc, hotkeyInfo);
            }
            HotkeyChanged?.Invoke(this, hotkeyInfos);
        }

        protected override SecurityBase CreateSecurityManager(SKvmSystemManager systemManager, ISKvmSettings settings)
        {
            return new PinCodeAuthenticator(this, systemManager, settings);
        }

        protected override IDownloadManager CreateDownloadManager() => new SshDownloadManager(this);

        /// <summary>
        /// Peers sign in to the file server as they do to the links.
        /// </summary>
        protected override IDownloadServer CreateDownloadServer()
        {
            var server = new SshDownloadServer();
            server.Callback.Authenticate = e => DevTunnelsSshListener.Authenticate(GetSecurityManager(), e, IPAddress.None);
            return server;
        }

        /// <summary>
        /// The cluster's content-transfer setting switches the clipboard, the drag and the file
        /// transfer.
        /// </summary>
        protected override void OnStarting()
        {
            ApplyContentTransfer();
            ActionDebouncer.Initialize(this, UiTiming.UPDATE_UI_DEBOUNCE_MS);
            ActionDebouncer.GetInstance().Start2();
            ResumeManager.Initialize(this, Settings, Discovery, RemoteConnectionManager, NetworkPort);
        }

        /// <summary>
        /// The clipboard, the drag (off while suspended, until Resume) and the file transfer
        /// follow the cluster's content-transfer setting.
        /// </summary>
        private void ApplyContentTransfer()
        {
            bool contentTransfer;
            lock (SyncLocks.CLUSTER)
            {
                contentTransfer = GetCluster().ContentTransferEnabled;
            }
            WindowsClipboard.Enable = contentTransfer;
            DragHandler.Enable = contentTransfer && WindowsClipboard.Allow;
            if (contentTransfer)
            {
                DownloadServer.Start(ContentTransferPort);
                DownloadManager.Start(ContentTransferPort);
            }
            else
            {
                DownloadManager.Stop();
                DownloadServer.Stop();
            }
        }

        protected override void OnCleanup()
        {
            CancelAutoConnectSingleDisplay();
            ResumeManager.Shutdown();
            var debouncer = ActionDebouncer.GetInstance();
            if (debouncer != null)
            {
                debouncer.Stop2();
                ActionDebouncer.Shutdown();
            }
            DownloadManager.Stop();
            DownloadServer.Stop();
            DragHandler.Enable = false;
        }

        /// <summary>
        /// While running, status reaches the UI through the debouncer (one update per
        /// UiTiming.UPDATE_UI_DEBOUNCE_MS).
        /// </summary>
        public override void UpdateUI()
        {
            var debouncer = ActionDebouncer.GetInstance();
            if (debouncer != null)
                debouncer.Enqueue();
            else
                base.UpdateUI();
        }

        public override void DoUpdateUI()
        {
            base.UpdateUI();
        }

        /// <summary>
        /// A new link to the PC at address (on this machine's network port), queued behind the
        /// others; the failure is returned, null on success. A resume names the peer's client and
        /// cluster ids; without a cluster id the link is for this PC's cluster.
        /// </summary>
        public override Exception NewConnect(IPAddress address, SetupType setup, bool IsUserActive = false, bool InviteClientFlag = false, CancellationTokenSource cts = null, bool IsResume = false, string clientId = "", string clusterId = null)
        {
            return Connect(new IPEndPoint(address, NetworkPort), setup, IsUserActive, InviteClientFlag, cts, IsResume, false, clientId, clusterId);
        }

        public Exception Connect(IPEndPoint ep, SetupType setup, bool isUserActive, bool inviteClientFlag, CancellationTokenSource cts, bool isResume, bool isKnownHost, string clientId, string clusterId = null)
        {
            long timestamp;
            lock (SyncLocks.CLUSTER)
            {
                clusterId = clusterId ?? GetCluster().ClusterId;
                timestamp = GetCluster().ClusterTimestamp;
            }
            var task = RemoteConnectionManager.EnqueueNewConnectTask(ep, setup, clusterId, timestamp, isUserActive, inviteClientFlag, cts, isResume, isKnownHost, clientId);
            return task == null ? new ConnectTimeoutException() : task.Result;
        }

        /// <summary>
        /// Links again to a member of the cluster at its last address, as a resume of it, or as an
        /// invite when inviteClientFlag is set; known hosts only, so no PIN is asked.
        /// </summary>
        public override Exception Reconnect(string clientId, bool IsUserActive = false, bool InviteClientFlag = false)
        {
            RemoteClient remote;
            SetupType setup;
            lock (SyncLocks.CLUSTER)
            {
                remote = GetCluster().GetRemote(clientId);
                setup = GetCluster().Setup;
            }
            if (remote?.Ep == null)
            {
                return new ClientNotExistException();
            }
            return Connect(remote.Ep, setup, IsUserActive, InviteClientFlag, null, !InviteClientFlag, true, clientId);
        }

        public override void CancelResume()
        {
            ResumeManager.GetInstance()?.CancelResume();
        }

        /// <summary>
        /// Looks for the other PCs on this monitor (same monitor, PbP) on the given network and
        /// invites them.
        /// </summary>
        public Task<AutoConnectResult> AutoConnectSingleDisplay(string networkInterfaceId, CancellationToken ct)
        {
            _singleDisplayAutoConnector = new SingleDisplayAutoConnector(this, Discovery, RemoteConnectionManager, SystemManager, networkInterfaceId, NetworkPort);
            return _singleDisplayAutoConnector.Start(ct);
        }

        public void CancelAutoConnectSingleDisplay()
        {
            _singleDisplayAutoConnector?.Cancel();
            _singleDisplayAutoConnector = null;
        }
    }
}
