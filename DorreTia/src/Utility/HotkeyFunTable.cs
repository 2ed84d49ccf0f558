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
        /// <summary>The network KVM's switch to the next PC, whose key the network KVM page shows (NetworkKvmSingleDisplayLayout.xaml.cs:360); the next number past the KVM pages' 9 and 10.</summary>
        NetworkKVM = 11,
        /// <summary>A hotkey box lost its key without taking one (ShowMsgDialog.xaml.cs:258).</summary>
        Invalid = 7,
        Nothing = Invalid, // NetworkKVMShowMsgDialog.xaml.cs:231, where its twin ShowMsgDialog.xaml.cs:258 sends Invalid
        /// <summary>Any other hotkey box (HotkeyTextbox.xaml.cs:231).</summary>
        other = 8,
    }
}
