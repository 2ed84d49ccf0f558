namespace App.Connection;

/// <summary>
/// All of these locks should be referenced to when required
/// </summary>
internal class SyncLocks
{
    /// <summary>
    /// Private constructor: the locks are shared statics, so no instance is ever needed.
    /// </summary>
    private SyncLocks()
    {}

    /// <summary>
    /// Locked to prevent access on Cluster object
    /// </summary>
    public static readonly object CLUSTER = new();

    /// <summary>
    /// Locked to prevent access on command launch &amp; messaging
    /// </summary>
    public static readonly object PROCESS_CMD = new();
}
