/*
 * Finds the monitors whose EDID serial-number text equals a given tag, and installs ICC colour
 * profiles. Display walks the display adapters with EnumDisplayDevices, then the monitors on each
 * adapter attached to the desktop. It takes a registry path from each monitor's device ID, reads
 * and logs the raw EDID, and scans its descriptors for a matching serial. Matches are returned as
 * two parallel lists of device names and keys. InstallProfileForMonitor removes any earlier
 * install of a profile, then installs it and optionally associates it with a device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Generate_ICC_Profile
{
    class MonitorInfo
    {

        /// <summary>
        /// With lpDevice null this enumerates adapters by index; with an adapter name it enumerates
        /// that adapter's monitors. It returns false once the index passes the last device.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// Active and Attached reuse the values 0x1 and 0x2 and apply to monitor-level entries.
        /// </summary>
        [Flags()]
        public enum DisplayDeviceStateFlags : int
        {
            /// <summary>The device is part of the desktop.</summary>
            AttachedToDesktop = 0x1,
            MultiDriver = 0x2,
            /// <summary>The primary desktop is on the device.</summary>
            PrimaryDevice = 0x4,
            /// <summary>Represents a pseudo device used to mirror application drawing for remoting or other purposes.</summary>
            MirroringDriver = 0x8,
            /// <summary>The device is VGA compatible.</summary>
            VGACompatible = 0x10,
            /// <summary>The device is removable; it cannot be the primary display.</summary>
            Removable = 0x20,
            /// <summary>The device has more display modes than its output devices support.</summary>
            ModesPruned = 0x8000000,
            Remote = 0x4000000,
            Disconnect = 0x2000000,
            // Child device state
            Active = 0x00000001,
            Attached = 0x00000002
        }

        /// <summary>
        /// The Ansi layout with fixed-size inline strings must match the native structure, and cb
        /// must hold its marshalled size before every call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DISPLAY_DEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        public static bool Display(out List<string> DisplayNum,out List<string> MonitorKey,string ServiceTag)
        {
            DisplayNum = new List<string>();
            MonitorKey = new List<string>(); ;

            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            d.cb = Marshal.SizeOf(d);

            try
            {
                uint devNum = 0;
                while (EnumDisplayDevices(null, devNum, ref d, 0x00000000))
                {
                    if (d.StateFlags.HasFlag(DisplayDeviceStateFlags.AttachedToDesktop))
                    {
                        // Monitor Device Name like "\\.\DISPLAY1"
                        var localName = d.DeviceName;
                        // The same struct is reused for the monitor query, so cb is reset. The
                        // adapter name was copied first because the inner call overwrites
                        // d.DeviceName.
                        d.cb = Marshal.SizeOf(d);
                        uint monNum = 0;
                        // Get Monitor Device ID
                        while (EnumDisplayDevices(localName, monNum, ref d, 0x00000001))
                        {
                            monNum++;
                            // Example: for DeviceID "\\?\DISPLAY#ABC1234#5&1a2b&0&UID4353#{guid}",
                            // EDIDsrv is "ABC1234". EDIDver skips those 7 characters and the
                            // following '#', and HardwareID becomes "5&1a2b&0&UID4353", the text
                            // up to the last '#'.
                            var EDIDsrv = d.DeviceID.Substring(d.DeviceID.IndexOf("DISPLAY#") + 8, 7);
                            var EDIDver = d.DeviceID.IndexOf(EDIDsrv) + 8;
                            var EDIDvend = d.DeviceID.LastIndexOf('#');
                            var HardwareID = d.DeviceID.Substring(EDIDver, EDIDvend - EDIDver);

                            Logger.LogLine("==ICC==: Retrieve-VPID: " + d.DeviceID);
                            Logger.LogLine("==ICC==: Retrieve-DKey: " + d.DeviceKey);
                            Logger.LogLine("==ICC==: Retrieve-Name: " + d.DeviceName);

                            using (var displayKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\DISPLAY"))
                            // A monitor whose key is missing is skipped, and the others are still
                            // checked.
                            using (var findByEDIDSerieKey = displayKey.OpenSubKey(EDIDsrv + @"\" + HardwareID + @"\Device Parameters"))
                            if (findByEDIDSerieKey != null && Array.Exists(findByEDIDSerieKey.GetValueNames(), element => element == "EDID"))
                            {
                                var EDID = (byte[])findByEDIDSerieKey.GetValue("EDID");

                                var edid_buffer = "";
                                for (int i = 0; i < EDID.Length; i++)
                                {
                                    // 0x39, 0x4b, 0x5d and 0x6f are byte 3 of the four 18-byte
                                    // descriptors (54+3, 72+3, 90+3, 108+3). A tag of FF there is
                                    // marked with "*" in the dump.
                                    if (i == 0x39 || i == 0x4b || i == 0x5d || i == 0x6f) edid_buffer += (EDID[i] == 255 ? (EDID[i].ToString("X2") + "*") : (EDID[i].ToString("X2") + " "));
                                    else edid_buffer += EDID[i].ToString("X2") + " ";
                                    // The dump puts an extra space after every 8 bytes and writes
                                    // one log line per 16 bytes.
                                    if ((i + 1) % 8 == 0) edid_buffer += " ";
                                    if ((i + 1) % 16 == 0)
                                    {
                                        Logger.LogLine("==ICC==: Retrieve-EDID: " + edid_buffer);
                                        edid_buffer = "";
                                    }
                                }

                                // The four descriptors start at 54, 72, 90 and 108. Each has its
                                // tag at offset 3 and its text from offset 5.
                                for (int i = 54; i <= 108; i += 18) //Blocks 1-4
                                {
                                    if (EDID[i + 3] == 0xFF) //Dipslay Serial number
                                    {
                                        // The text ends at the first 0x0A within the 13 text bytes;
                                        // if none exists all 13 bytes are taken.
                                        var end = Array.IndexOf<byte>(EDID, 0x0A, i + 5, 13);
                                        // Example: for the block at 108, a 0x0A at offset 120
                                        // gives text bytes 113 to 119, a length of 7. With no 0x0A
                                        // the length is the full 13.
                                        var str = Encoding.ASCII.GetString(EDID, i + 5, (end < 0 ? i + 18 : end) - (i + 5));
                                        Logger.LogLine("==ICC==: Retrieve-STag: " + str);

                                        // The comparison is exact and case-sensitive. Each
                                        // matching descriptor adds one entry.
                                        if (ServiceTag.Equals(str))
                                        {
                                            // d now holds the monitor entry, so these are the
                                            // monitor's name and key, not the adapter's.
                                            DisplayNum.Add(d.DeviceName);
                                            MonitorKey.Add(d.DeviceKey);
                                        }
                                    }
                                }
                            }

                        }
                    }
                    // The inner loop overwrote d, so cb is reset before the next adapter is
                    // queried.
                    d.cb = Marshal.SizeOf(d);
                    devNum++;
                }

                // Returns true even when nothing matched; the lists are then empty.
                return true;
            }
            catch (Exception ee)
            {
                // Any exception is printed and reported as false, and the lists keep whatever
                // entries were added before it.
                Console.WriteLine(string.Format("{0}", ee.ToString()));
                return false;
            }
        }

    }

    class ApplyProfile
    {
        /// <summary>
        /// IntPtr.Zero as the machine name targets the local machine.
        /// </summary>
        [DllImport("mscms.dll", SetLastError = true)]
        static extern bool InstallColorProfile(
            IntPtr pMachineName,
            string pProfileName);

        [DllImport("mscms.dll", SetLastError = true)]
        static extern bool UninstallColorProfile(
            IntPtr pMachineName,
            string pProfileName,
            bool bDelete);

        [DllImport("mscms.dll", SetLastError = true)]
        static extern bool AssociateColorProfileWithDevice(
            IntPtr pMachineName,
            string pProfileName,
            string pDeviceName);

        [DllImport("mscms.dll", SetLastError = true)]
        static extern bool DisassociateColorProfileFromDevice(
            IntPtr pMachineName,
            string pProfileName,
            string pDeviceName);

        public bool InstallProfileForMonitor(string profilePath, string MonitorName, bool bAssociate)
        {
            bool result = false;

            // These return values are ignored, so a first install, with nothing to disassociate or
            // uninstall, still goes on. bDelete true also removes the installed profile file.
            DisassociateColorProfileFromDevice(IntPtr.Zero, profilePath, MonitorName);
            UninstallColorProfile(IntPtr.Zero, profilePath, true);

            if (InstallColorProfile(IntPtr.Zero, profilePath))
            {
                if (bAssociate)
                {
                    // The result reflects only the association. The profile stays installed even
                    // if association fails.
                    result = AssociateColorProfileWithDevice(IntPtr.Zero, profilePath, MonitorName);
                }
                else{ result = true; }
            }
            else
            {
                result = false; 
            } 

            return result;
        }
    }
}
