using System;

namespace VelbeBex.Common
{
    /// <summary>
    /// Flags are combined with OR; All is the union of the single bits, 0x3F. NotifyIcon and OsdUI
    /// tell the desktop's tray icon and on-screen panel to follow.
    /// </summary>
    [Flags]
    public enum DisplayChangedItem : uint
    {
        None = 0,
        MainSourceChanged = 0x01,
        PipPbpModeChanged = 0x02,
        PipPbpSourcesChanged = 0x04,
        MonitorsChanged = 0x08,
        NotifyIcon = 0x10,
        OsdUI = 0x20,
        All = MainSourceChanged | PipPbpModeChanged | PipPbpSourcesChanged | MonitorsChanged | NotifyIcon | OsdUI
    }
}
