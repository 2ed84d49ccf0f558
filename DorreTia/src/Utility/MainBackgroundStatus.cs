namespace DorreTia.Utility
{
    /// <summary>
    /// The engine's state as the tray shows it: searching for monitors, ready with monitors, no
    /// monitor found, or a monitor's firmware being updated.
    /// </summary>
    public enum MainBackgroundStatus
    {
        Processing,
        Ready,
        NotFound,
        FWUpdating,
    }
}
