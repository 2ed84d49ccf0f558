using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using DorreTia.Monitor;
using DorreTia.Utility;
using System.Runtime.InteropServices;

namespace DDMExtension.Utility
{
    /// <summary>
    /// The engine's helpers on its monitor list.
    /// </summary>
    public partial class MISCEX
    {
        public static MonitorInfo[] GetMonitorInfos()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorInfos;
        }

        /// <summary>The monitor at index (int.MinValue: the one the UI shows), or null.</summary>
        public static MonitorInfo GetMonitorInfo(int index)
        {
            if (index == int.MinValue)
                return GetMonitorInfo();
            MonitorInfo[] infos = GetMonitorInfos();
            return infos != null && index >= 0 && index < infos.Length ? infos[index] : null;
        }

        /// <summary>The monitor the UI shows, or null.</summary>
        public static MonitorInfo GetMonitorInfo()
        {
            return ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo();
        }

        /// <summary>The program's text of key (LanguageLibrary), null when it has none.</summary>
        public static string getLocalizationStr(string key)
        {
            return LanguageLibrary.FindResourceString(key);
        }

        /// <summary>
        /// The tray's text in test mode: each monitor's place, name and service tag, a line each.
        /// </summary>
        public static string GetTestModeDisplayString()
        {
            MonitorInfo[] infos = GetMonitorInfos() ?? Array.Empty<MonitorInfo>();
            return string.Join("\n", infos.Select((info, i) => $"{i + 1}. {MonitorCategoryTable.Getprefix(info?.name)} {info?.ServiceTag}"));
        }

        public static bool CheckIsMonitorInfoExist()
        {
            return GetMonitorInfo() != null;
        }

        /// <summary>The monitor's index in the engine's list, or -1.</summary>
        public static int GetMonitorIndex(MonitorInfo info)
        {
            MonitorInfo[] infos = GetMonitorInfos();
            return infos == null || info == null ? -1 : Array.IndexOf(infos, info);
        }

        public static bool SetVCP(MonitorInfo info, VcpTypes vcptype, int value)
        {
            return CLI.SetVCP(info, vcptype, value);
        }

        public static bool GetVCP(MonitorInfo info, VcpTypes vcptype, ref int now, ref int max)
        {
            return CLI.GetVCP(info, vcptype, ref now, ref max);
        }

        /// <summary>The bytes up to the trailing zeros (a fixed-size text field's text).</summary>
        public static byte[] TrimByteArrayEndZero(byte[] data)
        {
            int length = data?.Length ?? 0;
            while (length > 0 && data[length - 1] == 0)
                length--;
            return data == null ? new byte[0] : data.Take(length).ToArray();
        }

        public static void SetAutoBrightness(MonitorInfo info, bool on, bool sync)
        {
            ChangeALS(info, als => on ? als | ALSStructure.AutoBrightness : als & ~ALSStructure.AutoBrightness, sync);
        }

        public static void SetAutoColorTemperature(MonitorInfo info, bool on, bool sync)
        {
            ChangeALS(info, als => on ? als | ALSStructure.AutoColorTemperature : als & ~ALSStructure.AutoColorTemperature, sync);
        }

        public static void SetAutoBrightnessRange(MonitorInfo info, ALSStructure.AutoBrightnessRange level, bool sync)
        {
            ChangeALS(info, als => (als & ~ALSStructure.AutoBrightnessRangeMask) | ((int)level << ALSStructure.AutoBrightnessRangeShift), sync);
        }

        /// <summary>Makes the monitor the one whose ALS settings the others follow, or not.</summary>
        public static void SetPrimaryMonitorForSync(MonitorInfo info, bool on)
        {
            ChangeALS(info, als => on ? als | ALSStructure.PrimaryMonitorForSync : als & ~ALSStructure.PrimaryMonitorForSync, false);
        }

        /// <summary>
        /// An ALS change asked by the brightness page. sync: the change is for all ALS monitors
        /// (the primary's own change reaches them through the status fan-out). The page then hears
        /// the monitor's ALS value, which closes its wait dialog.
        /// </summary>
        private static void ChangeALS(MonitorInfo info, Func<int, int> change, bool sync)
        {
            bool primary = MISCLibrary.IsPrimaryMonitorForSync(info);
            if (MISCLibrary.ChangeALS(info, change, sync && !primary, out int value, out int max))
                ApplicationStartUp.worker.OnVcpStatusChange(GetMonitorIndex(info), TargetJob.TargetAll, VcpTypes.VcpALS, value, max);
            ClassMessage.sendMessage2WPF(TargetJob.BriconReadywithValue, (byte)VcpTypes.VcpALS, value);
        }

        public static void TelemetrySend(EventTag tag, object value)
        {
            DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(tag, value);
        }

        /// <summary>
        /// The two bytes of the value are equal (HH = LL).
        /// </summary>
        public static bool IsVCP60HHLLSame(int value)
        {
            return ((value >> 8) & 0xFF) == (value & 0xFF);
        }

        public static byte[] GetSHA256(byte[] data)
        {
            return System.Security.Cryptography.SHA256.HashData(data);
        }

        /// <summary>
        /// The monitor's OSD was turned (VCP_OSD_ROTATION: 1 0°, 2 90°, 3 180°, 4 270°, as Windows'
        /// display rotation counts): Windows turns the monitor's display the same way.
        /// </summary>
        public void onOSDRotated(int monitorIndex)
        {
            MonitorInfo info = GetMonitorInfo(monitorIndex);
            if (info == null)
                return;
            int rotation = info.vcpValues.GetVCPValue(VcpTypes.VCP_OSD_ROTATION).Now;
            if (rotation < 1 || rotation > 4)
                return;
            try
            {
                NativeStructures.DEVMODE mode = new NativeStructures.DEVMODE { dmSize = (ushort)Marshal.SizeOf<NativeStructures.DEVMODE>() };
                if (!NativeMethods.EnumDisplaySettings(info.deviceName, ENUM_CURRENT_SETTINGS, ref mode))
                    return;
                uint orientation = (uint)(rotation - 1);
                if (mode.dmDisplayOrientation == orientation)
                    return;
                // A quarter turn swaps the width and the height.
                if ((mode.dmDisplayOrientation + orientation) % 2 == 1)
                    (mode.dmPelsWidth, mode.dmPelsHeight) = (mode.dmPelsHeight, mode.dmPelsWidth);
                mode.dmDisplayOrientation = orientation;
                mode.dmFields = DM_DISPLAYORIENTATION | DM_PELSWIDTH | DM_PELSHEIGHT;
                int result = NativeMethods.ChangeDisplaySettingsEx(info.deviceName, ref mode, IntPtr.Zero, CDS_UPDATEREGISTRY, IntPtr.Zero);
                Logger.LogLine(LogLevel.Info, $"[onOSDRotated] {info.deviceName} orientation {orientation}: {result}");
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[onOSDRotated] " + ex);
            }
        }

        private const int ENUM_CURRENT_SETTINGS = -1;
        private const int CDS_UPDATEREGISTRY = 0x01;
        private const int DM_DISPLAYORIENTATION = 0x80, DM_PELSWIDTH = 0x80000, DM_PELSHEIGHT = 0x100000;

    }
}
