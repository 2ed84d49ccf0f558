using System.Text;
using DorreTia.Utility;

namespace DorreTia
{
    /// <summary>
    /// The telemetry's own log, "Log\Telemetry.log" under the program's data folder, beside the
    /// program's log.
    /// </summary>
    public static class TelemetryLogger
    {
        private static readonly object _lock = new object();

        /// <summary>Starts a session of the telemetry log.</summary>
        public static void InitLogger(string ver)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} ==== telemetry of {Logger.Assemblytitle} {ver} ===={Environment.NewLine}";
            try
            {
                string folder = Path.Combine(ProgramDataHandler.UserProfilePth, "Log");
                lock (_lock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "Telemetry.log"), line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // Logging must not break the caller.
            }
        }
    }
}
