using System.Runtime.InteropServices;
using System.Windows.Forms;
using DorreTia.Monitor;
using Point = System.Windows.Point;

namespace DorreTia.Utility
{
    /// <summary>
    /// Where the program's windows go: the work area of the monitor under the mouse or of the
    /// primary monitor (sizes in pixels, with the monitor's scale, 1.5 for 144 dpi), the centre of
    /// a monitor and the corner beside the taskbar's notification area. A monitor index is the
    /// monitor's place in the engine's list (-1 when the display is none of its monitors).
    /// </summary>
    public static class CalMouseLocation
    {
        public static Point GetMousePosition()
        {
            NativeMethods.GetCursorPos(out System.Drawing.Point point);
            return new Point(point.X, point.Y);
        }

        /// <summary>The size of the work area of the monitor under the mouse; index, scale and origin of it.</summary>
        public static Point CurrentMonitorWorkingAreaDPI(ref int index, ref float scale, ref Point realOrigin)
        {
            Screen screen = MouseScreen();
            index = EngineIndex(screen);
            scale = Scale(screen);
            realOrigin = new Point(screen.WorkingArea.X, screen.WorkingArea.Y);
            return Size(screen);
        }

        public static Point CurrentMonitorWorkingArea(ref int index)
        {
            Screen screen = MouseScreen();
            index = EngineIndex(screen);
            return Size(screen);
        }

        public static Point PrimaryScreenWorkingArea(ref int index, ref float scale)
        {
            Screen screen = Screen.PrimaryScreen;
            index = EngineIndex(screen);
            scale = Scale(screen);
            return Size(screen);
        }

        /// <summary>The screen position in pixels that centres a window of width x height (in units of the scale) on the monitor under the mouse.</summary>
        public static Point CurrentMonitorInfoDPI(int width, int height, float scale)
        {
            System.Drawing.Rectangle area = MouseScreen().WorkingArea;
            return new Point(area.X + (area.Width - width * scale) / 2, area.Y + (area.Height - height * scale) / 2);
        }

        /// <summary>The same position in the window's units (pixels divided by the scale).</summary>
        public static Point CurrentMonitorInfoDPI1(int width, int height, float scale)
        {
            Point pixels = CurrentMonitorInfoDPI(width, height, scale);
            return new Point(pixels.X / scale, pixels.Y / scale);
        }

        /// <summary>The position in the window's units that centres a window of width x height on the monitor under the mouse.</summary>
        public static Point CurrentMonitorInfo1(int width, int height)
        {
            Screen screen = MouseScreen();
            float scale = Scale(screen);
            System.Drawing.Rectangle area = screen.WorkingArea;
            return new Point(area.X / scale + (area.Width / scale - width) / 2, area.Y / scale + (area.Height / scale - height) / 2);
        }

        /// <summary>
        /// The position in the window's units of a window of width x height in the corner of the
        /// primary monitor's work area beside the taskbar's notification area (the end of the
        /// taskbar: bottom or top right, bottom left for a taskbar on the left).
        /// </summary>
        public static Point checkTaskBarPosition(int width, int height)
        {
            Screen screen = Screen.PrimaryScreen;
            float scale = Scale(screen);
            System.Drawing.Rectangle area = screen.WorkingArea, bounds = screen.Bounds;
            double left = area.Left > bounds.Left ? area.Left / scale : area.Right / scale - width;
            double top = area.Top > bounds.Top ? area.Top / scale : area.Bottom / scale - height;
            return new Point(left, top);
        }

        /// <summary>The size of the work area of the display a point (in pixels) is on; monitorIndex is that display's place among Windows' displays.</summary>
        public static Point CurrentWindowWorkingArea(Point location, ref int monitorIndex)
        {
            Screen screen = Screen.FromPoint(new System.Drawing.Point((int)location.X, (int)location.Y));
            monitorIndex = Array.IndexOf(Screen.AllScreens, screen);
            return Size(screen);
        }

        private static Screen MouseScreen()
        {
            NativeMethods.GetCursorPos(out System.Drawing.Point point);
            return Screen.FromPoint(point);
        }

        private static Point Size(Screen screen) => new Point(screen.WorkingArea.Width, screen.WorkingArea.Height);

        private static int EngineIndex(Screen screen)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            return infos == null ? -1 : Array.FindIndex(infos, info => info != null && info.deviceName == screen.DeviceName);
        }

        /// <summary>The display's scale from its effective dpi (1 when Windows can't tell).</summary>
        private static float Scale(Screen screen)
        {
            System.Drawing.Rectangle bounds = screen.Bounds;
            IntPtr monitor = MonitorFromPoint(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2), MONITOR_DEFAULTTONEAREST);
            return GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpiX, out _) == 0 && dpiX > 0 ? dpiX / 96f : 1f;
        }

        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private const int MDT_EFFECTIVE_DPI = 0;

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint flags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
