using DorreTia.Communication;
using DorreTia.Monitor;
using static DorreTia.Utility.ALSStructure;

namespace DorreTia.Utility
{
    /// <summary>
    /// Ambient light sensor (ALS) sync. A monitor whose capabilities list the ALS code keeps its
    /// auto brightness, auto colour temperature, range and "primary monitor for sync" flag in that
    /// one VCP value (ALSStructure). The primary monitor's ALS settings, and its brightness,
    /// contrast, colour preset, ALS nits and colour temperature, are written to every other ALS
    /// monitor over DDC/CI; the UI is told of each value that changes on the monitor it shows.
    /// </summary>
    public static partial class MISCLibrary
    {
        public static bool IsALSSupport(MonitorInfo info)
        {
            return info != null && info.CapsDataMap.ContainsKey(((byte)VcpTypes.VcpALS).ToString("X2"));
        }

        /// <summary>The ALS value last read from or written to the monitor.</summary>
        private static int GetALS(MonitorInfo info)
        {
            return info.vcpValues.GetVCPValue(VcpTypes.VcpALS).Now;
        }

        private static bool HasALSBits(MonitorInfo info, int bits)
        {
            return IsALSSupport(info) && (GetALS(info) & bits) != 0;
        }

        public static bool GetAutoBrightness(MonitorInfo info) => HasALSBits(info, AutoBrightness);

        public static bool GetAutoColorTemperature(MonitorInfo info) => HasALSBits(info, AutoColorTemperature);

        /// <summary>The sensor drives the monitor: auto brightness or auto colour temperature is on.</summary>
        public static bool IsALSOn(MonitorInfo info) => HasALSBits(info, AutoBrightness | AutoColorTemperature);

        public static bool IsPrimaryMonitorForSync(MonitorInfo info) => HasALSBits(info, PrimaryMonitorForSync);

        public static bool IsAnyPrimaryMonitorForSync()
        {
            return Monitors().Any(IsPrimaryMonitorForSync);
        }

        /// <summary>
        /// Sync is on for the UI: a primary monitor whose sensor drives it (the page offers the
        /// primary switch only while auto brightness or auto colour temperature is on).
        /// </summary>
        public static bool IsAnyPrimaryMonitorForSyncForUI()
        {
            return Monitors().Any(m => IsPrimaryMonitorForSync(m) && IsALSOn(m));
        }

        public static List<MonitorInfo> GetALSSupportMonitors(MonitorInfo[] infos)
        {
            return (infos ?? new MonitorInfo[0]).Where(IsALSSupport).ToList();
        }

        /// <summary>ALS monitors whose sensor is off, so that their brightness is set by hand.</summary>
        public static List<MonitorInfo> GetNonALSOnMonitors(MonitorInfo[] infos)
        {
            return GetALSSupportMonitors(infos).Where(m => !IsALSOn(m)).ToList();
        }

        public static List<MonitorInfo> GetNonALSSupportAndScheduleOffMonitors(MonitorInfo[] infos)
        {
            return (infos ?? new MonitorInfo[0]).Where(m => m != null && !IsALSSupport(m) && !IsScheduleOn(m)).ToList();
        }

        public static List<MonitorInfo> GetNonALSSupportAndScheduleOnMonitors(MonitorInfo[] infos)
        {
            return (infos ?? new MonitorInfo[0]).Where(m => m != null && !IsALSSupport(m) && IsScheduleOn(m)).ToList();
        }

        private static bool IsScheduleOn(MonitorInfo info)
        {
            return DDMMonitorSettings.getBriConSchedule(info.name, info.ServiceTag)?.IsEnabled ?? false;
        }

        /// <summary>
        /// Same-model brightness/contrast sync can be offered on monitor idx: no monitor is primary
        /// for ALS sync, monitor idx is set by hand (sensor off, or no schedule on a monitor without
        /// ALS), and at least two of the monitors ids are set by hand.
        /// </summary>
        public static bool CheckMatrixEnable(int idx, List<int> ids)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            MonitorInfo info = infos != null && idx >= 0 && idx < infos.Length ? infos[idx] : null;
            if (info == null || IsAnyPrimaryMonitorForSync() || !IsSetByHand(info))
                return false;
            return (ids ?? new List<int>()).Count(i => infos != null && i >= 0 && i < infos.Length && infos[i] != null && IsSetByHand(infos[i])) >= 2;
        }

        private static bool IsSetByHand(MonitorInfo info)
        {
            return IsALSSupport(info) ? !IsALSOn(info) : !IsScheduleOn(info);
        }

        public static void SyncBrightness2AllALSMonitors(MonitorInfo info, int value)
        {
            WriteToALSMonitors(info, VcpTypes.VcpBrightness, value);
        }

        public static void SyncContrast2AllALSMonitors(MonitorInfo info, int value)
        {
            WriteToALSMonitors(info, VcpTypes.VcpContrast, value);
        }

        /// <summary>synced: the indexes of the monitors that took the preset.</summary>
        public static void SyncColorPreset2AllALSMonitors(MonitorInfo info, int value, out List<int> synced)
        {
            synced = WriteToALSMonitors(info, VcpTypes.VcpColorPresetForNonPerformance, value);
        }

