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

        /// <summary>
        /// The work area of the monitor the mouse pointer is on: width, height, left, top (zeros
        /// when the pointer can't be read).
        /// </summary>
        public int[] CurrentMonitorInfo()
        {
            if (!NativeMethods.GetCursorPos(out System.Drawing.Point point))
                return new int[4];
            return WorkArea(System.Windows.Forms.Screen.FromPoint(point));
        }

        /// <summary>
        /// The work area of the monitor at index in the engine's list: width, height, left, top
        /// (zeros when there is no such monitor on the desktop).
        /// </summary>
        public int[] SpecMonitorInfo(int index)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            if (infos == null || index < 0 || index >= infos.Length || infos[index] == null)
                return new int[4];
            System.Windows.Forms.Screen screen = Array.Find(System.Windows.Forms.Screen.AllScreens, s => s.DeviceName == infos[index].deviceName);
            return screen == null ? new int[4] : WorkArea(screen);
        }

        private static int[] WorkArea(System.Windows.Forms.Screen screen)
        {
            System.Drawing.Rectangle area = screen.WorkingArea;
            return new[] { area.Width, area.Height, area.X, area.Y };
        }
    }
}
