/*
 * Walks every display adapter attached to the desktop, then each monitor on it, and collects the
 * device names and registry keys of monitors whose EDID holds descriptor text equal to a given
 * tag. For each monitor it cuts a manufacturer and a product code out of the device ID and uses
 * them to find the monitor's registry entry. It then reads the raw EDID bytes from that entry,
 * hex-dumps them to the log and scans the four 18-byte descriptor blocks. The two output lists
 * grow in step, so index i in one matches index i in the other.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace DisplayMonitor
{
    internal class DisplayEnumerator
    {
       /// <summary>
       /// Active and Attached share bits with AttachedToDesktop and MultiDriver, so HasFlag cannot
       /// tell those pairs apart.
       /// </summary>
       [Flags]
        public enum DisplayStateFlags : int
        {

            AttachedToDesktop = 0x00000001,
            MultiDriver = 0x00000002,
            PrimaryDevice = 0x00000004,
            MirroringDriver = 0x00000008,
            VGACompatible = 0x00000010,
            Removable = 0x00000020,
            ModesPruned = 0x08000000,
            Remote = 0x04000000,
            Disconnect = 0x02000000,
            Active = 0x00000001,
            Attached = 0x00000002,
        }

        /// <summary>
        /// Sequential layout with fixed-size inline strings makes the struct match the native
        /// record that EnumDisplayDevices fills; Size must hold Marshal.SizeOf of this struct
        /// before a call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DisplayDevice
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Size;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;

            [MarshalAs(UnmanagedType.U4)]
            public DisplayStateFlags StateFlags;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        // user32
        [DllImport("user32.dll")]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DisplayDevice lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// Returns false only when an exception escapes the walk, and true even when nothing
        /// matched, so callers must check the list counts. On false, dn and dk keep whatever was
        /// added before the failure.
        /// </summary>
        public static bool GetProfiledDisplays(out List<string> dn, out List<string> dk, string ServiceTag)
        {
            dn = new List<string>();
            dk = new List<string>();

            DisplayDevice d = new DisplayDevice();
            d.Size = Marshal.SizeOf(d);

            try
            {
                // Adapter indices are tried from 0 upward until EnumDisplayDevices returns false;
                // a null device name asks for adapters rather than monitors.
                for (uint id = 0; EnumDisplayDevices(null, id, ref d, 0); id++)
                {
                    // Adapters not attached to the desktop are skipped, with Size restored before
                    // the next call.
                    if (!d.StateFlags.HasFlag(DisplayStateFlags.AttachedToDesktop)) { d.Size = Marshal.SizeOf(d); continue; }
                    // The adapter name is copied out now because the monitor calls below reuse d
                    // and overwrite DeviceName.
                    string dni = d.DeviceName;
                    d.Size = Marshal.SizeOf(d);

                    uint monitor_id = 0;
                    // Passing the adapter name lists that adapter's monitors; flag value 1 asks
                    // for the device interface name in DeviceID, which is the string the parsing
                    // below splits.
                    while (EnumDisplayDevices(dni, monitor_id, ref d, (uint)DisplayStateFlags.Active))
                    {
                        monitor_id++;
                        // The manufacturer is the 7 characters starting 8 past the marker's
                        // position, and the product code runs from 8 past the manufacturer to the
                        // last '#'. For example, with the manufacturer at index 20 and the last
                        // '#' at 40, start is 28 and the product code is the 12 characters 28..39.
                        // A missing marker or a bad range makes Substring throw, which ends the
                        // walk with false.
                        string Manufacturer = d.DeviceID.Substring(d.DeviceID.IndexOf(Resources.Strings.DecodedString2()) + 8, 7);
                        int start = d.DeviceID.IndexOf(Manufacturer) + 8;
                        int last = d.DeviceID.LastIndexOf('#');
                        string ProductCode = d.DeviceID.Substring(start, last - start);
                        Logger.WriteLine(Resources.Strings.DecodedString3() + d.DeviceID);
                        Logger.WriteLine(Resources.Strings.DecodedString4() + d.DeviceKey);
                        Logger.WriteLine(Resources.Strings.DecodedString5() + d.DeviceName);

                        Microsoft.Win32.RegistryKey rk_Monitor = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.Strings.DecodedString6());
                        // The nested key name is built from the manufacturer and product code; if
                        // the key is absent, rk_Monitor becomes null and the next call throws into
                        // the catch.
                        rk_Monitor = rk_Monitor.OpenSubKey(Manufacturer + Resources.Strings.DecodedString7() + ProductCode + Resources.Strings.DecodedString8());
                        if (Array.Exists(rk_Monitor.GetValueNames(), s => s == Resources.Strings.DecodedString9()))
                        {
                            byte[] edid = (byte[])rk_Monitor.GetValue(Resources.Strings.DecodedString9());
                            string mystr = Resources.Strings.DecodedString10();
                            for (int i = 0; i < edid.Length; i++)
                            {
                                // Each byte is logged as hex. The separator changes at offsets 57,
                                // 75, 93 and 111 when the byte there is 255; these are the tag
                                // bytes (i + 3) of the descriptor blocks scanned below.
                                mystr += (edid[i].ToString(Resources.Strings.DecodedString11())) + ((i == 57 || i == 75 || i == 93 || i == 111) && edid[i] == 255 ? Resources.Strings.DecodedString12() : Resources.Strings.DecodedString13());
                                if ((i + 1) % 8 == 0) mystr += Resources.Strings.DecodedString13();
                                // A row is flushed every 16 bytes, with an extra gap after each 8;
                                // bytes past the last full row are not logged.
                                if ((i + 1) % 16 == 0) { Logger.WriteLine(Resources.Strings.DecodedString14() + (mystr)); mystr = Resources.Strings.DecodedString10(); }
                            }
                            // i takes the values 54, 72, 90 and 108, the starts of the four
                            // 18-byte descriptor blocks in the EDID base block.
                            for (int i = 54; i <= 108; i += 18)
                            {
                                if (edid[i + 3] == 255)
                                {
                                    // The text starts at byte i + 5 and ends before the first 10
                                    // (line feed) after it; if there is no 10, the length is
                                    // negative and GetString throws.
                                    string s = System.Text.Encoding.ASCII.GetString(edid, i + 5, Array.IndexOf(edid, (byte)10, i + 5) - (i + 5));
                                    Logger.WriteLine(Resources.Strings.DecodedString15() + s);
                                    //if matching service tag then add to list
                                    if (ServiceTag.Equals(s))
                                    {
                                        // At this point d holds the monitor, not the adapter. Two
                                        // matching blocks in one EDID would add the same monitor
                                        // twice.
                                        dn.Add(d.DeviceName);
                                        dk.Add(d.DeviceKey);
                                    }
                                }
                            }
                        }
                    }
                    d.Size = Marshal.SizeOf(d);
                }
                return true;
            }
            catch (Exception e)
            {
                // Failure details go to the console, not to the log file.
                Console.WriteLine(String.Format(Resources.Strings.DecodedString16(), e.ToString()));
                return false;
            }
        }
    }
}
