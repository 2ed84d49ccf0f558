using DorreTia.Monitor;

namespace DDMExtension.Utility
{
    public partial class MISCEX
    {
        /// <summary>
        /// The brightness page's matrix sync of an HDR preset: the monitor takes value on code
        /// (its Smart HDR preset, F4). No ICC profile source of the presets stands in this build,
        /// so Windows' colour profile is left as it is.
        /// </summary>
        public static bool AutoSetICCProfile(MonitorInfo info, VcpTypes code, int value)
        {
            return SetVCP(info, code, value);
        }

        /// <summary>
        /// The matrix sync of the colour preset: each monitor of ids whose capabilities list the
        /// preset (E2) takes it; updateCache keeps it in the monitor's VCP values.
        /// </summary>
        public static void SyncColormodeE2(int preset, List<int> ids, bool updateCache)
        {
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            foreach (int id in ids ?? new List<int>())
            {
                MonitorInfo info = GetMonitorInfo(id);
                if (info == null || !info.CapsDataMap.TryGetValue("E2", out List<string> presets) || !presets.Contains(preset.ToString("X2")))
                    continue;
                int now = 0, max = 0;
                controller.VcpSetCmd(id, GetSetMode.VcpSet, VcpTypes.VcpColorPreset, ref now, ref max, preset, 0, updateCache);
            }
        }
    }
}
