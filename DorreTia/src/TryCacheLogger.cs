namespace DorreTia
{
    /// <summary>
    /// Logs what a catch block caught, at the level every build keeps.
    /// </summary>
    public static class TryCacheLogger
    {
        public static void LogLine(string message)
        {
            Logger.LogLine(LogLevel.Log_Always, "[catch] " + message);
        }
    }
}
