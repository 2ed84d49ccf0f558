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
        /// True when the install key turns on the network-latency analysis (a non-zero
        /// NetLatencyAnalysis value); a missing value is off.
        /// </summary>
        public static bool CheckNetlatencyAnalysis()
        {
            return Registry.GetValue(InstallKey, "NetLatencyAnalysis", 0) is int enabled && enabled != 0;
        }
    }
}
