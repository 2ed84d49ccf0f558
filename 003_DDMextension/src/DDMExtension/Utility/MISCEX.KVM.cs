using DDMextension.VelbeBex;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMExtension.Utility
{
    /// <summary>
    /// The KVM pages' helpers: the monitor's PxP mode, and the network KVM switched on or off as
    /// the USB KVM takes over or gives back.
    /// </summary>
    public partial class MISCEX
    {
        /// <summary>The PxP modes (0xE9) the KVM pages name: full screen, PIP small and PIP large.</summary>
        public const int NV_MULTITASKING_SINGLE = (int)InputSelectStructure.PxPModeNames.PXP_OFF;
        public const int NV_MULTITASKING_PIP = (int)InputSelectStructure.PxPModeNames.PIP_SMALL;
        public const int NV_MULTITASKING_DOUBLE_PIP = (int)InputSelectStructure.PxPModeNames.PIP_LARGE;

        /// <summary>
        /// Sets the monitor's PxP mode (0xE9; 2 moves the PIP window), tells the UI the new value
        /// and then that the change is done (the KVM pages close their wait dialog on it).
        /// </summary>
        public static bool SetPIPPBPMode(MonitorInfo info, int mode)
        {
            bool done = SetVCP(info, VcpTypes.PIPPBPMode, mode);
            Logger.LogLine(LogLevel.Info, $"[SetPIPPBPMode] {info?.name} E9={mode:X2}: {done}");
            if (done)
                ApplicationStartUp.worker?.OnVcpStatusChange(GetMonitorIndex(info), TargetJob.UpdateUI, VcpTypes.PIPPBPMode, mode, info.GetVCPValue(VcpTypes.PIPPBPMode).Max);
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", TargetJob.UpdateProgressContentDialog);
            MessageBroker.Notify(data);
            return done;
        }

        /// <summary>The user's network KVM on (it starts with the next TryToStartSKVM) or off (it stops).</summary>
        public static bool SetNetworkKVMOn(bool on)
        {
            return SKvmCliCmdHelper.SetNetworkKVMOn(on);
        }

        /// <summary>The network KVM on again and started (leaving the USB KVM for the network one).</summary>
        public static void SetNetworkKVMOnAndResume()
        {
            if (SetNetworkKVMOn(true))
                DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
        }
    }
}
