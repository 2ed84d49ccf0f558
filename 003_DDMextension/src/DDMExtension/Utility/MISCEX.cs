using DorreTia;
using DorreTia.Data;
using DorreTia.Monitor;

namespace DDMExtension.Utility
{
    /// <summary>
    /// The engine's helpers on its monitor list.
    /// </summary>
    public class MISCEX
    {
        public static MonitorInfo[] GetMonitorInfos()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorInfos;
        }

        /// <summary>The monitor at index, or null.</summary>
        public static MonitorInfo GetMonitorInfo(int index)
        {
            MonitorInfo[] infos = GetMonitorInfos();
            return infos != null && index >= 0 && index < infos.Length ? infos[index] : null;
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

        public void onOSDRotated(int monitorIndex)
        {
            throw new NotImplementedException("osd");
        }
    }
}
