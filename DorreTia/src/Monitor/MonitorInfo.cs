using DorreTia.Utility;

namespace DorreTia.Monitor
{
    /// <summary>
    /// One monitor the engine found: its identity (from Windows and the EDID), its capabilities
    /// (from the capability string read over DDC/CI) and the VCP values last read or written.
    /// </summary>
    public partial class MonitorInfo
    {
        /// <summary>Model name, e.g. "U2723QE".</summary>
        public string name { get; set; } = "";
        /// <summary>The monitor's device path (MONITOR\...), the key the UI keeps.</summary>
        public string DeviceID { get; set; } = "";
        /// <summary>The GDI name of the display it shows on, e.g. \\.\DISPLAY1.</summary>
        public string deviceName { get; set; } = "";
        public string ServiceTag { get; set; } = "";
        /// <summary>The EDID as upper-case hex, two digits a byte.</summary>
        public string edid { get; set; } = "";
        /// <summary>The PnP id of the model (maker and product code), e.g. "DELA0B2".</summary>
        public string MVID { get; set; } = "";
        /// <summary>The monitor's place in the engine's list.</summary>
        public int Index { get; set; }
        /// <summary>True when the monitor is one of several daisy-chained on one output (MST).</summary>
        public bool iMST { get; set; }
        public string CapabilityString { get; set; } = "";
        /// <summary>
        /// The capability string's VCP codes and their values, both as two upper-case hex digits
        /// ("60" → "0F", "11", ...).
        /// </summary>
        public Dictionary<string, List<string>> CapsDataMap { get; set; } = new Dictionary<string, List<string>>();
        public LimitedSWType bLimitedSW { get; set; } = LimitedSWType.FULL;
        public OSDCloningCapability OSDCloningCapability => bLimitedSW == LimitedSWType.MMS ? OSDCloningCapability.Export
            : bLimitedSW == LimitedSWType.LimitedSW_OSDControl_Only ? OSDCloningCapability.Import : OSDCloningCapability.NoSupport;
        public VCPValues vcpValues { get; } = new VCPValues();
        public ColorInfo ColorInfos { get; set; } = new ColorInfo();
        /// <summary>Windows shows HDR (advanced colour) on this monitor.</summary>
        public bool IsWindowsHDROn { get; set; }
        /// <summary>Null until the engine has worked out whether brightness/contrast sync applies.</summary>
        public bool? IsBriConSyncEnabled { get; set; }
        /// <summary>Indexes of the monitors of the same model, which the UI may adjust together.</summary>
        public List<int> MatrixControlID { get; set; } = new List<int>();
        /// <summary>The Windows display (HMONITOR) the monitor shows, which DDC/CI goes through.</summary>
        public IntPtr hMonitor { get; set; }
        /// <summary>The monitor's place among the physical monitors of that display.</summary>
        public int PhysicalIndex { get; set; }

        /// <summary>
        /// The monitor's table of USB upstream ports (the values its capabilities list for EE):
        /// the USB upstream association (E7) lists places in it. Null when the monitor has none.
        /// </summary>
        public List<int> VCPEE => CapsDataMap.TryGetValue("EE", out List<string> values) && values != null
            ? values.Select(v => Convert.ToInt32(v, 16)).ToList() : null;

        /// <summary>
        /// The names of the colour presets the monitor offers: the values its capabilities list
        /// for its preset (E2), named as ColorPresetModeStruct.VCPE2 names them.
        /// </summary>
        public object[] ColorArray => CapsDataMap.TryGetValue("E2", out List<string> values) && values != null
            ? values.Select(v => ColorPresetModeStruct.VCPE2.GetValueOrDefault(Convert.ToInt32(v, 16))).Where(n => n != null).ToArray<object>() : new object[0];

        /// <summary>The monitor has speakers the program's audio settings reach (its capabilities list the speaker volume, 62).</summary>
        public bool IsMonitorSupportAudioProfiles => CapsDataMap.ContainsKey("62");

        public VCPValue GetVCPValue(VcpTypes code)
        {
            return vcpValues.GetVCPValue(code);
        }

        public static DDMSettingParams GetDDMSettingParams(MonitorInfo info)
        {
            return new DDMSettingParams { model = info?.name ?? "", serviceTag = info == null ? "" : new EDIDParser().GetServiceTag(info.edid) };
        }
    }

    /// <summary>
    /// The monitor's colour state: HDR on, smart HDR supported, the preset mode (-1 while a change
    /// is in progress) and the smart HDR modes it offers.
    /// </summary>
    public class ColorInfo
    {
        public bool bHDROn { get; set; }
        public bool bSupportSHDR { get; set; }
        public int PresetMode { get; set; }
        public List<int> lsSHDR { get; set; } = new List<int>();
    }

    /// <summary>
    /// The keys a monitor's settings are stored under: its model and service tag.
    /// </summary>
    public class DDMSettingParams
    {
        public string model { get; set; }
        public string serviceTag { get; set; }
    }
}
