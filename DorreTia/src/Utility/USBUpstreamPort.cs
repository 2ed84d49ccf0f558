namespace DorreTia.Utility
{
    /// <summary>
    /// A USB upstream port of a monitor, by the number its capabilities list for the USB
    /// upstream association (E7, through its EE table when the monitor has one); MISC's
    /// parseSupportUSBUpstreamPortList reads them. The ports' names are the KVM pages'.
    /// No line of the first commit gives the numbers of the ports: they are numbered in the order
    /// KVMPageUSB2 names them, so that the 2-bit fields of E7 (1-3) reach the first three.
    /// </summary>
    public enum USBUpstreamPort
    {
        NotSet = 0,
        UP_1_TMDS_CON_USB_PD_1 = 1,
        UP_2_USB_PD_1 = 2,
        UP_1_USB_PD_2 = 3,
        UP_2_TMDS_CON_USB_PD_2 = 4,
        UP_1_USB_PD_3 = 5,
        UP_1_USB_PD_4 = 6,
        UP_2_USB_C_IN_1 = 7,
        UP_2_USB_C_IN_2 = 8,
    }

    /// <summary>
    /// The inputs (input select values, InputSelectStructure.InputSelectName) that carry USB
    /// themselves, which KVMPageUSB2 ties to their upstream ports. Which input is which connector
    /// no line of the first commit tells: they are the Thunderbolt and USB-C inputs, the ones
    /// MISC.isInputEqualUSBport counts as USB ports.
    /// </summary>
    public enum InputPort
    {
        TMDS_CON_USB_PD_1 = InputSelectStructure.InputSelectName.Thunderbolt1,
        TMDS_CON_USB_PD_2 = InputSelectStructure.InputSelectName.Thunderbolt2,
        USB_PD_1 = InputSelectStructure.InputSelectName.USBC1,
        USB_PD_2 = InputSelectStructure.InputSelectName.USBC2,
        USB_PD_3 = InputSelectStructure.InputSelectName.USBC3,
        USB_PD_4 = InputSelectStructure.InputSelectName.USBC4,
        USB_C_IN_1 = InputSelectStructure.InputSelectName.USBC1,
        USB_C_IN_2 = InputSelectStructure.InputSelectName.USBC2,
    }
}
