using DdmCommon;
using DdmCommon.VCP;
using DDMextension.BackGroundWorker;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using Microsoft.Win32;
using MonitorInfo = DorreTia.Monitor.MonitorInfo;

namespace DDMExtension
{
    /// <summary>
    /// The engine's monitor scan and its watch on Windows' display changes. A scan finds the
    /// company's monitors through Windows (002's MonitorUtilities: displays, device ids, EDID
    /// from the registry, capabilities over DDC/CI), fills one MonitorInfo each with the VCP
    /// values the engine reads, makes them the engine's list and tells the UI. It runs off the
    /// UI thread at start and after each display change; ForceRescan runs one on the caller's
    /// thread.
    /// </summary>
    public class ClassMainBackground
    {
        private static readonly ClassMainBackground INSTANCE = new ClassMainBackground();

        /// <summary>While set, a display change starts no rescan (the engine is switching USB).</summary>
        public static bool lockDisplaySettingsChanged;

        /// <summary>The tray's status, as the UI last set it.</summary>
        public static MainBackgroundStatus NotifyIconStatus = MainBackgroundStatus.Processing;

        /// <summary>The last NoteIconStatus the scan sent, for a tray that subscribes after it.</summary>
        public static CommunityDataStruct LastStatus { get; private set; }

        /// <summary>Display changes come in bursts; the rescan waits until none came for this long.</summary>
        private const int DisplayChangeDelay = 500;

        /// <summary>
        /// The VCP codes the engine and its services read from the cache: brightness, contrast,
        /// PxP mode and the F2 feature bits. Each is read when the monitor's capabilities list it.
        /// </summary>
        private static readonly VcpTypes[] StartValues = { VcpTypes.Brightness, VcpTypes.Contrast, VcpTypes.PIPPBPMode, VcpTypes.WIN_SDR_TO_HDR };

        private readonly object scanLock = new object();
        private readonly MonitorUtilities utilities = new MonitorUtilities();
        private ApplicationStartUp startUp;
        private Timer displayChangeTimer;
        private volatile bool scanning;
        private string[] lastDeviceIDs;

        public static ClassMainBackground GetInstance()
        {
            return INSTANCE;
        }

        /// <summary>A scan is under way.</summary>
        public bool IsScanning => scanning;

        internal void Start(ApplicationStartUp startUp)
        {
            this.startUp = startUp;
            WatchDisplayChanges();
            new Thread(() => Rescan(false)) { IsBackground = true, Name = nameof(ClassMainBackground) }.Start();
        }

        /// <summary>
        /// Windows' display changes raise TargetJobDisplayChange; in the program whose engine
        /// started (Start), each is read by a rescan first. The logon-screen program calls only this.
        /// </summary>
        public void WatchDisplayChanges()
        {
            displayChangeTimer = new Timer(_ =>
            {
                if (startUp != null)
                    Rescan(false);
                Notify(TargetJob.TargetJobDisplayChange);
            });
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Scans again now and reports RESCAN_FINISH, as every scan does; true when a monitor was found.
        /// </summary>
        public bool ForceRescan()
        {
            return Rescan(true);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (lockDisplaySettingsChanged)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ClassMainBackground] display change ignored (USB switch)");
                return;
            }
            ClassVcpEngine.DisplaySettingsChanged = true;
            displayChangeTimer?.Change(DisplayChangeDelay, Timeout.Infinite);
        }

        internal bool Rescan(bool forced)
        {
            MonitorInfo[] infos = new MonitorInfo[0];
            bool connectionChanged;
            Notify(TargetJob.NoteIconStatus, ("Status", MainBackgroundStatus.Processing), ("Text", ""));
            lock (scanLock)
            {
                scanning = true;
                try
                {
                    ClassVcpEngine.VCPAviable = false;
                    ClassVcpEngine.DisplaySettingsChanged = false;
                    // Handles of the last scan may name displays that are gone.
                    ClassVcpEngine.SDKDisconnect();
                    infos = Scan();
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[ClassMainBackground] scan: " + ex);
                }
                finally
                {
                    string[] deviceIDs = infos.Select(info => info.DeviceID).ToArray();
                    connectionChanged = lastDeviceIDs == null || !lastDeviceIDs.SequenceEqual(deviceIDs);
                    lastDeviceIDs = deviceIDs;
                    SetMonitorInfos(infos);
                    ClassVcpEngine.VCPAviable = infos.Length > 0;
                    scanning = false;
                }
            }
            try
            {
                // The mouse hook is wanted while a monitor found has auto switch USB on.
                ClassAutoSwitchUSBService.GetInstance().InvalidateRegisterCallbackStatus(startUp);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[ClassMainBackground] auto switch USB: " + ex.Message);
            }
            // Monitors found for the first time get their colour profile (when network data access is allowed).
            DDMextension.Utility.ColorManagement.ClassColorManagement.GetInstance().MonitorDetectFinish();
            // Always extend, stored on for a monitor found, holds again after a restart.
            DDMHandler.EngineJobs.AlwaysProjectsExtendStored(infos);
            // Easy Memory arms its stored schedules for the monitors found.
            MessageBroker.Request(new CommunityDataStruct { Value = { [DataNameVal.TargetJob] = TargetJob.INIT_EASYARRANGE_PROFILE } });
            Logger.LogLine(LogLevel.Log_Always, $"[ClassMainBackground] scan found {infos.Length}: {string.Join(", ", infos.Select(info => info.name))}");

            if (infos.Length > 0)
                Notify(TargetJob.NoteIconStatus, ("Status", MainBackgroundStatus.Ready), ("Text", string.Join("\n", infos.Select(info => info.name))));
            else
                Notify(TargetJob.NoteIconStatus, ("Status", MainBackgroundStatus.NotFound), ("Text", ""));
            if (connectionChanged)
            {
                Notify(TargetJob.ConnectionChanged);
                Notify(TargetJob.ReloadUI);
                // The display configuration was checked: the UI draws the custom layouts' previews again.
                Notify(TargetJob.CCDCheckCallBack_EAUpdate);
            }
            else
            {
                Notify(TargetJob.RefreshUI);
            }
            Notify(forced ? TargetJob.ForceReloadMonitorListSuccess : TargetJob.ReloadMonitorListSuccess);
            Notify(TargetJob.RESCAN_FINISH);
            return infos.Length > 0;
        }

