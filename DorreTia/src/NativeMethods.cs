using System.Runtime.InteropServices;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia
{
    /// <summary>
    /// The Windows (user32) calls the program makes.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern StatusCode GetDisplayConfigBufferSizes(QueryDisplayFlags flags, out int numPathArrayElements, out int numModeInfoArrayElements);

        [DllImport("user32.dll")]
        public static extern StatusCode QueryDisplayConfig(QueryDisplayFlags flags, ref int numPathArrayElements, [Out] DisplayConfigPathInfo[] pathInfoArray,
            ref int modeInfoArrayElements, [Out] DisplayConfigModeInfo[] modeInfoArray, out DisplayConfigTopologyId currentTopologyId);

        [DllImport("user32.dll")]
        public static extern StatusCode DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_TARGET_DEVICE_NAME requestPacket);

        [DllImport("user32.dll")]
        public static extern StatusCode DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO requestPacket);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out System.Drawing.Point point);
    }
}
