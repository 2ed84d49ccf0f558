using DorreTia.Monitor;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        /// <summary>
        /// The PxP window whose input has the monitor's USB now. The input select value's high
        /// byte is the input the USB goes with and its low byte the main window's input (the
        /// same bytes give window 1); the PxP input value holds the inputs of windows 2 to 4.
        /// Both are read from the monitor; window 1 when no window matches.
        /// </summary>
        public static InputSelectStructure.PxPSplit GetCurrentPxPSplit(MonitorInfo info)
        {
            int inputSelect = 0, pxpInputs = 0, max = 0;
            CLI.GetVCP(info, VcpTypes.InputSelect, ref inputSelect, ref max);
            CLI.GetVCP(info, VcpTypes.InputPipPbpSource, ref pxpInputs, ref max);
            int usbInput = PxPSource(inputSelect >> 8);
            int[] windows = PxPWindowInputs(inputSelect, pxpInputs);
            int window = Array.IndexOf(windows, usbInput);
            return window < 0 ? InputSelectStructure.PxPSplit._1 : (InputSelectStructure.PxPSplit)(window + 1);
        }

        /// <summary>
        /// The inputs of the four PxP windows: the main input (low byte of the input select
        /// value), then the three 5-bit fields of the PxP input value.
        /// </summary>
        internal static int[] PxPWindowInputs(int inputSelect, int pxpInputs)
        {
            return new[] { PxPSource(inputSelect & 0xFF), pxpInputs & 0x1F, (pxpInputs >> 5) & 0x1F, (pxpInputs >> 10) & 0x1F };
        }

        /// <summary>
        /// An input as the input select value gives it, in the numbering of the PxP fields:
        /// 10 to 13 are USB-C 1 to 4 (as 002's VcpHelperMethods.ConvertSource has it).
        /// </summary>
        private static int PxPSource(int input)
        {
            input &= 0xFF;
            return input >= 10 && input <= 13 ? input + (int)InputSelectStructure.InputSelectName.USBC1 - 10 : input;
        }

        /// <summary>
        /// Windows' advanced colour (HDR) state of the monitor, found by its device path among
        /// the active display paths; false when Windows does not report it.
        /// </summary>
        public static bool GetWindowsHDRStatus(MonitorInfo info, out DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO colorInfo)
        {
            colorInfo = default;
            try
            {
                if (!FindDisplayPath(info, out DisplayConfigPathInfo path))
                    return false;
                var color = new DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO();
                color.header = DeviceInfoHeader(DisplayConfigDeviceInfoType.GetAdvancedColorInfo, path.targetInfo, System.Runtime.InteropServices.Marshal.SizeOf(color));
                if (NativeMethods.DisplayConfigGetDeviceInfo(ref color) != StatusCode.Success)
                    return false;
                colorInfo = color;
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[GetWindowsHDRStatus] " + ex.Message);
            }
            return false;
        }

        private static DISPLAYCONFIG_DEVICE_INFO_HEADER DeviceInfoHeader(DisplayConfigDeviceInfoType type, DisplayConfigPathTargetInfo target, int size)
        {
            return new DISPLAYCONFIG_DEVICE_INFO_HEADER { type = type, size = (uint)size, adapterId = target.adapterId, id = target.id };
        }
    }
}