        /// <summary>
        /// Makes infos the engine's list; the UI's monitor stays selected when it is still there.
        /// </summary>
        private static void SetMonitorInfos(MonitorInfo[] infos)
        {
            DDMHandler.DDMHandler handler = DDMHandler.DDMHandler.GetInstance();
            int current = Array.FindIndex(infos, info => info.DeviceID == handler.sCurrMonitorKey);
            if (current < 0)
                current = handler.iCurrMonitorIndex >= 0 && handler.iCurrMonitorIndex < infos.Length ? handler.iCurrMonitorIndex : 0;
            handler.monitorInfos = infos;
            handler.iCurrMonitorIndex = current;
            handler.sCurrMonitorKey = current < infos.Length ? infos[current].DeviceID : "";
        }

        /// <summary>
        /// The company's monitors on the desktop's displays, in display order, and the displays'
        /// rectangles (MonitorHandle_info).
        /// </summary>
        private MonitorInfo[] Scan()
        {
            var infos = new List<MonitorInfo>();
            var displays = new List<ClassMonitorControllerBase.MonitorInfoEx>();
            foreach (IntPtr hMonitor in utilities.GetLogicalMonitorHandles())
            {
                var display = new MonitorUtilities.MONITORINFOEX();
                if (MonitorUtilities.GetMonitorInfo(hMonitor, display))
                    displays.Add(new ClassMonitorControllerBase.MonitorInfoEx
                    {
                        szDevice = (display.DeviceName ?? "").PadRight(32, '\0').ToCharArray(0, 32),
                        rcMonitor = new ClassMonitorControllerBase.Rect { left = display.Monitor.Left, top = display.Monitor.Top, right = display.Monitor.Right, bottom = display.Monitor.Bottom },
                    });

                string deviceName = utilities.GetDeviceName(hMonitor);
                List<string> deviceIDs = utilities.GetDeviceIDs(hMonitor);
                List<string> capabilityStrings = null;
                for (int physicalIndex = 0; physicalIndex < deviceIDs.Count; physicalIndex++)
                {
                    string deviceID = deviceIDs[physicalIndex];
                    if (!utilities.IsTorritixMonitor(deviceID))
                        continue;
                    byte[] edid = utilities.GetEDIDFromRegistry(deviceID);
                    capabilityStrings ??= utilities.GetCapabilityStrings(hMonitor);
                    var info = new MonitorInfo
                    {
                        name = utilities.RemovePrefix(utilities.GetModelNameFromEdid(edid).ToUpper(), "TORRITIX"),
                        DeviceID = deviceID,
                        deviceName = deviceName,
                        edid = Convert.ToHexString(edid),
                        MVID = utilities.GetIDsFromDeviceID(deviceID)[1],
                        CapabilityString = physicalIndex < capabilityStrings.Count ? capabilityStrings[physicalIndex] : "",
                        Index = infos.Count,
                        iMST = deviceIDs.Count > 1,
                        hMonitor = hMonitor,
                        PhysicalIndex = physicalIndex,
                    };
                    // The settings are kept under the service tag as EDIDParser reads it.
                    info.ServiceTag = new EDIDParser().GetServiceTag(info.edid);
                    info.CapsDataMap = ToCapsDataMap(info.CapabilityString);
                    info.IsWindowsHDROn = MISCLibrary.GetWindowsHDRStatus(info, out var color) && color.advancedColorSupported && color.advancedColorEnabled;
                    foreach (VcpTypes code in StartValues)
                    {
                        int now = 0, max = 0;
                        if (info.CapsDataMap.ContainsKey(((byte)code).ToString("X2")))
                            CLI.GetVCP(info, code, ref now, ref max);
                    }
                    infos.Add(info);
                }
            }
            MonitorInfo[] result = infos.ToArray();
            SetMatrixControlIDs(result);
            ClassMonitorControllerBase.GetInstance().MonitorHandle_info = displays;
            return result;
        }

        /// <summary>
        /// The capability string's VCP codes and their values, as two upper-case hex digits each.
        /// </summary>
        internal static Dictionary<string, List<string>> ToCapsDataMap(string capabilityString)
        {
            return new CapabilityStringParser().ParseVcp(capabilityString)
                .ToDictionary(code => code.Key.ToString("X2"), code => code.Value.Select(value => value.ToString("X2")).ToList());
        }

        /// <summary>
        /// Each monitor's MatrixControlID: the indexes of the monitors of its model, its own
        /// included.
        /// </summary>
        internal static void SetMatrixControlIDs(MonitorInfo[] infos)
        {
            foreach (MonitorInfo info in infos)
                info.MatrixControlID = Enumerable.Range(0, infos.Length).Where(i => infos[i].name == info.name).ToList();
        }

        private static void Notify(TargetJob job, params (string key, object value)[] values)
        {
            var data = new CommunityDataStruct();
            data.AddVal("Job", job);
            foreach ((string key, object value) in values)
                data.AddVal(key, value);
            if (job == TargetJob.NoteIconStatus)
                LastStatus = data;
            MessageBroker.Notify(data);
        }
    }
}
