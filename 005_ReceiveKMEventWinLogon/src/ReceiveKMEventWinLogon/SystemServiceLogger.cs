using DorreTia;

namespace ReceiveKMEventWinLogon
{
    /// <summary>
    /// The log of the program as the system service's helper: the program's log (DorreTia's
    /// Logger) in the data folder chosen for the service (ProgramDataHandler.SetSystmService).
    /// </summary>
    internal static class SystemServiceLogger
    {
        public static void InitLogger(string version) => Logger.InitLogger(version);
    }
}
