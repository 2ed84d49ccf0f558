namespace ShareMouseUtility.Security
{
    using Microsoft.Win32;

    /// <summary>
    /// Reads where and which version of the program the installer registered. A missing value
    /// reads as an empty string, which no install-path check accepts.
    /// </summary>
    public static class BinaryCheckHelper
    {
        private const string InstallKey = @"HKEY_LOCAL_MACHINE\Software\TORRITIX\Torritix Display Manager";
        private const string UninstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Torritix Display Manager 2";

        public static string GetRegInstallPath()
        {
            return Registry.GetValue(InstallKey, "InstallPath", null) as string ?? string.Empty;
        }

        public static string GetRegDisplayVersion()
        {
            return Registry.GetValue(UninstallKey, "DisplayVersion", null) as string ?? string.Empty;
        }

        /// <summary>
        /// Ends the program unless it runs from the folder subDir of the registered install
        /// path (compared without case): a copy elsewhere may not act as the program.
        /// </summary>
        public static void CheckInstallPath(string subDir)
        {
            string installPath = GetRegInstallPath();
            string expected = installPath.Length == 0 ? string.Empty : System.IO.Path.GetFullPath(System.IO.Path.Combine(installPath, subDir)).TrimEnd('\\');
            string running = System.IO.Path.GetFullPath(System.AppContext.BaseDirectory).TrimEnd('\\');
            if (expected.Length == 0 || !string.Equals(expected, running, System.StringComparison.OrdinalIgnoreCase))
            {
                Serilog.Log.Error("[BinaryCheckHelper] not run from the install path");
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// True when the install key turns on the network-latency analysis (a non-zero
        /// NetLatencyAnalysis value); a missing value is off.
        /// </summary>
        public static bool CheckNetlatencyAnalysis()
        {
            return Registry.GetValue(InstallKey, "NetLatencyAnalysis", 0) is int enabled && enabled != 0;
        }
    }
}