        /// <summary>The others follow the primary's ALS settings, each without the primary flag.</summary>
        public static void SyncALS2AllALSMonitors(MonitorInfo info, int value)
        {
            WriteToALSMonitors(info, VcpTypes.VcpALS, value & ~PrimaryMonitorForSync);
        }

        public static void SyncALSNITS2AllALSMonitors(MonitorInfo info, int value)
        {
            WriteToALSMonitors(info, VcpTypes.VcpALSNITS, value);
        }

        public static void SyncALSColorTemperature2AllALSMonitors(MonitorInfo info, int value)
        {
            WriteToALSMonitors(info, VcpTypes.VcpColorTemperature, value);
        }

        /// <summary>
        /// After the monitors changed: reads every ALS monitor's value, and the first primary
        /// monitor's ALS settings go to the others (which drops any other primary flag).
        /// </summary>
        public static void SyncFirstPrimaryMonitorForSync2AllALSMonitors()
        {
            MonitorInfo[] infos = Monitors();
            foreach (MonitorInfo info in GetALSSupportMonitors(infos))
            {
                int now = 0, max = 0;
                ClassMonitorControllerBase.GetInstance().VcpSetCmd(Array.IndexOf(infos, info), GetSetMode.VcpGet, VcpTypes.VcpALS, ref now, ref max, 0, 0, true);
            }
            MonitorInfo primary = infos.FirstOrDefault(IsPrimaryMonitorForSync);
            if (primary != null)
                SyncALS2AllALSMonitors(primary, GetALS(primary));
        }

        /// <summary>
        /// Sync is dropped when it no longer holds: two monitors are primary, the primary's sensor
        /// is off, or an ALS monitor's auto settings differ from the primary's. Then every primary
        /// flag but the one of keep (none when null) is cleared.
        /// </summary>
        public static void SetAllPrimaryMonitorForSyncOffIfNeeded(MonitorInfo keep)
        {
            MonitorInfo[] infos = Monitors();
            List<MonitorInfo> als = GetALSSupportMonitors(infos);
            List<MonitorInfo> primaries = als.Where(IsPrimaryMonitorForSync).ToList();
            if (primaries.Count == 0)
                return;
            int auto = GetALS(primaries[0]) & (AutoBrightness | AutoColorTemperature);
            if (primaries.Count == 1 && auto != 0 && als.All(m => (GetALS(m) & (AutoBrightness | AutoColorTemperature)) == auto))
                return;
            foreach (MonitorInfo primary in primaries.Where(m => m != keep))
                WriteVcp(infos, primary, VcpTypes.VcpALS, GetALS(primary) & ~PrimaryMonitorForSync);
        }

        /// <summary>
        /// Each monitor's brightness/contrast can be synced with its same-model monitors unless its
        /// sensor drives it.
        /// </summary>
        public static void CalIsBriConSyncEnabled()
        {
            foreach (MonitorInfo info in Monitors().Where(m => m != null))
                info.IsBriConSyncEnabled = !IsALSOn(info);
        }

        /// <summary>
        /// Reads the monitor's ALS value, changes it and writes it back; with sync the new value
        /// also goes to the other ALS monitors. value is the monitor's ALS value afterwards (the
        /// one it had when the write failed).
        /// </summary>
        public static bool ChangeALS(MonitorInfo info, Func<int, int> change, bool sync, out int value, out int max)
        {
            value = max = 0;
            MonitorInfo[] infos = Monitors();
            int idx = Array.IndexOf(infos, info);
            if (idx < 0)
                return false;
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            int now = GetALS(info);
            controller.VcpSetCmd(idx, GetSetMode.VcpGet, VcpTypes.VcpALS, ref now, ref max, 0, 0, true);
            value = now;
            int next = change(now);
            if (!controller.VcpSetCmd(idx, GetSetMode.VcpSet, VcpTypes.VcpALS, ref now, ref max, next, 0, true))
                return false;
            value = next;
            if (sync)
                SyncALS2AllALSMonitors(info, next);
            return true;
        }

        private static MonitorInfo[] Monitors()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorInfos ?? new MonitorInfo[0];
        }

        /// <summary>Writes the value to every ALS monitor but source; the indexes written.</summary>
        private static List<int> WriteToALSMonitors(MonitorInfo source, VcpTypes vcptype, int value)
        {
            MonitorInfo[] infos = Monitors();
            List<int> written = new List<int>();
            foreach (MonitorInfo info in GetALSSupportMonitors(infos).Where(m => m != source))
            {
                if (WriteVcp(infos, info, vcptype, value))
                    written.Add(Array.IndexOf(infos, info));
            }
            Logger.LogLine(LogLevel.Info, $"[ALS sync] {(byte)vcptype:X2}={value} from {source?.name}_{source?.ServiceTag} to {string.Join(",", written)}");
            return written;
        }

        /// <summary>Writes one code; the UI hears of it when the monitor is the one it shows.</summary>
        private static bool WriteVcp(MonitorInfo[] infos, MonitorInfo info, VcpTypes vcptype, int value)
        {
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            int idx = Array.IndexOf(infos, info);
            int now = 0, max = 0;
            if (!controller.VcpSetCmd(idx, GetSetMode.VcpSet, vcptype, ref now, ref max, value, 0, true))
                return false;
            if (idx == controller.CurrentMonitorIdx)
                SendTargetJobEvent(TargetJob.UpdateUI, vcptype, now, max);
            return true;
        }
    }
}
