namespace VelbeBex.Common
{
    /// <summary>
    /// None is 0, so a default value means no setup. The other names are the ones the UI passes
    /// when it connects (SKvmControl.NewConnect turns them into the cluster's SetupType).
    /// </summary>
    public enum SKvmSetup
    {
        None,
        SingleDisplay,
        MultipleDisplays,
        /// <summary>No setup chosen yet (the UI's name for None).</summary>
        Undetermined = None,
        /// <summary>A connect by IP address that may not ask for a PIN (IpInputDialog's default).</summary>
        FALSE = None,
        /// <summary>A pairing of PCs each with its own monitor, by PIN: the multiple-displays setup.</summary>
        SKvmSetup_Kvm_Physical_Switch = MultipleDisplays,
        /// <summary>Connect in the setup the cluster has now.</summary>
        KeepCurrentHostMode = 3,
        /// <summary>A connect by IP address whose failed sign-in counts as a wrong PIN.</summary>
        ALLOW_AUTH = 4,
    }
}
