using System.Runtime.InteropServices;
using System.Text;

namespace DorreTia.Monitor
{
    /// <summary>
    /// The status an engine call ends with.
    /// </summary>
    public enum BST_SDK_STATUS
    {
        BST_SDK_STATUS_OK = 0,
        /// <summary>No physical-monitor handle could be opened for the monitor.</summary>
        BST_SDK_STATUS_CONN_FAIL = 1,
        /// <summary>The monitor gave no answer to a read, or the packet is none the engine carries.</summary>
        BST_SDK_STATUS_GET_FAIL = 2,
        /// <summary>The monitor refused a write, or the packet is none the engine carries.</summary>
        BST_SDK_STATUS_SET_FAIL = 3,
    }

    /// <summary>
    /// The DDC/CI engine. Callers build DDC/CI packets (host address 0x51, a length byte with bit
    /// 7 set, the opcode and its data, then a checksum) and get the monitor's reply packet back
    /// (address 0x6E first). The packets Windows' Monitor Configuration API (dxva2) carries are
    /// done through it: Get VCP Feature (0x01), Set VCP Feature (0x03) and Capabilities Request
    /// (0xF3). Any other packet, such as a maker's own frames, fails as a monitor that does not
    /// answer would. Physical-monitor handles stay open from SDKConnect until SDKDisconnect.
    /// </summary>
    public static class ClassVcpEngine
    {
        private const byte HostAddress = 0x51;
        private const byte DisplayAddress = 0x6E;
        private const byte OpGetVcp = 0x01, OpGetVcpReply = 0x02, OpSetVcp = 0x03, OpCapabilities = 0xF3, OpCapabilitiesReply = 0xE3;
        /// <summary>A capabilities reply carries at most this many bytes of the string.</summary>
        private const int CapabilitiesFragment = 32;

        private static readonly object handlesLock = new object();
        private static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<string, string> capabilities = new Dictionary<string, string>();

        /// <summary>Set by the engine when Windows reports a display change, cleared by its scan.</summary>
        public static bool DisplaySettingsChanged { get; set; }

        /// <summary>Set by the engine once its scan has found the monitors and VCP can be used.</summary>
        public static bool VCPAviable { get; set; }

        public static bool GetDisplaySettingsChanged()
        {
            return DisplaySettingsChanged;
        }

        public static bool GetVCPAviable()
        {
            return VCPAviable;
        }

        /// <summary>
        /// Opens the monitor's physical-monitor handle; with force, a handle already open is
        /// released and opened again.
        /// </summary>
        public static bool SDKConnect(ref MonitorInfo info, bool force = false)
        {
            return Connect(info, force) != IntPtr.Zero;
        }

        /// <summary>
        /// Releases every handle the engine holds; the next call opens them again.
        /// </summary>
        public static bool SDKDisconnect()
        {
            bool ok = true;
            lock (handlesLock)
            {
                foreach (IntPtr handle in handles.Values)
                    ok &= DestroyPhysicalMonitor(handle);
                handles.Clear();
                capabilities.Clear();
            }
            return ok;
        }

