namespace DDMextension.BriConScheduleHandler
{
    /// <summary>
    /// Byte-sized job kinds for the schedule handler; implicit values follow declaration order, so
    /// inserting a member shifts every later value. The UI's names for two of them
    /// (EnabledAndSyncChange, EnabledChange) share their values; SystemTimeChanged comes last.
    /// </summary>
    public enum Job:byte
    {
        BriOrConEnabledStatusChange,
        IsEnabledAndSyncChange,
        EnabledAndSyncChange = IsEnabledAndSyncChange,
        IsEnabledChange,
        EnabledChange = IsEnabledChange,
        SyncChange,
        ProfileChange,
        FinishPreviewProfiles,
        MonitorHotPlugDetection,
        AdjustedByManual,
        ApplyProfileBasedOnCurrentTime,
        ResetScheduleBehavior,
        SetDefaultTargetValueForProfile,
        CheckMonitorLimitSW,
        SystemTimeChanged
    }
}
