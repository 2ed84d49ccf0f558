using System.Runtime.InteropServices;

namespace DorreTia.Monitor
{
    /// <summary>
    /// The engine's list of monitors and the one selected now, and the VCP commands on them.
    /// The engine's scan sets MonitorInfos; null means no scan has finished.
    /// </summary>
    public partial class ClassMonitorControllerBase
    {
        private static readonly ClassMonitorControllerBase INSTANCE = new ClassMonitorControllerBase();

        public static ClassMonitorControllerBase GetInstance()
        {
            return INSTANCE;
        }

        public MonitorInfo[] MonitorInfos { get; set; }

        private int currentMonitorIdx;

        /// <summary>
        /// The monitor the UI shows. A change to another monitor is recorded
        /// (GetIsMonitorChanged, GetPreviousMonitorModelTag) for the page that leaves the one
        /// before.
        /// </summary>
        public int CurrentMonitorIdx
        {
            get => currentMonitorIdx;
            set
            {
                MonitorInfo previous = GetCurrMonitorInfo();
                if (value != currentMonitorIdx && previous != null)
                {
                    previousMonitorModelTag = currentMonitorIdx + "," + previous.name + "_" + previous.ServiceTag;
                    isMonitorChanged = true;
                }
                currentMonitorIdx = value;
            }
        }

        private string previousMonitorModelTag = "";
        private bool isMonitorChanged;

        /// <summary>The monitor shown changed since the flag was last cleared.</summary>
        public bool GetIsMonitorChanged() => isMonitorChanged;

        public void SetIsMonitorChanged(bool changed) => isMonitorChanged = changed;

        /// <summary>The monitor shown before the last change: "index,model_serviceTag", "" before any.</summary>
        public string GetPreviousMonitorModelTag() => previousMonitorModelTag;

        /// <summary>
        /// The monitors' rectangles on the desktop, one per display, as Windows reports them
        /// (GetMonitors fills it).
        /// </summary>
        public List<MonitorInfoEx> MonitorHandle_info { get; set; } = new List<MonitorInfoEx>();

        /// <summary>
        /// The current mode of each display attached to the desktop, as Windows reports them.
        /// </summary>
        public static IEnumerable<NativeStructures.DEVMODE> ALLScreens
        {
            get
            {
                List<NativeStructures.DEVMODE> modes = new List<NativeStructures.DEVMODE>();
                NativeStructures.DISPLAY_DEVICE device = new NativeStructures.DISPLAY_DEVICE { cb = Marshal.SizeOf<NativeStructures.DISPLAY_DEVICE>() };
                for (uint i = 0; NativeMethods.EnumDisplayDevices(null, i, ref device, 0); i++)
                {
                    NativeStructures.DEVMODE mode = new NativeStructures.DEVMODE { dmSize = (ushort)Marshal.SizeOf<NativeStructures.DEVMODE>() };
                    // DISPLAY_DEVICE_ATTACHED_TO_DESKTOP; ENUM_CURRENT_SETTINGS (-1)
                    if ((device.StateFlags & 1) != 0 && NativeMethods.EnumDisplaySettings(device.DeviceName, -1, ref mode))
                        modes.Add(mode);
                    device.cb = Marshal.SizeOf<NativeStructures.DISPLAY_DEVICE>();
                }
                return modes;
            }
        }

        /// <summary>
        /// The displays of the desktop (EnumDisplayMonitors) with their handles and rectangles;
        /// MonitorHandle_info is set to their rectangles.
        /// </summary>
        public MonitorInfoWithHandle[] GetMonitors()
        {
            List<MonitorInfoWithHandle> monitors = new List<MonitorInfoWithHandle>();
            NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdc, ref NativeStructures.RECT rect, IntPtr data) =>
            {
                NativeStructures.MONITORINFOEX info = new NativeStructures.MONITORINFOEX { cbSize = Marshal.SizeOf<NativeStructures.MONITORINFOEX>() };
                if (NativeMethods.GetMonitorInfo(hMonitor, ref info))
                {
                    MonitorInfoEx monitor = new MonitorInfoEx
                    {
                        rcMonitor = new Rect { left = info.rcMonitor.left, top = info.rcMonitor.top, right = info.rcMonitor.right, bottom = info.rcMonitor.bottom },
                    };
                    (info.szDevice ?? "").CopyTo(0, monitor.szDevice, 0, Math.Min(monitor.szDevice.Length, (info.szDevice ?? "").Length));
                    monitors.Add(new MonitorInfoWithHandle { MonitorHandle = hMonitor, MonitorInfo = monitor });
                }
                return true;
            }, IntPtr.Zero);
            MonitorHandle_info = monitors.ConvertAll(m => m.MonitorInfo);
            return monitors.ToArray();
        }

        public MonitorInfo[] GetMonitorInfoArray()
        {
            return MonitorInfos;
        }

        public MonitorInfo GetCurrMonitorInfo()
        {
            MonitorInfo[] infos = MonitorInfos;
            return infos != null && CurrentMonitorIdx >= 0 && CurrentMonitorIdx < infos.Length ? infos[CurrentMonitorIdx] : null;
        }

        /// <summary>
        /// Reads (VcpGet) or writes (VcpSet, FORCESET) a VCP code of monitor idx over DDC/CI, trying
        /// retry more times when the monitor does not answer. A read fills now and max; a write
        /// sends value and leaves now at it. With updateCache the result is kept in the monitor's
        /// VCP values. False when the index is out of range or the monitor does not answer.
        /// </summary>
        public bool VcpSetCmd(int idx, GetSetMode mode, VcpTypes vcptype, ref int now, ref int max, int value, int retry, bool updateCache)
        {
            MonitorInfo[] infos = MonitorInfos;
            if (infos == null || idx < 0 || idx >= infos.Length || infos[idx] == null)
                return false;
            MonitorInfo info = infos[idx];
            for (int attempt = 0; attempt <= Math.Max(0, retry); attempt++)
            {
                bool ok;
                if (mode == GetSetMode.VcpGet)
                {
                    ok = ClassVcpEngine.GetVCP(info, (byte)vcptype, out int current, out int maximum);
                    if (ok)
                    {
                        now = current;
                        max = maximum;
                    }
                }
                else
                {
                    ok = ClassVcpEngine.SetVCP(info, (byte)vcptype, value);
                    if (ok)
                    {
                        now = value;
                        max = info.vcpValues.GetVCPValue(vcptype).Max;
                    }
                }
                Logger.LogLine(LogLevel.DDCCI_RW, $"[VcpSetCmd] {idx} {mode} {(byte)vcptype:X2} now={now} max={max} ok={ok}");
                if (ok)
                {
                    if (updateCache)
                        info.vcpValues.SetVCPValue(vcptype, now, max);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A display's GDI name and its rectangle on the desktop.
        /// </summary>
        public class MonitorInfoEx
        {
            public char[] szDevice = new char[32];
            public Rect rcMonitor;
        }

        public struct Rect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }

    /// <summary>
    /// A display of the desktop: its handle (HMONITOR) and its name and rectangle.
    /// </summary>
    public class MonitorInfoWithHandle
    {
        public IntPtr MonitorHandle { get; set; }
        public ClassMonitorControllerBase.MonitorInfoEx MonitorInfo { get; set; }
    }
}
