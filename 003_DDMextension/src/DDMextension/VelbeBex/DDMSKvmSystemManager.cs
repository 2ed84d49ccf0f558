using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DDMextension.VelbeBex.VcpDataState;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using global::VelbeBex;
using global::VelbeBex.Common;
using global::VelbeBex.Common.Proto;
using global::VelbeBex.Monitor;
using global::VelbeBex.Utils;
using Microsoft.Win32;
using static DorreTia.Utility.InputSelectStructure;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// The desktop's system manager of the network KVM (005's EngineeringDropSKvmSystemManager is
    /// its template): the monitor's state for the network KVM in the VcpDataState machine, the
    /// program's state (ready, monitor gone, paused, asleep, locked) in the DdmSkvmState machine,
    /// both driven by DoTransition; monitor values are read and written through the engine. It
    /// follows the engine's scans, power, session and network events once attached, and starts
    /// the network KVM (SKvmControl) when it is on.
    /// </summary>
    public class DDMSKvmSystemManager : SKvmSystemManager, IContext
    {
        private static readonly object _padlock = new object();
        private static volatile DDMSKvmSystemManager _instance;

        private readonly object _vcpDataStateLock = new object();
        private VcpDataState.BaseState _vcpDataState;
        private DdmSkvmState.BaseState _state;
        private SKvmNetworkHelper _networkHelper;
        private bool _attached;
        private uint _supportedMonitorCount;

        public override event EventHandler DDMOnline;
        public override event EventHandler DDMOffline;
        public override event EventHandler Disconnect;
        public override event EventHandler<DisplayChangedItem> DisplayChanged;
        public override event EventHandler<bool> DDPMConnectChanged;
        public override event EventHandler UpdateAll;
        public override event EventHandler<NetworkItem> NetworkChanged;

        private DDMSKvmSystemManager()
        {
            _vcpDataState = new Init(this, new VcpDataOp());
            _state = new DdmSkvmState.Init(this);
        }

        public static DDMSKvmSystemManager GetInstance()
        {
            lock (_padlock)
            {
                return _instance ??= new DDMSKvmSystemManager();
            }
        }

        public object VcpDataStateLock => _vcpDataStateLock;

        /// <summary>
        /// Called by the states during Handle, under the lock.
        /// </summary>
        public void SetVcpDataState(VcpDataState.BaseState newState)
        {
            Logger.LogLine(LogLevel.Info, $"[SKVM] SetVcpDataState {_vcpDataState?.Status} -> {newState?.Status}");
            _vcpDataState = newState;
        }

        public VcpDataState.Status VcpDataStatus => _vcpDataState.Status;

        /// <summary>
        /// The program's state. Entering ready tells the network KVM the program is online;
        /// leaving it, offline; losing every supported monitor disconnects this PC.
        /// </summary>
        public DdmSkvmState.BaseState State
        {
            get => _state;
            set
            {
                var before = _state?.Status;
                Logger.LogLine(LogLevel.Info, $"[SKVM] DdmSkvmState {before} -> {value?.Status}");
                _state = value;
                if (value?.Status == DdmSkvmState.Status.DDMReadyDisplaySettingSet)
                    DDMOnline?.Invoke(this, EventArgs.Empty);
                else if (before == DdmSkvmState.Status.DDMReadyDisplaySettingSet)
                    DDMOffline?.Invoke(this, EventArgs.Empty);
                if (value?.Status == DdmSkvmState.Status.DDMDisconnect)
                    Disconnect?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both machines take the transition in turn on a worker (under the lock); the display
        /// changes it made are raised after.
        /// </summary>
        public Task DoTransition(Transition t)
        {
            return Task.Run(() =>
            {
                DisplayChangedItem e = DisplayChangedItem.None;
                lock (_vcpDataStateLock)
                {
                    try
                    {
                        _vcpDataState.Handle(t);
                        e = _vcpDataState.GetChangedItems();
                        _state.Handle(t);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.Error, $"[SKVM] DoTransition {t} failed {ex}");
                    }
                }
                if (e != DisplayChangedItem.None)
                    DisplayChanged?.Invoke(this, e);
            });
        }

        /// <summary>
        /// Initializes and starts the network KVM when it is on; a failure is logged.
        /// </summary>
        public void TryToStartSKVM()
        {
            try
            {
                var settings = new DDMSKvmSettings();
                if (!settings.isNetworkKVMOn)
                {
                    Logger.LogLine(LogLevel.Info, "[SKVM] network KVM is off, not started");
                    return;
                }
                SKvmControl.Initialize(settings, this);
                var control = SKvmControl.GetInstance();
                if (!control.IsRunning())
                    control.Start();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, "[SKVM] start failed: " + e.Message);
            }
        }

        #region System events
        public void AttachSysEventHandlers()
        {
            lock (_padlock)
            {
                if (_attached)
                    return;
                _attached = true;
            }
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += OnEngineEvent;
            MessageBroker.RecieveRequestEvent += OnEngineRequest;
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            SystemEvents.SessionSwitch += OnSessionSwitch;
            _networkHelper ??= new SKvmNetworkHelper();
            _networkHelper.NetworkChanged += OnNetworkChanged;
            _networkHelper.Register();
            // The engine may have read the monitors before this.
            if (ClassMonitorControllerBase.GetInstance().MonitorInfos != null)
                OnMonitorsRead();
        }

        public void DetachSysEventHandlers()
        {
            lock (_padlock)
            {
                if (!_attached)
                    return;
                _attached = false;
            }
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= OnEngineEvent;
            MessageBroker.RecieveRequestEvent -= OnEngineRequest;
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            SystemEvents.SessionSwitch -= OnSessionSwitch;
            _networkHelper.NetworkChanged -= OnNetworkChanged;
            _networkHelper.Unregister();
        }

        /// <summary>
        /// A finished scan (the engine's notice, also after a display change) reads the monitors again.
        /// </summary>
        private void OnEngineEvent(CommunityDataStruct args)
        {
            if (args?.Value is not Dictionary<string, object> values || !values.TryGetValue("Job", out object job))
                return;
            switch ((TargetJob)Convert.ToByte(job))
            {
                case TargetJob.RESCAN_FINISH:
                    OnMonitorsRead();
                    break;
            }
        }

        /// <summary>
        /// Another monitor chosen in the UI (a request to the engine) is a monitor change.
        /// </summary>
        private void OnEngineRequest(CommunityDataStruct request, ref CommunityDataStruct reply)
        {
            if (request?.Value is Dictionary<string, object> values && values.TryGetValue("Job", out object job) && Convert.ToByte(job) == (byte)TargetJob.ChangeMonitor)
                DoTransition(Transition.ChangeMonitorId);
        }

        /// <summary>
        /// The first read is the launch; later ones tell whether supported monitors came or went.
        /// The network KVM is started once the monitors are known.
        /// </summary>
        internal Task OnMonitorsRead()
        {
            uint count = new VcpDataOp().IsSkvmSupportedMonitorCount();
            Transition t;
            if (_state.Status == DdmSkvmState.Status.Init)
                t = count == 0 ? Transition.NetworkSupportCT_Nto0 : Transition.DDMLaunchReady;
            else if (count == 0)
                t = Transition.NetworkSupportCT_Nto0;
            else if (_supportedMonitorCount == 0)
                t = Transition.NetworkSupportCT_0toN;
            else
                t = Transition.reloadUI;
            _supportedMonitorCount = count;
            var done = DoTransition(t);
            TryToStartSKVM();
            return done;
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                SKvmSuspendHelper.DisconnectAll(false);
                DoTransition(Transition.PBT_APMSUSPEND);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                DoTransition(Transition.PBT_APMRESUMESUSPEND);
                SKvmSuspendHelper.ReconnectAll(false);
            }
        }

        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    SKvmSuspendHelper.SuspendSKVM();
                    DoTransition(Transition.SessionLock);
                    break;
                case SessionSwitchReason.SessionUnlock:
                    DoTransition(Transition.SessionUnlock);
                    SKvmSuspendHelper.ResumeSKVM();
                    break;
                case SessionSwitchReason.ConsoleDisconnect:
                    SKvmSuspendHelper.DisconnectAll(true);
                    DoTransition(Transition.ConsoleDisconnect);
                    break;
                case SessionSwitchReason.ConsoleConnect:
                    DoTransition(Transition.ConsoleConnect);
                    SKvmSuspendHelper.ReconnectAll(true);
                    break;
            }
        }

        private void OnNetworkChanged(object sender, NetworkItem e) => NetworkIsChanged(e);

        public override void NetworkIsChanged(NetworkItem e)
        {
            NetworkChanged?.Invoke(this, e);
        }
        #endregion

        #region The monitor's values
        public override string ModelName => _vcpDataState.ModelName;
        public override string SerialNumber => _vcpDataState.SerialNumber;
        public override string ServiceTag => _vcpDataState.ServiceTag;
        public override string DeviceName => _vcpDataState.DeviceName;
        /// <summary>The monitor's serial number and service tag: PCs sharing it have the same.</summary>
        public override string MonitorId { get => _vcpDataState.DeviceID; }
        public override int PbpLayout => (int)_vcpDataState.PipPbpMode;
        public override int PbpWindow => _vcpDataState.PbpPosition;
        public override int PcInputSource => (int)_vcpDataState.PcSource;
        public override int PrimarySource => (int)_vcpDataState.MainSource;
        public override bool LimitedSW => _vcpDataState.LimitedSW;
        public override uint SupportMoniterCount => _vcpDataState.SupportMoniterCount;
        public override int MonitorCt => ClassMonitorControllerBase.GetInstance().MonitorInfos?.Length ?? 0;
        public override uint MonitorCountAll => (uint)MonitorCt;

        /// <summary>1 for an undefined mode, a missing table entry or no window count.</summary>
        public override int PbpLayoutCount =>
            PIPPBPMode.TryGetValue(PbpLayout, out PIPPBPStructure value) && value != null && value.windowCount > 0 ? value.windowCount : 1;

        public override int[] GetInputSources() => (_vcpDataState.PipPbpSources ?? Array.Empty<InputSelectName>()).Select(s => (int)s).ToArray();

        /// <summary>The PbP windows that show the source.</summary>
        public override int[] GetPBPPosition(int Source) =>
            GetInputSources().Select((s, window) => (s, window)).Where(p => p.s == Source).Select(p => p.window).ToArray();

        public override int[] GetPipPbpSupportMode()
        {
            var monitor = CurrentMonitor;
            if (monitor == null || !monitor.CapsDataMap.TryGetValue(((byte)VcpTypes.InputPipPbpSelect).ToString("X2"), out var modes))
                return Array.Empty<int>();
            return modes.Select(m => Convert.ToInt32(m, 16)).Where(m => m != (int)PxPModeNames.PXP_OFF && PIPPBPMode.ContainsKey(m)).ToArray();
        }

        public override bool IsiMSTOn() => CurrentMonitor?.iMST ?? false;

        public override void RefreshBoundarys()
        {
            PositionManager.GetInstance().SetSelectedMonitor(DeviceName);
        }

        /// <summary>
        /// Reads the sources again, then tells the peers this PC's window (UpdateAll).
        /// </summary>
        public override void Update()
        {
            DoTransition(Transition.PBPLocationChange).Wait();
            UpdateAll?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Input from a peer counts as the user's: the display and system stay awake.
        /// </summary>
        public override void StopScreenSaver() => SetThreadExecutionState(ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED);

        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);
        #endregion

        #region Setting the monitor
        /// <summary>
        /// The main source: the PC source stays in the high byte of the input select.
        /// </summary>
        public override void SetMainSource(int mainSource)
        {
            SetAndRecord(s => s.SetMainSource((InputSelectName)mainSource), VcpTypes.InputSelect,
                s => (int)s.PcSource << 8 | mainSource, DisplayChangedItem.MainSourceChanged);
        }

        public override void SetPipPbpMode(int pipPbpMode)
        {
            SetAndRecord(s => s.SetPipPbpMode((PxPModeNames)pipPbpMode), VcpTypes.InputPipPbpSelect, s => pipPbpMode, DisplayChangedItem.PipPbpModeChanged);
        }

        /// <summary>
        /// pipPbpSources: main, left, right, middle; the three sub windows take five bits each.
        /// </summary>
        public override void SetPipPbpSources(int[] pipPbpSources)
        {
            if (pipPbpSources == null || pipPbpSources.Length < 4)
                return;
            SetAndRecord(s => s.SetPipPbpSources(pipPbpSources.Select(x => (InputSelectName)x).ToArray()), VcpTypes.InputPipPbpSource,
                s => (pipPbpSources[3] & 0x1F) << 10 | (pipPbpSources[2] & 0x1F) << 5 | (pipPbpSources[1] & 0x1F), DisplayChangedItem.PipPbpSourcesChanged);
        }

        public override void SetSingleDisplayPosition(int position, int source)
        {
            if (position == 0)
            {
                SetMainSource(source);
                return;
            }
            var sources = GetInputSources();
            if (position < 0 || position >= sources.Length)
                return;
            sources[position] = source;
            SetPipPbpSources(sources);
        }

        /// <summary>
        /// The monitor swaps the two PbP windows (the video swap code: 0xF000 | X &lt;&lt; 4 | Y);
        /// the sources are read again.
        /// </summary>
        public override void SwapSingleDisplayPositions(int X, int Y)
        {
            var monitor = CurrentMonitor;
            if (monitor == null || !CLI.SetVCP(monitor, VcpTypes.VideoSwap, 0xF000 | (X & 0x0F) << 4 | (Y & 0x0F)))
            {
                Logger.LogLine(LogLevel.Error, $"[SKVM] swap {X},{Y} failed");
                return;
            }
            DoTransition(Transition.PBPLocationChange);
        }

        /// <summary>The monitor's sources changed elsewhere: they are recorded.</summary>
        public override void PipPbpSourcesIsChanged(int[] pipPbpSources)
        {
            Record(s => pipPbpSources != null && s.SetPipPbpSources(pipPbpSources.Select(x => (InputSelectName)x).ToArray()), DisplayChangedItem.PipPbpSourcesChanged);
        }

        public override void PipPbpModeIsChanged(int pipPbpMode)
        {
            Record(s => s.SetPipPbpMode((PxPModeNames)pipPbpMode), DisplayChangedItem.PipPbpModeChanged);
        }

        /// <summary>
        /// The state records the value when it is a change; then the monitor is set. When the
        /// monitor refuses, it is read again.
        /// </summary>
        private void SetAndRecord(Func<VcpDataState.BaseState, bool> record, VcpTypes code, Func<VcpDataState.BaseState, int> value, DisplayChangedItem item)
        {
            int vcpValue;
            lock (_vcpDataStateLock)
            {
                var state = _vcpDataState;
                vcpValue = value(state);
                if (!record(state))
                    return;
            }
            var monitor = CurrentMonitor;
            if (monitor == null || !CLI.SetVCP(monitor, code, vcpValue))
            {
                Logger.LogLine(LogLevel.Error, $"[SKVM] set {(byte)code:X2}={vcpValue:X} failed, reading the monitor again");
                DoTransition(Transition.RefreshUI);
                return;
            }
            DisplayChanged?.Invoke(this, item);
        }

        private void Record(Func<VcpDataState.BaseState, bool> record, DisplayChangedItem item)
        {
            bool recorded;
            lock (_vcpDataStateLock)
            {
                recorded = record(_vcpDataState);
            }
            if (recorded)
                DisplayChanged?.Invoke(this, item);
        }

        private MonitorInfo CurrentMonitor
        {
            get
            {
                var op = new VcpDataOp();
                int idx = op.GetCurrentMonitorIdx();
                var monitors = ClassMonitorControllerBase.GetInstance().MonitorInfos;
                return monitors != null && idx >= 0 && idx < monitors.Length ? monitors[idx] : null;
            }
        }
        #endregion

        #region Language, hotkeys, statistics
        /// <summary>
        /// The program's language is the UI's; the network KVM keeps to it.
        /// </summary>
        public override SKVMLanguages changeLanguage(SKVMLanguages language, bool save = true) => language;

        /// <summary>
        /// The UI's strings are the program's resources (those of the language loaded).
        /// </summary>
        public override string GetLocalizationString(string key, SKVMLanguages language) => FindResourceString(key);

        public override string FindResourceString(string key) => System.Windows.Application.Current?.TryFindResource(key) as string;

        /// <summary>
        /// The program keeps its own hotkeys apart (they are registered as the cluster's through
        /// HotkeyChanged), so none of the cluster's is skipped here.
        /// </summary>
        public override List<HotkeyInfo> SkipOcuppiedHotkeys(List<HotkeyInfo> hotkeyInfos) => new List<HotkeyInfo>(hotkeyInfos ?? new List<HotkeyInfo>());

        /// <summary>
        /// Counts subscribers per event through the field behind each event.
        /// </summary>
        public override Dictionary<string, int> GetEventHandlersSubscribeCount()
        {
            var statistics = new Dictionary<string, int>();
            foreach (EventInfo info in GetType().GetEvents())
            {
                var field = GetType().GetField(info.Name, BindingFlags.Instance | BindingFlags.NonPublic);
                statistics[info.Name] = (field?.GetValue(this) as Delegate)?.GetInvocationList().Length ?? 0;
            }
            return statistics;
        }
        #endregion
    }
}
