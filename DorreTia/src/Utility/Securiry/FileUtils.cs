namespace DorreTia.Utility.Securiry
{
    /// <summary>
    /// The checks a path given for a settings or OSD clone file passes before it is read or
    /// written.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>The longest full path taken (Windows' MAX_PATH less its terminating zero).</summary>
        public const int MaxPathLength = 259;
        /// <summary>The largest file an import reads.</summary>
        public const long MaxFileSize = 1024 * 1024;

        private static readonly char[] InvalidChars = "<>\"|?*".ToCharArray();
        private static readonly string[] ExecutableExtensions = { ".exe", ".dll", ".com", ".bat", ".cmd", ".msi", ".scr", ".ps1", ".vbs", ".js" };

        /// <summary>
        /// True for an empty path, a control character, a character Windows forbids in names, or a
        /// colon anywhere but after a drive letter.
        /// </summary>
        public static bool IsFilePathContainsInvalidChar(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.Any(char.IsControl) || path.IndexOfAny(InvalidChars) >= 0)
                return true;
            int colon = path.LastIndexOf(':');
            return colon >= 0 && !(colon == 1 && char.IsLetter(path[0]));
        }

        public static bool CheckFilePathLengthValid(string path)
        {
            try
            {
                return !string.IsNullOrEmpty(path) && Path.GetFullPath(path).Length <= MaxPathLength;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                return false;
            }
        }

        public static bool IfFileSizeValid(string path)
        {
            try
            {
                FileInfo file = new FileInfo(path);
                return file.Exists && file.Length <= MaxFileSize;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>A program's extension, or a program's header ("MZ") in the file.</summary>
        public static bool IfFileIsExecutable(string path)
        {
            if (ExecutableExtensions.Contains(Path.GetExtension(path ?? ""), StringComparer.OrdinalIgnoreCase))
                return true;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                    return stream.ReadByte() == 'M' && stream.ReadByte() == 'Z';
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
