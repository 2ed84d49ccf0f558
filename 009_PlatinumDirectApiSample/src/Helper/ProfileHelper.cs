/*
 * Collects the machine facts for a Profile from Windows. The geo id comes from GetUserGeoID;
 * manufacturer, model, serial number, service tag and OS details come from WMI queries; the OOBE
 * completion time comes from a binary registry value; and a per-install id is kept in a text file.
 * GenerateProfile drives the whole flow. The registry path runs from GetOobeCompleteDate to
 * QueryRegValue to OpenRegKey, which calls RegOpenKeyEx directly so that the 64-bit or 32-bit
 * registry view can be chosen explicitly. An empty WMI field raises an exception, while a missing
 * OOBE date only leaves OobeDate null.
 */
using Platinum_DirectApi_Sample;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Platinum_DirectApi_Sample.Properties;

namespace Platinum_DirectApi_Sample.Helper
{
    public class ProfileHelper
    {
        /// <summary>
        /// Geo class passed to GetUserGeoID so that the user's nation-level location id is
        /// returned.
        /// </summary>
        private const int GEOCLASS_NATION = 16;
        private const int MaxRetryCount = 3;

        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoClass);

        /// <summary>
        /// Access masks and WOW64 view flags for RegOpenKeyEx; OpenRegKey combines one access mask
        /// with exactly one of the two view flags.
        /// </summary>
        [Flags]
        private enum RegistryAccess : uint
        {
            KeyRead = (0x20000U | 0x0001 | 0x0008 | 0x0010) & (~0x00100000U),   // STANDARD_RIGHTS_READ | KEY_QUERY_VALUE | KEY_ENUMERATE_SUB_KEYS | KEY_NOTIFY,   (~SYNCHRONIZE)
            KeyWrite = 0x20000U | 0x0002 | 0x0004, // STANDARD_RIGHTS_WRITE | KEY_SET_VALUE | KEY_CREATE_SUB_KEY
            KeyWow6464Key = 0x0100,
            KeyWow6432Key = 0x0200,
        }

