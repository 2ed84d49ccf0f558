namespace App.Cluster;

internal class UiTiming
{
    /// <summary>
    /// Delay before the debounced action runs, in milliseconds; a new request within this window
    /// restarts the wait.
    /// </summary>
    public const double UPDATE_UI_DEBOUNCE_MS = 30;
}
