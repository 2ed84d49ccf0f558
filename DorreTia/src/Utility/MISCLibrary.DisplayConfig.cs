using System.Runtime.InteropServices;
using DorreTia.Monitor;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia.Utility
{
    public static partial class DisplayConfigStructure
    {
        /// <summary>A path target's rotation (DISPLAYCONFIG_ROTATION): 1 is none, then quarter turns clockwise.</summary>
        public enum DisplayConfigRotation : uint
        {
            Identity = 1,
            Rotate90 = 2,
            Rotate180 = 3,
            Rotate270 = 4,
        }

        /// <summary>A source's scale as steps from the scale Windows recommends (DISPLAYCONFIG_SOURCE_DPI_SCALE_GET).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_SOURCE_DPI_SCALE_GET
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public int minScaleRel;
            public int curScaleRel;
            public int maxScaleRel;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_SOURCE_DPI_SCALE_SET
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public int scaleRel;
        }

        /// <summary>Switches a target's advanced colour (HDR): bit 0 of value.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_SET_ADVANCED_COLOR_STATE
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public uint value;
        }
    }

    /// <summary>
    /// Windows' display configuration of a monitor: its scale, mode and HDR, read and written for
    /// the settings export and import and the command line.
    /// </summary>
    public static partial class MISCLibrary
    {
        /// <summary>The scales Windows offers, in percent; the recommended one is at -minScaleRel.</summary>
        private static readonly int[] DpiScales = { 100, 125, 150, 175, 200, 225, 250, 300, 350, 400, 450, 500 };
        private const uint GetDpiScale = unchecked((uint)-3), SetDpiScale = unchecked((uint)-4), SetAdvancedColorState = 10;
        private const int ENUM_CURRENT_SETTINGS = -1, CDS_UPDATEREGISTRY = 0x01, DISP_CHANGE_SUCCESSFUL = 0;
        private const uint DM_PELSWIDTH = 0x80000, DM_PELSHEIGHT = 0x100000, DM_DISPLAYFREQUENCY = 0x400000;

        /// <summary>The monitor's scale in percent; 0 when Windows does not report it.</summary>
        public static int GetDisplayConfigSourceDpiScale(MonitorInfo info)
        {
            if (!GetDpiSteps(info, out DisplayConfigPathInfo path, out DISPLAYCONFIG_SOURCE_DPI_SCALE_GET steps))
                return 0;
            int index = -steps.minScaleRel + steps.curScaleRel;
            return index >= 0 && index < DpiScales.Length ? DpiScales[index] : 0;
        }

        /// <summary>Sets the monitor's scale (percent, one Windows offers for it).</summary>
        public static bool SetDisplayConfigSourceDpiScale(MonitorInfo info, int scale)
        {
            int index = Array.IndexOf(DpiScales, scale);
            if (index < 0 || !GetDpiSteps(info, out DisplayConfigPathInfo path, out DISPLAYCONFIG_SOURCE_DPI_SCALE_GET steps))
                return false;
            int relative = index + steps.minScaleRel;
            if (relative < steps.minScaleRel || relative > steps.maxScaleRel)
                return false;
            var set = new DISPLAYCONFIG_SOURCE_DPI_SCALE_SET { scaleRel = relative };
            set.header = SourceHeader(SetDpiScale, path.sourceInfo, Marshal.SizeOf(set));
            return DisplayConfigSetDeviceInfo(ref set) == StatusCode.Success;
        }

        /// <summary>Switches Windows HDR (advanced colour) of the monitor.</summary>
        public static bool SetHDRStatus(MonitorInfo info, bool on)
        {
            if (!FindDisplayPath(info, out DisplayConfigPathInfo path))
                return false;
            var set = new DISPLAYCONFIG_SET_ADVANCED_COLOR_STATE { value = on ? 1u : 0u };
            set.header = DeviceInfoHeader((DisplayConfigDeviceInfoType)SetAdvancedColorState, path.targetInfo, Marshal.SizeOf(set));
            return DisplayConfigSetDeviceInfo(ref set) == StatusCode.Success;
        }

        /// <summary>The monitor's mode now; false when Windows does not report it.</summary>
        public static bool GetCurrentDisplayMode(MonitorInfo info, out NativeStructures.DEVMODE mode)
        {
            return GetDisplayMode(info, ENUM_CURRENT_SETTINGS, out mode);
        }

        /// <summary>The modes Windows offers for the monitor.</summary>
        public static List<NativeStructures.DEVMODE> GetDisplayModes(MonitorInfo info)
        {
            var modes = new List<NativeStructures.DEVMODE>();
            for (int i = 0; GetDisplayMode(info, i, out NativeStructures.DEVMODE mode); i++)
                modes.Add(mode);
            return modes;
        }

        public static bool WriteResolution(MonitorInfo info, int width, int height)
        {
            return ChangeDisplayMode(info, mode =>
            {
                mode.dmPelsWidth = width;
                mode.dmPelsHeight = height;
                mode.dmFields = DM_PELSWIDTH | DM_PELSHEIGHT;
                return mode;
            });
        }

        public static bool WriteRefreshRate(MonitorInfo info, int frequency)
        {
            return ChangeDisplayMode(info, mode =>
            {
                mode.dmDisplayFrequency = frequency;
                mode.dmFields = DM_DISPLAYFREQUENCY;
                return mode;
            });
        }

        /// <summary>Changes the monitor's current mode as change says and keeps it.</summary>
        public static bool ChangeDisplayMode(MonitorInfo info, Func<NativeStructures.DEVMODE, NativeStructures.DEVMODE> change)
        {
            if (!GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode))
                return false;
            mode = change(mode);
            try
            {
                int result = NativeMethods.ChangeDisplaySettingsEx(info.deviceName, ref mode, IntPtr.Zero, CDS_UPDATEREGISTRY, IntPtr.Zero);
                Logger.LogLine(LogLevel.Info, $"[ChangeDisplayMode] {info.deviceName} {mode.dmPelsWidth}x{mode.dmPelsHeight}@{mode.dmDisplayFrequency} orientation {mode.dmDisplayOrientation}: {result}");
                return result == DISP_CHANGE_SUCCESSFUL;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                Logger.LogLine(LogLevel.ERROR, "[ChangeDisplayMode] " + ex.Message);
                return false;
            }
        }

        private static bool GetDisplayMode(MonitorInfo info, int index, out NativeStructures.DEVMODE mode)
        {
            mode = new NativeStructures.DEVMODE { dmSize = (ushort)Marshal.SizeOf<NativeStructures.DEVMODE>() };
            if (string.IsNullOrEmpty(info?.deviceName))
                return false;
            try
            {
                return NativeMethods.EnumDisplaySettings(info.deviceName, index, ref mode);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                Logger.LogLine(LogLevel.ERROR, "[GetDisplayMode] " + ex.Message);
                return false;
            }
        }

        private static bool GetDpiSteps(MonitorInfo info, out DisplayConfigPathInfo path, out DISPLAYCONFIG_SOURCE_DPI_SCALE_GET steps)
        {
            steps = new DISPLAYCONFIG_SOURCE_DPI_SCALE_GET();
            if (!FindDisplayPath(info, out path))
                return false;
            steps.header = SourceHeader(GetDpiScale, path.sourceInfo, Marshal.SizeOf(steps));
            return DisplayConfigGetDeviceInfo(ref steps) == StatusCode.Success;
        }

        /// <summary>The active display path that shows the monitor (found by its device path).</summary>
        private static bool FindDisplayPath(MonitorInfo info, out DisplayConfigPathInfo path)
        {
            path = default;
            if (info == null)
                return false;
            try
            {
                if (NativeMethods.GetDisplayConfigBufferSizes(QueryDisplayFlags.OnlyActivePaths, out int pathCount, out int modeCount) != StatusCode.Success)
                    return false;
                var paths = new DisplayConfigPathInfo[pathCount];
                var modes = new DisplayConfigModeInfo[modeCount];
                if (NativeMethods.QueryDisplayConfig(QueryDisplayFlags.OnlyActivePaths, ref pathCount, paths, ref modeCount, modes, out _) != StatusCode.Success)
                    return false;
                for (int i = 0; i < pathCount; i++)
                {
                    var target = new DISPLAYCONFIG_TARGET_DEVICE_NAME();
                    target.header = DeviceInfoHeader(DisplayConfigDeviceInfoType.GetTargetName, paths[i].targetInfo, Marshal.SizeOf(target));
                    if (NativeMethods.DisplayConfigGetDeviceInfo(ref target) == StatusCode.Success
                        && string.Equals(target.monitorDevicePath, info.DeviceID, StringComparison.OrdinalIgnoreCase))
                    {
                        path = paths[i];
                        return true;
                    }
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                Logger.LogLine(LogLevel.ERROR, "[FindDisplayPath] " + ex.Message);
            }
            return false;
        }

        private static DISPLAYCONFIG_DEVICE_INFO_HEADER SourceHeader(uint type, DisplayConfigPathSourceInfo source, int size)
        {
            return new DISPLAYCONFIG_DEVICE_INFO_HEADER { type = (DisplayConfigDeviceInfoType)type, size = (uint)size, adapterId = source.adapterId, id = source.id };
        }

        [DllImport("user32.dll")]
        private static extern StatusCode DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_SOURCE_DPI_SCALE_GET requestPacket);

        [DllImport("user32.dll")]
        private static extern StatusCode DisplayConfigSetDeviceInfo(ref DISPLAYCONFIG_SOURCE_DPI_SCALE_SET setPacket);

        [DllImport("user32.dll")]
        private static extern StatusCode DisplayConfigSetDeviceInfo(ref DISPLAYCONFIG_SET_ADVANCED_COLOR_STATE setPacket);
    }
}
