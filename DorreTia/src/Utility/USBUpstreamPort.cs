namespace DorreTia.Utility
{
    /// <summary>
    /// A USB upstream port of a monitor, by the number its capabilities list for the USB
    /// upstream association (E7, through its EE table when the monitor has one); MISC's
    /// parseSupportUSBUpstreamPortList reads them. The ports' names are the KVM pages'.
    /// </summary>
    public enum USBUpstreamPort
    {
        NotSet = 0,
    }
}
