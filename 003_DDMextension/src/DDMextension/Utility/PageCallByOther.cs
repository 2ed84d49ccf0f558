namespace DDMExtension.Utility
{
    /// <summary>
    /// None is the default value, so an unset field reads as not called from another page.
    /// </summary>
    public enum PageCallByOther
    {
        None,
        KVMPage,
        KVMPageUSB8,
        KVMPageUsb8 = KVMPageUSB8, // KVMPage.xaml.cs:633
        GamingPage,
        /// <summary>KVMPage's dashboard (USB7) opened the hotkey guide KVMPageUSB8.</summary>
        USB7,
        /// <summary>The network KVM page opened the input source page.</summary>
        NetworkKVMPage,
    }
}
