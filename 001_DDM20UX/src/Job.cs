using DorreTia.Communication;

namespace DDM2._0_UX
{
    /// <summary>
    /// The main window's jobs a toast's click asks for (ToastHandler.CheckInput), sent to the UI's
    /// receivers as the "Job" byte; each is the TargetJob the UI opens that page on.
    /// </summary>
    public enum Job : byte
    {
        /// <summary>A network KVM cluster could not be resumed: the network KVM page.</summary>
        JOB_MAINWIN_RESUME_FAIL = TargetJob.MainMenuNetworkKVM,
        /// <summary>The network KVM's PIN or UDP lockout, or its key expiring: its settings page.</summary>
        JOB_MAINWIN_NETWORKKVM_WARNING = TargetJob.NetworkKVMSetting,
        /// <summary>A new version: the settings' update page.</summary>
        JOB_MAINWIN_INITPAGEWHNNESHOW = TargetJob.MainMenuUpdate,
    }
}
