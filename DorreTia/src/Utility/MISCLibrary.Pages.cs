using System.Runtime.InteropServices;
using DorreTia.Monitor;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia
{
    public static partial class NativeStructures
    {
        /// <summary>The scales Windows offers, in percent, from the smallest.</summary>
        public static readonly int[] DpiVals = { 100, 125, 150, 175, 200, 225, 250, 300, 350, 400, 450, 500 };

        /// <summary>The orientations Windows can show a display in.</summary>
        public static readonly DisplayConfigRotation[] Orientations = { DisplayConfigRotation.Identity, DisplayConfigRotation.Rotate90, DisplayConfigRotation.Rotate180, DisplayConfigRotation.Rotate270 };
    }
}

namespace DorreTia.Utility
{
    /// <summary>The PxP mode values (VCP E9) from which the monitor shows more than one window.</summary>
    public enum PbpMode
    {
        PIVOTYPE_MINIMUM = InputSelectStructure.PxPModeNames.PIP_SMALL,
    }

    /// <summary>A display mode Windows offers (its number in EnumDisplaySettings' list): size and refresh rate.</summary>
    public class Resolution
    {
        public NativeStructures.DEVMODE dm;
        public int modeNum;
        public int width;
        public int height;
        public int frequency;

        public string ResolutionAndRefreshRateString => ToResolutionString() + ", " + ToFrequencyString();

        public string ToResolutionString() => $"{width} x {height}";

        public string ToFrequencyString() => $"{frequency} Hz";
    }

    /// <summary>A monitor's scale in percent: the smallest and largest Windows offers and the one it has.</summary>
    public class DPIScalingInfo
    {
        public int mininum;
        public int maximum;
        public int current;
    }

    /// <summary>A scale the display page offers.</summary>
    public class ScaleSelectedItem
    {
        public DPIScalingInfo dsi;
        public int dpiPercent;

        public string ToScaleString => dpiPercent + "%";
    }

    /// <summary>An orientation the display page offers, with its text.</summary>
    public class OrientationSelectedItem
    {
        public DisplayConfigRotation Orientation;

        public string ToOrientationString => LanguageLibrary.FindResourceString("Orientation" + Orientation) ?? Orientation.ToString();
    }

    /// <summary>
    /// Keeps whether the OS rotation stays as a settings import set it; the display page lets it
    /// go when the user turns the display.
    /// </summary>
    public class LockRotateHandler
    {
        private static readonly LockRotateHandler INSTANCE = new LockRotateHandler();

        public static LockRotateHandler GetInstance() => INSTANCE;

        public bool LockRotateAfterImport { get; private set; }

        public void SetLockRotateAfterImport(bool locked)
        {
            LockRotateAfterImport = locked;
        }
    }

    /// <summary>Windows' display of a monitor as the display page reads and sets it.</summary>
    public static partial class MISCLibrary
    {
        private const uint DM_DISPLAYFLAGS = 0x200000;

        public static NativeStructures.DEVMODE GetCurrentDsiplayResolution(MonitorInfo info)
        {
            GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode);
            return mode;
        }

        /// <summary>
        /// The modes Windows offers the monitor at its colour depth now, one a size, refresh rate
        /// and flags (the first of its number), largest first.
        /// </summary>
        public static List<Resolution> GetResolutionAndRefreshRates(MonitorInfo info)
        {
            int bits = GetCurrentDisplayMode(info, out NativeStructures.DEVMODE current) ? current.dmBitsPerPel : 0;
            return GetDisplayModes(info).Select((mode, number) => new Resolution { dm = mode, modeNum = number, width = mode.dmPelsWidth, height = mode.dmPelsHeight, frequency = mode.dmDisplayFrequency })
                .Where(r => bits == 0 || r.dm.dmBitsPerPel == bits)
                .GroupBy(r => (r.width, r.height, r.frequency, r.dm.dmDisplayFlags)).Select(g => g.First())
                .OrderByDescending(r => r.width).ThenByDescending(r => r.height).ThenByDescending(r => r.frequency).ToList();
        }

        /// <summary>Gives the display (deviceName) mode modeNum of its list, and keeps it.</summary>
        public static bool ChangeMonitorResolution(string deviceName, int modeNum)
        {
            return ChangeDisplayMode(new MonitorInfo { deviceName = deviceName }, current =>
            {
                GetDisplayMode(new MonitorInfo { deviceName = deviceName }, modeNum, out NativeStructures.DEVMODE mode);
                current.dmPelsWidth = mode.dmPelsWidth;
                current.dmPelsHeight = mode.dmPelsHeight;
                current.dmDisplayFrequency = mode.dmDisplayFrequency;
                current.dmDisplayFlags = mode.dmDisplayFlags;
                current.dmFields = DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFREQUENCY | DM_DISPLAYFLAGS;
                return current;
            });
        }

        /// <summary>The monitor's scales in percent; false when Windows does not report them.</summary>
        public static bool GetDPIScalingInfo(MonitorInfo info, out DPIScalingInfo scaling)
        {
            scaling = null;
            if (!GetDpiSteps(info, out _, out DISPLAYCONFIG_SOURCE_DPI_SCALE_GET steps))
                return false;
            int Scale(int relative) => NativeStructures.DpiVals[Math.Clamp(relative - steps.minScaleRel, 0, NativeStructures.DpiVals.Length - 1)];
            scaling = new DPIScalingInfo { mininum = Scale(steps.minScaleRel), maximum = Scale(steps.maxScaleRel), current = Scale(steps.curScaleRel) };
            return true;
        }

        /// <summary>The monitor offers HDR (IsMonitorSupportHDR), so Windows' HDR state of it counts.</summary>
        public static bool GetMonitorHDRStatus(MonitorInfo info)
        {
            return info?.IsMonitorSupportHDR == true;
        }

        /// <summary>The monitor shows several windows (its capabilities list the PxP mode code, E9).</summary>
        public static bool isMonitorSupportPxP(MonitorInfo info)
        {
            return info != null && info.CapsDataMap.ContainsKey(((byte)VcpTypes.PIPModeFeatures).ToString("X2"));
        }
    }
}
