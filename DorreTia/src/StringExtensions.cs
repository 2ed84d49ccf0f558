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
    }
}
