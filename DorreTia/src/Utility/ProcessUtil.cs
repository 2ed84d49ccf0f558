using System.Diagnostics;

namespace DorreTia.Utility
{
    public static class ProcessUtil
    {
        /// <summary>
        /// The running copies of this program in the current Windows session (this one included).
        /// </summary>
        public static List<Process> GetDDMProcessesMatchCurrentSession()
        {
            using Process current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName).Where(p => p.SessionId == current.SessionId).ToList();
        }
    }
}
