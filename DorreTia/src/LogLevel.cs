namespace DorreTia
{
    /// <summary>
    /// The level a line is logged at, written into the line as the caller spelled it. Every
    /// level is logged at the log's level Full (Logger.Level); callers spell the same level
    /// several ways (DEBUG and Debug, Info and Information, ...), and each spelling is its own
    /// member so that the line shows it.
    /// </summary>
    public enum LogLevel
    {
        DEBUG, Debug,
        TRACE, Trace,
        INFO, Info, Information, INFORMATION, Normal, LOG_LEVEL_INFO,
        WARNING, Warn, WARN,
        ERROR, Error, LOG_LEVEL_ERROR, LOG_SEVERE,
        IMPORTANT,
        Verbose, VERBOSE, Log_Verbose,
        Log_Always,
        Developer_Mode,
        FILE,
        FULL,
        DDCCI_RW,
    }
}
