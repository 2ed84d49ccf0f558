using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        /// <summary>
        /// The path is a symbolic link or another reparse point (a junction), or, with
        /// checkParents, lies under one; a path that is no file name (a pack URI) is none.
        /// </summary>
        public static bool IsSymbolic(string path, bool checkParents)
        {
            try
            {
                for (FileSystemInfo item = new FileInfo(path); item != null; item = checkParents ? ParentOf(item) : null)
                {
                    if (item.Exists && (item.Attributes & FileAttributes.ReparsePoint) != 0)
                        return true;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException || ex is UnauthorizedAccessException)
            {
            }
            return false;
        }

        private static FileSystemInfo ParentOf(FileSystemInfo item)
        {
            return item is FileInfo file ? file.Directory : ((DirectoryInfo)item).Parent;
        }

        /// <summary>Bit 6 of the monitor's F2 value (the Windows HDR state it reports) is on: brightness is the HDR's.</summary>
        public static bool IsMonitorF2_6On(MonitorInfo info)
        {
            return info != null && (info.GetVCPValue(VcpTypes.VcpDynamicContrast).Now & (1 << 6)) != 0;
        }
    }
}
