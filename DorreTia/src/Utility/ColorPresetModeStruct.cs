namespace DorreTia.Utility
{
    /// <summary>
    /// The monitors' colour presets. The monitor reports its preset on VCP E2 (VCPE2: value to
    /// name); a preset is chosen by writing the first of VCP DC (display mode), F0 or 14 (select
    /// colour preset) whose table has its name, the values being VCPDC, VCPF0 and VCP14. DC and
    /// 14 take the MCCS values. No line of the first commit gives the maker's E2 and F0 values:
    /// those tables number the presets in the order the command line lists them
    /// (CmdBackground.cs:1135-1138, after "Standard"), written for this build. Nor does a line name
    /// the HDR presets (F4 64-79), so VCPF4, HDRPresets and CustomHDR are empty.
    /// </summary>
    public static class ColorPresetModeStruct
    {
        public const int VCP_InputSourcePriority = 0xE2;
        public const int VCP_ColorPresetMode = 0xDC;
        public const int VCP_StandardColorTempAdjustment = 0xF0;
        public const int VCP_NoneStandardColorTempAdjustment = 0x14;

        private static readonly string[] Presets =
        {
            "Standard", "sRGB", "DCI-P3", "6500K", "D65", "5000K", "D50", "9300K", "10000K", "12000K", "NativeColor", "7500K",
            "MobileMode", "AdobeRGB", "Gamma2.2", "Gaming", "ReadingMode", "Movie",
        };

        public static readonly Dictionary<int, string> VCPE2 = Presets.Select((name, value) => (name, value)).ToDictionary(p => p.value, p => p.name);

        public static readonly Dictionary<string, byte> VCPDC = new Dictionary<string, byte>
        {
            ["Standard"] = 0x00, ["Movie"] = 0x03, ["Gaming"] = 0x05,
        };

        public static readonly Dictionary<string, byte> VCP14 = new Dictionary<string, byte>
        {
            ["sRGB"] = 0x01, ["NativeColor"] = 0x02, ["5000K"] = 0x04, ["6500K"] = 0x05, ["7500K"] = 0x06, ["9300K"] = 0x08, ["10000K"] = 0x09,
        };

        public static readonly Dictionary<string, byte> VCPF0 = Presets.Where(name => !VCPDC.ContainsKey(name) && !VCP14.ContainsKey(name))
            .Select((name, value) => (name, value)).ToDictionary(p => p.name, p => (byte)p.value);

        public static readonly Dictionary<int, string> VCPF4 = new Dictionary<int, string>();
        public static readonly List<int> HDRPresets = new List<int>();
        public static readonly List<int> CustomHDR = new List<int>();

        /// <summary>
        /// Models that name a preset otherwise (model, then preset name to the model's name). The
        /// first commit names none.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> SpecialCases = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The E2 value of the preset name, -1 when none.</summary>
        public static int FindColorE2Code(string name)
        {
            foreach (KeyValuePair<int, string> preset in VCPE2)
                if (string.Equals(preset.Value, name, StringComparison.OrdinalIgnoreCase))
                    return preset.Key;
            return -1;
        }

        /// <summary>
        /// The model's own name for the preset, when it has one that its preset list (colorArray,
        /// when given) holds.
        /// </summary>
        public static void CheckSpecialCase(string model, ref string name, object[] colorArray)
        {
            if (name != null && SpecialCases.TryGetValue(model ?? "", out Dictionary<string, string> names)
                && names.TryGetValue(name, out string special) && (colorArray == null || colorArray.Any(c => c?.ToString() == special)))
                name = special;
        }
    }
}
