namespace VelbeBex.Common.Interface
{
    /// <summary>
    /// The logger as a type: RemoteConnectionManager names it; the logging itself goes through the
    /// static App.Cluster.Logger.
    /// </summary>
    public interface ILogger
    {
    }
}
