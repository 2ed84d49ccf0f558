namespace DorreTia
{
    public static class StringExtensions
    {
        /// <summary>The two texts are equal, case ignored (command-line arguments, file extensions).</summary>
        public static bool IsEquals(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The value (a text, or a message's value) is missing or blank.</summary>
        public static bool IsNullOrEmptyOrWhiteSpace(this object value)
        {
            return string.IsNullOrWhiteSpace(value?.ToString());
        }

        /// <summary>A line of the log from the caller (KVMPage's this.LogLine), at the default level.</summary>
        public static void LogLine(this object caller, string message)
        {
            Logger.LogLine(message);
        }
    }
}
