namespace DorreTia.Utility.KVM
{
    /// <summary>
    /// The KVM a monitor's PCs share: through its USB upstream ports or over the network. The
    /// names the pages use for one kind share its value. NETWORK is 1: KVMPageMain reports an
    /// online network KVM as param2 (int)NETWORK, which KVMPage reads as its "OK" (1) on the main
    /// page, where the "Next" of a chosen kind is 0.
    /// </summary>
    public enum KVMType
    {
        USB = 0,
        IU7_110HS_USBC_KVM = USB, // KVMPageUSB7.xaml.cs:66 names the USB KVM of the dashboard's mode list so
        NETWORK = 1,
        Network = NETWORK, // KVMPage.xaml.cs:191
        NETWORK_KVM = NETWORK, // KVMPageUSB7.xaml.cs:69
    }
}
