/*
 * Turns on the redirection-trust mitigation for the current process with one kernel32 call. When
 * the call fails it logs the Win32 error code and returns false.
 */
namespace ShareMouseUtility.Security
{
    using Serilog;
    using System;
    using System.Runtime.InteropServices;

    public class MitagationPolices
    {
        public const uint ProcessRedirectionTrustPolicy = 16u;
        public const uint EnforceRedirectionTrust = 1u;

        public struct PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY
        {
            public uint Flags;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool SetProcessMitigationPolicy(uint MitigationPolicy, ref PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY lpBuffer, uint dwSize);

        public static bool SetProcessMitagationPolicy()
        {
            var policy = new PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY
            {
                Flags = EnforceRedirectionTrust
            };
            // The size given to the API is the marshalled size of the struct. The struct holds
            // only one uint, so this is 4 bytes.
            int dwSize = Marshal.SizeOf(typeof(PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY));
            bool retVal = SetProcessMitigationPolicy(ProcessRedirectionTrustPolicy, ref policy, (uint)dwSize);
            if (!retVal)
            {
                // This reads the error right after the call. It is valid because the import sets
                // SetLastError = true.
                int errorCode = Marshal.GetLastWin32Error();
                Log.Error("Failed to set process mitigation policy :" + errorCode);
                return false;
            }
            return true;
        }
    }
}
