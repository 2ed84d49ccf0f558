using DorreTia.Utility;

namespace DorreTia
{
    /// <summary>How much the log takes, from the least: errors, then warnings, information, everything.</summary>
    public enum LoggerLevel
    {
        Error,
        Warning,
        Info,
        Full,
    }

    /// <summary>
    /// The log's switch and level (the command line's Log and Writeloglevel), kept in
    /// "LogSettings.json" under the user's data folder.
    /// </summary>
    public static partial class Logger
    {
        private class LogSettings
        {
            public bool Enabled { get; set; } = true;
            public LoggerLevel Level { get; set; } = LoggerLevel.Full;
        }

        private const string SettingsFileName = "LogSettings.json";
        private static LogSettings settings;
        private static bool loading;

        public static bool Enabled => Settings?.Enabled ?? true;
        public static LoggerLevel Level => Settings?.Level ?? LoggerLevel.Full;

        /// <summary>The path of the log file.</summary>
        public static string LogFilePath => Path.Combine(ProgramDataHandler.UserProfilePth, "Log", Assemblytitle + ".log");

        public static bool SetEnabled(bool enabled)
        {
            return Save(s => s.Enabled = enabled);
        }

        public static bool SetLevel(LoggerLevel level)
        {
            return Save(s => s.Level = level);
        }

        /// <summary>The line's level is one the log takes now (a line logged while the settings load is).</summary>
        private static bool IsLogged(LogLevel level)
        {
            LogSettings current = Settings;
            return current == null || (current.Enabled && Rank(level) <= current.Level);
        }

        private static LoggerLevel Rank(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.ERROR: case LogLevel.Error: case LogLevel.LOG_LEVEL_ERROR: case LogLevel.LOG_SEVERE: case LogLevel.IMPORTANT: case LogLevel.Log_Always:
                    return LoggerLevel.Error;
                case LogLevel.WARNING: case LogLevel.Warn: case LogLevel.WARN:
                    return LoggerLevel.Warning;
                case LogLevel.INFO: case LogLevel.Info: case LogLevel.Information: case LogLevel.INFORMATION: case LogLevel.Normal: case LogLevel.LOG_LEVEL_INFO:
                    return LoggerLevel.Info;
                default:
                    return LoggerLevel.Full;
            }
        }

        private static LogSettings Settings
        {
            get
            {
                lock (_lock)
                {
                    if (settings == null && !loading)
                    {
                        loading = true;
                        settings = SettingsFile.Load<LogSettings>(SettingsFileName);
                        loading = false;
                    }
                    return settings;
                }
            }
        }

        private static bool Save(Action<LogSettings> change)
        {
            lock (_lock)
            {
                LogSettings stored = SettingsFile.Load<LogSettings>(SettingsFileName);
                change(stored);
                settings = stored;
                return SettingsFile.Save(SettingsFileName, stored);
            }
        }
    }
}
