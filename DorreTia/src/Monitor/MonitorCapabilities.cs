using DorreTia.Utility;

namespace DorreTia.Monitor
{
    /// <summary>
    /// What a monitor can do, read off its capabilities.
    /// </summary>
    public static class MonitorCapabilities
    {
        /// <summary>
        /// The monitor takes the USB switch request (0xFF00 on its USB select code) when its
        /// capabilities list that code.
        /// </summary>
        public static bool IsMonitorSupportUSBSelectSwitch(MonitorInfo info)
        {
            return info != null && info.CapsDataMap.ContainsKey(((byte)VcpTypes.USBSelect).ToString("X2"));
        }

        /// <summary>
        /// The window's input is shown in another window of the PxP layout too (the same input
        /// twice, "A A"), so the window that has the USB can't be told from the inputs. Reads the
        /// input select, PxP input and PxP mode values last read from the monitor.
        /// </summary>
        public static bool IsCurrentSplitInAAMode(MonitorInfo info, InputSelectStructure.PxPSplit split)
        {
            if (info == null)
                return false;
            int[] windows = MISCLibrary.PxPWindowInputs(info.GetVCPValue(VcpTypes.InputSelect).Now, info.GetVCPValue(VcpTypes.InputPipPbpSource).Now);
            int count = InputSelectStructure.PIPPBPMode.TryGetValue(info.GetVCPValue(VcpTypes.PIPPBPMode).Now & 0xFF, out PIPPBPStructure mode) ? mode.windowCount : 1;
            int window = (int)split - 1;
            if (window < 0 || window >= count || windows[window] == 0)
                return false;
            for (int other = 0; other < count; other++)
                if (other != window && windows[other] == windows[window])
                    return true;
            return false;
        }

        /// <summary>
        /// The PxP modes the monitor offers: those its capabilities list for the PxP mode code
        /// (E9), in their order, as the entries of InputSelectStructure.PIPPBPMode (the toggles and
        /// unknown values left out).
        /// </summary>
        public static List<PIPPBPStructure> GetMonitorSupportPXPModes(MonitorInfo info)
        {
            List<PIPPBPStructure> modes = new List<PIPPBPStructure>();
            if (info != null && info.CapsDataMap.TryGetValue(((byte)VcpTypes.PIPPBPMode).ToString("X2"), out List<string> values))
                foreach (string value in values)
                    if (int.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out int mode) && InputSelectStructure.PIPPBPMode.TryGetValue(mode, out PIPPBPStructure entry) && !modes.Contains(entry))
                        modes.Add(entry);
            return modes;
        }

        /// <summary>
        /// The colour page applies: the monitor's capabilities list a colour preset code (DC
        /// display mode, 14 colour preset, E2 or F0 preset).
        /// </summary>
        public static bool IsDDMShowColorPage(MonitorInfo info)
        {
            return info != null && new[] { "DC", "14", "E2", "F0" }.Any(info.CapsDataMap.ContainsKey);
        }

        /// <summary>
        /// The display page (Windows' resolution, scaling and orientation of the monitor) applies:
        /// the monitor shows a display of the Windows desktop.
        /// </summary>
        public static bool IsDDMShowDisplayPage(MonitorInfo info)
        {
            return info != null && !string.IsNullOrEmpty(info.deviceName);
        }
    }
}