        /// <summary>
        /// Sends a request packet and fills output with the monitor's reply packet. With connect,
        /// the handle is opened again first; waitMs is waited before the reply is read.
        /// </summary>
        public static int SDKGetDDCCI(ref MonitorInfo info, byte[] input, byte inputLength, byte[] output, byte outputLength, int waitMs = 0, bool connect = false)
        {
            if (connect && !SDKConnect(ref info, true))
                return (int)BST_SDK_STATUS.BST_SDK_STATUS_CONN_FAIL;
            if (!ValidRequest(input, inputLength) || output == null)
                return (int)BST_SDK_STATUS.BST_SDK_STATUS_GET_FAIL;
            IntPtr handle = Connect(info, false);
            if (handle == IntPtr.Zero)
                return (int)BST_SDK_STATUS.BST_SDK_STATUS_CONN_FAIL;
            if (waitMs > 0)
                Thread.Sleep(waitMs);

            byte[] reply;
            switch (input[2])
            {
                case OpGetVcp:
                    if (!GetVCPFeatureAndVCPFeatureReply(handle, input[3], IntPtr.Zero, out uint current, out uint maximum))
                        return (int)BST_SDK_STATUS.BST_SDK_STATUS_GET_FAIL;
                    reply = new byte[] { DisplayAddress, 0x88, OpGetVcpReply, 0x00, input[3], 0x00,
                        (byte)(maximum >> 8), (byte)maximum, (byte)(current >> 8), (byte)current, 0 };
                    break;
                case OpCapabilities:
                    string caps = GetCapabilities(info, handle);
                    if (caps == null)
                        return (int)BST_SDK_STATUS.BST_SDK_STATUS_GET_FAIL;
                    int offset = (input[3] << 8) | input[4];
                    byte[] text = Encoding.ASCII.GetBytes(caps);
                    int count = Math.Max(0, Math.Min(CapabilitiesFragment, text.Length - offset));
                    reply = new byte[6 + count];
                    reply[0] = DisplayAddress;
                    reply[1] = (byte)(0x80 | (3 + count));
                    reply[2] = OpCapabilitiesReply;
                    reply[3] = input[3];
                    reply[4] = input[4];
                    Array.Copy(text, offset < text.Length ? offset : 0, reply, 5, count);
                    break;
                default:
                    return (int)BST_SDK_STATUS.BST_SDK_STATUS_GET_FAIL;
            }
            reply[reply.Length - 1] = Checksum(reply, reply.Length - 1, 0x50);
            Array.Clear(output, 0, Math.Min(outputLength, output.Length));
            Array.Copy(reply, output, Math.Min(reply.Length, Math.Min(outputLength, output.Length)));
            return (int)BST_SDK_STATUS.BST_SDK_STATUS_OK;
        }

        /// <summary>
        /// Sends a packet that has no reply (Set VCP Feature).
        /// </summary>
        public static int SDKSetDDCCI(ref MonitorInfo info, byte[] input, byte inputLength)
        {
            if (!ValidRequest(input, inputLength) || input[2] != OpSetVcp || inputLength < 7)
                return (int)BST_SDK_STATUS.BST_SDK_STATUS_SET_FAIL;
            IntPtr handle = Connect(info, false);
            if (handle == IntPtr.Zero)
                return (int)BST_SDK_STATUS.BST_SDK_STATUS_CONN_FAIL;
            uint value = (uint)((input[4] << 8) | input[5]);
            return SetVCPFeature(handle, input[3], value) ? (int)BST_SDK_STATUS.BST_SDK_STATUS_OK : (int)BST_SDK_STATUS.BST_SDK_STATUS_SET_FAIL;
        }

        /// <summary>
        /// Reads one VCP code of the monitor; false when it does not answer.
        /// </summary>
        public static bool GetVCP(MonitorInfo info, byte code, out int now, out int max)
        {
            now = max = 0;
            byte[] reply = new byte[11];
            int status = SDKGetDDCCI(ref info, Request(OpGetVcp, code), 5, reply, 11);
            if (status != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK || reply[3] != 0x00)
                return false;
            max = (reply[6] << 8) | reply[7];
            now = (reply[8] << 8) | reply[9];
            return true;
        }

        /// <summary>
        /// Writes one VCP code of the monitor; false when it refuses.
        /// </summary>
        public static bool SetVCP(MonitorInfo info, byte code, int value)
        {
            return SDKSetDDCCI(ref info, Request(OpSetVcp, code, (byte)(value >> 8), (byte)value), 7) == (int)BST_SDK_STATUS.BST_SDK_STATUS_OK;
        }

