namespace DorreTia.Monitor
{
    /// <summary>
    /// Whether a VCP command reads or writes. The engine's names (VcpGet, VcpSet) and the UI's
    /// (Get, Set) are one mode each; FORCESET writes even when the cached value is the same.
    /// </summary>
    public enum GetSetMode : byte
    {
        Get = 0,
        VcpGet = Get,
        Set = 1,
        VcpSet = Set,
        FORCESET = 2,
    }

    /// <summary>
    /// The kinds of request the UI's VCP queue takes.
    /// </summary>
    public enum MessageTypes
    {
        VcpCommand_Get,
        VcpCommand_Set,
    }
}
