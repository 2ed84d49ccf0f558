using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DDMExtension.DDMHandler
{
    /// <summary>
    /// The engine's answers to the UI's jobs that ask Windows or a monitor (DDMHandler.Engine_RecieveRequest).
    /// </summary>
    internal static class EngineJobs
    {
        /// <summary>GetForeGroundApp: the process name of the foreground window, "" when none.</summary>
        internal static string ForeGroundApp()
        {
            IntPtr hwnd = GetForegroundWindow();
            if (hwnd == IntPtr.Zero || GetWindowThreadProcessId(hwnd, out uint pid) == 0)
                return "";
            try
            {
                using Process process = Process.GetProcessById((int)pid);
                return process.ProcessName;
            }
            catch (ArgumentException)
            {
                return "";
            }
        }

        private const string CloudStore = @"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$";

        /// <summary>
        /// GetNightLightState: Windows' night light on or off and its scheduled start and end, from
        /// the user's night light state and settings records.
        /// </summary>
        internal static void NightLightState(CommunityDataStruct reply)
        {
            byte[] state = CloudStoreData("windows.data.bluelightreduction.bluelightreductionstate");
            byte[] settings = CloudStoreData("windows.data.bluelightreduction.settings");
            reply.AddVal("NightLightState", state != null && state.Length > 18 && state[18] == 0x15);
            reply.AddVal("stTime", SettingsTime(settings, 0x14));
            reply.AddVal("edTime", SettingsTime(settings, 0x1E));
        }

        private static byte[] CloudStoreData(string name)
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(CloudStore + name + "\\" + name);
            return key?.GetValue("Data") as byte[];
        }

        /// <summary>
        /// A time of the settings record: 0xCA and the field's tag, then 0x0E and the hour and 0x2E
        /// and the minute, each left out when 0.
        /// </summary>
        private static TimeSpan SettingsTime(byte[] data, byte tag)
        {
            for (int i = 0; data != null && i + 1 < data.Length; i++)
            {
                if (data[i] != 0xCA || data[i + 1] != tag)
                    continue;
                int hour = 0, minute = 0, j = i + 2;
                if (j + 1 < data.Length && data[j] == 0x0E)
                {
                    hour = data[j + 1];
                    j += 2;
                }
                if (j + 1 < data.Length && data[j] == 0x2E)
                    minute = data[j + 1];
                return new TimeSpan(hour, minute, 0);
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// RefreshF2Indicator: reads the monitor's F2 value again; the UI hears it when it shows
        /// that monitor.
        /// </summary>
        internal static void RefreshF2(int monitorIdx)
        {
            int now = 0, max = 0;
            if (ClassMonitorControllerBase.GetInstance().VcpSetCmd(monitorIdx, GetSetMode.VcpGet, VcpTypes.VcpDynamicContrast, ref now, ref max, 0, 0, true))
                ApplicationStartUp.worker.OnVcpStatusChange(monitorIdx, TargetJob.UpdateUI, VcpTypes.VcpDynamicContrast, now, max);
        }

        /// <summary>
        /// The MessageObject jobs: ReadBasicData answers the code Param2 of the monitor the UI shows
        /// (Object the value), GetFirmwareVer the firmware version of monitor Param1, ALWAYS_PROJECTS_EXTEND keeps Windows' displays extended while its
        /// Object is true.
        /// </summary>
        internal static void Message(MessageObject message)
        {
            switch (message.job)
            {
                case TargetJob.ReadBasicData:
                    {
                        ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
                        int now = 0, max = 0;
                        if (controller.VcpSetCmd(controller.CurrentMonitorIdx, GetSetMode.VcpGet, (VcpTypes)(byte)message.param2, ref now, ref max, 0, 0, true))
                            ClassMessage.sendMessage2WPF(TargetJob.ReadBasicData, message.param1, message.param2, (long)now);
                        break;
                    }
                case TargetJob.GetFirmwareVer:
                    ClassMessage.sendMessage2WPF(TargetJob.GetFirmwareVer, message.param1, 0, new DorreTia.Utility.DiagnosticReport().getFW(DDMExtension.Utility.MISCEX.GetMonitorInfo(message.param1)));
                    break;
                case TargetJob.ALWAYS_PROJECTS_EXTEND:
                    AlwaysProjectsExtend(message.obj is bool on && on);
                    break;
                case TargetJob.NetworkKvmHotkeySetting: // the cluster's hotkey (SKvmUIControlHandler.SKvm_HotkeyChanged)
                case TargetJob.hotkeyCommunicate:
                    DDMextension.BrightContrastHotkey.HotkeyDispatcher.GetInstance().SetHotkey(message.param1, message.obj);
                    break;
                case TargetJob.WINFORM_TRAY_UNREGISTE:
                    DDMextension.BrightContrastHotkey.HotkeyDispatcher.GetInstance().Unregister(message.param1);
                    break;
                case TargetJob.WINFORM_OPERA_TRAY:
                    // A hotkey box (or a dialog) lost the focus: editing ended.
                    if (message.param2 == 0)
                        DDMextension.BrightContrastHotkey.HotkeyDispatcher.GetInstance().RegisterStored();
                    break;
            }
        }

        /// <summary>
        /// The schedule page's job for the brightness/contrast schedules.
        /// </summary>
        internal static void Schedule(object[] job)
        {
            DDMextension.BriConScheduleHandler.BriConScheduleHandler.GetInstance().DoJob(job);
        }

        /// <summary>
        /// The tray's window-layout jobs: save (71) and restore (72) the layout, snap on or off
        /// (93, "Enable") and restore after each display change (120, "Enabled").
        /// </summary>
        internal static void WindowLayout(TargetJob job, Dictionary<string, object> values)
        {
            switch ((byte)job)
            {
                case 71:
                    DDMextension.EasyArrange.EasyArrangeAPI.SaveWindowLayout();
                    break;
                case 72:
                    DDMextension.EasyArrange.EasyArrangeAPI.RestoreWindowLayout();
                    break;
                case 93:
                    DDMExtension.Snaplayout.SnapLayoutHandler.GetInstance().Enable(Convert.ToBoolean(values["Enable"]));
                    break;
                case 120:
                    DDMextension.EasyArrange.EasyArrangeAPI.SetAutoRestoreWindowLayout(Convert.ToBoolean(values["Enabled"]));
                    break;
            }
        }

        private static bool alwaysExtend;
        private static bool watchingDisplays;

        private static void AlwaysProjectsExtend(bool on)
        {
            alwaysExtend = on;
            if (!on)
                return;
            if (!watchingDisplays)
            {
                watchingDisplays = true;
                SystemEvents.DisplaySettingsChanged += (sender, e) =>
                {
                    if (alwaysExtend)
                        Extend();
                };
            }
            Extend();
        }

        /// <summary>
        /// After a scan (ClassMainBackground): the display page's always extend, stored per monitor,
        /// is applied when a monitor found has it on and the engine does not yet keep the displays
        /// extended.
        /// </summary>
        internal static void AlwaysProjectsExtendStored(MonitorInfo[] infos)
        {
            if (!watchingDisplays && infos.Any(info => DorreTia.UISetting.ClassDisplayPageSetting.GetInstance().GetDisplayPageSetting(info).displayAlwaysInExtendMode))
                AlwaysProjectsExtend(true);
        }

        private const uint SDC_TOPOLOGY_EXTEND = 0x4, SDC_APPLY = 0x80;

        /// <summary>Switches Windows to extended displays unless it is in that topology.</summary>
        private static void Extend()
        {
            try
            {
                if (NativeMethods.GetDisplayConfigBufferSizes(QueryDisplayFlags.DatabaseCurrent, out int paths, out int modes) == StatusCode.Success
                    && NativeMethods.QueryDisplayConfig(QueryDisplayFlags.DatabaseCurrent, ref paths, new DisplayConfigPathInfo[paths], ref modes,
                        new DisplayConfigModeInfo[modes], out DisplayConfigTopologyId topology) == StatusCode.Success
                    && topology == DisplayConfigTopologyId.Extend)
                    return;
                int result = SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, SDC_APPLY | SDC_TOPOLOGY_EXTEND);
                Logger.LogLine(LogLevel.Info, "[ALWAYS_PROJECTS_EXTEND] extend: " + result);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[ALWAYS_PROJECTS_EXTEND] " + ex);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        private static extern int SetDisplayConfig(uint numPathArrayElements, IntPtr pathArray, uint numModeInfoArrayElements, IntPtr modeInfoArray, uint flags);
    }
}
