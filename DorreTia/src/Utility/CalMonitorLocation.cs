using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// Where the monitors of the engine's list are on the desktop.
    /// </summary>
    public class CalMonitorLocation
    {
        /// <summary>
        /// The index in the engine's list of the monitor the mouse pointer is on, or -1.
        /// </summary>
        public static int FindMonitorIdxByMousePoint()
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            if (infos == null || !NativeMethods.GetCursorPos(out System.Drawing.Point point))
                return -1;
            string deviceName = System.Windows.Forms.Screen.FromPoint(point).DeviceName;
            return Array.FindIndex(infos, info => info != null && info.deviceName == deviceName);
        }
    }
}
