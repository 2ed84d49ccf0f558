/*
 * Finds attached monitors that pass the vendor check and whose model is in a supported series or
 * the stored list, and builds MonitorInfo objects with cached VCP access for them. It also watches
 * Windows display-setting changes. The constructor snapshots the supported device IDs and the
 * screen layout. A 500 ms one-shot timer collapses each burst of system events into one comparison
 * against those snapshots, which raises MonitorPlugDetected or DisplaySettingsChanged and then
 * replaces the snapshots.
 */
using DdmCommon.VCP;
using DorreTia;
using DorreTia.Utility;
using static DorreTia.Utility.MISCLibrary;

namespace DdmCommon
{
    public class MonitorInfoHelper: IMonitorInfoHelper
    {
        /// <summary>
        /// Event triggered when the user changes display settings such as resolution, position or any number of monitors. And let caller reget all monitors.
        /// 
        /// To stop multiple calls to DDMServer.GetAllMonitors() triggered MonitorHelper before DebouncedDisplaySettingsChanged() finished,
        /// DebouncedDisplaySettingsChanged has to be called once only when there is no event triggered for a while, So DebounceTimer is used.
        /// </summary>
        public event EventHandler<IDdmNotification>? DisplaySettingsChanged;

        /// <summary>
        /// Event triggered when monitor plugged/unplugged or changed ($DEAF0001->$DEAF0002)
        /// </summary>
        public event EventHandler<IDdmNotification>? MonitorPlugDetected;

        private IMonitorUtilities _monitorUtilities;
        private IDDMUserSettingsService _settingsService;
        /// <summary>
        /// Supported device IDs as of the last check, in enumeration order; compared in order with
        /// a fresh list to detect plug changes.
        /// </summary>
        private List<string> _deviceIDs;

        /// <summary>
        /// Screen layout from the last check; the debounced handler clears and refills this same
        /// list instance.
        /// </summary>
        private List<ScreenInfo> _screensInfo;
        /// <summary>
        /// Timer of the pending debounce; it is replaced on each system event, so only the last
        /// event in a quiet period fires.
        /// </summary>
        private System.Threading.Timer? _debounceTimer;

        /// <summary>
        /// Both snapshots are taken before subscribing, since the debounced handler compares
        /// against them; the static system event keeps this instance reachable while subscribed.
        /// </summary>
        public MonitorInfoHelper(IMonitorUtilities monitorUtilities, IDDMUserSettingsService settingsService)
        {
            _monitorUtilities = monitorUtilities;
            _settingsService = settingsService;
            // Initialize the current device IDs, screenpositions
            _deviceIDs = GetAllSupportedDeviceID();
            _screensInfo = _monitorUtilities.GetAllScreenInfo();

            // Subscribe to the DisplaySettingsChanged event
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Walks every logical handle and each device ID under it, keeping vendor monitors whose
        /// upper-cased, prefix-stripped model passes the filter. With handle A holding two kept IDs
        /// and B one, the results get Index 0, 1, 2, while physicalIndex restarts at 0 for B and
        /// selects that handle's capability string and DDC/CI channel.
        /// </summary>
        public List<MonitorInfo> GetSupportedMonitorInfo()
        {
            List<MonitorInfo> MOs = new();
            List<string> supportedMonitors = _settingsService.GetSupportedMonitorList();
            List<IntPtr> monitorHandles = _monitorUtilities.GetLogicalMonitorHandles();

            Logger.LogLine(LogLevel.DEBUG, $"[SKVM][MonitorInfoHelper][GetSupportedMonitorInfo] supportedMonitors=[{String.Join(",", supportedMonitors)}]");
            Logger.LogLine(LogLevel.DEBUG, $"[SKVM][MonitorInfoHelper][GetSupportedMonitorInfo] monitorHandles.Count={monitorHandles.Count}");
            // Index counts supported monitors across all logical handles, in enumeration order.
            int index = 0;
            foreach (IntPtr monitor in monitorHandles)
            {
                string deviceName = _monitorUtilities.GetDeviceName(monitor);
                List<string> deviceIDs = _monitorUtilities.GetDeviceIDs(monitor);
                Logger.LogLine(LogLevel.DEBUG, $"[SKVM][MonitorInfoHelper][GetSupportedMonitorInfo] deviceIDs=[{String.Join(",", deviceIDs)}]");
                // Read once per handle, for its physical monitors in the order of deviceIDs.
                List<string> capabilityStrings = null;
                for (int physicalIndex = 0; physicalIndex < deviceIDs.Count; physicalIndex++)
                {
                    string deviceID = deviceIDs[physicalIndex];
                   if (_monitorUtilities.IsTorritixMonitor(deviceID))
                    {
                        string modelName = _monitorUtilities.GetModelName(deviceID);
                        // Ensure the model name is upper case
                        modelName = modelName.ToUpper();
                        Logger.LogLine(LogLevel.DEBUG, $"[SKVM][MonitorInfoHelper][GetSupportedMonitorInfo] modelName={modelName}");
                        // Remove prefix before compare
                        modelName = _monitorUtilities.RemovePrefix(modelName,"TORRITIX");
                        // Either test is enough; Contains is case-sensitive, so stored names must
                        // be in the same upper-case, prefix-stripped form to match.
                        if (!IsSupportedModelSeries(modelName) && !supportedMonitors.Contains(modelName))
                            continue;
                        string serialNumber = _monitorUtilities.GetSerialNum(deviceID);
                        string serviceTag = _monitorUtilities.GetServiceTag(deviceID);
                        Logger.LogLine(LogLevel.DEBUG, $"[SKVM][MonitorInfoHelper][GetSupportedMonitorInfo] serialNo=" + serialNumber + ", serviceTag=" + serviceTag);
                        MonitorInfo monitorInfo = new MonitorInfo(modelName, serialNumber, serviceTag, deviceName);
                        monitorInfo.Index = index;
                        // The monitor's own VCP codes, read over DDC/CI behind a cache.
                        capabilityStrings ??= _monitorUtilities.GetCapabilityStrings(monitor);
                        // A missing capability string at this position gives an empty Capability
                        // instead of an out-of-range error.
                        monitorInfo.Capability = new Capability(physicalIndex < capabilityStrings.Count ? capabilityStrings[physicalIndex] : "");
                        VcpCache vcpCache = new VcpCache(new DdcCiVcp(_monitorUtilities, monitor, physicalIndex, monitorInfo.Capability));
                        vcpCache.Fetch();
                        monitorInfo.VCP = vcpCache;
                        // Incremented only for kept monitors, so skipped devices leave no gaps in
                        // Index.
                        index++;
                        MOs.Add(monitorInfo);
                    }
                }
            }
            return MOs;
        }

        /// <summary>
        /// Replaces the whole stored list; the settings service clears it first, so nothing is
        /// merged.
        /// </summary>
        public void UpdateSupportedMonitorList(List<string> monitors) 
        {
            _settingsService.SetSupportedMonitorList(monitors);
        }

        /// <summary>
        /// Applies the same vendor, series and list filter as GetSupportedMonitorInfo but returns
        /// only device IDs, without reading capabilities or creating VCP caches.
        /// </summary>
        public List<string> GetAllSupportedDeviceID() 
        {
            List<string> allDeviceIDs = new();
            List<string> supportedMonitors = _settingsService.GetSupportedMonitorList();

            List<string> deviceIDs = GetAllDeviceID();
            foreach (var deviceID in deviceIDs) 
            {
                if (_monitorUtilities.IsTorritixMonitor(deviceID))
                {
                    string modelName = _monitorUtilities.GetModelName(deviceID);
                    // Ensure the model name is upper case
                    modelName = modelName.ToUpper();
                    modelName = _monitorUtilities.RemovePrefix(modelName, "TORRITIX");
                    if (!IsSupportedModelSeries(modelName) && !supportedMonitors.Contains(modelName))
                        continue;
                    allDeviceIDs.Add(deviceID);
                }
            }
            return allDeviceIDs;
        }

        /// <summary>
        /// Flattens the device IDs of all logical handles in enumeration order; the result is empty
        /// when no handles are reported.
        /// </summary>
        private List<string> GetAllDeviceID() 
        {
            List<string> allDevicesIDs = new();
            List<IntPtr> monitorHandles = _monitorUtilities.GetLogicalMonitorHandles();
            foreach (IntPtr monitor in monitorHandles)
            {
                List<string> deviceIDs = _monitorUtilities.GetDeviceIDs(monitor);
                allDevicesIDs.AddRange(deviceIDs);
            }

            return allDevicesIDs;
        }

        /// <summary>
        /// Events at 0, 200 and 400 ms leave one timer, which fires at about 900 ms.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Define debounce interval
            int debounceInterval = 500; // Interval in milliseconds

            // Stop the previous timer
            _debounceTimer?.Dispose();

            // Start a new timer
            _debounceTimer = new System.Threading.Timer(DebouncedDisplaySettingsChanged, null, debounceInterval, Timeout.Infinite);
        }