        /// <summary>
        /// The monitor's capability string, read once a connection; null when it does not answer.
        /// </summary>
        private static string GetCapabilities(MonitorInfo info, IntPtr handle)
        {
            lock (handlesLock)
                if (capabilities.TryGetValue(Key(info), out string cached))
                    return cached;
            uint length = 0;
            if (!GetCapabilitiesStringLength(handle, ref length))
                return null;
            var text = new StringBuilder((int)length);
            if (!CapabilitiesRequestAndCapabilitiesReply(handle, text, length))
                return null;
            lock (handlesLock)
                capabilities[Key(info)] = text.ToString();
            return text.ToString();
        }

        /// <summary>
        /// A request packet: host address, length, opcode and data, then the checksum (0x6E and
        /// every byte XORed).
        /// </summary>
        private static byte[] Request(params byte[] payload)
        {
            byte[] packet = new byte[payload.Length + 3];
            packet[0] = HostAddress;
            packet[1] = (byte)(0x80 | payload.Length);
            Array.Copy(payload, 0, packet, 2, payload.Length);
            packet[packet.Length - 1] = Checksum(packet, packet.Length - 1, DisplayAddress);
            return packet;
        }

        private static bool ValidRequest(byte[] input, byte length)
        {
            return input != null && length >= 4 && length <= input.Length && input[0] == HostAddress
                && (input[1] & 0x7F) + 3 == length;
        }

        private static byte Checksum(byte[] packet, int count, byte seed)
        {
            byte sum = seed;
            for (int i = 0; i < count; i++)
                sum ^= packet[i];
            return sum;
        }

        private static string Key(MonitorInfo info)
        {
            return info.deviceName + "#" + info.PhysicalIndex;
        }

        private static IntPtr Connect(MonitorInfo info, bool force)
        {
            if (info == null)
                return IntPtr.Zero;
            lock (handlesLock)
            {
                string key = Key(info);
                if (handles.TryGetValue(key, out IntPtr open))
                {
                    if (!force)
                        return open;
                    DestroyPhysicalMonitor(open);
                    handles.Remove(key);
                    capabilities.Remove(key);
                }
                IntPtr handle = OpenPhysicalMonitor(info.hMonitor, info.PhysicalIndex);
                if (handle != IntPtr.Zero)
                    handles[key] = handle;
                return handle;
            }
        }

        private static IntPtr OpenPhysicalMonitor(IntPtr hMonitor, int physicalIndex)
        {
            try
            {
                uint count = 0;
                if (!GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, ref count) || physicalIndex < 0 || physicalIndex >= count)
                    return IntPtr.Zero;
                var monitors = new PHYSICAL_MONITOR[count];
                if (!GetPhysicalMonitorsFromHMONITOR(hMonitor, count, monitors))
                    return IntPtr.Zero;
                for (int i = 0; i < monitors.Length; i++)
                    if (i != physicalIndex)
                        DestroyPhysicalMonitor(monitors[i].hPhysicalMonitor);
                return monitors[physicalIndex].hPhysicalMonitor;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DDCCI_RW, $"[ClassVcpEngine] open {hMonitor}/{physicalIndex}: {ex.Message}");
                return IntPtr.Zero;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PHYSICAL_MONITOR
        {
            public IntPtr hPhysicalMonitor;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPhysicalMonitorDescription;
        }

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, ref uint pdwNumberOfPhysicalMonitors);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, uint dwPhysicalMonitorArraySize, [Out] PHYSICAL_MONITOR[] pPhysicalMonitorArray);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool DestroyPhysicalMonitor(IntPtr hMonitor);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetVCPFeatureAndVCPFeatureReply(IntPtr hMonitor, byte bVCPCode, IntPtr pvct, out uint pdwCurrentValue, out uint pdwMaximumValue);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool SetVCPFeature(IntPtr hMonitor, byte bVCPCode, uint dwNewValue);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetCapabilitiesStringLength(IntPtr hMonitor, ref uint pdwCapabilitiesStringLengthInCharacters);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool CapabilitiesRequestAndCapabilitiesReply(IntPtr hMonitor, StringBuilder pszASCIICapabilitiesString, uint dwCapabilitiesStringLengthInCharacters);
    }
}
