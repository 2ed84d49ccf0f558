using System.Security.AccessControl;
using System.Security.Principal;
using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// The engine's monitors found by service tag, their state bits, and the file checks and
    /// access rules of the settings and OSD clone files.
    /// </summary>
    public static partial class MISCLibrary
    {
        public static bool IsAnyMonitorConnected()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorInfos?.Any(m => m != null) ?? false;
        }

        /// <summary>The engine's monitor with the service tag (its own or its EDID's), or null.</summary>
        public static MonitorInfo GetMonitorInfoByServiceTag(string serviceTag)
        {
            if (string.IsNullOrEmpty(serviceTag))
                return null;
            return ClassMonitorControllerBase.GetInstance().MonitorInfos?.FirstOrDefault(m => m != null
                && (string.Equals(m.ServiceTag, serviceTag, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(new EDIDParser().GetServiceTag(m.edid), serviceTag, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The series of the monitor's model ("U", "UP", "P", ...), "" when its name has none.</summary>
        public static string ClassifyModelSeries(MonitorInfo info)
        {
            return MonitorCategoryTable.GetModelSeires(info?.name);
        }

        /// <summary>
        /// Bit 6 of the monitor's feature bits (VCP F2, as last read) is on: its colour management
        /// keeps HDR, and brightness and contrast can't be changed.
        /// </summary>
        public static bool IsMonitorF2_6On(MonitorInfo info)
        {
            return info != null && info.CapsDataMap.ContainsKey(((byte)VcpTypes.WIN_SDR_TO_HDR).ToString("X2"))
                && (info.GetVCPValue(VcpTypes.WIN_SDR_TO_HDR).Now & 0x40) != 0;
        }

        /// <summary>
        /// The file is a symbolic link (any reparse point); with folders, so is any folder of its
        /// path. A path that does not exist yet, or is no file name (a pack URI), is not.
        /// </summary>
        public static bool IsSymbolic(string path, bool folders)
        {
            try
            {
                FileSystemInfo item = new FileInfo(Path.GetFullPath(path));
                while (item != null)
                {
                    if (item.Exists && (item.Attributes.HasFlag(FileAttributes.ReparsePoint) || item.LinkTarget != null))
                        return true;
                    if (!folders)
                        break;
                    item = item is FileInfo file ? file.Directory : ((DirectoryInfo)item).Parent;
                }
                return false;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
            {
                // No file name (a pack URI): no link.
                return false;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[IsSymbolic] {path}: {ex.Message}");
                return true;
            }
        }

        /// <summary>The current user gets full control of the folder and what it holds.</summary>
        public static bool GrantAccess(string folder)
        {
            return ChangeAccess(folder, true, security =>
                security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow)));
        }

        /// <summary>Only the administrators, the system and the current user may use the file.</summary>
        public static bool GrantADSystemCurrentUserAccessOnly(string file)
        {
            return ChangeAccess(file, false, security =>
            {
                security.SetAccessRuleProtection(true, false);
                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                    security.RemoveAccessRule(rule);
                foreach (SecurityIdentifier sid in new[] { new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                    new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), WindowsIdentity.GetCurrent().User })
                    security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, AccessControlType.Allow));
            });
        }

        private static bool ChangeAccess(string path, bool folder, Action<FileSystemSecurity> change)
        {
            try
            {
                if (folder)
                {
                    DirectoryInfo directory = new DirectoryInfo(path);
                    DirectorySecurity security = directory.GetAccessControl();
                    change(security);
                    directory.SetAccessControl(security);
                }
                else
                {
                    FileInfo file = new FileInfo(path);
                    FileSecurity security = file.GetAccessControl();
                    change(security);
                    file.SetAccessControl(security);
                }
                return true;
            }
            catch (SystemException ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[ChangeAccess] {path}: {ex.Message}");
                return false;
            }
        }
    }
}