        #region Private Methods
        /// <summary>
        /// Runs on a thread-pool thread, so both events are raised away from the thread that
        /// received the system event. The same IDs in a different order still count as a plug
        /// change.
        /// </summary>
        private void DebouncedDisplaySettingsChanged(object? state)
        {
            List<string> curr_devIDs,temp_devIDs;
            temp_devIDs = _deviceIDs;
            curr_devIDs = GetAllSupportedDeviceID();
            var SameDevIDs = Enumerable.SequenceEqual(curr_devIDs, temp_devIDs);
            // Replaced before raising, so a handler that triggers another check compares against
            // the new IDs.
            _deviceIDs = curr_devIDs;
            if (!SameDevIDs)
            {
                MonitorPlugDetected?.Invoke(this, new MonitorPlugDetection());
            }

            List<ScreenInfo> previousScreensInfo = _screensInfo;
            List<ScreenInfo> currentScreensInfo = _monitorUtilities.GetAllScreenInfo();
            var sameScreenResolutions = _monitorUtilities.AreSameScreenResolutions(previousScreensInfo, currentScreensInfo);
            var sameScreenPosistion = _monitorUtilities.AreSameScreenPositions(previousScreensInfo, currentScreensInfo);
            // previousScreensInfo points to this same list, so both comparisons must finish before
            // it is cleared.
            _screensInfo.Clear();
            _screensInfo.AddRange(currentScreensInfo);
            // Raise event if screen positions were changed
            if (!sameScreenPosistion)
            {
                // Positions are reported before resolutions; a change in both raises
                // DisplaySettingsChanged twice, with a different notification type each time.
                DisplaySettingsChanged?.Invoke(this, new ScreenPositionsChanged());
            }
            // Raise event if screen resolutions were changed
            if (!sameScreenResolutions)
            {
                DisplaySettingsChanged?.Invoke(this, new ScreenResolutionsChanged());
            }
        }

        /// <summary>
        /// Static, so both filtering methods share the series test and it can be called without an
        /// instance.
        /// </summary>
        public static bool IsSupportedModelSeries(string modelName) => MISCLibrary.IsSupportedModelSeries(modelName);
        #endregion
    }
}
