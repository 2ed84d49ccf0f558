/*
 * Builds the model that decides when the pointer crosses to another machine, and answers position
 * queries against it. Setup snapshots cluster data under the cluster lock, then picks a model by
 * setup type: a no-op one for invalid or offline clusters, a split-screen one with rotation and
 * client slots, or a multiple- or single-display one. GetCell and IsValid take the same lock
 * that Setup holds while it replaces the model, so queries never run during a rebuild. Any setup
 * failure falls back to the no-op model.
 */
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using App.Cluster;
using App.Connection;
using App.Resume;

namespace VelbeBex.Mouse.Boundary
{
    class BoundaryCheckHandler : IGridMap
    {
        readonly object _boundaryLock = new();
        /// <summary>
        /// Starts as the no-op model, so queries made before the first Setup get its results.
        /// </summary>
        IGridMap _boundary = new NullScreenBoundary();
        public void Setup(IClusterOperations core, Common.Cluster cluster, int pbpLayout)
        {
            ClusterDataForBoundary clusterData = null;
            // The cluster is read under the shared cluster lock so it is seen whole; the rest of
            // setup works on the derived data without holding that lock.
            lock (SyncLocks.CLUSTER)
            {
                clusterData = ClusterDataForBoundary.From(cluster, core.GetMonitorDeviceName(), core.IsClientOnline);
            }
            try
            {
                lock (_boundaryLock)
                {
                    Logger.LogDebug(clusterData.ToString());
                    switch (clusterData.Setup)
                    {
                        case SetupType.Invalid:
                        case SetupType.Offline:
                            _boundary = new NullScreenBoundary();
                            break;
                        case SetupType.Pbp:
                            SetUpPbp(clusterData, pbpLayout);
                            break;
                        case SetupType.MultipleDisplays:
                            SetupMultipleDisplays(clusterData);
                            break;
                        case SetupType.SingleDisplay:
                            SetupSingleDisplays(clusterData);
                            break;
                    }
                }
                Logger.LogDebug(_boundary.ToString());
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Setup boundary failed");
                // Any exception while deriving the data or building a model leaves the handler on
                // the no-op model instead of a partly built one.
                _boundary = new NullScreenBoundary();
            }
        }
        private void SetUpPbp(ClusterDataForBoundary clusterData, int pbpLayout)
        {
            // Portrait maps to 270 and PortraitFlipped to 90, not the reverse; any unrecognized
            // value is treated as unrotated.
            MonitorRotation monitorRotation = MonitorRotation.Rotate0;
            switch (clusterData.Local.ScreenRotation)
            {
                case ClientInfo.Types.ScreenRotation.Landscape:
                    monitorRotation = MonitorRotation.Rotate0;
                    break;
                case ClientInfo.Types.ScreenRotation.Portrait:
                    monitorRotation = MonitorRotation.Rotate270;
                    break;
                case ClientInfo.Types.ScreenRotation.LandscapeFlipped:
                    monitorRotation = MonitorRotation.Rotate180;
                    break;
                case ClientInfo.Types.ScreenRotation.PortraitFlipped:
                    monitorRotation = MonitorRotation.Rotate90;
                    break;
                default:
                    monitorRotation = MonitorRotation.Rotate0;
                    break;
            }
            Logger.LogDebug($"Set up PBP layout: 0x{pbpLayout:X} Rotation:{monitorRotation}");
            try
            {
                // Without the selected monitor's DPI info there is no real pixel rectangle for the
                // local slot, so crossing stays off until a later Setup.
                var monitorDpiInfos = Monitor.PositionManager.GetInstance().GetSelectedMonitorDpiInfos();
                if (monitorDpiInfos == null)
                {
                    Logger.LogError("Can't GetSelectedMonitorDpiInfos yet");
                    _boundary = new NullScreenBoundary();
                    return;
                }

                System.Drawing.Rectangle monitorBounds = monitorDpiInfos.GetRealCoordinate();
                // Configuration order: layout and rotation first, then the layout adjustment that
                // also reads cluster data, then the client list is emptied before the local and
                // remote slots are filled.
                GridScreenMapper pbpBoundary = new GridScreenMapper();
                pbpBoundary.SetupRotatedGrid(pbpLayout, monitorRotation);
                pbpBoundary.UpdateRotatedGrid(pbpLayout, monitorRotation, clusterData);
                pbpBoundary.ClearClients();
                // Only the first monitor window is used as the local slot; with none, the local
                // slot stays unset but remotes are still added.
                if (clusterData.Local.MonitorWindows.Count > 0)
                {
                    Logger.LogDebug($"Set PBP boundary(local): position={clusterData.Local.MonitorWindows[0]} rect={monitorBounds.Location},{monitorBounds.Size}");
                    pbpBoundary.SetLocalScreen(clusterData.Local.MonitorWindows[0], clusterData.Local.ClientId, monitorBounds);
                }
                else
                {
                    Logger.LogDebug($"Set PBP boundary(local) error: MonitorWindows.Count={clusterData.Local.MonitorWindows.Count}");
                }
                foreach (var remote in clusterData.ClientsInOrder)
                {
                    // Skips entries whose Item3 is false and the local client itself, so only
                    // other clients are mapped to slots.
                    if (remote.Item3
                        && remote.Item1 != clusterData.Local.ClientId)
                    {
                        ClientInfo remoteInfo = remote.Item2;
                        // A remote needs a non-negative first monitor window to get a slot; for
                        // example, -1 or an empty list only logs the entry and skips it.
                        if (remoteInfo.MonitorWindows.Count > 0
                            && remoteInfo.MonitorWindows[0] >= 0)
                        {
                            Logger.LogDebug($"PBP boundary add: {remoteInfo.MonitorWindows[0]} -> {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, remoteInfo.ClientId))}");
                            pbpBoundary.SetClientAt(remoteInfo.MonitorWindows[0], remoteInfo.ClientId);
                        }
                        else
                        {
                            Logger.LogDebug($"PBP boundary add remote error: {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, remoteInfo.ClientId))}: " +
                                $"MonitorWindows.Count={remoteInfo.MonitorWindows.Count} MonitorWindows[0]={(remoteInfo.MonitorWindows.Count > 0 ? remoteInfo.MonitorWindows[0] : -1)}");
                        }
                    }
                }
                // Assigned only after every step has succeeded, so a throw above never exposes a
                // half-filled model.
                _boundary = pbpBoundary;
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"Set up PBP layout(0x{pbpLayout:X}) failed");
                _boundary = new NullScreenBoundary();
            }
        }
        private void SetupMultipleDisplays(ClusterDataForBoundary clusterData)
        {
            ScreenEdgeTracker multipleDisplaysBoundary = new();
            multipleDisplaysBoundary.RefreshScreenBounds(clusterData);
            _boundary = multipleDisplaysBoundary;
        }
        private void SetupSingleDisplays(ClusterDataForBoundary clusterData)
        {
            SingleDisplaysBoundary multipleDisplaysBoundary = new();
            multipleDisplaysBoundary.InitLayout(clusterData);
            _boundary = multipleDisplaysBoundary;
        }

        /// <summary>
        /// Holds the lock so a query never sees the model while Setup is replacing it.
        /// </summary>
        public BoundaryCheckResult GetCell(int screenX, int screenY)
        {
            BoundaryCheckResult result;
            lock (_boundaryLock)
            {
                result = _boundary.GetCell(screenX, screenY);
            }
            return result;
        }
        public bool IsValid(int screenX, int screenY)
        {
            bool result = false;
            lock (_boundaryLock)
            {
                result = _boundary.IsValid(screenX, screenY);
            }
            return result;
        }

        /// <summary>
        /// Reads the current model without taking the lock.
        /// </summary>
        public override string ToString()
        {
            return _boundary.ToString();
        }
    }
    /// <summary>
    /// Outcome of one boundary check; the defaults (not crossed, position -1, empty client id, zero
    /// start percentages) describe no crossing.
    /// </summary>
    class BoundaryCheckResult
    {
        public bool Crossed;
        public int NewPosition = -1;
        public string NewClientId = string.Empty;
        public float StartPercentX;
        public float StartPercentY;
        public override string ToString()
        {
            return $"{Crossed} {NewPosition} {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, NewClientId))} {StartPercentX} {StartPercentY}";
        }
    }
}
