/*
 * Runs input sharing for the logon session. Start checks the ports, builds a fresh cluster around
 * the local client and routes cluster and system events to ClusterEventHandler. It then starts
 * security, the input hooks, the listener and, unless security is locked, discovery. Stop and a
 * failed Start both undo this through Cleanup. Hooked keys and mouse moves come back through
 * RedirectKeyToActive, RedirectMouseToActive and the ChangeActive paths, which turn them into
 * cluster commands for the active client. Almost all reads and writes of the shared Cluster happen
 * under SyncLocks.CLUSTER, and UI status goes out through StatusUpdated after connection or membership
 * changes.
 */
using VelbeBex.Clipboard;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.DragDrop;
using VelbeBex.FileTransfer;
using VelbeBex.Keyboard;
using VelbeBex.Mouse;
using VelbeBex.Net;
using VelbeBex.Net.Connect;
using VelbeBex.Net.Discovery;
using VelbeBex.Security;
using VelbeBex.Timestamp;
using VelbeBex.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static VelbeBex.Common.SKvmException;
using Keys = System.Windows.Forms.Keys;
using static ShareMouseUtility.KVM.RawMouseHooker;
using App.Cluster;
using App.Connection;
using App.Resume;

namespace VelbeBex
{
    /// <summary>
    /// Implements IClusterOperations so the hookers, handlers and managers built here can call back
    /// into it. One instance can go through several Start and Stop cycles: the objects made in the
    /// constructor are reused, and the cluster and request handlers are rebuilt on each Start.
    /// </summary>
    internal class SKvmLogonCore : IClusterOperations
    {
        /// <summary>
        /// Turns Windows Keys values into VirtualKey values for RedirectKeyToActive.
        /// VirtualKey.InvalidKey means the key has no mapping, and such keys are dropped.
        /// </summary>
        private readonly KeyMapper _keyMapper = new();
        /// <summary>
        /// Built with Enable set to false, so drag handling starts switched off. The same instance
        /// goes to SystemMouseHandler and ClusterCommandHandler, so a change to Enable affects both.
        /// </summary>
        private readonly RemoteDragIndicator _dragHandler;
        private readonly LocalMouseHooker _localMouseHooker;

        private readonly SystemMouseHandler _systemMouseHandler;
        private readonly LocalKeyboardHooker _localKeyboardHooker;
        private readonly LocalKeyboardHandler _localKeyboardHandler;
        private readonly ShareMouseUtility.KVM.RawMouseHooker _systemRawMouseHooker = new();//Hook global mouse in physical layer.
        /// <summary>
        /// Not readonly because HookKeyboardAndMouse replaces it with a new instance, built from
        /// the same hookers, when IsDisposed reports true.
        /// </summary>
        private Service.SystemMouseKeyboardHooker _systemMouseKeyboardHooker;

        /// <summary>
        /// Null until the first Start. Each Start replaces it with a new Cluster, so anything
        /// holding the value from GetCluster keeps the old object after a restart.
        /// </summary>
        private Common.Cluster _cluster;
        public IDisplayRecentClusterManager RecentClusterManager { get; private set; }
        private Net.IRemoteConnectionManager _remoteConnectionManager;
        private ClusterCommandHandler _remoteRequestHandler;
        private DiscoveryManager _discoveryManager;

        private ClusterEventHandler _internalEventsHandler;
        /// <summary>
        /// Set to true only at the end of a successful Start and to false in Stop. A Start that
        /// fails port checks or throws leaves it false.
        /// </summary>
        public bool Running { get; private set; }
        public event EventHandler<SKvmStatusForUi> StatusUpdated;
        public event EventHandler<SKvmSecurityForUi> SecurityUpdated;
        public event EventHandler Started;
        public event EventHandler Stopped;
        public event EventHandler<SKvmStatusForUi> Identify;
        public event EventHandler<string> Notified;
        public event EventHandler<NetworkItem> NetworkChanged;
        /// <summary>
        /// Holds the id of the first available network found by InitLocalClient, the same network
        /// used for the local PreferredEp.
        /// </summary>
        private string scanNetworkInterfaceId = null;
        private readonly SKvmSystemManager _systemManager;
        private readonly ISKvmSettings _settings;
        private readonly SecurityBase _securityManager;
        /// <summary>
        /// The file transfer of the desktop core; the logon core has none (null).
        /// </summary>
        protected readonly IDownloadManager DownloadManager;
        protected readonly IDownloadServer DownloadServer;


        /// <summary>
        /// Copied into Logger.IsPrivacyLog at each Start. CheckPrivacyFlag must therefore run
        /// before Start for a change to apply to that session's log.
        /// </summary>
        private bool _isPrivacyLog = false;
        /// <summary>
        /// Set by CheckPrivacyFlag only when the installer version does not have four dot-separated
        /// parts and the net-latency binary check passes.
        /// </summary>
        private bool _isCheckNetLatency = false;
        public bool IsCheckNetLatency
        {
            get { return _isCheckNetLatency; }
        }

        /// <summary>
        /// The three ports are read from settings at each Start. A settings change takes effect
        /// only at the next Start, and the getters show the values from the last Start.
        /// </summary>
        private int _networkPort;
        public int NetworkPort
        {
            get { return _networkPort; }
        }
        private int _networkWritePort;
        public int NetworkWritePort
        {
            get { return _networkWritePort; }
        }
        private int _contentTransferPort;
        public int ContentTransferPort
        {
            get { return _contentTransferPort; }
        }

        /// <summary>
        /// Builds the local input chain. Low-level hooks feed LocalMouseHooker and
        /// LocalKeyboardHooker, these feed SystemMouseHandler and LocalKeyboardHandler, and those
        /// handlers call back into this object. Nothing is hooked and no port is opened until
        /// Start.
        /// </summary>
        public SKvmLogonCore( ISKvmSettings settings, SKvmSystemManager systemManager)
        {
            _settings = settings;
            _systemManager = systemManager;

            // The security and connection managers are created once here and reused by every Start
            // and Stop, unlike the cluster and request handlers.
            _securityManager = CreateSecurityManager(_systemManager, _settings);
            DownloadManager = CreateDownloadManager();
            DownloadServer = CreateDownloadServer();
            _remoteConnectionManager = new RemoteConnectionManager(this, new RemoteConnectionManager.SshConnectionBuilder(), new JoinCommandHandler());

            _dragHandler = new RemoteDragIndicator(this, DownloadManager, DownloadServer)
            {
                Enable = false
            };
            _systemMouseHandler = new SystemMouseHandler(this, _dragHandler);
            _localMouseHooker = new LocalMouseHooker(_systemMouseHandler);

            _localKeyboardHandler = new LocalKeyboardHandler(this);
            _localKeyboardHooker = new LocalKeyboardHooker(_localKeyboardHandler, null);

            _systemMouseKeyboardHooker = new Service.SystemMouseKeyboardHooker(_localKeyboardHooker, _localMouseHooker, _systemRawMouseHooker);

            // Only sets where logs go. Logging itself begins with Logger.Start inside Start.
            Logger.SetLogFolder(settings.LogFolder);
            Logger.SetLogFilePrefix(settings.LogFilePrefix);
        }

