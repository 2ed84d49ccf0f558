using DorreTia;
using DorreTia.Utility;

namespace DdmCommon
{
    /// <summary>
    /// Contains the information for sending a Set VCP command to a specific logical monitor
    /// </summary>
    public class SetVcpNotify : IDdmNotification, IStateMachInput 
    {
        /// <summary>
        /// Parameterless so the notification can be created with object initializers; MonitorIndex
        /// picks the logical monitor to receive VcpCode and Value.
        /// </summary>
        public SetVcpNotify() { }

        public int MonitorIndex { get; set; }
        public int VcpCode { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// It's used to notify KVM application to detect monitor plug in/out if persetn device ID is changed by uninstall/install driver
    /// </summary>
    public class MonitorPlugDetection: IDdmNotification,IStateMachInput
    {
        /// <summary>
        /// Carries no data; receiving it means the supported device ID list changed and monitors
        /// should be detected again.
        /// </summary>
        public MonitorPlugDetection() { }
    }

    /// <summary>
    /// Contains the information for sending a "Change monitor ID" command to a specific logical monitor.
    /// (The monitor will physically disconnect and reconnect during this process.)
    /// </summary>
    public class ChangeMonitorId : IDdmNotification,IStateMachInput 
    {
        /// <summary>
        /// MonitorId is the new ID to assign; the monitor disconnects and reconnects, so a plug
        /// detection is expected to follow.
        /// </summary>
        public ChangeMonitorId() { }

        public int MonitorId { get; set; }
    }

    /// <summary>
    /// Contains the information for sending a "enable/disable" limitedSW specific logical monitor.
    /// </summary>
    public class ChangeLimitedSw : IDdmNotification,IStateMachInput 
    {
        public ChangeLimitedSw() { }

        public int MonitorIndex { get; set; }
        public bool LimitedSW { get; set; }
    }

    /// <summary>
    /// Contains the information for the number of supported monitors
    /// </summary>
    public class ConnectedSupportedMonitorCountChanged :IDdmNotification, IStateMachInput
    {
        /// <summary>
        /// Both counts are carried so listeners can tell whether monitors were added or removed
        /// without keeping their own state.
        /// </summary>
        public ConnectedSupportedMonitorCountChanged() { }

        public int OldCount { get; set; }
        public int NewCount { get; set; }
    }

    /// <summary>
    /// Contains the information when resolution has been changed
    /// </summary>
    public class ScreenResolutionsChanged : IDdmNotification, IStateMachInput
    {
        public ScreenResolutionsChanged() { }
    }

    public class ScreenPositionsChanged : IDdmNotification, IStateMachInput
    {
        public ScreenPositionsChanged() { }
    }

    public class ScreenSettingsChanged : IDdmNotification, IStateMachInput
    {
        public ScreenSettingsChanged() { }
    }

    /// <summary>
    /// Implements only IDdmNotification, unlike the others, so it is not a state machine input.
    /// </summary>
    public class NkvmOffNotify: IDdmNotification
    {
        public NkvmOffNotify() { }
    }
}
