using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VelbeBex.Monitor
{
    /// <summary>
    /// The monitors' rectangles in real pixels, and the monitor the network KVM works on (set by
    /// the system manager with the monitor's GDI device name, e.g. \\.\DISPLAY1).
    /// </summary>
    public class PositionManager
    {
        private static readonly PositionManager _instance = new();
        private string _selectedMonitor;

        public static PositionManager GetInstance()
        {
            return _instance;
        }

        public void SetSelectedMonitor(string deviceName)
        {
            _selectedMonitor = deviceName;
        }

        public List<MonitorDpiInfo> GetDpiInfos()
        {
            var infos = new List<MonitorDpiInfo>();
            foreach (Screen screen in Screen.AllScreens)
            {
                nint dc = CreateDC(screen.DeviceName, null, null, 0);
                try
                {
                    infos.Add(new MonitorDpiInfo(screen.DeviceName, screen.Bounds,
                        Scale(dc, DeviceCap.DESKTOPHORZRES, DeviceCap.HORZRES), Scale(dc, DeviceCap.DESKTOPVERTRES, DeviceCap.VERTRES)));
                }
                finally
                {
                    DeleteDC(dc);
                }
            }
            return infos;
        }

        /// <summary>
        /// Null until a monitor is selected, or when the selected one is not connected.
        /// </summary>
        public MonitorDpiInfo GetSelectedMonitorDpiInfos()
        {
            return GetDpiInfos().FirstOrDefault(i => i.DeviceName == _selectedMonitor);
        }

        /// <summary>
        /// Physical size over the size this process sees; 1 when the device can't be asked.
        /// </summary>
        private static float Scale(nint dc, DeviceCap physical, DeviceCap logical)
        {
            int size = GetDeviceCaps(dc, (int)logical);
            return size > 0 ? (float)GetDeviceCaps(dc, (int)physical) / size : 1;
        }

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern nint CreateDC(string driver, string device, string output, nint initData);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(nint dc);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(nint dc, int index);
    }

    /// <summary>
    /// One monitor: its device name, its bounds as this process sees them, and how much larger
    /// its real pixels are (display scaling seen by a process that is not DPI aware).
    /// </summary>
    public class MonitorDpiInfo
    {
        private readonly Rectangle _bounds;
        private readonly float _scaleX;
        private readonly float _scaleY;

        public MonitorDpiInfo(string deviceName, Rectangle bounds, float scaleX, float scaleY)
        {
            DeviceName = deviceName;
            _bounds = bounds;
            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        public string DeviceName { get; }

        public Rectangle GetRealCoordinate()
        {
            return Rectangle.Round(new RectangleF(_bounds.X * _scaleX, _bounds.Y * _scaleY, _bounds.Width * _scaleX, _bounds.Height * _scaleY));
        }
    }
}
