namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// The pages of the USB KVM wizard and dashboard, as each page names itself to KVMPage
    /// (param1 of its PageNavigate: KVMPageMain 0, KVMPageUSB1 1, ... KVMPageUSB8 8).
    /// </summary>
    public enum KVMPageStatus
    {
        /// <summary>No page asked for: KVMPage opens the one its saved setting leads to.</summary>
        None = -1,
        MAIN = 0,
        USB1 = 1,
        USB2 = 2,
        USB3 = 3,
        USB4 = 4,
        USB5 = 5,
        USB6 = 6,
        USB7 = 7,
        /// <summary>NetworkKvmPage.xaml.cs:230 opens the USB KVM: the dashboard, or the wizard while it is unfinished.</summary>
        UsbKvmPage = USB7,
        USB8 = 8,
        /// <summary>NetworkKvmPage.xaml.cs:294 reads KVMPageUSB8's messages under this name.</summary>
        KVMPage = USB8,
    }

    /// <summary>What the dashboard (KVMPageUSB7) asks KVMPage for (param2 of its page USB7).</summary>
    public enum KVMJob
    {
        KVMSetupWizard = 5,
        KVMHotkeyGuide = 6,
        /// <summary>The Configure button of the dashboard's panels (KVMPageUSB7_Single sends 7): the PxP layout screen.</summary>
        KVMInputSetup = 7,
        KVMContentPanel = 9,
    }

    /// <summary>The page the dashboard names itself with (KVMPage reads param1 as KVMPageStatus).</summary>
    public enum DDM
    {
        KVM = KVMPageStatus.USB7,
    }

    /// <summary>The page KVMPageUSB2 names itself with (KVMPage reads param1 as KVMPageStatus).</summary>
    public enum PassThroughMsgObject_Param1Type
    {
        KVM = KVMPageStatus.USB2,
    }

    public static class KVMPassThrough
    {
        /// <summary>KVMPageUSB2's buttons, as KVMPage reads param2: 0 next, 1 back.</summary>
        public enum MsgObjectType
        {
            PAGE_INIT_2_L = 0,
            PAGE_DEVICE = 1,
        }
    }
}
