using System.Runtime.InteropServices;
using DorreTia.Monitor;
using Microsoft.Win32;

namespace DorreTia.Utility
{
    /// <summary>
    /// Easy Arrange's settings: the gap in pixels kept inside each zone's border, span mode, and
    /// the Windows virtual desktop the program's windows are on.
    /// </summary>
    public static partial class ClassEASetting
    {
        public static int mX_gap = 0;
        public static int mY_gap = 0;

        /// <summary>Set by isSpanMode: one layout spans all monitors.</summary>
        public static bool bSpanEnable;

        /// <summary>
        /// Span mode: the graphics driver shows several of the engine's monitors as one Windows
        /// display (they share its display name), so a layout covers them all.
        /// </summary>
        public static bool isSpanMode()
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            bSpanEnable = infos != null && infos.Where(info => info != null && !string.IsNullOrEmpty(info.deviceName))
                .GroupBy(info => info.deviceName).Any(group => group.Count() > 1);
            return bSpanEnable;
        }

        private const string VirtualDesktops = @"Software\Microsoft\Windows\CurrentVersion\Explorer\VirtualDesktops";

        /// <summary>
        /// The place of the current virtual desktop among the user's desktops (Explorer's
        /// VirtualDesktopIDs and CurrentVirtualDesktop), 0 when Windows keeps no list.
        /// </summary>
        public static int getVirtualDesktopIndex_()
        {
            Guid current = CurrentDesktopId();
            List<Guid> ids = DesktopIds();
            int index = ids.IndexOf(current);
            return index < 0 ? 0 : index;
        }

        /// <summary>Moves a window of the program to the virtual desktop the user is on.</summary>
        public static void MoveActiveWindow(IntPtr hwnd)
        {
            Guid current = CurrentDesktopId();
            if (current == Guid.Empty || hwnd == IntPtr.Zero)
                return;
            try
            {
                IVirtualDesktopManager manager = (IVirtualDesktopManager)new VirtualDesktopManager();
                manager.MoveWindowToDesktop(hwnd, ref current);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[ClassEASetting] MoveActiveWindow: " + ex.Message);
            }
        }

        private static List<Guid> DesktopIds()
        {
            List<Guid> ids = new List<Guid>();
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(VirtualDesktops);
            if (key?.GetValue("VirtualDesktopIDs") is byte[] data)
                for (int i = 0; i + 16 <= data.Length; i += 16)
                    ids.Add(new Guid(data.AsSpan(i, 16)));
            return ids;
        }

        private static Guid CurrentDesktopId()
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(VirtualDesktops);
            byte[] data = key?.GetValue("CurrentVirtualDesktop") as byte[];
            if (data == null)
            {
                // Windows 10 keeps the current desktop per session.
                using RegistryKey session = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\SessionInfo\"
                    + System.Diagnostics.Process.GetCurrentProcess().SessionId + @"\VirtualDesktops");
                data = session?.GetValue("CurrentVirtualDesktop") as byte[];
            }
            return data != null && data.Length == 16 ? new Guid(data) : Guid.Empty;
        }

        [ComImport, Guid("aa509086-5ca9-4c25-8f95-589d3c07b48a")]
        private class VirtualDesktopManager
        {
        }

        [ComImport, Guid("a5cd92ff-29be-454c-8d04-d82879fb3f1b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IVirtualDesktopManager
        {
            [PreserveSig]
            int IsWindowOnCurrentVirtualDesktop(IntPtr topLevelWindow, out int onCurrentDesktop);
            [PreserveSig]
            int GetWindowDesktopId(IntPtr topLevelWindow, out Guid desktopId);
            [PreserveSig]
            int MoveWindowToDesktop(IntPtr topLevelWindow, ref Guid desktopId);
        }
    }
}
