namespace VelbeBex.Net
{
    /// <summary>
    /// A peer link whose client id is not known yet. RemoteConnectionManager keeps a table of
    /// them beside its table of RemoteConnections and uses no member of its own.
    /// </summary>
    internal class UnknowConnection
    {
    }
}