        public void Start()
        {
            // A repeated Start is ignored, which keeps the listener, hooks and event subscriptions
            // from being set up twice.
            if (Running)
            {
                Logger.LogDebug("SKVM already started");
                return;
            }

            // The privacy flag is set before Logger.Start so that the first messages of the
            // session already use it.
            Logger.IsPrivacyLog = _isPrivacyLog;
            Logger.Start();

            _networkPort = _settings.NetworkPort;
            _networkWritePort = _settings.NetworkWritePort;
            _contentTransferPort = _settings.ContentTransferPort;

            // Bad ports end Start before any cluster, hook or socket work. Logging stops and the
            // method returns without throwing, so callers must check Running to learn the result.
            if (!CheckPortsAreValid())
            {
                Logger.Shutdown();
                return;
            }

            // The local client needs valid ports because its PreferredEp uses _networkPort.
            // InitLocalClient throws InvalidClusterException when the system client id setting is
            // blank, and that happens before the try block, so no Cleanup runs.
            _cluster = new Common.Cluster(InitLocalClient(), null, true);

             // Gives the new cluster a random name, the auto-connect and content-transfer flags
             // from settings, and the stored hotkeys.
             resetCluster();

            // Both handlers receive the new cluster, so they must be created after it and again on
            // every Start.
            _remoteRequestHandler = new ClusterCommandHandler(this, _cluster, _remoteConnectionManager, _dragHandler, DownloadManager, DownloadServer, _securityManager, null, _systemManager);
            _internalEventsHandler = new ClusterEventHandler(this, _cluster, _remoteConnectionManager, _remoteRequestHandler, _localKeyboardHandler, _systemMouseHandler, _systemManager, null);

            // From here on, changes to the active client, removed remotes and arrangement reach
            // ClusterEventHandler. These handlers are attached to the new cluster object made
            // above.
            _cluster.OnActiveClientChanged += _internalEventsHandler.OnActiveClusterChanged;
            _cluster.OnRemoteClientRemoved += _internalEventsHandler.OnRemoteClientRemoved;
            _cluster.OnArrangementChanged += _internalEventsHandler.OnArrangementChanged;

           
            // These subscriptions are added on every Start and removed again by Cleanup.
            _systemManager.Disconnect += _internalEventsHandler.OnSessionRefresh;
            _systemManager.DisplayChanged += _internalEventsHandler.OnDisplayChanged;
            _systemManager.UpdateAll += _internalEventsHandler.OnClusterRefreshed;
            _systemManager.NetworkChanged += OnNetworkChanged;

            var discoveryReportCollector = new DiscoveryReportStore();
            _discoveryManager = new DiscoveryManager(this, discoveryReportCollector);
            _discoveryManager.OnSecurityLockChanged += _securityManager.ApplySecurityLock;

            try
            {
                // Security starts before the hooks and the listener, so it is running before any
                // peer can connect.
                _securityManager.RefreshSecurityState();

                HookKeyboardAndMouse();

                // A listener that fails to bind becomes BindPortFailedException, so the catch
                // block below unwinds the partial start.
                if (!_remoteConnectionManager.StartListen(_networkPort))
                {
                    throw new BindPortFailedException();
                }

                // When security is locked, discovery is not started here. SecurityUnlock starts it
                // later.
                if(!_securityManager.IsSecurityLocked())
                {
                    _discoveryManager.Start(_networkPort);
                }
                OnStarting();
            }
            catch (Exception e)
            {
                // Cleanup undoes whatever part of the start succeeded, and the exception is then
                // rethrown to the caller with Running still false.
                Logger.LogError(e, "SKVM Start error");
                Cleanup();

                Logger.Shutdown();
                throw;
            }

            // The UI gets the new status before Running turns true and Started is raised.
            UpdateUI();
            Running = true;
            Logger.LogInfo($"SKVM started with networkPort={_networkPort} networkWritePort={_networkWritePort} contentTransferPort={_contentTransferPort}");
            Started?.Invoke(this, null);
        }

        /// <summary>
        /// Return a string from the VelbeBex Resources. If the resource does not exist, return the resource ID.
        /// </summary>
        /// <param name="resourceName">resource ID</param>
        /// <returns>a string from the VelbeBex Resources</returns>
        public string FindResourceString(string resourceName)
        {
            try
            {
                // Any exception from the system manager is logged, and the resource name itself is
                // returned in place of text.
                return _systemManager.FindResourceString(resourceName);
            }
            catch (Exception)
            {
                Logger.LogError("An error occurred while finding the resource string: " + resourceName);
                return resourceName;
            }
        }
        /// <summary>
        /// All three ports must differ, and each must lie in 1024 to 49151. For example, 5000, 5001
        /// and 5000 fail the equality check, 80, 5001 and 5002 fail the range check, and 5000, 5001
        /// and 5002 pass.
        /// </summary>
        private bool CheckPortsAreValid()
        {
            if (_networkPort == _networkWritePort || _networkPort == _contentTransferPort || _networkWritePort == _contentTransferPort )
            {
                Logger.LogError($"Network Port {_networkPort}, Network Write Port {_networkWritePort}, and Content Transfer Port {_contentTransferPort} must be different");
                return false;
            }

            if (_networkPort < 1024 || _networkPort>  49151)
            {
                Logger.LogError($"Network port {_networkPort} must be 1024 to 49151");
                return false;
            }

            if (_networkWritePort < 1024 || _networkWritePort > 49151)
            {
                Logger.LogError($"Network write port {_networkWritePort} must be 1024 to 49151");
                return false;
            }

            if (_contentTransferPort < 1024 || _contentTransferPort > 49151)
            {
                Logger.LogError($"Content Transfer port {_contentTransferPort} must be 1024 to 49151");
                return false;
            }

            return true;
        }

        private LocalClient InitLocalClient()
        {
            LocalClient localClient = new(InitLocalClientId(), _systemManager, _settings, InitLocalSystemClientId(), true);
            localClient.MonitorWindow = _systemManager.PbpWindow;
            // Only the first network in the list is used. With no networks, PreferredEp stays
            // unset until OnNetworkChanged fills it in.
            var networks = NetworkUtils.GetInstance().GetAvailableNetworks();
            if (networks.Count > 0)
            {
                localClient.PreferredEp = new IPEndPoint(networks[0].IpAddress, _networkPort); //SKvmSystem is started before DDM. So we need init localClient here
                scanNetworkInterfaceId = networks[0].Id;
            }
            return localClient;
        }

        /// <summary>
        /// Returns the configured client id, or throws InvalidClusterException when it is null,
        /// empty or only whitespace.
        /// </summary>
        private string InitLocalClientId()
        {
            string clientId = _settings.LocalClientId;
            if (String.IsNullOrWhiteSpace(clientId))
            {
                throw new InvalidClusterException();
            }

            return clientId;
        }

        private string InitLocalSystemClientId()
        {
            string systemClientId = _settings.LocalSystemClientId;
            if (String.IsNullOrWhiteSpace(systemClientId))
            {
                throw new InvalidClusterException();
            }
            return systemClientId;
        }

        /// <summary>
        /// Clears the cluster and gives it a new random name. AutoConnect and
        /// ContentTransferEnabled become true only when the setting is exactly "on", compared
        /// case-sensitively, so "On" or null turn them off. SaveDdmHotkeysIntoCluster runs after
        /// the lock is released and takes the lock itself.
        /// </summary>
        public void resetCluster()
        {
            lock (SyncLocks.CLUSTER)
            {
                _cluster.Clear(); //Reset cluster status
                _cluster.ClusterName = GenerateClusterName();
                _cluster.AutoConnect = string.Equals(_settings.AutoConnectFunctionEnable, "on");
                _cluster.ContentTransferEnabled = string.Equals(_settings.ContentTransferFunctionEnable, "on");
            }

            //inside function already has lock
            SaveDdmHotkeysIntoCluster();
        }

        /// <summary>
        /// Unlike resetCluster, this assigns no new name and does not reapply the auto-connect or
        /// content-transfer settings. It only clears the cluster and stores the hotkeys again.
        /// </summary>
        public void ClearCluster()
        {
            lock (SyncLocks.CLUSTER)
            {
                _cluster.Clear();
            }
            //inside function already has lock
            SaveDdmHotkeysIntoCluster();
        }

