namespace ShareMouseUtility
{
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Finds the processes of one name that run in a given Windows session.
    /// </summary>
    internal static class ProcessUtility
    {
        public static Process[] FindProcessesByName(string processName, int sessionId)
        {
            return Process.GetProcessesByName(processName).Where(p => p.SessionId == sessionId).ToArray();
        }
    }

    /// <summary>
    /// Image path of a process; QueryFullProcessImageName needs only limited query rights, so it
    /// works for processes of other users and sessions, where Process.MainModule is refused.
    /// </summary>
    internal static class UwpUtility
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern System.IntPtr OpenProcess(uint access, bool inherit, int processId);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool QueryFullProcessImageName(System.IntPtr process, int flags, StringBuilder name, ref int size);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(System.IntPtr handle);

        public static string GetProcessFilename(Process p)
        {
            System.IntPtr handle = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, p.Id);
            if (handle == System.IntPtr.Zero)
            {
                return string.Empty;
            }
            try
            {
                var name = new StringBuilder(1024);
                int size = name.Capacity;
                return QueryFullProcessImageName(handle, 0, name, ref size) ? name.ToString() : string.Empty;
            }
            finally
            {
                CloseHandle(handle);
            }
        }
    }
}
