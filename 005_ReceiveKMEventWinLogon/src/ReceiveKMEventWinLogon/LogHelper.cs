using DorreTia.Utility;
using Serilog;

namespace ReceiveKMEventWinLogon
{
    /// <summary>
    /// The log of the network KVM's parts (Serilog: the pipe and security helpers) in the
    /// program's log folder.
    /// </summary>
    internal static class LogHelper
    {
        private static string _logFolder = string.Empty;

        public static void SetDdmLogFolder()
        {
            _logFolder = Path.Combine(ProgramDataHandler.UserProfilePth, "Log");
        }

        public static void InitLogger(string name)
        {
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(_logFolder, name + ".log"), rollingInterval: RollingInterval.Day)
                .CreateLogger();
        }
    }
}
