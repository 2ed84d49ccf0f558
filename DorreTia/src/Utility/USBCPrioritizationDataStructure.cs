namespace DorreTia.Utility
{
    /// <summary>
    /// The USB-C prioritizations a monitor offers: the value its code (VcpTypes.KVM) answers after
    /// 0xF8FF asks for it, and the text key of each. The command line names the two
    /// (WriteUsbCPrioritization HighSpeed/Performance); no line of the first commit gives their
    /// values, so 0xF800 and 0xF801 are written for this build.
    /// </summary>
    public static class USBCPrioritizationDataStructure
    {
        public static readonly Dictionary<int, string> USBCPrioritization = new Dictionary<int, string>
        {
            [0xF800] = "Performance",
            [0xF801] = "HighSpeed",
        };
    }

    /// <summary>
    /// Monitors that take a VCP code's value in their own form: per model, the codes and how the
    /// value is rewritten. No line of the first commit names such a monitor, so none is listed.
    /// </summary>
    public static class BlackWhiteList
    {
        private static readonly Dictionary<string, Dictionary<Monitor.VcpTypes, Func<int, int>>> SpecialCases = new Dictionary<string, Dictionary<Monitor.VcpTypes, Func<int, int>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Rewrites value for the monitor at monitorIndex (int.MinValue: the one the UI shows) when its model takes code otherwise.</summary>
        public static void SetVCPValueForSpecialCase(Monitor.VcpTypes code, ref int value, int monitorIndex = int.MinValue)
        {
            Monitor.ClassMonitorControllerBase controller = Monitor.ClassMonitorControllerBase.GetInstance();
            Monitor.MonitorInfo[] infos = controller.MonitorInfos;
            Monitor.MonitorInfo info = monitorIndex == int.MinValue ? controller.GetCurrMonitorInfo()
                : infos != null && monitorIndex >= 0 && monitorIndex < infos.Length ? infos[monitorIndex] : null;
            if (info != null && SpecialCases.TryGetValue(info.name ?? "", out var codes) && codes.TryGetValue(code, out Func<int, int> rewrite))
                value = rewrite(value);
        }
    }
}
