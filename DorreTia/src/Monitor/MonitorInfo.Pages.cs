using DorreTia.Utility;

namespace DorreTia.Monitor
{
    public partial class MonitorInfo
    {
        /// <summary>Windows' mode of the display the monitor shows now.</summary>
        public NativeStructures.DEVMODE devmode => MISCLibrary.GetCurrentDsiplayResolution(this);

        /// <summary>The monitor has smart HDR (its capabilities list that code, F4).</summary>
        public bool IsMonitorSupportHDR => CapsDataMap.ContainsKey(((byte)VcpTypes.SmartHDR).ToString("X2"));

        /// <summary>
        /// The monitor takes USB-C prioritization: its capabilities list F8 among the values of
        /// the code that is asked for it with 0xF8FF (VcpTypes.KVM).
        /// </summary>
        public bool IsMonitorSupportUsbCPrioritization => CapsDataMap.TryGetValue(((byte)VcpTypes.KVM).ToString("X2"), out List<string> values)
            && values != null && values.Contains("F8");
    }
}

namespace DorreTia.Monitor
{
    public partial class ClassMonitorControllerBase
    {
        /// <summary>The model of the current monitor, "" when there is none.</summary>
        public string GetCurrMonitorName()
        {
            return GetCurrMonitorInfo()?.name ?? "";
        }

        /// <summary>The service tag of the current monitor, "" when there is none.</summary>
        public string GetCurrSerialNum()
        {
            return MonitorInfo.GetDDMSettingParams(GetCurrMonitorInfo()).serviceTag;
        }
    }
}
