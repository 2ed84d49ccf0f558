using System.Runtime.InteropServices;

namespace App.Cluster
{
    /// <summary>
    /// Path and saved-file helpers of the drop and download side.
    /// </summary>
    internal static class FileHelper
    {
        private const int SHCNE_CREATE = 0x00000002;
        private const uint SHCNF_PATHW = 0x0005;
        private const uint SHCNF_FLUSHNOWAIT = 0x3000;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, string dwItem1, IntPtr dwItem2);

        /// <summary>
        /// The path in its full form, with its folders joined by the platform's separator.
        /// </summary>
        public static string ToStringDir(this string path) => Path.GetFullPath(path);

        /// <summary>
        /// Tells the shell a file was written, so an open folder window shows it at once.
        /// </summary>
        public static void OnFileSaved(string filePath)
        {
            SHChangeNotify(SHCNE_CREATE, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, filePath, IntPtr.Zero);
        }
    }
}
