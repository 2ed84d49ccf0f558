using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        public static bool IsALSSupport(MonitorInfo info) => throw new NotImplementedException("als");
        public static bool IsPrimaryMonitorForSync(MonitorInfo info) => throw new NotImplementedException("als");
        public static bool IsALSOn(MonitorInfo info) => throw new NotImplementedException("als");
        public static bool GetAutoBrightness(MonitorInfo info) => throw new NotImplementedException("als");
        public static void SyncBrightness2AllALSMonitors(MonitorInfo info, int value) => throw new NotImplementedException("als");
        public static void SyncContrast2AllALSMonitors(MonitorInfo info, int value) => throw new NotImplementedException("als");
        public static void SyncColorPreset2AllALSMonitors(MonitorInfo info, int value, out List<int> synced) => throw new NotImplementedException("als");
        public static void SyncALS2AllALSMonitors(MonitorInfo info, int value) => throw new NotImplementedException("als");
        public static void SyncALSNITS2AllALSMonitors(MonitorInfo info, int value) => throw new NotImplementedException("als");
        public static void SyncALSColorTemperature2AllALSMonitors(MonitorInfo info, int value) => throw new NotImplementedException("als");
        public static void SetAllPrimaryMonitorForSyncOffIfNeeded(MonitorInfo info) => throw new NotImplementedException("als");
        public static void CalIsBriConSyncEnabled() => throw new NotImplementedException("als");
    }
}
