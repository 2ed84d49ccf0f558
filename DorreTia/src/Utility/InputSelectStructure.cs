namespace DorreTia.Utility
{
    /// <summary>
    /// The monitor's input sources and picture-in-picture / picture-by-picture (PxP) layouts, as
    /// the VCP codes for input select (0x60) and PxP mode (0xE9) carry them.
    /// </summary>
    public static class InputSelectStructure
    {
        /// <summary>
        /// PxPInputSourceNames
        /// </summary>
        public enum InputSelectName
        {
            /// <summary>
            /// No source, or the source is unknown.
            /// </summary>
            NONE = 0,
            VGA1 = 1,
            VGA2 = 2,
            DVI1 = 3,
            DVI2 = 4,
            AV1 = 5,
            AV2 = 6,
            Svideo1 = 7,
            Svideo2 = 8,
            Tuner1 = 9,
            Tuner2 = 10,
            Tuner3 = 11,
            Component1 = 12,
            Component2 = 13,
            Component3 = 14,
            DP1 = 15,
            mDP1 = 16,
            HDMI1 = 17,
            HDMI2 = 18,
            DP2 = 19,
            mDP2 = 20,
            HDMI3 = 21,
            HDMI4 = 22,
            DP3 = 23,
            mDP3 = 24,
            Thunderbolt1 = 25,
            Thunderbolt2 = 26,
            USBC1 = 27,
            USBC2 = 28,
            USBC3 = 29,
            USBC4 = 30,
        }


        /// <summary>
        /// PxPScreenSwapArgs
        /// </summary>
        public enum PxPModeNames
        {
            /// <summary>
            /// Values for the PIP/PBP mode code; the numeric values, not the order, have to match
            /// what the monitor expects.
            /// </summary>
            PXP_OFF = 0x00, // Off
            None = PXP_OFF, // the network KVM's name for Off (VcpDataState)
            PIP_SIZE_TOGGLE = 0x01, // Toggle
            PIP_POSITION_TOGGLE = 0x02, // Toggle
            PIP_SMALL = 0x21, // PIP Small
            PIP_LARGE = 0x22, // PIP Large
            PBP_2H = 0x23, //2H PBP
            PBP_2H_FILL = 0x24, // 2H, Fill
            PBP_2H_37 = 0x25, // 2H, 3/7
            PBP_2H_73 = 0x26, // 2H, 7/3
            PBP_2H_28 = 0x27, // 2H, 2/8
            PBP_2H_82 = 0x28, // 2H, 8/2
            PBP_2H_2575 = 0x29, // 2H, 25/75
            PBP_2H_7527 = 0x2A, // 2H, 75/25
            PBP_2H_2674 = 0x2B, // 2H, 26/74
            PBP_2H_7426 = 0x2C, // 2H, 74/26
            PBP_2H_3367 = 0x2D, // 2H, 33/67
            PBP_2H_6733 = 0x2E, // 2H, 67/33
            PBP_2V = 0x2F, // 2V PBP
            PBP_3WIN_L1R2 = 0x31, // 3WIN, L1+R2
            PBP_3WIN_L2R1 = 0x32, // 3WIN, L2+R1
            PBP_3WIN_T1B2 = 0x33, // 3WIN, T1 + B2
            PBP_3WIN_3C = 0x34, // 3WIN, 3C
            PBP_3WIN_T2B1 = 0x35, // 3WIN, T2 + B1
            PBP_4WIN_QR = 0x41, // 4WIN, QR
            PBP_4WIN_4C = 0x42, // 4WIN, 4C
            // The network KVM page's names of the PbP layouts (NetworkKvmSingleDisplayLayout); the first
            // commit gives them no values. They take, in the page's order, the codes of two to four
            // windows that are no PiP code (0x20, 0x23-0x4F; value >> 4 is the window count), so that
            // each PbP code a monitor reports (0x23-0x2F, 0x31-0x35, 0x41, 0x42) is one of them.
            PxPMode_Off = PXP_OFF,
            PxPMode_UpLeftOnePx66Mode = 0x20, PxPMode_UpLeftOnePx2575UpMode = 0x23, PxPMode_UpLeftOnePx25DownMode = 0x24,
            PxPMode_UpLeftOnePx25LeftMode = 0x25, PxPMode_UpLeftOnePx25RightMode = 0x26, PxPMode_DownLeftOnePx66Mode = 0x27,
            PxPMode_DownLeftOnePx2575UpMode = 0x28, PxPMode_DownLeftOnePx25DownMode = 0x29, PxPMode_DownLeftOnePx25LeftMode = 0x2A,
            PxPMode_DownLeftOnePx25RightMode = 0x2B, PxPMode_UpRightOnePx66Mode = 0x2C, PxPMode_UpRightOnePx2575UpMode = 0x2D,
            PxPMode_UpRightOnePx25DownMode = 0x2E, PxPMode_UpRightOnePx25LeftMode = 0x2F, PxPMode_UpRightOnePx25RightMode = 0x30,
            PxPMode_DownRightOnePx66Mode = 0x31, PxPMode_DownRightOnePx2575UpMode = 0x32, PxPMode_DownRightOnePx25DownMode = 0x33,
            PxPMode_DownRightOnePx25LeftMode = 0x34, PxPMode_DownRightOnePx25RightMode = 0x35, PxPMode_LeftOnePx25Mode = 0x36,
            PxPMode_LeftOnePx2575RightMode = 0x37, PxPMode_LeftOnePx2575LeftMode = 0x38, PxPMode_RightOnePx25Mode = 0x39,
            PxPMode_RightOnePx2575RightMode = 0x3A, PxPMode_RightOnePx2575LeftMode = 0x3B, PxPMode_UpOnePx25Mode = 0x3C,
            PxPMode_UpOnePx2575UpMode = 0x3D, PxPMode_UpOnePx2575DownMode = 0x3E, PxPMode_DownOnePx25Mode = 0x3F,
            PxPMode_DownOnePx2575UpMode = 0x40, PxPMode_DownOnePx2575DownMode = 0x41, PxPMode_Left2Down2WithRightUpInsert = 0x42,
            PxPMode_Up2Right2WithLeftDownInsert = 0x43, PxPMode_Down2Left2WithRightUpInsert = 0x44, PxPMode_Right2Up2WithLeftDownInsert = 0x45,
            PxPMode_Left2Down2WithLeftUpInsert = 0x46, PxPMode_Up2Right2WithRightDownInsert = 0x47, PxPMode_Down2Left2WithLeftUpInsert = 0x48,
            PxPMode_Right2Up2WithRightDownInsert = 0x49, PxPMode_Left2Down2WithRightDownInsert = 0x4A, PxPMode_Up2Right2WithLeftUpInsert = 0x4B,
            PxPMode_Down2Left2WithRightDownInsert = 0x4C, PxPMode_Right2Up2WithLeftUpInsert = 0x4D, PxPMode_Hsplis4Horizontal = 0x4E,
            PxPMode_Vsplis4Vertical = 0x4F,
            // The menu launcher's network KVM panel names the PbP layouts a second way (expKVMUCNetwork);
            // no line gives their codes either. They take, in its order, every PbP code a monitor
            // reports (0x23-0x2F, 0x31-0x35, 0x41, 0x42), then the next codes of the names above.
            NORMAL = PXP_OFF,
            Wide_Version2 = 0x23, Wide2_Version2 = 0x24, Wide3_Version2 = 0x25,
            Wide4_Version2 = 0x26, Wide5_Version2 = 0x27, Wide6_Version2 = 0x28,
            Wide7_Version2 = 0x29, Long_Version2 = 0x2A, Long2_Version2 = 0x2B,
            Long3_Version2 = 0x2C, Long4_Version2 = 0x2D, Long5_Version2 = 0x2E,
            Long6_Version2 = 0x2F, Long7_Version2 = 0x31, Single2_Version2 = 0x32,
            Single3_Version2 = 0x33, Single4_Version2 = 0x34, Single5_Version2 = 0x35,
            Double_Version2 = 0x41, Double2_Version2 = 0x42, Double3_Version2 = 0x20,
            Double4_Version2 = 0x30, Double5_Version2 = 0x36, Double6_Version2 = 0x37,
            Double7_Version2 = 0x38, Double8_Version2 = 0x39, Double9_Version2 = 0x3A,
            Double10_Version2 = 0x3B, Double11_Version2 = 0x3C, Double12_Version2 = 0x3D,
        }

        /// <summary>
        /// The windows of a PxP layout, numbered as the monitor's PxP active-window values are.
        /// </summary>
        public enum PxPSplit
        {
            _1 = 1,
            _2 = 2,
            _3 = 3,
            _4 = 4,
        }

        /// <summary>The monitor's own PxP codes: those with a name that is not the network KVM pages'.</summary>
        private static readonly PxPModeNames[] MonitorModes = Enum.GetNames<PxPModeNames>().Where(name => !name.StartsWith("PxPMode_") && !name.EndsWith("_Version2"))
            .Select(Enum.Parse<PxPModeNames>).Distinct().ToArray();

        /// <summary>A PxP code the monitor knows (a value of PxPModeNames that only the network KVM page names is none).</summary>
        public static bool IsPxPMode(int mode) => MonitorModes.Contains((PxPModeNames)mode);

        /// <summary>
        /// Each PxP mode (the PxP mode code) with the number of windows it shows.
        /// </summary>
        public static readonly Dictionary<int, PIPPBPStructure> PIPPBPMode = MonitorModes
            .Where(mode => mode != PxPModeNames.PIP_SIZE_TOGGLE && mode != PxPModeNames.PIP_POSITION_TOGGLE)
            .ToDictionary(mode => (int)mode, mode => new PIPPBPStructure { mode = (int)mode, windowCount = WindowCount(mode) });

        private static readonly Dictionary<string, Dictionary<int, string>> inputNamesDefault = new Dictionary<string, Dictionary<int, string>>();

        /// <summary>The name of every input (InputSelectName), by its value.</summary>
        public static readonly Dictionary<int, string> InputSelectNameDefault = Enum.GetValues<InputSelectName>().Distinct()
            .ToDictionary(input => (int)input, input => input.ToString());

        /// <summary>
        /// The default names of a monitor's inputs (the InputSelectName of each input its
        /// capabilities list), made once per monitor until ClearInputSourceNameDefault; with no
        /// monitor, the name of every input (InputSelectNameDefault).
        /// </summary>
        public static Dictionary<int, string> GetInputSourceNameDefault(Monitor.MonitorInfo info = null)
        {
            if (info == null)
                return InputSelectNameDefault;
            lock (inputNamesDefault)
            {
                if (!inputNamesDefault.TryGetValue(info.DeviceID ?? "", out Dictionary<int, string> names))
                {
                    names = MISCLibrary.parseSupportInputList(info).Distinct()
                        .ToDictionary(input => input, input => Enum.IsDefined(typeof(InputSelectName), input) ? ((InputSelectName)input).ToString() : "");
                    inputNamesDefault[info.DeviceID ?? ""] = names;
                }
                return names;
            }
        }

        /// <summary>Forgets the default input names, which are made again on the next request.</summary>
        public static void ClearInputSourceNameDefault()
        {
            lock (inputNamesDefault)
                inputNamesDefault.Clear();
        }

        /// <summary>
        /// Inputs grouped by their kind (VGA, DVI, ..., DP, mDP, HDMI, Thunderbolt, USB-C in the
        /// order of InputSelectName), each group in number order.
        /// </summary>
        public static List<int> getSupportInputListSortedByGroup(List<int> inputs)
        {
            return (inputs ?? new List<int>()).OrderBy(GroupOf).ThenBy(input => input).ToList();
        }

        /// <summary>The inputs in the order the input hotkeys offer them: as getSupportInputListSortedByGroup.</summary>
        public static List<int> getSupportInputListSortedByHotkeys(List<int> inputs)
        {
            return getSupportInputListSortedByGroup(inputs);
        }

        /// <summary>The names of the USB upstream ports (USBUpstreamPort), by their numbers; the same for every monitor.</summary>
        public static Dictionary<int, string> GetUSBUpstreamNameDefault(Monitor.MonitorInfo info)
        {
            return Enum.GetValues<USBUpstreamPort>().Where(port => port != USBUpstreamPort.NotSet)
                .ToDictionary(port => (int)port, port => port.ToString().Replace('_', ' '));
        }

        /// <summary>The first value of the input's kind (HDMI3 is in the group of HDMI1); an unknown input last.</summary>
        private static int GroupOf(int input)
        {
            if (!Enum.IsDefined(typeof(InputSelectName), input))
                return int.MaxValue;
            string kind = ((InputSelectName)input).ToString().TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            return Enum.GetValues<InputSelectName>().Where(name => name.ToString().TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') == kind).Min(name => (int)name);
        }

        /// <summary>
        /// Off shows one window; the mode code's high digit gives the others' count (0x2X: two,
        /// 0x3X: three, 0x4X: four).
        /// </summary>
        private static int WindowCount(PxPModeNames mode)
        {
            return mode == PxPModeNames.PXP_OFF ? 1 : (int)mode >> 4;
        }
    }

    /// <summary>
    /// The groups the KVM pages list a monitor's PxP modes in. The names the pages use for one
    /// group share its value: full screen (one window), PIP (modes 0x21, 0x22: KVMPagePxPListView
    /// calls them VideoWall) and PBP (the other modes of two to four windows).
    /// </summary>
    public enum PxPModeCategory
    {
        All,
        Full,
        FULL = Full,
        PD = Full,
        PIP,
        VideoWall = PIP,
        PBP,
        PxP = PBP,
        PxP_2Window,
        PxP_3Window,
        PxP_4Window,
    }

    /// <summary>
    /// A PxP mode and the number of windows it shows.
    /// </summary>
    public class PIPPBPStructure
    {
        public int windowCount { get; set; }
        public int mode { get; set; }
        /// <summary>The PIP window's corner. No line of the first commit reads it off the monitor, so it is the default one.</summary>
        public PIPPosition PIPPosition { get; set; }
        /// <summary>The picture of the layout (the first commit ships none, so it shows empty).</summary>
        public string PIPPBPImageLocation => "pack://application:,,,/Icon/PIPPBP_" + mode + ".png";
    }

    /// <summary>
    /// The corner of the PIP window; the video swap tiles spell each corner three ways. No line of
    /// the first commit gives the values: bottom right, the default, is 0.
    /// </summary>
    public enum PIPPosition
    {
        DOWN_RIGHT = 0,
        DownRight = DOWN_RIGHT,
        PositionBottomRight = DOWN_RIGHT,
        DOWN_LEFT = 1,
        DownLeft = DOWN_LEFT,
        PositionBottomLeft = DOWN_LEFT,
        UP_LEFT = 2,
        UpLeft = UP_LEFT,
        PositionTopLeft = UP_LEFT,
        UP_RIGHT = 3,
        UpRight = UP_RIGHT,
        PositionTopRight = UP_RIGHT,
    }
}
