using Serilog;

namespace App.Cluster
{
    /// <summary>
    /// Points Serilog at a daily log file, LogFolder\LogFilePrefix-yyyyMMdd.log, from Open to
    /// Close.
    /// </summary>
    internal class LogFileWriter
    {
        public string LogFolder { get; set; } = Path.GetTempPath();
        public string LogFilePrefix { get; set; }

        public LogFileWriter(string logFilePrefix)
        {
            LogFilePrefix = logFilePrefix;
        }

        public void Open()
        {
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.File(Path.Combine(LogFolder, LogFilePrefix + "-.log"), rollingInterval: RollingInterval.Day, shared: true)
                .CreateLogger();
        }

        public void Close()
        {
            Log.CloseAndFlush();
        }
    }
}
