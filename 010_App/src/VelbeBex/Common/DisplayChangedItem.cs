using System;

namespace VelbeBex.Common
{
    /// <summary>
    /// Flags are combined with OR; All is the union of the four single bits, 0x0F.
    /// </summary>
    [Flags]
    public enum DisplayChangedItem : uint
    {
        None = 0,
        MainSourceChanged = 0x01,
        PipPbpModeChanged = 0x02,
        PipPbpSourcesChanged = 0x04,
        MonitorsChanged = 0x08,
        All = MainSourceChanged | PipPbpModeChanged | PipPbpSourcesChanged | MonitorsChanged
    }
}
