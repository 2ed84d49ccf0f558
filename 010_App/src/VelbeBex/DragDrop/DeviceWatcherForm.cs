using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace VelbeBex.DragDrop
{
    /// <summary>
    /// Hidden window that reports drives coming and going (WM_DEVICECHANGE): DeviceArrival and
    /// DeviceRemoved with the drive's root ("E:\"), DeviceQueryRemove when a drive is about to be
    /// ejected and DeviceQueryRemoveFailed when that eject is cancelled. Windows sends the query
    /// only to a window holding a handle notification for the drive, so ReigisterAll opens one per
    /// drive; the query closes the drive's handle so the eject can go on, a cancelled eject opens it
    /// again and a finished one drops the notification. The handle must exist (the form shown once)
    /// before ReigisterAll.
    /// </summary>
    public class DeviceWatcherForm : Form
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEQUERYREMOVE = 0x8001;
        private const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 2;
        private const int DBT_DEVTYP_HANDLE = 6;

        private readonly Dictionary<nint, (SafeFileHandle File, nint Notify, string Drive)> _drives = new();

        public event EventHandler<string> DeviceArrival;
        public event EventHandler DeviceQueryRemove;
        public event EventHandler DeviceQueryRemoveFailed;
        public event EventHandler<string> DeviceRemoved;

        public DeviceWatcherForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new System.Drawing.Size(1, 1);
            Opacity = 0;
        }

        protected override bool ShowWithoutActivation => true;

        public void ReigisterAll()
        {
            foreach (string drive in Directory.GetLogicalDrives())
            {
                Register(drive);
            }
        }

        public void UnregisterAll()
        {
            foreach (nint file in _drives.Keys.ToList())
            {
                Unregister(file);
            }
        }

        private void Register(string drive)
        {
            // The root folder is opened with no access and full sharing (FILE_FLAG_BACKUP_SEMANTICS
            // opens a folder), which is enough to be told about the drive.
            SafeFileHandle file = CreateFile(drive, 0, 7, 0, 3, 0x02000000, 0);
            if (file.IsInvalid)
            {
                return;
            }
            var filter = new DevBroadcastHandle { Size = Marshal.SizeOf<DevBroadcastHandle>(), DeviceType = DBT_DEVTYP_HANDLE, Handle = file.DangerousGetHandle() };
            nint notify = RegisterDeviceNotification(Handle, ref filter, 0);
            if (notify == 0)
            {
                file.Dispose();
                return;
            }
            _drives[filter.Handle] = (file, notify, drive);
        }

        private void Unregister(nint file)
        {
            if (_drives.Remove(file, out var drive))
            {
                UnregisterDeviceNotification(drive.Notify);
                drive.File.Dispose();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && m.LParam != 0)
            {
                // DEV_BROADCAST_HDR: size, device type, reserved.
                int type = Marshal.ReadInt32(m.LParam, 4);
                int change = (int)m.WParam;
                if (change == DBT_DEVICEARRIVAL && type == DBT_DEVTYP_VOLUME)
                {
                    foreach (string drive in Drives(m.LParam))
                    {
                        Register(drive);
                        DeviceArrival?.Invoke(this, drive);
                    }
                }
                else if (change == DBT_DEVICEQUERYREMOVE && type == DBT_DEVTYP_HANDLE)
                {
                    DeviceQueryRemove?.Invoke(this, EventArgs.Empty);
                    if (_drives.TryGetValue(Marshal.PtrToStructure<DevBroadcastHandle>(m.LParam).Handle, out var drive))
                        drive.File.Dispose();
                }
                else if (change == DBT_DEVICEQUERYREMOVEFAILED && type == DBT_DEVTYP_HANDLE)
                {
                    nint file = Marshal.PtrToStructure<DevBroadcastHandle>(m.LParam).Handle;
                    if (_drives.TryGetValue(file, out var drive))
                    {
                        Unregister(file);
                        Register(drive.Drive);
                    }
                    DeviceQueryRemoveFailed?.Invoke(this, EventArgs.Empty);
                }
                else if (change == DBT_DEVICEREMOVECOMPLETE && type == DBT_DEVTYP_HANDLE)
                {
                    Unregister(Marshal.PtrToStructure<DevBroadcastHandle>(m.LParam).Handle);
                }
                else if (change == DBT_DEVICEREMOVECOMPLETE && type == DBT_DEVTYP_VOLUME)
                {
                    foreach (string drive in Drives(m.LParam))
                    {
                        DeviceRemoved?.Invoke(this, drive);
                    }
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// DEV_BROADCAST_VOLUME.dbcv_unitmask: bit 0 is A:, bit 1 is B:, and so on.
        /// </summary>
        private static IEnumerable<string> Drives(nint volume)
        {
            int mask = Marshal.ReadInt32(volume, 12);
            for (int i = 0; i < 26; i++)
            {
                if ((mask & (1 << i)) != 0)
                {
                    yield return $"{(char)('A' + i)}:\\";
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DevBroadcastHandle
        {
            public int Size;
            public int DeviceType;
            public int Reserved;
            public nint Handle;
            public nint DevNotify;
            public Guid EventGuid;
            public int NameOffset;
            public byte Data;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string name, uint access, uint share, nint security, uint creation, uint flags, nint template);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint RegisterDeviceNotification(nint recipient, ref DevBroadcastHandle filter, uint flags);

        [DllImport("user32.dll")]
        private static extern bool UnregisterDeviceNotification(nint notify);
    }
}
