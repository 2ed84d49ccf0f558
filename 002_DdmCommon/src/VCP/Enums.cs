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

    }
}