        /// <summary>
        /// Copies the UsbkvmtoggleInputSource and KvmrestoreMouseCursor hotkeys from settings into
        /// the cluster, each stamped with the current timestamp. Returns at once when there are no
        /// settings.
        /// </summary>
        private void SaveDdmHotkeysIntoCluster()
        {
            if (_settings == null)
            {
                return;
            }

            var hotkeyFunction = HotkeyInfo.Types.HotkeyFuncTable.UsbkvmtoggleInputSource;
            var data = _settings.GetHotkey((int)hotkeyFunction);    //Get hotkey data from _settings

            // A key list that is null, empty or contains -1 is not stored, so the cluster keeps
            // whatever hotkey it already had for that function.
            if (data != null && data.Count > 0 && !data.Contains(-1))
            {
                List<Keys> keyList;
                HotkeyFormatUtils.ToKeyList(data, out keyList);

                HotkeyInfo hotkeyInfo;
                HotkeyFormatUtils.ToHotkeyInfo(keyList, hotkeyFunction, WindowsTimestamp.GetInstance().Get(), out hotkeyInfo);
                lock (SyncLocks.CLUSTER)
                {
                    _cluster.SetHotkey(hotkeyFunction, hotkeyInfo);
                }
            }

            hotkeyFunction = HotkeyInfo.Types.HotkeyFuncTable.KvmrestoreMouseCursor;
            data = _settings.GetHotkey((int)hotkeyFunction);    //Get hotkey data from _settings

            // Same filter and conversion as the first hotkey, applied to the restore-cursor
            // function.
            if (data != null && data.Count > 0 && !data.Contains(-1))
            {
                List<Keys> keyList;
                HotkeyFormatUtils.ToKeyList(data, out keyList);

                HotkeyInfo hotkeyInfo;
                HotkeyFormatUtils.ToHotkeyInfo(keyList, hotkeyFunction, WindowsTimestamp.GetInstance().Get(), out hotkeyInfo);
                lock (SyncLocks.CLUSTER)
                {
                    _cluster.SetHotkey(hotkeyFunction, hotkeyInfo);
                }
            }
        }

        private string GenerateClusterName()
        {
            // Names look like "KVM_" followed by four random characters, eight characters in all.
            string name = "KVM_" + RandomText.CreateRandomString(4);
            if (RecentClusterManager != null)
            {
                RecentClusterManager.RecClusterIsClusterNameExist( name);
            }
            return name;
        }

