using System;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// Values are explicit and not in declaration order; new members must take an unused number,
    /// the next free one being 28.
    /// </summary>
    public enum Transition : UInt32
    {
        Invalid = 0,

        //Main
        DDMLaunchReady = 1,
        /// <summary>
        /// The logon-screen program's name for the launch: its monitors have been read, the
        /// display is configured.
        /// </summary>
        ConfDisplay = DDMLaunchReady,
        /// <summary>
        /// Each _after member pairs with a base transition but has its own later number, 22 here
        /// against 1.
        /// </summary>
        DDMLaunchReady_after = 22,
        RefreshUI = 2,
        reloadUI = 3,
        reloadUI_after = 23,
        NotifyIconStatusChange = 4,

        //Initialization
        ChangeMonitorId = 5,
        ChangeMonitorId_after = 24,

        //Repostion Screens
        PBPLocationChange = 6,

        //VcpDataState
        SourceChange = 7,

        //Handle SrcPort by PxP mode adjusting
        PxPModeChange = 8,

        //Connect/Disconnect
        NetworkSupportCT_Nto0 = 9,
        /// <summary>
        /// The two connect directions are distinct values 9 and 10.
        /// </summary>
        NetworkSupportCT_0toN = 10,
        NetworkSupportCT_0toN_after = 25,

        //Console Status
        ConsoleConnect = 11,
        ConsoleDisconnect = 12,
        SessionLock = 13,
        SessionUnlock = 14,
        PowerModes_Suspend = 15,
        PowerModes_Resume = 16,

        /// <summary>
        /// PBT_ names follow the Windows power broadcast events, kept separate from
        /// PowerModes_Suspend and PowerModes_Resume.
        /// </summary>
        PBT_APMSUSPEND = 17,
        PBT_APMRESUMESUSPEND = 18,
        PBT_APMRESUMESUSPEND_after = 26,

        //SKVM
        SkvmStarted = 19,
        SkvmStopped = 20,
        SkvmSetupTypeChanged = 21,

        /// <summary>
        /// Numbered 27, after the _after block, so it is the newest value.
        /// </summary>
        HotKey_Changing = 27,

    }
}
