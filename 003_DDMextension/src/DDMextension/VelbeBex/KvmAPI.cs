using DDMextension.VelbeBex;
using DorreTia.Monitor;

namespace DorreTia
{
    /// <summary>
    /// The network KVM's monitor values for the UI, read from the system manager of the network
    /// KVM (so this class stands in 003, beside it, though its namespace is DorreTia's).
    /// </summary>
    public static class KvmAPI
    {
        public static bool GetPIPPBPSupported() => DDMSKvmSystemManager.GetInstance().GetPIPPBPSupported();

        public static int[] GetPIPPBPSupportMode() => DDMSKvmSystemManager.GetInstance().GetPipPbpSupportMode();

        /// <summary>The main source of the monitor the network KVM uses.</summary>
        public static int GetMainInput() => DDMSKvmSystemManager.GetInstance().PrimarySource;

        /// <summary>
        /// The main source of monitor monitorIdx (the low byte of its input select), read from the
        /// monitor, or from the engine's cache when readMonitor is false; -1 when unknown.
        /// </summary>
        public static int GetMainInput(int monitorIdx, bool readMonitor)
        {
            var monitors = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            if (monitors == null || monitorIdx < 0 || monitorIdx >= monitors.Length)
                return -1;
            int now = 0, max = 0;
            if (readMonitor)
            {
                if (!CLI.GetVCP(monitors[monitorIdx], VcpTypes.InputSelect, ref now, ref max))
                    return -1;
            }
            else
                now = monitors[monitorIdx].GetVCPValue(VcpTypes.InputSelect).Now;
            return now & 0xFF;
        }
    }
}
