namespace DDMextension.BriConScheduleHandler
{
    /// <summary>
    /// Byte-sized job kinds for the schedule handler; implicit values follow declaration order, so
    /// inserting a member shifts every later value.
    /// </summary>
    public enum Job:byte
    {
        BriOrConEnabledStatusChange,
        IsEnabledAndSyncChange,
        IsEnabledChange,
        SyncChange,
        ProfileChange,
        FinishPreviewProfiles,
        MonitorHotPlugDetection,
        AdjustedByManual,
        ApplyProfileBasedOnCurrentTime,
        ResetScheduleBehavior,
        SetDefaultTargetValueForProfile,
        CheckMonitorLimitSW
    }
}
