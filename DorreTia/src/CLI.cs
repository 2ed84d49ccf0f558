using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia
{
    /// <summary>
    /// VCP reads and writes on one monitor over DDC/CI. Each value read or written is kept in the
    /// monitor's VCP values.
    /// </summary>
    public partial class CLI
    {
        public static bool GetVCP(MonitorInfo mi, VcpTypes vcptype, ref int current, ref int max)
        {
            if (mi == null || !ClassVcpEngine.GetVCP(mi, (byte)vcptype, out int now, out int maximum))
                return false;
            current = now;
            max = maximum;
            mi.vcpValues.SetVCPValue(vcptype, now, maximum);
            return true;
        }

        public static bool SetVCP(MonitorInfo mi, VcpTypes vcptype, int value)
        {
            if (mi == null || !ClassVcpEngine.SetVCP(mi, (byte)vcptype, value))
                return false;
            mi.vcpValues.SetVCPValue(vcptype, value, mi.vcpValues.GetVCPValue(vcptype).Max);
            return true;
        }

        /// <summary>
        /// Turns the monitor's auto brightness (a bit of its ALS value) on or off; with sync the
        /// other ALS monitors take the same ALS value.
        /// </summary>
        public static bool SetAutoBrightness(MonitorInfo mi, bool on, bool sync = false)
        {
            return MISCLibrary.ChangeALS(mi, als => on ? als | ALSStructure.AutoBrightness : als & ~ALSStructure.AutoBrightness, sync, out _, out _);
        }

        /// <summary>
        /// The contrast of monitor idx of the engine's list.
        /// </summary>
        public bool ReadContrastLevel(int idx, ref int contrast)
        {
            int max = 0;
            return ClassMonitorControllerBase.GetInstance().VcpSetCmd(idx, GetSetMode.VcpGet, VcpTypes.VcpContrast, ref contrast, ref max, 0, 0, true);
        }

        public bool WriteContrastLevel(int idx, ushort contrast)
        {
            int now = 0, max = 0;
            return ClassMonitorControllerBase.GetInstance().VcpSetCmd(idx, GetSetMode.VcpSet, VcpTypes.VcpContrast, ref now, ref max, contrast, 0, true);
        }
    }
}
