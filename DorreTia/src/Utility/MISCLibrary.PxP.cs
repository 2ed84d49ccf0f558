using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        public static InputSelectStructure.PxPSplit GetCurrentPxPSplit(MonitorInfo info) => throw new NotImplementedException("pxp");
        public static bool GetWindowsHDRStatus(MonitorInfo info, out AdvancedColorInfo colorInfo) => throw new NotImplementedException("hdr");
    }

    /// <summary>
    /// Windows' advanced colour (HDR) state of a display.
    /// </summary>
    public class AdvancedColorInfo
    {
        public bool advancedColorSupported { get; set; }
        public bool advancedColorEnabled { get; set; }
    }
}
