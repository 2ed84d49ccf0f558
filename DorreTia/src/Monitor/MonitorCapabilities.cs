using DorreTia.Utility;

namespace DorreTia.Monitor
{
    /// <summary>
    /// What a monitor can do, read off its capabilities.
    /// </summary>
    public static class MonitorCapabilities
    {
        /// <summary>
        /// The monitor takes the USB switch request (0xFF00 on its USB select code) when its
        /// capabilities list that code.
        /// </summary>
        public static bool IsMonitorSupportUSBSelectSwitch(MonitorInfo info)
        {
            return info != null && info.CapsDataMap.ContainsKey(((byte)VcpTypes.USBSelect).ToString("X2"));
        }

        public static bool IsCurrentSplitInAAMode(MonitorInfo info, InputSelectStructure.PxPSplit split) => throw new NotImplementedException("pxp");
    }
}
