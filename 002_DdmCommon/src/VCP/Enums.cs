namespace DdmCommon.VCP
{
    public class Enums
    {

        public Enums()
        {

        }

        /// <summary>
        /// VCP code bytes from MCCS used by this library.
        /// </summary>
        public enum VcpCode : byte
        {
            None = 0x00,
            InputSelect = 0x60,
            PIPPBPInput = 0xe8,
            PIPPBPMode = 0xe9,
            PIPPBPVideoSwap = 0xe5,
            MiscBitSupport1 = 0xF1,         
            USBUpstreamAssociation = 0xE7,
            // No line of the first commit gives this code; the value only has to differ from the
            // others, which the switches that name it need.
            USBCSwitch = 0xE6,
        }

        public enum PipPbpVideoSwapArgs : int
        {
            /// <summary>
            /// Header value for the PIP/PBP video swap code; Zoom and UnderScan are the option
            /// values sent with it.
            /// </summary>
            SwapHeader = 0xF000,
            Zoom = 2, 
            UnderScan = 3
        }


        public enum USBUpstreamPort
        {
            /// <summary>
            /// 255 marks no upstream port; the other values are the port numbers the monitor uses,
            /// which are not in sequence.
            /// </summary>
            NONE = 255,
            USB_B1 = 0,
            USB_B2 = 1,
            USB_C1 = 2,
            USB_C2 = 3,
            USBC1 = 8,
            USBC2 = 9,
            USBC3 = 10,
            USBC4 = 11,
            Thunderbolt1 = 12,
            Thunderbolt2 = 13,
        }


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
        }

    }
}
