namespace DorreTia.Utility
{
    /// <summary>
    /// What a hotkey (or a request to show the UI) is for; the number is the function the user's
    /// hotkeys are stored under (DDMUserSettings.getHotKey). 15-18 are the brightness and contrast
    /// keys (HotkeyDispatcher).
    /// </summary>
    public enum HotkeyFunTable
    {
        none = 0,
        HOTKEY_FUN_TABLE_NONE = none, // HotkeyFormatHelper.cs:34 falls back to it where MISC.cs:40 defaults to none
        /// <summary>The main menu (full UI).</summary>
        FullUIOpen = 1,
        /// <summary>The tray's "Open" (NotifyIconHandler.cs:382) passes onMousePosition, which only the FullUIOpen branch of BasicUI.xaml.cs:1512 reads.</summary>
        TrigerHotkeyStd = FullUIOpen,
        /// <summary>NetworkKvmPage.xaml.cs:623 asks for the main menu (its KVM page) again after the wizard's PbP change.</summary>
        SKVM = FullUIOpen,
        /// <summary>The menu launcher (basic flyout).</summary>
        BasicUIOpen = 2,
        StartApp = 3,
        MonitorInfo = 4,
        ShowMonitorInfo = MonitorInfo, // ApplicationSettings.cs:1319 reads the stored key of the monitor-info page it opens with MonitorInfo (1448)
        /// <summary>The network KVM's seamless-mouse toggle.</summary>
        SEAMLESS_TOGGLE = 5,
        /// <summary>The network KVM's single-host toggle.</summary>
        SINGLE_HOST_TOGGLE = 6,
        /// <summary>A hotkey box lost its key without taking one (ShowMsgDialog.xaml.cs:258).</summary>
        Invalid = 7,
        Nothing = Invalid, // NetworkKVMShowMsgDialog.xaml.cs:231, where its twin ShowMsgDialog.xaml.cs:258 sends Invalid
        /// <summary>
        /// Any other hotkey box (HotkeyTextbox.xaml.cs:231); InitText keeps a box's own function
        /// for it, and HotkeyBriPage.xaml.cs:112 and PersonalizePage.xaml.cs:109 pass it as 0x00FFFFFF.
        /// </summary>
        other = 0x00FFFFFF,
        /// <summary>The boxes from imageSelect to inputSource leave with job 97, autoColor and hotPlug with 99 (HotkeyTextbox.hkUnfocus).</summary>
        imageSelect = 9,
        inputSource = 14,
        /// <summary>The brightness and contrast keys, the engine's HotkeyDispatcher functions.</summary>
        BrightnessUp = 15,
        BrightnessDown = 16,
        ContrastUp = 17,
        ContrastDown = 18,
        autoColor = 19,
        hotPlug = 20,
        // The KVM's hotkeys and pages. No line of the first commit gives their numbers: they take
        // the next ones, past the hotkey boxes' 9-20.
        /// <summary>Opens the monitor's OSD (the USB KVM's last wizard page shows it).</summary>
        OSD = 21,
        /// <summary>Switches the monitor's input.</summary>
        InputSwitch = 22,
        /// <summary>The network KVM's switch to the next PC.</summary>
        KVM_SWITCH = 23,
        NetworkKVM = KVM_SWITCH, // the key the network KVM page shows (NetworkKvmSingleDisplayLayout.xaml.cs:360)
        /// <summary>The USB KVM's switch to the next PC (single layout).</summary>
        HKKvmUsbShare = 24,
        HKKvmUsbShareAlter = 25,
        /// <summary>The USB KVM's split screen toggle (one window).</summary>
        HKToggleSplitScreen = 26,
        KVMLeftKeyboardSetting = HKToggleSplitScreen, // expKVMUCUSB.xaml.cs:268 is KVMPageUSB7_PxP.xaml.cs:284 for the menu launcher
        /// <summary>The USB KVM's split screen toggle with the USB (two windows).</summary>
        HKToggleSplitScreenUSB = 27,
        KVMRightKeyboardSetting = HKToggleSplitScreenUSB, // expKVMUCUSB.xaml.cs:277 is KVMPageUSB7_PxP.xaml.cs:297
        /// <summary>Hands the USB to the other PxP window.</summary>
        HKToggleDisplayAssignment = 28,
        KVMUSBKeyboardSetting = HKToggleDisplayAssignment, // expKVMUCUSB.xaml.cs:302 is KVMPageUSB7_PxP.xaml.cs:327
        /// <summary>KVMPageUSB8's way back to the page that opened it (KVMPage, NetworkKvmPage).</summary>
        NetworkKVMPage = 29,
        /// <summary>KVMPageUSB8's link to the input source page.</summary>
        InputSrcPage = 30,
    }
}
