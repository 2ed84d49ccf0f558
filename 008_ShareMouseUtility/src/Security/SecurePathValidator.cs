namespace ShareMouseUtility.Security
{
    using ShareMouseUtility.Security.BrokenAccess;

    /// <summary>
    /// As per requirement, all the file path are validated through White-List approach.
    /// Whitelisting is used to determine what value is legitimate and permitted.
    /// PathValidator is the core piece to perform path comparison and validation, but it is not usable alone.
    /// <see cref="SecureFileUtil"/>'s CheckPathRedirection (or related methods) should be invoked in advance before performing
    /// checks here.
    /// 
    /// Combined, they work together to perform what the benefit described above.
    /// </summary>
    internal class SecurePathValidator
    {
        // Final, immutable
        private static readonly string[] WHITE_LIST_PATH =
        {
            @"C:\Program Files\Torritix\Torritix Display Manager 2.0",
            @"C:\Program Files\Torritix\Torritix Display Manager 2.1",
            @"C:\Program Files\Torritix\Torritix Display Manager 2",
            @"C:\ProgramData\Torritix\Torritix Display Manager\",
            @"C:\Windows\Microsoft.NET\Framework\v4.0.30319",
            @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319",
            @"C:\Windows\System32\OpenSSH",
            @"C:\Windows\System32\spool\drivers\color",
            @"C:\Windows\system32\config\systemprofile\AppData\Local"
        };

        /// <summary>
        /// This function will perform validation by rejecting the input file path using White-List approach
        /// </summary>
        /// <param name="insecurePath"></param>
        /// <returns>Returns the file path of the parameter insecurePath if validated safe</returns>
        /// <exception cref="PathViolationException">Throws when the parameter insecurePath is detected as illegal</exception>
        public static string SecurityPathFilter(string insecurePath)
        {
            // A new validator is built on every call with the whole allow-list, so no state is
            // carried between calls.
            var pathValidator = new Validator();
            foreach (var path in WHITE_LIST_PATH)
            {
                // Entries are added exactly as written. Some end with a backslash and others do
                // not.
                pathValidator.AddPathToWhiteList(path);
            }
            // Returns the filtered path. The documented contract is that an illegal path throws
            // PathViolationException.
            return pathValidator.SecurityPathFilter(insecurePath);
        }

        public static string PathFilter(string unfilterPath)
        {
            // No allow-list entries are added for this filter.
            var pathValidator = new Validator();
            return pathValidator.PathFilter(unfilterPath);
        }
    }
}