        /// <summary>
        /// Returns 0 on success and a Win32 error code otherwise; hkResult receives the opened key
        /// handle only on success.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        private static extern int RegOpenKeyEx(
                    UIntPtr hKey,
                    string subKey,
                    uint ulOptions,
                    RegistryAccess samDesired,
                    ref IntPtr hkResult);

        /// <summary>
        /// Open a registry key in native machine architecture. This method is friendly to wow 3264 scenario.
        /// </summary>
        /// <param name="subKeyName">Sub key name</param>
        /// <param name="nativeRegistryView">Native machine architecture</param>
        /// <param name="checkIfKeyExists">true to open the key with write access, false to open it for reading</param>
        /// <returns>Registry key</returns>
        private static RegistryKey OpenRegKey(string subKeyName, RegistryView nativeRegistryView, bool checkIfKeyExists)
        {
            if (subKeyName is null) return null;

            // The text before the first backslash names the hive. It is upper-cased with the
            // invariant culture, so mixed-case input such as "HKEY_Local_MACHINE\..." matches the
            // case labels.
            int separatorIndex = subKeyName.IndexOf('\\');
            string rootKeyName = separatorIndex != -1 ? subKeyName.Substring(0, separatorIndex).ToUpper(CultureInfo.InvariantCulture) : subKeyName.ToUpper(CultureInfo.InvariantCulture);

            UIntPtr rootKey = UIntPtr.Zero;
            // Maps the hive name to the predefined handle value Windows uses for that root key;
            // any other name leaves rootKey zero, and the method returns null.
            switch (rootKeyName)
            {
                case "HKEY_CURRENT_CONFIG":
                    rootKey = new UIntPtr(0x80000005U);
                    break;

                case "HKEY_LOCAL_MACHINE":
                    rootKey = new UIntPtr(0x80000002U);
                    break;

                case "HKEY_CLASSES_ROOT":
                    rootKey = new UIntPtr(0x80000000U);
                    break;

                case "HKEY_USERS":
                    rootKey = new UIntPtr(0x80000003U);
                    break;

                case "HKEY_CURRENT_USER":
                    rootKey = new UIntPtr(0x80000001U);
                    break;
            }

            if (rootKey == UIntPtr.Zero) return null;

            // A path with no backslash names only a hive, and null is returned rather than opening
            // the root itself.
            if (separatorIndex == -1 || separatorIndex == subKeyName.Length) return null;

            string subKey = subKeyName.Substring(separatorIndex + 1, subKeyName.Length - separatorIndex - 1);

            // checkIfKeyExists picks write access instead of read, and the view picks
            // KEY_WOW64_32KEY or KEY_WOW64_64KEY, so a 32-bit process can still reach the 64-bit
            // registry.
            RegistryAccess registryArchitect = (checkIfKeyExists ? RegistryAccess.KeyWrite : RegistryAccess.KeyRead) | (nativeRegistryView == RegistryView.Registry32 ? RegistryAccess.KeyWow6432Key : RegistryAccess.KeyWow6464Key);
            IntPtr openKeyHandle = IntPtr.Zero;

            int errorCode = RegOpenKeyEx(rootKey, subKey, 0, registryArchitect, ref openKeyHandle);

            if (errorCode == 0)
            {
                // The SafeRegistryHandle owns the raw handle, so disposing the returned
                // RegistryKey closes it.
                return RegistryKey.FromHandle(new SafeRegistryHandle(openKeyHandle, true));
            }

            // Any nonzero error, such as a missing key or denied access, yields null instead of an
            // exception.
            return null;
        }

        /// <summary>
        /// Query a value.
        /// </summary>
        /// <param name="subKeyName">Sub key name.</param>
        /// <param name="valueName">Value name.</param>
        /// <returns>Object</returns>
        private static object QueryRegValue(string subKeyName, string valueName)
        {
            try
            {
                // Tries the 64-bit view first and falls back to the 32-bit view only when that
                // open returns null. If both return null, the block is skipped (using accepts
                // null) and the method returns null.
                using (RegistryKey openKey = OpenRegKey(subKeyName, RegistryView.Registry64, false) ?? OpenRegKey(subKeyName, RegistryView.Registry32, false))
                if (openKey != null)
                {
                    var result = openKey.GetValue(valueName);
                    return result;
                }
            }
            catch (Exception e)
            {
                // Failures are traced and turned into a null result, so callers see the same
                // outcome as for a missing value.
                Trace.TraceError("Exception in QueryRegValue:" + e);
            }

            return null;
        }

        /// <summary>
        /// Get OOBE completion date
        /// </summary>
        /// <returns>OOBE completion date</returns>
        public static string GetOobeCompleteDate()
        {
            string formattedDate = null;
            try
            {
                // CleanupState must be a REG_BINARY value; a value of any other type makes the
                // cast throw, which the outer catch turns into a null date.
                byte[] tempDate = (byte[])QueryRegValue("HKEY_Local_MACHINE\\System\\Setup\\Status\\SysprepStatus", "CleanupState");
                if (tempDate != null)
                {
                    SystemTime systemTimeStamp = new SystemTime();
                    // SystemTime holds eight 16-bit fields, so size is 16 and exactly the first 16
                    // bytes of the value are copied; a shorter array makes Marshal.Copy throw.
                    int size = Marshal.SizeOf(systemTimeStamp);
                    IntPtr ptr = Marshal.AllocHGlobal(size);
                    try
                    {
                        Marshal.Copy(tempDate, 0, ptr, size);
                        // The bytes pass through unmanaged memory so that PtrToStructure can lay
                        // them over the struct's fields in declaration order.
                        systemTimeStamp = (SystemTime)Marshal.PtrToStructure(ptr, systemTimeStamp.GetType());
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }

                    // Out-of-range fields, such as a month of 0, make the constructor throw, and
                    // the date stays null.
                    DateTime oobeCompletionTime = new DateTime(systemTimeStamp.Year, systemTimeStamp.Month, systemTimeStamp.Day, systemTimeStamp.Hour, systemTimeStamp.Minute, systemTimeStamp.Second, systemTimeStamp.Milliseconds);
                    // The new DateTime has Unspecified kind, which ToUniversalTime treats as local
                    // time. The value is therefore shifted by the machine's UTC offset, then
                    // written with seven fraction digits and a literal Z.
                    formattedDate = oobeCompletionTime.ToUniversalTime().ToString(@"yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", new CultureInfo("en-US"));
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception in GetOobeCompleteDate:" + e);
            }

            return formattedDate;
        }

        /// <summary>
        /// Get device application Id
        /// </summary>
        /// <param name="rootFilePath"></param>
        /// <returns>Device application Id</returns>
        private static Guid GenerateOrGetDeviceApplicationId(string rootFilePath)
        {
            // The root path is joined by plain concatenation, so it must end with a directory
            // separator, or the file lands beside the folder instead of inside it.
            string filePath = rootFilePath + "DeviceApplicationID.txt";
            var deviceAppID = Guid.Empty;
            var hasDeviceAppID = false;

            try
            {
                if (File.Exists(filePath))
                {
                    var contents = File.ReadAllLines(filePath);
                    // Only the first line is read as the id; an empty file or an unparsable first
                    // line falls through to creating a new id.
                    if (contents.Length != 0)
                    {
                        try
                        {
                            deviceAppID = new Guid(contents[0]);
                            hasDeviceAppID = true;
                        }
                        catch (Exception)
                        {
                            // The file contents is invalid.
                            hasDeviceAppID = false;
                        }
                    }
                }

                // The new GUID is written over the file, so later runs return the same id for as
                // long as the file survives.
                if (!hasDeviceAppID)
                {
                    // Create the device app ID if it is not existed yet
                    deviceAppID = Guid.NewGuid();

                    // Create the new file
                    FileInfo appIdFile = new FileInfo(filePath);
                    File.WriteAllText(filePath, deviceAppID.ToString());
                }
            }
            catch (Exception)
            {
                // Propagate since we cannot save the file, something is terribly wrong!
                throw;
            }

            return deviceAppID;
        }

        /// <summary>
        /// Generate profile object and assign values
        /// </summary>
        /// <param name="_WebSvcApiKey"></param>
        /// <param name="_AppVersion"></param>
        /// <param name="rootFilePath"></param>
        /// <returns>Profile object</returns>
        public static Profile GenerateProfile(string _WebSvcApiKey, string _AppVersion,string rootFilePath)
        {
            // Each WMI section keeps the values of the last instance it enumerates. A section that
            // leaves its fields empty throws before later sections run, and these throws, like any
            // WMI errors, propagate to the caller.
            Profile profile = new Profile();
            try
            {
                // GetUserGeoID returns an integer location id, stored here as its decimal text.
                profile.GeoId = GetUserGeoID(GEOCLASS_NATION).ToString();
                SelectQuery s1 = new SelectQuery("Win32_ComputerSystem");
                SelectQuery s2 = new SelectQuery("Win32_SystemEnclosure");
                SelectQuery s3 = new SelectQuery("Win32_ComputerSystemProduct");
                SelectQuery s4 = new SelectQuery("Win32_OperatingSystem");
                using (ManagementObjectSearcher Result = new ManagementObjectSearcher(s1))
                {
                    foreach (ManagementObject bo in Result.Get())
                    {
                        // Get() re-reads the instance from WMI before its properties are read.
                        bo.Get();
                        // ToString on a null property throws NullReferenceException, which
                        // propagates just like the explicit checks below.
                        profile.Manufacturer = bo["Manufacturer"].ToString();
                        profile.Model = bo["Model"].ToString();
                    }
                }
                if (string.IsNullOrEmpty(profile.Manufacturer) || string.IsNullOrEmpty(profile.Model))
                {
                    throw new Exception("Exception occured while fetching manufacturer details");
                }

                using (ManagementObjectSearcher Result = new ManagementObjectSearcher(s2))
                {
                    foreach (ManagementObject bo in Result.Get())
                    {
                        profile.SerialNumber = bo["SerialNumber"].ToString();
                    }
                }
                if (string.IsNullOrEmpty(profile.SerialNumber))
                {
                    throw new Exception("Exception occured while fetching Serial number");
                }

                using (ManagementObjectSearcher Result = new ManagementObjectSearcher(s3))
                {
                    foreach (ManagementObject bo in Result.Get())
                    {
                        // The cast keeps a null IdentifyingNumber as null, which the check below
                        // then rejects.
                        profile.ServiceTag = (string)bo["IdentifyingNumber"];
                    }
                }
                if (string.IsNullOrEmpty(profile.ServiceTag))
                {
                    throw new Exception("Exception occured while fetching Service tag");
                }

                using (ManagementObjectSearcher Result = new ManagementObjectSearcher(s4))
                {
                    foreach (ManagementObject bo in Result.Get())
                    {
                        bo.Get();
                        profile.OsVersion = bo["Version"].ToString();
                        profile.OSSKU = bo["OsProductSuite"].ToString();
                    }
                }
                // Unlike the checks above, this one throws only when both the version and the
                // product suite are empty.
                if (string.IsNullOrEmpty(profile.OsVersion) && string.IsNullOrEmpty(profile.OSSKU))
                {
                    throw new Exception("Exception occured while fetching OS version and OS product suite");
                }

                // The UI culture name, for example "en-US", is used as the OS language.
                profile.OsLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                // May be null when the registry value is missing or unreadable; GenerateProfile
                // does not reject that case.
                profile.OobeDate = GetOobeCompleteDate();
                profile.ApplicationKey = _WebSvcApiKey;
                profile.ApplicationVersion = _AppVersion;
                // Reads or creates the id file, so this step may write to disk, and its I/O errors
                // propagate.
                profile.DeviceApplicationId = GenerateOrGetDeviceApplicationId(rootFilePath);
            }
            catch (Exception)
            {
                throw;
            }
            return profile;
        }

        /// <summary>
        /// Because it is nested, this enum hides Microsoft.Win32.RegistryView inside the class; it
        /// only selects which WOW64 flag OpenRegKey adds.
        /// </summary>
        private enum RegistryView
        {
            Registry64,
            Registry32,
        }

        /// <summary>
        /// System time that will be used in P/Invoke calls.
        /// </summary>
        struct SystemTime
        {
            /// <summary>
            /// The fields follow the Windows SYSTEMTIME order of eight 2-byte values, which is what
            /// lets the registry bytes map onto them.
            /// </summary>
            [MarshalAs(UnmanagedType.U2)]
            internal short Year;
            [MarshalAs(UnmanagedType.U2)]
            internal short Month;
            [MarshalAs(UnmanagedType.U2)]
            internal short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            internal short Day;
            [MarshalAs(UnmanagedType.U2)]
            internal short Hour;
            [MarshalAs(UnmanagedType.U2)]
            internal short Minute;
            [MarshalAs(UnmanagedType.U2)]
            internal short Second;
            [MarshalAs(UnmanagedType.U2)]
            internal short Milliseconds;
        }
    }
}
