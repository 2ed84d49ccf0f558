/*
 * Identifies monitors and reads or writes their settings using Win32 display enumeration, the
 * DDC/CI monitor configuration API in dxva2.dll, and the registry. Logical monitor handles from
 * GetLogicalMonitorHandles are the entry point. Each handle resolves to a GDI device name, then to
 * device interface paths. The '#'-separated parts of those paths locate the monitor's registry
 * key, from which the EDID, model name, serial number and service tag are read. The class keeps no
 * fields, and each call opens physical monitor handles anew and destroys them before returning.
 * Separate helpers snapshot screen positions and resolutions through Windows Forms and compare two
 * snapshots.
 */
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace DdmCommon
{
    public class MonitorUtilities : IMonitorUtilities
    {
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
        public class MONITORINFOEX
        {
            /// <summary>
            /// GetMonitorInfo reads this size to see that the extended structure was passed, and
            /// only then fills DeviceName. The field initializer sets it, so every new instance is
            /// ready to pass.
            /// </summary>
            public int Size = Marshal.SizeOf(typeof(MONITORINFOEX));
            public RECT Monitor;
            public RECT WorkArea;
            public uint Flags;
            /// <summary>
            /// Fixed 32-character inline buffer that receives a GDI device name such as
            /// \\.\DISPLAY1.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
        }

        /// <summary>
        /// One entry per physical monitor filled by GetPhysicalMonitorsFromHMONITOR. Each handle
        /// stays open until DestroyPhysicalMonitors is called on the whole array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PHYSICAL_MONITOR
        {
            public IntPtr hPhysicalMonitor;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPhysicalMonitorDescription;
        }

        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// Bits of DISPLAY_DEVICE.StateFlags; a device reports several of them combined with
        /// bitwise OR.
        /// </summary>
        [Flags]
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
            Disconnect = 0x2000000
        }


        /// <summary>
        /// With zero hdc and zero clip rectangle, the callback runs once for each monitor of the
        /// virtual desktop, synchronously inside this call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool EnumDisplayMonitors(
            IntPtr hdc,
            IntPtr lprcClip,
            EnumMonitorsDelegate callback,
            IntPtr dwData);

        /// <summary>
        /// Returning false from the callback stops the enumeration early.
        /// </summary>
        public delegate bool EnumMonitorsDelegate(
            IntPtr hMonitor,
            IntPtr hdcMonitor,
            ref RECT lprcMonitor,
            IntPtr dwData);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, [In, Out] MONITORINFOEX lpmi);

        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(
            IntPtr hMonitor,
            ref uint pdwNumberOfPhysicalMonitors);

        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool GetPhysicalMonitorsFromHMONITOR(
            IntPtr hMonitor,
            uint dwPhysicalMonitorArraySize,
            [Out] PHYSICAL_MONITOR[] pPhysicalMonitorArray);

        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool DestroyPhysicalMonitors(
            uint dwPhysicalMonitorArraySize,
            PHYSICAL_MONITOR[] pPhysicalMonitorArray);

        /// <summary>
        /// Passing IntPtr.Zero for pvct means the VCP code type is not returned.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool GetVCPFeatureAndVCPFeatureReply(
            IntPtr hMonitor,
            byte bVCPCode,
            IntPtr pvct,
            out uint pdwCurrentValue,
            out uint pdwMaximumValue);

        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool SetVCPFeature(
            IntPtr hMonitor,
            byte bVCPCode,
            uint dwNewValue);

        /// <summary>
        /// The reported length is used both as the StringBuilder capacity and as the size passed to
        /// CapabilitiesRequestAndCapabilitiesReply.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool GetCapabilitiesStringLength(
            IntPtr hMonitor,
            ref uint pdwCapabilitiesStringLengthInCharacters
        );

        /// <summary>
        /// Fills the builder with the monitor's capability string, which ParseCapabilityStringVcp
        /// turns into a map from codes to values.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool CapabilitiesRequestAndCapabilitiesReply(
            IntPtr hMonitor,
            StringBuilder pszASCIICapabilitiesString,
            uint dwCapabilitiesStringLengthInCharacters);

        [DllImport("user32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool EnumDisplayDevices(
            string lpDevice,
            uint iDevNum,
            ref DISPLAY_DEVICE lpDisplayDevice,
            uint dwFlags);

        /// <summary>
        /// cb must hold the marshaled size of this structure before every EnumDisplayDevices call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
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



        /// <summary>
        /// Makes EnumDisplayDevices put the device interface path into DeviceID, in the
        /// '#'-separated form that GetIDsFromDeviceID splits.
        /// </summary>
        public const uint EDD_GET_DEVICE_INTERFACE_NAME = 0x00000001;



        /// <summary>
        /// 데스크톱 논리모니터들에 해당하는 핸들들을 가져옴.
        /// 단일모드일때는 핸들 하나일것이고, 확장모드일때는 확장된 수 많큼 핸들들 돌려줌. 
        /// </summary>
        /// <returns></returns>
        public List<IntPtr> GetLogicalMonitorHandles()
        {
            // The callback fills this list during the synchronous EnumDisplayMonitors call, so it
            // is complete on return, in enumeration order.
            var monitorHandles = new List<IntPtr>();
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData) =>
            {
                monitorHandles.Add(hMonitor);
                // Returning true keeps the enumeration going over the remaining monitors.
                return true;
            }, IntPtr.Zero);
            return monitorHandles;
        }

        /// <summary>
        /// Gives the GDI device name, such as \\.\DISPLAY1, or an empty string when GetMonitorInfo
        /// fails; GetDeviceIDs treats that empty string as no devices.
        /// </summary>
        public string GetDeviceName(IntPtr hMonitor)
        {
            var mi = new MONITORINFOEX();
            bool result = GetMonitorInfo(hMonitor, mi);
            if(result)
            {
                return mi.DeviceName;
            }
            else
            {
                // Handle error (could not get monitor info)
                return string.Empty;
            }
        }


        /// <summary>
        /// 물리 모니터 수 
        /// </summary>
        /// <param name="hMonitor"></param>
        /// <returns></returns>
        public uint GetPhysicalMonitorCount(IntPtr hMonitor)
        {
            // A failed query also returns 0, so callers cannot tell it apart from a handle with no
            // physical monitors.
            uint numPhysical = 0;
            bool result = GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, ref numPhysical);
            if (result)
            {
                return numPhysical;
            }
            else
            {
                // Handle error (could not get number of physical monitors)
                return 0;
            }
        }

        /// <summary>
        /// 핸들로 Capability string을 가져옴
        /// </summary>
        /// <param name="hMonitor"></param>
        /// <returns></returns>
        public List<string> GetCapabilityStrings(IntPtr hMonitor)
        {
            // The result has one entry per physical monitor, in API order, with an empty string
            // where a query failed. An index in it therefore matches the physicalIndex taken by
            // GetVcpValue and SetVcpValue. A failed count or open gives an empty list.
            uint monitorsArraySize = 0;
            if (!GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, ref monitorsArraySize))
                return new List<string>();
            var physicalMonitors = new PHYSICAL_MONITOR[monitorsArraySize];

            if (!GetPhysicalMonitorsFromHMONITOR(hMonitor, monitorsArraySize, physicalMonitors))
                return new List<string>();
            var result = new List<string>();
            foreach (var physicalMonitor in physicalMonitors)
            {
                uint capabilitiesStringLength = 0;
                if(!GetCapabilitiesStringLength(physicalMonitor.hPhysicalMonitor, ref capabilitiesStringLength))
                {
                    result.Add(string.Empty);
                    continue;
                }
                var capabilitiesString = new StringBuilder((int)capabilitiesStringLength);
                if(!CapabilitiesRequestAndCapabilitiesReply(physicalMonitor.hPhysicalMonitor, capabilitiesString, capabilitiesStringLength))
                {
                    result.Add(string.Empty);
                    continue;
                }
                result.Add(capabilitiesString.ToString());
            }
            // The handles opened above are released here, once all strings are read.
            DestroyPhysicalMonitors(monitorsArraySize, physicalMonitors);
            return result;
        }

        /// <summary>
        /// Reads a VCP code of the physical monitor at physicalIndex under hMonitor over DDC/CI.
        /// </summary>
        public (bool success, int value) GetVcpValue(IntPtr hMonitor, int physicalIndex, byte code)
        {
            // The lambda captures current and writes it through the out argument, so it holds the
            // reply once WithPhysicalMonitor returns.
            uint current = 0;
            bool success = WithPhysicalMonitor(hMonitor, physicalIndex,
                hPhysical => GetVCPFeatureAndVCPFeatureReply(hPhysical, code, IntPtr.Zero, out current, out _));
            // A failed read reports the value as 0, so callers must check success; a current value
            // of 50 comes back as (true, 50).
            return (success, success ? (int)current : 0);
        }

        /// <summary>
        /// Writes a VCP code of the physical monitor at physicalIndex under hMonitor over DDC/CI.
        /// </summary>
        public bool SetVcpValue(IntPtr hMonitor, int physicalIndex, byte code, int value)
        {
            // value is cast to uint without a range check, so -1 is sent as 0xFFFFFFFF.
            return WithPhysicalMonitor(hMonitor, physicalIndex,
                hPhysical => SetVCPFeature(hPhysical, code, (uint)value));
        }

        /// <summary>
        /// Opens the physical monitors of hMonitor, runs the call on the one at physicalIndex and
        /// releases them all again; false when the monitor is gone or the call fails.
        /// </summary>
        private bool WithPhysicalMonitor(IntPtr hMonitor, int physicalIndex, Func<IntPtr, bool> call)
        {
            uint count = 0;
            // If the count query fails, the index is not checked and nothing is opened. An index
            // of 2 with a count of 2 also returns false before any handle exists.
            if (!GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, ref count) || physicalIndex < 0 || physicalIndex >= count)
                return false;
            var physicalMonitors = new PHYSICAL_MONITOR[count];
            if (!GetPhysicalMonitorsFromHMONITOR(hMonitor, count, physicalMonitors))
                return false;
            // The finally block releases every handle in the array even if the call throws.
            try
            {
                return call(physicalMonitors[physicalIndex].hPhysicalMonitor);
            }
            finally
            {
                DestroyPhysicalMonitors(count, physicalMonitors);
            }
        }

        /// <summary>
        /// 핸들에서 경로를 추출해 List로 반환
        /// </summary>
        /// <param name="hMonitor"></param>
        /// <returns></returns>
        public List<string> GetDeviceIDs(IntPtr hMonitor)
        {
            var deviceName = GetDeviceName(hMonitor);
            if (string.IsNullOrEmpty(deviceName)) return new List<string>();

            List<string> deviceIDs = new List<string>();
            // dd 자료구조를 정의
            DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
            dd.cb = Marshal.SizeOf(dd);

            uint index = 0;
            // index counts the monitors attached to the adapter named by deviceName, starting at
            // 0. The loop ends at the first index EnumDisplayDevices rejects, so an adapter with
            // no monitors gives an empty list.
            while (EnumDisplayDevices(deviceName, index, ref dd, EDD_GET_DEVICE_INTERFACE_NAME))
            {                
                deviceIDs.Add(new string(dd.DeviceID));
                // cb is set again before each further call, so the size field the API checks is
                // valid on every pass.
                dd.cb = Marshal.SizeOf(dd);
                ++index;
            }
            return deviceIDs;
        }

        /// <summary>
        /// Reads each name through the registry FriendlyName path. Device IDs with no name are
        /// dropped, so this list can be shorter than GetDeviceIDs and its positions need not line
        /// up with it.
        /// </summary>
        public List<string> GetModelNames(IntPtr hMonitor)
        {
            List<string> modelNames = new List<string>();
            var deviceIds = GetDeviceIDs(hMonitor);
            foreach (var deviceId in deviceIds)
            {
                var modelName = GetModelNameFromRegistry(deviceId);              
                if (!string.IsNullOrEmpty(modelName))
                    modelNames.Add(modelName);
            }
            return modelNames;
        }

        /// <summary>
        /// Splits an interface path on '#': \\?\DISPLAY#ABC1234#5&amp;1&amp;0&amp;UID1#{guid} gives
        /// four parts. Part 1 (the hardware ID) and part 2 (the instance ID) feed the registry
        /// lookups. A path with fewer than three parts gives an empty array.
        /// </summary>
        public string[] GetIDsFromDeviceID(string deviceID)
        {
            string[] idInfo = deviceID.Split('#');
            if (idInfo == null || idInfo.Length < 3)
                return Array.Empty<string>();

            return idInfo;
        }


        /// <summary>
        /// device id에서 monitor_id를 찾아 모델명 반환
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public string GetModelNameFromRegistry(string deviceID)
        {
            string[] idInfo = GetIDsFromDeviceID(deviceID);
            if (idInfo.Length < 3)
                return string.Empty;

            // For example, the parts ABC1234 and 5&1&0&UID1 open
            // HKLM\SYSTEM\CurrentControlSet\Enum\DISPLAY\ABC1234\5&1&0&UID1 for reading.
            string monitorRegistryInfo = @"SYSTEM\CurrentControlSet\Enum\DISPLAY\" + idInfo[1] + @"\" + idInfo[2];
            using (RegistryKey? deliveredEDIDKey = Registry.LocalMachine.OpenSubKey(monitorRegistryInfo))
            {
                if (deliveredEDIDKey != null)
                {
                    var modelName = deliveredEDIDKey.GetValue("FriendlyName") as string;
                    if (string.IsNullOrEmpty(modelName))
                        return string.Empty;

                    // Only the text after the last ';' is kept, then one pair of surrounding
                    // parentheses is removed: "x;(Model 27)" gives "Model 27". A value with no ';'
                    // is used whole.
                    string[] modelNames = modelName.Split(';');
                    string modelNameString = modelNames.LastOrDefault();
                    if (string.IsNullOrEmpty(modelNameString))
                        return string.Empty;

                    string result = modelNameString;
                    if (modelNameString.StartsWith("(") && modelNameString.EndsWith(")"))
                    {
                        result = modelNameString.Substring(1, modelNameString.Length - 2);
                    }

                    return result;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the name from the monitor name descriptor in the stored EDID instead of from
        /// FriendlyName.
        /// </summary>
        public string GetModelName(string deviceID)
        {
            var edid = GetEDIDFromRegistry(deviceID);
            var result = GetModelNameFromEdid(edid);
            return result;
        }

        /// <summary>
        /// edid block에서 모델명을 탐색.
        /// EDID 1.3명세에 따르면 모델 이름에 해당하는 블록은 "00 00 00 fc 00" 의 시퀀스임.
        /// 여기서 다시 13개의 고정 길이만큼 구성되는 것임.
        /// 빈 부분은 알파벳이 아닌 널 이나 0xAndsomethingelse... 으로 대체
        /// </summary>
        /// <param name="edid"></param>
        /// <returns></returns>
        public string GetModelNameFromEdid(byte[] edid)
        {
            byte[] pattern = new byte[] { 0x00, 0x00, 0x00, 0xfc, 0x00 };
            // The first match anywhere in the array wins. An empty EDID gives -1 and so an empty
            // name.
            int index = IndexOfSequence(edid, pattern);
            if (index == -1)
                return string.Empty;

            // Move to the end of the matched pattern and start reading the model name
            index += pattern.Length;
            // Guards against a pattern that ends the array, which would leave nothing to read.
            if (index >= edid.Length)
                return string.Empty;

            byte[] bytes = new byte[13];
            // Read characters from the EDID
            int i = 0;
            int count = 0;
            // Reads at most 13 bytes, the descriptor's text length, and stops early when the EDID
            // runs out.
            for (i = 0; i < 13; i++)
            {
                if (index + i >= edid.Length)
                {
                    // No more data available
                    break;
                }
                // The filter keeps only bytes from ' ' to '~', so the 0x0A end marker is dropped;
                // the padding spaces after it are trimmed below, and "AB 12" keeps its space.
                if (IsAlphanumericOrSpace(edid[index + i]))
                {
                    // Add the byte to our buffer
                    bytes[count] = edid[index + i];
                    count++;
                }
            }
            // Convert ASCII bytes to string
            var modelName = Encoding.ASCII.GetString(bytes, 0, count);
            modelName = modelName.Trim();
            return modelName;
        }

        public bool IsAlphanumericOrSpace(byte b)
        {
            // Punctuation from '!' to '/' and from ':' to '~' is inside this range too.
            return (b >= 0x20 && b <= 0x7E); // ' ' ~ '~'
        }


        /// <summary>
        /// Keeps one EDID per device ID that has a non-empty EDID in the registry, so the count can
        /// differ from GetDeviceIDs.
        /// </summary>
        public List<byte[]> GetEDIDs(IntPtr hMonitor)
        {
            List<byte[]> edidList = new List<byte[]>();
            var deviceIds = GetDeviceIDs(hMonitor);
            foreach (var deviceId in deviceIds)
            {
                var edid = GetEDIDFromRegistry(deviceId);
                if(edid != null && edid.Length > 0)
                    edidList.Add(edid);
            }
            return edidList;
        }

        /// <summary>
        /// 모니터 디바이스에 연결된 edid를 가져옴
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public byte[] GetEDIDFromRegistry(string deviceID)
        {
            string[] idInfo = GetIDsFromDeviceID(deviceID);
            if (idInfo.Length < 3)
                return Array.Empty<byte>();

            // The EDID is the binary value "EDID" under the instance key's Device Parameters
            // subkey. A missing key, a missing value or a non-binary value each give an empty
            // array, never null.
            string monitorRegistryInfo = @"SYSTEM\CurrentControlSet\Enum\DISPLAY\" + idInfo[1] + @"\" + idInfo[2] + @"\" + "Device Parameters";
            using (RegistryKey? deliveredEDIDKey = Registry.LocalMachine.OpenSubKey(monitorRegistryInfo))
            {
                if (deliveredEDIDKey != null)
                {
                    var edidBytes = deliveredEDIDKey.GetValue("EDID") as byte[];
                    if(edidBytes != null)
                    {
                        return edidBytes;
                    }            
                }
            }
            return Array.Empty<byte>();
        }


        /// <summary>
        /// Goes from device ID to registry EDID to numeric serial. GetSerialNumFromEdid returns "0"
        /// rather than an empty string when no EDID exists, so the filter below keeps an entry for
        /// every device ID.
        /// </summary>
        public List<string> GetSerialNums(IntPtr hMonitor)
        {
            List<string> serialNums = new List<string>();
            var edids = GetDeviceIDs(hMonitor);
            foreach (var edid in edids)
            {
                var serialNum = GetSerialNum(edid);
                if (!string.IsNullOrEmpty(serialNum))
                    serialNums.Add(serialNum);
            }
            return serialNums;
        }

        public string GetSerialNumFromRegistry(string deviceID)
        {
            var edid = GetEDIDFromRegistry(deviceID);
            var result = GetSerialNumFromEdid(edid);
            return result; 
        }


        /// <summary>
        /// device id로 시리얼 넘버를 반환.
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public string GetSerialNum(string deviceID)
        {
            var serialNum = GetSerialNumFromRegistry(deviceID);           
            return serialNum;
        }

        /// <summary>
        /// edid에서 시리얼 넘버 찾기
        /// </summary>
        /// <param name="edid"></param>
        /// <returns></returns>
        public string GetSerialNumFromEdid(byte[] edid)
        {
            // The serial is EDID bytes 12 to 15, least significant first: 39 30 00 00 gives
            // 0x3039, which is 12345. Fewer than 16 bytes leave it at 0, returned as "0". A byte
            // 15 of 0x80 or more sets the sign bit, so the text is negative.
            int serialNum = 0;
            if (edid != null && edid.Length > 15)
            {
                serialNum = (edid[15] << 24) | (edid[14] << 16) | (edid[13] << 8) | edid[12];
            }
          
            return serialNum.ToString();
        }


        /// <summary>
        /// Device IDs whose EDID has no serial-number descriptor give an empty tag and are skipped,
        /// so the count can differ from GetDeviceIDs.
        /// </summary>
        public List<string> GetServiceTags(IntPtr hMonitor)
        {
            List<string> serviceTags = new List<string>();


            var deviceIds = GetDeviceIDs(hMonitor);
            foreach (var deviceId in deviceIds)
            {
                var serviceTag = GetServiceTag(deviceId);
                if (!string.IsNullOrEmpty(serviceTag))
                    serviceTags.Add(serviceTag);
            }
            return serviceTags;
        }

        /// <summary>
        /// Monitor ID path에서 edid를 읽어 service tag를 반환
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public string GetServiceTagFromRegistry(string deviceId)
        {
            // Resolves the overload to the byte[] GetServiceTag, which decodes the EDID read from
            // the registry.
            var edid = GetEDIDFromRegistry(deviceId);
            var result = GetServiceTag(edid);
            return result;
        }

        /// <summary>
        /// Monitor ID path에서 edid를 읽어 service tag를 반환.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public string GetServiceTag(string deviceId)
        {
            var serviceTag = GetServiceTagFromRegistry(deviceId);
            return serviceTag;
        }

        /// <summary>
        /// monitor id 관련 데이터에서 서비스 태그 명칭 가져오기
        /// </summary>
        /// <param name="edid"></param>
        /// <returns></returns>
        public string GetServiceTag(byte[] edid)
        {
            // The 0xFF tag marks the EDID display product serial number descriptor; up to 13 text
            // bytes follow its header.
            byte[] pattern = new byte[] { 0x00, 0x00, 0x00, 0xff, 0x00 };
            int index = IndexOfSequence(edid, pattern);
            if (index == -1)
                return string.Empty;

            // Move to the end of the matched pattern and start reading the serial number
            index += pattern.Length;
            if (index >= edid.Length)
                return string.Empty;

            byte[] bytes = new byte[13];
            // Read characters from the EDID
            int i = 0;
            // Unlike GetModelNameFromEdid, bytes are copied unfiltered and nothing is trimmed.
            // Reading stops at 0x0A, so "ABC1234" followed by 0x0A and padding gives "ABC1234".
            // Thirteen bytes with no terminator are all kept.
            for (i = 0; i < 13; i++)
            {
                if (index + i >= edid.Length)
                {
                    // No more data available
                    break;
                }
                if (edid[index + i] == 0x0A)
                {
                    break;
                }
                bytes[i] = edid[index + i];
            }
            // Convert ASCII bytes to string
            var serial = Encoding.ASCII.GetString(bytes, 0, i);
            return serial;
        }

        /// <summary>
        /// Returns the first index where the pattern matches, or -1. When the buffer is shorter
        /// than the pattern, the loop bound is zero or less and no comparison runs. A null buffer
        /// throws.
        /// </summary>
        private int IndexOfSequence(byte[] buffer, byte[] pattern)
        {
            for (int i = 0; i < buffer.Length - pattern.Length + 1; i++)
            {
                if (new ArraySegment<byte>(buffer, i, pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only when the path has at least three '#' parts and part 1 starts with "DEL".
        /// </summary>
        public bool IsTorritixMonitor(string deviceId)
        {
            string[] idInfo = GetIDsFromDeviceID(deviceId);
            if (idInfo.Length < 3)
                return false;
            else if (idInfo[1].StartsWith("DEL"))
                return true;
            return false;
        }

        /// <summary>
        /// Capabilitiy string에서 VCP 만 파싱해 dict로 저장
        /// </summary>
        /// <param name="capabilityString"></param>
        /// <returns></returns>
        public Dictionary<int, List<int>> ParseCapabilityStringVcp(string capabilityString)
        {
            // A new parser is made on each call. Each VCP code maps to the values listed in its
            // parentheses, or to an empty list when it lists none. A string the parser rejects
            // gives an empty map.
            VCP.CapabilityStringParser capabilityStringParser = new VCP.CapabilityStringParser();
            return capabilityStringParser.ParseVcp(capabilityString);
        }


        /// <summary>
        /// Both strings are trimmed before comparing, and the remainder is trimmed again: (" Model
        /// X1 ", "Model") gives "X1". A null or empty input gives an empty string. An input without
        /// the prefix comes back trimmed but otherwise unchanged.
        /// </summary>
        public string RemovePrefix(string input, string prefix)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            if (string.IsNullOrEmpty(prefix))
                return input;

            input = input.Trim();
            prefix = prefix.Trim();
            if (input.StartsWith(prefix))
            {
                var result = input.Substring(prefix.Length);
                return result.Trim();
            }
            else
                return input;            
        }

        /// <summary>
        /// Takes a fresh snapshot in Screen.AllScreens order on each call, for the comparison
        /// methods below.
        /// </summary>
        public List<ScreenInfo> GetAllScreenInfo()
        {
            List<ScreenInfo> screenInfos = new List<ScreenInfo>();
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                ScreenInfo screenInfo = new ScreenInfo(screen);
                screenInfos.Add(screenInfo);
            }
            return screenInfos;
        }

        /// <summary>
        /// Needs equal counts, and each screen of the first list must find a screen with the same
        /// DeviceName in the second, with equal position and resolution. With duplicate names, the
        /// first match is used. A null list on either side gives false, and two empty lists give
        /// true.
        /// </summary>
        public bool AreSameScreens(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2)
        {
            if (screenInfos1 == null || screenInfos2 == null)
                return false;
            if (screenInfos1.Count != screenInfos2.Count)
                return false;
            foreach (var screenInfo1 in screenInfos1)
            {
                var screenInfo2 = screenInfos2.FirstOrDefault(s => s.DeviceName == screenInfo1.DeviceName);
                if (screenInfo2 == null)
                    return false;
                if (screenInfo1.Position != screenInfo2.Position)
                    return false;
                if (screenInfo1.Resolution != screenInfo2.Resolution)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// One-way check: each screen of the first list must appear by name in the second at the
        /// same position, and extra screens in the second list are ignored. An empty first list
        /// gives true even when the second is null, while a non-empty first list against null gives
        /// false.
        /// </summary>
        public bool AreSameScreenPositions(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2)
        {
            if (screenInfos1 == null)
                return false;

            foreach (var screenInfo1 in screenInfos1)
            {
                var screenInfo2 = screenInfos2?.FirstOrDefault(s => s.DeviceName == screenInfo1.DeviceName);
                if (screenInfo2 == null)
                    return false;
                if (screenInfo1.Position != screenInfo2.Position)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same one-way name match as AreSameScreenPositions, comparing resolution only.
        /// </summary>
        public bool AreSameScreenResolutions(List<ScreenInfo> screenInfos1, List<ScreenInfo> screenInfos2)
        {
            if (screenInfos1 == null)
                return false;

            foreach (var screenInfo1 in screenInfos1)
            {
                var screenInfo2 = screenInfos2?.FirstOrDefault(s => s.DeviceName == screenInfo1.DeviceName);
                if (screenInfo2 == null)
                    return false;                
                if (screenInfo1.Resolution != screenInfo2.Resolution)
                    return false;
            }
            return true;
        }
    }
}