        /// <summary>
        /// Queues hook setup on the WPF dispatcher with BeginInvoke, so this needs
        /// Application.Current and runs when that dispatcher processes the call, which can be after
        /// Start has returned.
        /// </summary>
        private void HookKeyboardAndMouse()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_systemMouseKeyboardHooker.IsDisposed)
                {
                    // A hooker that has been disposed cannot be shown again, so a new one is built
                    // from the same keyboard, mouse and raw hookers.
                    _systemMouseKeyboardHooker = new Service.SystemMouseKeyboardHooker(_localKeyboardHooker, _localMouseHooker, _systemRawMouseHooker);
                }
                _systemMouseKeyboardHooker.Show();
                // Raw mouse moves are handled only while this subscription exists.
                // UnHookKeyboardAndMouse removes exactly one subscription.
                _systemRawMouseHooker.RawMouseMove += _systemMouseHandler.OnRawMouseMove;
            }));

            
            
        }

        public void Stop()
        {
            // A Stop while not running is only logged, so Stop and ForceStop can be called more
            // than once.
            if (!Running)
            {
                Logger.LogDebug("SKVM already stopped");
                return;
            }

            
            // Cleanup runs while Running is still true. Running turns false only after the UI has
            // been given the cleared status.
            Cleanup();
            UpdateUI();
            Running = false;
            Logger.LogInfo("SKVM stopped");
            Logger.Shutdown();
            Stopped?.Invoke(this, null);
        }

        /// <summary>
        /// Peers are told about the disconnect first, while connections are still open. Then input
        /// is unhooked, listening stops, security and discovery stop, the cluster is cleared and
        /// the cursor is shown. A failed Start uses the same sequence.
        /// </summary>
        private void Cleanup()
        {
            DisconnectSelf();
            // The next Start subscribes its own handler, so this one must not stay on.
            _systemManager.Disconnect -= _internalEventsHandler.OnSessionRefresh;
            _systemManager.DisplayChanged -= _internalEventsHandler.OnDisplayChanged;
            _systemManager.UpdateAll -= _internalEventsHandler.OnClusterRefreshed;
            _systemManager.NetworkChanged -= OnNetworkChanged;
            UnHookKeyboardAndMouse();
            _remoteConnectionManager.StopListen();
            _securityManager.StopAndClearKeys();
            _discoveryManager.Stop();
            OnCleanup();
            _cluster.Clear();

            InputSimulator.ShowCursor();
        }

        public void DisconnectSelf()
        {
            // The disconnect command names the local client both as the client leaving and as the
            // sender, with reason UserRequest.
            var cmd = BaseCommandFactory.NewDisconnect(_cluster.ClusterId, _cluster.Local.ClientId, CommandDisconnect.Types.DisconnectReason.UserRequest, _cluster.Local.ClientId);


            // Sent to every connected remote, and waits for their responses before Cleanup goes
            // on.
            _remoteConnectionManager.SendAllandWaitResponseforDissconnect(cmd);

        }

        private void UnHookKeyboardAndMouse()
        {
            // Also queued on the dispatcher, so the raw-mouse handler and the hooker close after
            // this method has returned.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      _systemRawMouseHooker.RawMouseMove -= _systemMouseHandler.OnRawMouseMove;
                      _systemMouseKeyboardHooker?.Close();
                  }));
        }

        /// <summary>
        /// Requires a RemoteConnection; any other IRemoteConnection throws InvalidCastException at
        /// the cast. Incoming requests and close events from the connection are sent to
        /// ClusterEventHandler before the connection is registered.
        /// </summary>
        public void SetRemoteConnection(string clientId, IRemoteConnection connection)   //call by case 2
        {
            lock (SyncLocks.CLUSTER)
            {
                Logger.LogDebug("Set remote connection clientId=" +
                    Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, clientId)));
                var c = ((RemoteConnection)connection);
                c.OnRequestReceived += _internalEventsHandler.ProcessRequest;
                c.OnClosed += _internalEventsHandler.OnRemoteConnectionClosed;

                RemoteClient tmp = _cluster.GetRemote(clientId);
                if (tmp != null)
                {
                    // Protocol major and minor are joined with a dot and parsed with
                    // InvariantCulture, so the dot parses the same in every locale. For example,
                    // major 5 and minor 2 give 5.2, which turns move commands on, while 4 and 9
                    // give 4.9, which does not. Unknown clients are skipped.
                    if ((double.Parse(tmp.ProtocolMajorVersion + "." + tmp.ProtocolMinorVersion, CultureInfo.InvariantCulture)) >= 5.1)
                    {
                        c.SetMoveCommandStatus(true);
                    }
                }

                _remoteConnectionManager.SetConnection(clientId, connection);
                UpdateUI();
            }
        }

        /// <summary>
        /// Starts the local cluster from a received state: the id, name, setup and local endpoint
        /// are set first, so the id check in UpdateClusterAll passes. Then the full state and data
        /// are applied, and the current active term and client are set again, which the existing
        /// comment says notifies the remotes.
        /// </summary>
        public void SetCluster(ClusterState newCluster, ClusterData clusterData, IPEndPoint preferredLocalEp)   //call by case 2
        {
            lock (SyncLocks.CLUSTER)
            {
                _cluster.InitCluster(newCluster.ClusterId, clusterData.ClusterName, newCluster.Setup, preferredLocalEp);
                UpdateClusterAll(newCluster, clusterData);
                _cluster.SetActive(_cluster.ActiveTerm, _cluster.ActiveClientId); //notify all remote clients
                UpdateUI();
            }
        }

        /// <summary>
        /// Throws WrongClusterException when the cluster ids differ and InvalidClusterException
        /// when the local client is not among the new clients. The state and data are applied only
        /// after both checks pass.
        /// </summary>
        public void UpdateClusterAll(ClusterState newCluster, ClusterData clusterData)  //call by case 3
        {
            lock (SyncLocks.CLUSTER)
            {

                if (_cluster.ClusterId != newCluster.ClusterId)
                {
                    throw new WrongClusterException();
                }

                if (!IsLocalClientExist(newCluster))
                {
                    throw new InvalidClusterException();
                }

                _cluster.SetClusterAll(newCluster, clusterData, _networkPort);

            }
        }

        /// <summary>
        /// Same checks as UpdateClusterAll, but only the state part is applied.
        /// </summary>
        public void UpdateClusterState(ClusterState newCluster)  //call by case 3
        {

            lock (SyncLocks.CLUSTER)
            {
               
                if (_cluster.ClusterId != newCluster.ClusterId)
                {
                    throw new WrongClusterException();
                }

                if (!IsLocalClientExist(newCluster))
                {
                    throw new InvalidClusterException();
                }

                _cluster.SetClusterState(newCluster, _networkPort);
            }
        }

        /// <summary>
        /// Only the cluster id is checked here. There is no local-client check, since only
        /// ClusterData is given.
        /// </summary>
        public void UpdateClusterData(ClusterData clusterData)  //call by case 3
        {

            lock (SyncLocks.CLUSTER)
            {

                if (_cluster.ClusterId != clusterData.ClusterId)
                {
                    throw new WrongClusterException();
                }


                _cluster.SetClusterData(clusterData, _networkPort);
            }
        }
        

        /// <summary>
        /// True when any client in the new state matches the local client by ClientId or by
        /// SystemClientId. Both loops run over the whole list without stopping early, and an empty
        /// client list gives false.
        /// </summary>
        private bool IsLocalClientExist(ClusterState newCluster)   //if it is program first logon or re-login 
        {
            bool hasLocalId = false;
            foreach (ClientInfo clientInfo in newCluster.Clients)
            {
                if (_cluster.isLocalClient(clientInfo.ClientId, null))
                {
                    hasLocalId = true;
                }
            }

            foreach (ClientInfo clientInfo in newCluster.Clients)
            {
                if (_cluster.isLocalClient(clientInfo.SystemClientId, null))
                {
                    hasLocalId = true;
                }
            }

            return hasLocalId;
        }

       

        /// <summary>
        /// Builds a fresh status and raises StatusUpdated with it. Nothing is raised when GetStatus
        /// returns null.
        /// </summary>
        public virtual void UpdateUI()
        {

                var newStatus = GetStatus();
                if (newStatus == null)
                {
                    return;
                }
                StatusUpdated?.Invoke(this, newStatus);
            
        }

        public virtual void DoUpdateUI()
        {
        }

        public void HandleIdentify()
        {
            // Reads the status and raises Identify while holding the cluster lock, so subscribers
            // get a status that matches the cluster at that moment.
            lock (SyncLocks.CLUSTER)
            {

                Logger.LogDebug("Handle Identify");
                var newStatus = GetStatus();

                Identify?.Invoke(this, newStatus);

            }

        }

        public void HandleNotifyError(ErrorType error)
        {
            Logger.LogDebug("Handle notify error");
            // Only ClipboardDataExceededMaxSize leads to a user notification. Every other error is
            // only logged.
            if (error == ErrorType.ClipboardDataExceededMaxSize)
            {
                RaiseNotification("ERRClipboardSizeExceed");
            }
        }

        /// <summary>
        /// Starts from the cluster's own UI status, or an empty status when no cluster exists yet,
        /// and adds the current PbP layout. Each non-local client with a live connection is marked
        /// online. Other clients keep the IsOnline value that GetUiStatus gave them.
        /// </summary>
        public SKvmStatusForUi GetStatus()
        {

            lock (SyncLocks.CLUSTER)
            {

                Logger.LogDebug("Update UI");
                SKvmStatusForUi uiStatus = new();

                if (_cluster != null)
                {
                    Logger.LogDebug(_cluster.ToString());
                    uiStatus = _cluster.GetUiStatus();
                }
                uiStatus.PxPMode = _systemManager.PbpLayout;
                var onlineRemotes = new List<string>();
                foreach (var remote in uiStatus.Clients)
                {
                    if (!remote.IsLocal)
                    {
                        if (_remoteConnectionManager.Exist(remote.Id))
                        {
                            remote.IsOnline = true;
                            onlineRemotes.Add(remote.Id);
                        }
                    }
                }


                // Online ids pass through the privacy formatter before logging, so the log follows
                // the IsPrivacyLog setting.
                var strIDs = onlineRemotes.ConvertAll(x => Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, x)));

                Logger.LogDebug("Online remotes = [" + String.Join(", ", strIDs) + "]");
                return uiStatus;
            }
        }

        public void StartDragOnActive(DragData data)
        { 
            lock (SyncLocks.CLUSTER)
            {

                // A null command means the drag data produced nothing to send, and then the active
                // client gets no message.
                BaseClusterCommand cmd = data.CreateStartDragCommand(_cluster.ClusterId);

                if (cmd == null)
                {
                    return;
                }

                _remoteConnectionManager.Send(_cluster.ActiveClientId, cmd);

            }
        }

        public void RedirectKeyToActive(CommandKeyboard.Types.SubType type, Keys winKey)
        { 
            lock (SyncLocks.CLUSTER)
            {

                // Keys with no VirtualKey mapping are logged and dropped, so the active client
                // never sees them.
                VirtualKey kvmKey = _keyMapper.ToVirtualKey(winKey);
                if (kvmKey == VirtualKey.InvalidKey)
                {
                    Logger.LogError($"Failed to map win key to kvm key winKey={winKey}");
                    return;
                }

                var cmd = BaseCommandFactory.NewKeyboard(_cluster.ClusterId, type, kvmKey);
                _remoteConnectionManager.Send(_cluster.ActiveClientId, cmd);


            }
        }

        public void RedirectMouseToActive(CommandMouse.Types.SubType type, int dx, int dy, int delta)
        {
    
            lock (SyncLocks.CLUSTER)
            {

                // dx and dy are passed as given, together with the wheel delta, in a single
                // command to the current active client.
                var cmd = BaseCommandFactory.NewMouse(_cluster.ClusterId, type, dx, dy, delta);
                _remoteConnectionManager.Send(_cluster.ActiveClientId, cmd);

            }
        }

        /// <summary>
        /// Ignored when the cluster is not active or the id is blank. The start percentages tell
        /// the new active client where the cursor enters; the hotkey path uses 0.5 and 0.5 for the
        /// centre.
        /// </summary>
        public void ChangeActiveByMouseCrossing(string newActiveClientId, float startPercentX, float startPercentY)
        { 
            lock (SyncLocks.CLUSTER)
            {

                if (!_cluster.IsActive() || string.IsNullOrWhiteSpace(newActiveClientId))
                {
                    return;
                }
                Logger.LogDebug("Change active by Mouse crossing newActiveId=" +
                    Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, newActiveClientId)));
                ChangeActive(CommandSetActive.Types.ActiveReason.MouseCrossing, newActiveClientId, startPercentX, startPercentY);
            }
        }

        /// <summary>
        /// Callers hold SyncLocks.CLUSTER when they call this. The active client changes only when the
        /// target is online and is not already active.
        /// </summary>
        private void ChangeActive(CommandSetActive.Types.ActiveReason reason, string newActiveClientId, float startPercentX, float startPercentY)
        {
            // Warns the user when content transfer is off but an outside application has changed
            // the clipboard. The switch still goes ahead.
            if (!WindowsClipboard.Enable && WindowsClipboard.HasChangedByExternalApp)
            {
                RaiseNotification("ERRContentTransferDisable");
            }

            bool targetOff = !IsOnline(newActiveClientId);
            bool targetActive = _cluster.ActiveClientId == newActiveClientId;
            // A ChangeSource request skips the already-active check. Selecting the current active
            // client again still broadcasts SetActive and raises the term.
            targetActive = (reason == CommandSetActive.Types.ActiveReason.ChangeSource) ? false : targetActive;
            if (targetOff || targetActive)
            {
                Logger.LogError("ChangeActive: target offline or target already active");
                return;
            }

            // Held modifiers are released before control moves to a remote, so Ctrl, Alt or Shift
            // do not stay down locally while typing goes elsewhere.
            if (!_cluster.isLocalClient(newActiveClientId, null))      // Local client do not need to release the modifier key.
            {
                ForceReleaseModifierKeys();
            }

            // The command carries the current term, and the local term then goes up by one. For
            // example, term 7 is broadcast and the local cluster moves to term 8.
            var cmd = BaseCommandFactory.NewSetActive(_cluster.ClusterId, _cluster.Local.ClientId, newActiveClientId, reason, startPercentX, startPercentY, _cluster.ActiveTerm);

            _remoteConnectionManager.SendAll(cmd);
            _cluster.SetActive(_cluster.ActiveTerm + 1, newActiveClientId);
            UpdateUI(); //also update cursor timer
        }

        private void ForceReleaseModifierKeys()
        {
            // Control.ModifierKeys reflects the current keyboard state, so only keys held at the
            // moment of the switch are released.
            bool isControlDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            bool isAltDown = (Control.ModifierKeys & Keys.Alt) == Keys.Alt;
            bool isShiftDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

            if (isControlDown)
            {
                // Key-up is sent for codes 17, 18 and 16, which the log messages name as the
                // control, alt and shift keys.
                InputSimulator.SendKeyUp(17);
                Logger.LogDebug("Force release control key before mouse crossing");
            }
            if (isAltDown)
            {
                InputSimulator.SendKeyUp(18);
                Logger.LogDebug("Force release alt key before mouse crossing");
            }
            if (isShiftDown)
            {
                InputSimulator.SendKeyUp(16);
                Logger.LogDebug("Force release shift key before mouse crossing");
            }
        }

        public void ChangeActiveByHotkey(int position)
        {
            lock (SyncLocks.CLUSTER)
            {
                string newActiveClientId = null;
                // Position 0 means the local client. Any other position n picks the
                // multiple-displays slot n - 1, so hotkey position 2 looks up slot 1. An empty
                // slot returns without a change.
                if (position == 0)
                {
                    newActiveClientId = _cluster.Local.ClientId;
                }
                else
                {
                    newActiveClientId = _cluster.GetClientIdByMultipleDisplaysPosition(position - 1);
                }

                if (string.IsNullOrWhiteSpace(newActiveClientId))
                {
                    return;
                }

                Logger.LogDebug("Change active by hotkey newActiveId=" +
                    Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, newActiveClientId)));

                ChangeActive(CommandSetActive.Types.ActiveReason.Hotkey, newActiveClientId, 0.5f, 0.5f);
                // When the local client becomes active, the cursor is placed at the screen centre.
                // The placement method depends on the cluster setup, and other setup types leave
                // the cursor where it is.
                if (_cluster.isLocalClient(newActiveClientId, null))
                {
                    if (_cluster.Setup == SetupType.Pbp)
                    {
                        CursorPositioner.PlaceCursor(0.5f, 0.5f, null);
                    }
                    else if (_cluster.Setup == SetupType.MultipleDisplays)
                    {
                        CursorPositioner.PlaceCursorAcrossDisplays(0.5f, 0.5f, null);
                    }
                    else if (_cluster.Setup == SetupType.SingleDisplay)
                    {
                        CursorPositioner.PlaceCursor(GetMonitorDeviceName(), _cluster, 0.5f, 0.5f, null);
                    }
                }
            }
        }

        public void Send(string clientId, BaseClusterCommand cmd)
        { 
            lock (SyncLocks.CLUSTER)
            {
                _remoteConnectionManager.Send(clientId, cmd);



            }
        }

        public void NotifyOtherClientToDisconnect(string disconnectClientId)
        {
            // The remote ids are copied under the lock and the commands are sent outside it, so
            // slow sends do not hold the cluster lock. The client being disconnected itself gets
            // no command.
            List<string>remotelist = new List<string>();
            lock (SyncLocks.CLUSTER)
            {
                remotelist=_cluster.GetRemoteClientIds();
            }
                
            var disconnCmd = BaseCommandFactory.NewDisconnect(_cluster.ClusterId, disconnectClientId, CommandDisconnect.Types.DisconnectReason.UserRequest, _cluster.Local.ClientId);
            foreach (var remoteClientId in remotelist)
            {
                if (!_cluster.compare(remoteClientId, disconnectClientId))
                {
                    Logger.LogDebug($"Notify {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, remoteClientId))} to ask {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, disconnectClientId))} to disconnect");
                    _remoteConnectionManager.Send(remoteClientId, disconnCmd);
                }
            }
        }

        public bool AskToDisconnect(string disconnectClientId)    //Call by PositionWindow.cs
        {
            Logger.LogInfo("Ask " + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, disconnectClientId)) + " to disconnect");

            // Returns true only when the target answers with Success. A null or any other response
            // gives false.
            var disconnCmd = BaseCommandFactory.NewDisconnect(_cluster.ClusterId, disconnectClientId, CommandDisconnect.Types.DisconnectReason.UserRequest, _cluster.Local.ClientId);

            var response = SendAndWaitResponse(disconnectClientId, disconnCmd);
            if (response != null && response.Type == BaseClusterCommand.Types.Type.Success)
            {
                Logger.LogVerbose("Receive " + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, disconnectClientId)) + " disconnect response");
                return true;
            }

            return false;
        }


        public BaseClusterCommand getDisConnctCmd(string disconnectClientId)
        {


            var disconnCmd = BaseCommandFactory.NewDisconnect(_cluster.ClusterId, disconnectClientId, CommandDisconnect.Types.DisconnectReason.UserRequest, _cluster.Local.ClientId);

            return disconnCmd;
        }


        /// <summary>
        /// A local id disconnects this machine from every peer. A remote id only drops that
        /// connection and leaves the client in the cluster; Leave is what removes members. Mouse
        /// boundaries are rebuilt either way.
        /// </summary>
        public void Disconnect(string disconnectClientId)
        {
            lock (SyncLocks.CLUSTER)
            {
                if (_cluster.isLocalClient(disconnectClientId,null))
                {
                    DisconnectSelf();
                }
                else
                {
                    _remoteConnectionManager.Remove(disconnectClientId);
                }

                UpdateBoundary();
                UpdateUI();


            }
        }

        /// <summary>
        /// First disconnect then remove client from cluster.
        /// </summary>
        /// <param name="leaveClientId"></param>
        public void Leave(string leaveClientId)
        {
            lock (SyncLocks.CLUSTER)
            {

                // When the local client leaves, every remote is removed. Otherwise only the named
                // remote is removed.
                if (_cluster.isLocalClient(leaveClientId,null))
                {
                    _cluster.RemoveAllRemotes();
                }
                else
                {
                    _cluster.RemoveRemote(leaveClientId);
                }

                // Called while the lock is held. resetCluster takes SyncLocks.CLUSTER again, which
                // works because C# lock can be re-entered by the same thread.
                DismissClusterIfNoRemote();
                UpdateUI();
            }
        }

        private void DismissClusterIfNoRemote()
        {
            // With no remotes left, the cluster is reset to a new random name and the settings
            // defaults.
            if (_cluster.GetRemoteClientIds().Count == 0)
            {
                Logger.LogDebug("Dismiss cluster because all remote left");
                resetCluster();
            }

        }

        /// <summary>
        /// The logon screen's security: the machine's key, no PIN. The desktop core pairs by PIN.
        /// </summary>
        protected virtual SecurityBase CreateSecurityManager(SKvmSystemManager systemManager, ISKvmSettings settings)
        {
            return new MachineLevelAuthenticator(this, systemManager, settings);
        }

        protected virtual IDownloadManager CreateDownloadManager() => null;

        protected virtual IDownloadServer CreateDownloadServer() => null;

        /// <summary>
        /// The end of a Start, before Running: the desktop core starts what it adds here.
        /// </summary>
        protected virtual void OnStarting()
        {
        }

        /// <summary>
        /// Part of Cleanup (Stop or a failed Start): the desktop core stops what it added.
        /// </summary>
        protected virtual void OnCleanup()
        {
        }

        protected ISKvmSettings Settings => _settings;
        protected SKvmSystemManager SystemManager => _systemManager;
        protected Net.IRemoteConnectionManager RemoteConnectionManager => _remoteConnectionManager;
        protected internal DiscoveryManager Discovery => _discoveryManager;
        protected RemoteDragIndicator DragHandler => _dragHandler;

        internal ClusterCommandHandler GetClusterCommandHandler()
        {
            return _remoteRequestHandler;
        }

        public Common.Cluster GetCluster()
        {
            return _cluster;
        }

        public LocalClient GetLocal()
        {
            return _cluster.Local;
        }

        /// <summary>
        /// Sends the full state and data to every connected remote, with IsOnline worked out again
        /// by GetClusterAll.
        /// </summary>
        public void SyncAll()
        { 
            (var clusterState, var clusterData) = GetClusterAll();

            var cmd = BaseCommandFactory.A(clusterState, clusterData);
            _remoteConnectionManager.SendAll(cmd);

        }

        public void SyncData()
        { 
            // Only the data part is broadcast. The state is built but not sent.
            var cmd = BaseCommandFactory.NewSyncData(GetClusterAll().clusterData);
            _remoteConnectionManager.SendAll(cmd);

        }

        public void SyncState()
        { 
            (var clusterState, _) = GetClusterAll();

            var cmd = BaseCommandFactory.NewSyncState(clusterState);
            _remoteConnectionManager.SendAll(cmd);

        }

        /// <summary>
        /// True as soon as one remote member has a live connection. A cluster with no remotes gives
        /// false.
        /// </summary>
        public bool IsCurrentClusterOnline()
        { 
            lock (SyncLocks.CLUSTER)
            {
            
                foreach (var id in _cluster.GetRemoteClientIds())
                {
                    if (_remoteConnectionManager.Exist(id))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Unknown ids give false and the local ClientId gives true, compared by exact string
        /// equality. Any other member is online only when a connection exists for it.
        /// </summary>
        public bool IsClientOnline(string clientId)
        { 
            lock (SyncLocks.CLUSTER)
            {
                var cluster = GetCluster();
                if (!cluster.IsClientExist(clientId))
                {
                    return false;
                }

                if (clientId.Equals(cluster.Local.ClientId))
                {
                    return true;
                }

                return _remoteConnectionManager.Exist(clientId);
            }
        }

        public BaseClusterCommand SendAndWaitResponse(string clientId, BaseClusterCommand cmd)
        {
            return _remoteConnectionManager.SendAndWaitResponse(clientId, cmd);
        }

        public void ForceStop()
        {
            Logger.LogDebug("Force Stop SKVM");
            Stop();
        }

        public void StartDirect(IPEndPoint remoteEp, string remoteClientId)
        { 
            _remoteConnectionManager.StartDirect(remoteEp, remoteClientId);

        }

        /// <summary>
        /// Same rule as IsClientOnline, except that local identity is decided by the cluster's
        /// isLocalClient, not by comparing strings. ChangeActive uses this to reject offline
        /// targets.
        /// </summary>
        public bool IsOnline(string clientId)
        { 
            lock (SyncLocks.CLUSTER)
            {
               
                if (!_cluster.IsClientExist(clientId))
                {
                    return false;
                }

                if (_cluster.isLocalClient(clientId, null))
                {
                    return true;
                }

                return _remoteConnectionManager.Exist(clientId);
            }
        }

        public SecurityBase GetSecurityManager()
        {
            return _securityManager;
        }

        public void SetSecureConnected(string remoteClientId, bool requestRelay, bool scanAll)
        {
            // Host keys are scanned and the security key is synced before the user account is set
            // for the current setup type.
            _securityManager.SetClusterEnabled(remoteClientId, scanAll);
            _securityManager.SetFeatureEnabled(remoteClientId, requestRelay);
        
            _securityManager.ApplySetup(_cluster.Setup); 
        }

        public void RenewSecurityKeys()
        {
            // Old authentication keys are reset before new ones are generated.
            _securityManager.RegenerateKeys();
            _securityManager.InitializeKeys();
 
        }

        public void UpdateSecurityUI(SKvmSecurityForUi securityForUi)
        {
            SecurityUpdated?.Invoke(this, securityForUi);
        }

        /// <summary>
        /// Discovery stops only while running. The listener stays open, so existing peers can still
        /// connect.
        /// </summary>
        public void SecurityLock(DateTime validTime)
        {
            if (Running)
            {
                _discoveryManager.Stop();
            }
        }

        public void SecurityUnlock()
        {
            if (Running)
            {
                // Discovery restarts on the port stored at the last Start, and only while running.
                _discoveryManager.Start(_networkPort);
            }
        }

        public void SyncSingleDisplayPositions()
        {
            if (!Running)
            {
                return;
            }

            Logger.LogDebug("Sync single display positions");

            // The two tasks run in parallel with no order between them. This machine's own update
            // and the request asking others for their monitor window can finish in either order.
            Task.Run(() =>
            {
                Logger.LogDebug("Update myself, send my position to others");
                _systemManager.Update();
            });

            Task.Run(() =>
            {
                Logger.LogDebug("Ask others to update themself");
                var cmd = BaseCommandFactory.NewGetMonitorWindow(_cluster.ClusterId);
                _remoteConnectionManager.SendAll(cmd);
            });


        }

        /// <summary>
        /// Does nothing when stopped or before any cluster exists. When the local monitor source
        /// matches the primary source, the local client becomes active and the cursor is centred.
        /// Otherwise the first remote with that source is chosen, and when there is none nothing
        /// changes.
        /// </summary>
        public void ChangeActiveToPrimaryInput()
        {
            if (!Running)
            {
                return;
            }

            if (_cluster == null)
            {
                return;
            }

            if (_cluster.Local.MonitorSource == _systemManager.PrimarySource)
            {
                ChangeActive(CommandSetActive.Types.ActiveReason.ChangeSource, _cluster.Local.ClientId, 0.5f, 0.5f);
                CursorPositioner.PlaceCursor(GetMonitorDeviceName(), null);
            }
            else
            {
                lock (SyncLocks.CLUSTER)
                {
                    string newActiveClientId = null;
                    foreach (var remoteClientId in _cluster.GetRemoteClientIds())
                    {
                        var remoteClient = _cluster.GetRemote(remoteClientId);
                        if (remoteClient != null && remoteClient.MonitorSource == _systemManager.PrimarySource)
                        {
                            newActiveClientId = remoteClientId;
                            break;
                        }
                    }

                    if (newActiveClientId != null)
                    {
                        ChangeActive(CommandSetActive.Types.ActiveReason.ChangeSource, newActiveClientId, 0.5f, 0.5f);
                    }
                }
            }
        }

        public (ClusterState clusterState, ClusterData clusterData) GetClusterAll()
        { 
            // The copy's IsOnline flags are set again from live state. The local client is always
            // online, a remote is online only when a connection exists, and every other client is
            // set to false.
            var (clusterState, clusterData) = _cluster.GetClusterAll();
            string localClientId = GetLocal().ClientId;
            foreach (ClientInfo clientState in clusterState.Clients)
            {
                if (clientState.ClientId.Equals(localClientId))
                {
                    clientState.IsOnline = true;
                }
                else if (_remoteConnectionManager.Exist(clientState.ClientId))
                {
                    clientState.IsOnline = true;
                }
                else
                {
                    clientState.IsOnline = false;
                }
            }

            return (clusterState, clusterData);
        }

        private void OnNetworkChanged(object sender, NetworkItem nI)
        {
            // The preferred endpoint follows network changes only while the cluster has at most
            // one remote. A null item is ignored.
            if (nI != null && _cluster.GetRemoteClientIds().Count <= 1)   // when the number of remote connection is 0 or 1
            {
                LocalClient localClient = GetLocal();
                if (localClient.PreferredEp == null)
                {
                    // The new endpoint joins the new address with the listening port from the last
                    // Start, and the UI is refreshed so the shown address matches.
                    localClient.PreferredEp = new IPEndPoint(nI.IpAddress, _networkPort);
                    UpdateUI();
                }                    
                else if (!localClient.PreferredEp.Address.Equals(nI.IpAddress))
                {
                    localClient.PreferredEp = new IPEndPoint(nI.IpAddress, _networkPort);
                    UpdateUI();
                }   
            }         
        }

        public void RaiseNotification(string notice)
        {
            Notified?.Invoke(this, notice);
        }

        public void Suspend()
        {
            if (Running)
            {
                // Turns off drag handling and clipboard transfer. Both are left alone when not
                // running.
                _dragHandler.Enable = false;
                WindowsClipboard.Allow = false;
            }
            else
            {
                Logger.LogDebug("SKVM is stopped. Not necessary to suspend");
            }
        }

        public void Resume()
        {
            if (Running)
            {
                // Turns drag handling (while content transfer is on) and clipboard transfer back on
                // after Suspend.
                _dragHandler.Enable = WindowsClipboard.Enable;
                WindowsClipboard.Allow = true;
            }
            else
            {
                Logger.LogDebug("SKVM is stopped. Not necessary to resume");
            }
        }
        public void StartListen()
        {
            // Null-conditional calls let this run even when the managers are missing. Discovery is
            // started only when security is not locked, as in Start.
            _remoteConnectionManager?.StartListen(_networkPort);
            if(!_securityManager.IsSecurityLocked())

            {
                _discoveryManager?.Start(_networkPort);
            }
           
        }

        public void StopListen()
        {
            // Discovery stops before the listener, so peers stop finding this machine before
            // connections are refused.
            _discoveryManager?.Stop();
            _remoteConnectionManager?.StopListen();
        }

        public string GetMonitorDeviceName()
        {
            return _systemManager.DeviceName;
        }

        public int GetPbpMode()
        {
            return _systemManager.PbpLayout;
        }

        public int GetPbpLocation()
        {
            return _systemManager.PbpWindow;
        }

        public void UpdateBoundary()
        {
            // Boundaries are rebuilt from the cluster and the current PbP layout. This does
            // nothing before the first Start.
            if (_cluster != null)
            {
                _systemMouseHandler.UpdateBoundary(_cluster, _systemManager.PbpLayout);
            }
        }

        public void SetSetupType(SetupType setupType)
        {
             // Pbp and Offline store setup type 1 and MultipleDisplays stores 2, and each marks
             // the network wizard as run. Other setup types leave the settings unchanged.
             switch (setupType)
            {
                case SetupType.Pbp:
                case SetupType.Offline:
                    _settings.setNetworkWizardRuned = true;
                    _settings.setSetupType = 1;
                    break;

                case SetupType.MultipleDisplays:
                    _settings.setNetworkWizardRuned = true;
                    _settings.setSetupType= 2;
                    break;
            }
        }
        /// <summary>
        /// The logon core keeps no recent clusters; the desktop core answers this and the recent
        /// cluster members below from the ones the program keeps.
        /// </summary>
        public virtual List<SkvmRecentCluster> GetRecentClusters()
        {
            // Always returns a new, empty list.
            var list = new List<SkvmRecentCluster>();
            return list;
        }

        public void updateClusterSetupType()
        {
            // Invalid (unknown) and Offline setups are kept as they are. Any other setup becomes
            // MultipleDisplays.
            if (_cluster.Setup == SetupType.Invalid|| _cluster.Setup == SetupType.Offline)
            {
                return;
            }

            lock (SyncLocks.CLUSTER) { _cluster.Setup = SetupType.MultipleDisplays; }

        }
        public virtual long getClusterTimestamp(string ClusterId)
        {
            return 0;
        }

        public virtual bool isClientExsist(string clusterid, string Clientid)
        {
            return false;
        }

        public void LoadRecentClusterWithId( string recentClusterId)
        {
            // Only cancels pending connection retries in the connection manager. No cluster is
            // loaded.
            cancelretry();
        }


        public void CheckPreferCluster()

        {
        }
        public void CheckPrivacyFlag(ISKvmSettings settings)
        {
            // A null or empty installer version leaves both flags unchanged.
            string ver = settings.InstallerVersion;
            if (String.IsNullOrEmpty(ver))
            {
                return;
            }

            string[] versionParts;
            versionParts = ver.Split('.');

            if (versionParts.Length != 4)
            {
                if (ShareMouseUtility.Security.BinaryCheckHelper.CheckNetlatencyAnalysis())
                {
                    _isCheckNetLatency = true;
                }
            }
            else
            {
                _isPrivacyLog = true;
            }

        }
        public virtual Exception Reconnect(string clientId, bool IsUserActive = false, bool InviteClientFlag = false)
        {
            return null;
        }

        public virtual void TryToUpdateHotkeys(List<HotkeyInfo> hotkeyInfos)
        {
            return;
        }

        public void CheckNetworkChanged(IPEndPoint ip)
        {
            return;
        }

        /// <summary>
        /// Control moves to the client a by hotkey: while content transfer is on (and not
        /// suspended) this PC's clipboard goes to it, unless it is larger than a peer takes.
        /// </summary>
        public void TrySyncClipboard(string a)
        {
            if (!WindowsClipboard.Enable || !WindowsClipboard.Allow)
            {
                return;
            }
            string clusterId, localClientId;
            lock (SyncLocks.CLUSTER)
            {
                clusterId = _cluster.ClusterId;
                localClientId = _cluster.Local.ClientId;
            }
            // The clipboard is read outside the lock (it waits for Windows' clipboard thread).
            var cmd = ClipboardData.FromClipboard(ClipboardAccess.Instance.GetData(), localClientId)?.CreateSyncClipboardCommand(clusterId);
            if (cmd == null)
            {
                return;
            }
            if (cmd.CalculateSize() > ConnectionTimings.maxContentSize)
            {
                HandleNotifyError(ErrorType.ClipboardDataExceededMaxSize);
                return;
            }
            Send(a, cmd);
        }

        public void SaveCluster(Common.Cluster cluster)
        {
            if (cluster != null && cluster.InCluster)
                _settings.RecentClusterManager?.RecClusterSaveCluster(cluster);
        }

        public bool IsClusterOnline()
        {
            lock (SyncLocks.CLUSTER)
            {
                // Same result as IsCurrentClusterOnline: true when any remote member has a live
                // connection.
                return _cluster.GetRemoteClientIds().Any(id => _remoteConnectionManager.Exist(id));
            }
        }

        /// <summary>
        /// The cluster's hotkeys go to every connected remote (their HotkeyChanged).
        /// </summary>
        public void SyncHotkey()
        {
            BaseClusterCommand cmd;
            lock (SyncLocks.CLUSTER)
            {
                if (_cluster == null)
                {
                    return;
                }
                cmd = BaseCommandFactory.NewSyncHotkey(_cluster.ClusterId, _cluster.Local.ClientId, _cluster.Hotkeys.Values.Select(h => h.Clone()));
            }
            _remoteConnectionManager.SendAll(cmd);
        }


        public virtual void CancelResume()
        {
        }

        public void CheckContentTransferSFTP()
        {
          
        }

        public void cancelretry()
        {
            _remoteConnectionManager.cancelretry();
        }

        public virtual void LoadRecentCluster(SkvmRecentCluster targetMdrc)
        {

            return;
           
        }


        public void LoadRecentClusterOne()
        {
  
        }


        public virtual Exception NewConnect(IPAddress address, SetupType setup, bool IsUserActive = false, bool InviteClientFlag = false, CancellationTokenSource cts = null, bool IsResume = false, string clientId = "", string clusterId = null)
        {
            return null;
        }

        public virtual void RemoveClusterWithId(string clusterId)
        {
            return;
        }
            #region IClusterOperations members under the names their callers use (survey 2.6; what
        // each does follows its callers' use, the name does not tell it)

        LocalClient IClusterOperations.GetLocalClient() => GetLocal();
        void IClusterOperations.StartDrag(DragData dropItem) => StartDragOnActive(dropItem);
        void IClusterOperations.SendKeyboardCommand(CommandKeyboard.Types.SubType subtype, Keys key) => RedirectKeyToActive(subtype, key);
        void IClusterOperations.SendMouseCommand(CommandMouse.Types.SubType subtype, int dx, int dy, int delta) => RedirectMouseToActive(subtype, dx, dy, delta);
        void IClusterOperations.ChangeActiveByMouseCrossing(string clientId, float startPercentX, float startPercentY) => ChangeActiveByMouseCrossing(clientId, startPercentX, startPercentY);
        void IClusterOperations.ChangeActiveByHotkey(int position) => ChangeActiveByHotkey(position);
        void IClusterOperations.SendClusterCommand(string clientId, BaseClusterCommand cmd) => Send(clientId, cmd);
        BaseClusterCommand IClusterOperations.SendAndWaitResponse(string clientId, BaseClusterCommand cmd) => SendAndWaitResponse(clientId, cmd);
        void IClusterOperations.DisconnectClient(string clientId) => Disconnect(clientId);
        void IClusterOperations.LeaveClient(string clientId) => Leave(clientId);
        void IClusterOperations.ForceStop() => ForceStop();
        /// <summary>Called with the text of a message for the user.</summary>
        void IClusterOperations.RaiseNotification(string notice) => RaiseNotification(notice);
        /// <summary>The logon core keeps no scan results.</summary>
        List<FoundClient> IClusterOperations.GetFoundClients() => new List<FoundClient>();
        void IClusterOperations.RegisterRemoteConnection(string clientId, IRemoteConnection connection) => SetRemoteConnection(clientId, connection);
        void IClusterOperations.StartDirectConnection(IPEndPoint remoteEp, string remoteClientId) => StartDirect(remoteEp, remoteClientId);
        void IClusterOperations.UpdateClusterStateWithEndPoint(ClusterState state, ClusterData data, IPEndPoint preferredLocalEp) => SetCluster(state, data, preferredLocalEp);
        void IClusterOperations.UpdateClusterState(ClusterState state, ClusterData data) => UpdateClusterAll(state, data);
        void IClusterOperations.SetClusterState(ClusterState state) => UpdateClusterState(state);
        void IClusterOperations.SetClusterData(ClusterData data) => UpdateClusterData(data);
        ValueTuple<ClusterState, ClusterData> IClusterOperations.GetClusterStateAndData() => GetClusterAll();
        /// <summary>A member that is online: the local client, or a remote with a live connection.</summary>
        bool IClusterOperations.HasClient(string clientId) => IsOnline(clientId);
        /// <summary>The cluster has a live connection to some remote.</summary>
        bool IClusterOperations.IsCurrentClusterOnline() => IsCurrentClusterOnline();
        /// <summary>
        /// The client is a member of this cluster: its key may connect (authenticators), and an
        /// invite from it is one from a cluster this machine is already in (ConnectionSession).
        /// </summary>
        bool IClusterOperations.IsClusterMember(string clientId)
        {
            lock (SyncLocks.CLUSTER)
            {
                return _cluster != null && _cluster.IsClientExist(clientId);
            }
        }
        void IClusterOperations.ResetCluster() => resetCluster();
        void IClusterOperations.SyncHotkey() => SyncHotkey();
        /// <summary>After a display change or a lost connection the peers get this machine's state.</summary>
        void IClusterOperations.SyncState() => SyncState();
        void IClusterOperations.SyncAll() => SyncAll();
        void IClusterOperations.Pause() => Suspend();
        SecurityBase IClusterOperations.GetSecurityManager() => GetSecurityManager();
        void IClusterOperations.SetSecureConnected(string remoteClientId, bool requestRelay, bool scanAll) => SetSecureConnected(remoteClientId, requestRelay, scanAll);
        void IClusterOperations.SetExpiryDate(DateTime validTime) => SecurityLock(validTime);
        void IClusterOperations.ShowSettingsWindow() => SecurityUnlock();
        void IClusterOperations.UpdateSecurityUI(SKvmSecurityForUi security) => UpdateSecurityUI(security);
        /// <summary>After joining a single-display cluster the positions are exchanged.</summary>
        void IClusterOperations.SyncSingleDisplayPositions() => SyncSingleDisplayPositions();
        string IClusterOperations.GetMonitorDeviceName() => GetMonitorDeviceName();
        int IClusterOperations.GetConnectionCount()
        {
            lock (SyncLocks.CLUSTER)
            {
                return _cluster.GetRemoteClientIds().Count(_remoteConnectionManager.Exist);
            }
        }
        int IClusterOperations.GetClientCount()
        {
            lock (SyncLocks.CLUSTER)
            {
                return _cluster.getAllClientIds().Count;
            }
        }
        /// <summary>Called wherever a screen edge may have moved: positions, members, connections, displays.</summary>
        void IClusterOperations.UpdateBoundary() => UpdateBoundary();
        void IClusterOperations.UpdateUI() => UpdateUI();
        void IClusterOperations.DoUpdateUI() => DoUpdateUI();
        void IClusterOperations.HandleIdentify() => HandleIdentify();
        void IClusterOperations.ReportError(ErrorType error) => HandleNotifyError(error);
        void IClusterOperations.SendHotkeysToAll() => SyncHotkey();
        void IClusterOperations.SaveCluster(Common.Cluster cluster) => SaveCluster(cluster);
        long IClusterOperations.GetClusterTimestamp(string clusterId) => getClusterTimestamp(clusterId);
        bool IClusterOperations.IsClientInCluster(string clusterId, string clientId) => isClientExsist(clusterId, clientId);
        void IClusterOperations.RemoveCluster(string clusterId) => RemoveClusterWithId(clusterId);
        void IClusterOperations.SaveCurrentCluster() => SaveCluster(_cluster);
        void IClusterOperations.CheckPrivacyFlag(ISKvmSettings settings) => CheckPrivacyFlag(settings);
        Exception IClusterOperations.Reconnect(string clientId, bool isUserActive, bool inviteClientFlag) => Reconnect(clientId, isUserActive, inviteClientFlag);
        void IClusterOperations.ApplyHotkeys(List<HotkeyInfo> hotkeyInfos) => TryToUpdateHotkeys(hotkeyInfos);
        void IClusterOperations.CheckNetworkChanged(IPEndPoint ep) => CheckNetworkChanged(ep);
        void IClusterOperations.TrySyncClipboard(string clientId) => TrySyncClipboard(clientId);
        void IClusterOperations.StartDiscovery() => StartListen();
        void IClusterOperations.StopDiscovery() => StopListen();
        void IClusterOperations.CancelResume() => CancelResume();
        void IClusterOperations.CancelRetry() => cancelretry();
        void IClusterOperations.CheckContentTransferSFTP() => CheckContentTransferSFTP();
        void IClusterOperations.CheckPreferCluster() => CheckPreferCluster();
        BaseClusterCommand IClusterOperations.CreateDisconnectCommand(string clientId) => getDisConnctCmd(clientId);
        void IClusterOperations.AddRecentCluster(SkvmRecentCluster recentCluster) => LoadRecentCluster(recentCluster);
        void IClusterOperations.LoadRecentClusterOne() => LoadRecentClusterOne();
        bool IClusterOperations.IsConnected() => IsClusterOnline();
        /// <summary>
        /// The setup goes to NewConnect with the key path arguments, which carry the client and
        /// cluster ids of the resume (the logon core makes no new connections).
        /// </summary>
        Exception IClusterOperations.NewConnect(IPAddress address, SetupType type, bool overwriteWarnings, bool skipLBTest, CancellationTokenSource ctsCancelTask, bool isFirstTimeSetup, bool isForAuthentication, string userKeyPath, string systemKeyPath) =>
            NewConnect(address, type, overwriteWarnings, skipLBTest, ctsCancelTask, isFirstTimeSetup, userKeyPath, systemKeyPath);
        void IClusterOperations.CancelRetryForCluster(string clusterId) => LoadRecentClusterWithId(clusterId);
        string IClusterOperations.FindResourceString(string resourceName) => FindResourceString(resourceName);
        /// <summary>Called with the network interface that scans go out on.</summary>
        void IClusterOperations.SetScanNetworkInterfaceId(string networkInterfaceId) => scanNetworkInterfaceId = networkInterfaceId;
        void IClusterOperations.Shutdown() => Stop();

        #endregion
    }
}
