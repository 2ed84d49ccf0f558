/*
 * Decides whether the process at the other end of a pipe, or a server process found by name, is
 * acceptable. For pipes, the client's process id is read from the pipe handle. The executable
 * behind it is then checked by TrustedCaValidator for the DDM kind, or must lie under the registry
 * install path plus a sub-folder for the two service kinds. Both checks return true without
 * looking at the file when the registry display version does not have four dot-separated parts.
 * ValidateInstallPath compares a client message to a SHA-256 of install path, process name and
 * pid, and ValidateUserName compares the pipe's user with the active console session user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using ShareMouseUtility.Pipe;
using ShareMouseUtility.Security;
using Microsoft.Win32.SafeHandles;
using Serilog;

namespace ShareMouseUtility.Pipe
{
    /// <summary>
    /// Verifies parent process and its install folder before allowing clients to connect
    /// </summary>
    class PipeValidator
    {        
        /// <summary>
        /// Sub-folders under the registry install path, used by CheckIsValidDDMService and by the
        /// hash in ValidateInstallPath; DesktopDir goes with the DESKTOP pipe and WinLogonDir with
        /// the LOGON pipe.
        /// </summary>
        public static readonly string DesktopDir = "TorritixDisplayManagerNetworkKVMService\\MouseAndKeyeventOnSystem";
        public static readonly string WinLogonDir = "TorritixDisplayManagerNetworkKVMService\\ReceiveKMEventWinLogon";
        /// <summary>
        /// Starts at 1, so the default value 0 matches no branch and validation returns false.
        /// </summary>
        public enum ValidatedProcesses
        {
            DDM = 1,
            MouseAndKeyeventOnSystem,
            ReceiveKMEventWinLogon,
        }

        /// <summary>
        /// Order must follow the Win32 WTS_INFO_CLASS enumeration because the numeric value is
        /// passed to WTSQuerySessionInformation; only WTSUserName (5) is used here.
        /// </summary>
        public enum WTSInfoClass
        {
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOEMId,
            WTSSessionId,
            WTSUserName,
            WTSWinStationName,
            WTSDomainName,
            WTSConnectState,
            WTSClientBuildNumber,
            WTSClientName,
            WTSClientDirectory,
            WTSClientProductId,
            WTSClientHardwareId,
            WTSClientAddress,
            WTSClientDisplay,
            WTSClientProtocolType
        }

        /// <summary>
        /// Each import is loaded only from System32.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        /// With no CharSet given, the ANSI variant of this function is bound, which is why the
        /// returned buffer is read with PtrToStringAnsi.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("Wtsapi32.dll")]
        public static extern  bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTSInfoClass wtsInfoClass, out IntPtr ppBuffer, out int pBytesReturned);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("wtsapi32.dll")]
        public static extern  void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// Raw kernel32 call on a handle; the private overload below wraps it for a pipe stream.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out int ClientProcessId);


        /// <summary>
        /// Gets the client's process from the pipe handle and checks its executable for the given
        /// kind; a zero id, a process that has exited, or an unlisted kind all give false.
        /// </summary>
        public static bool ValidateClientCertificate(NamedPipeServerStream stream, ValidatedProcesses validatedProcess)
        {
            int processId = GetNamedPipeClientProcessId(stream);
            if (processId > 0)
            {
                Process p = null;
                try
                {
                    p = Process.GetProcessById(processId);
                }
                catch { }
                if (p != null)
                {
                    if (validatedProcess == ValidatedProcesses.DDM)
                    {
                        return CheckIsValidDDM(p);
                    }
                    else if (validatedProcess == ValidatedProcesses.MouseAndKeyeventOnSystem)
                    {
                        return CheckIsValidDDMService(p, PipeValidator.DesktopDir);
                    }
                    else  if (validatedProcess == ValidatedProcesses.ReceiveKMEventWinLogon)
                    {
                        return CheckIsValidDDMService(p, PipeValidator.WinLogonDir);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieving client's process from pipe stream
        /// </summary>
        /// <param name="pipeServer">server pipe stream</param>
        /// <returns>client process id, <= 0 if failed</returns>
        private static int GetNamedPipeClientProcessId(NamedPipeServerStream pipeServer)
        {
            // Stays 0 on every failure path, which ValidateInstallPath treats as an invalid
            // process.
            int processId = 0;
            try
            {
                var safePipeHandle = pipeServer.SafePipeHandle;
                if (safePipeHandle != null && !safePipeHandle.IsInvalid)
                {
                    int pid;
                    // DangerousGetHandle hands out the raw handle without adding a reference, so
                    // the stream must stay open during the call.
                    var result = GetNamedPipeClientProcessId(safePipeHandle.DangerousGetHandle(), out pid);
                    if (result)
                    {
                        processId = pid;
                    }
                    else
                    {
                        // Read right after the failed call, as SetLastError = true requires.
                        int error = Marshal.GetLastWin32Error();
                        Log.Debug($"[{nameof(PipeValidator)}] GetNamedPipeClientProcessId failed, last error = {error}");
                    }
                }
                else
                {
                    Log.Debug($"[{nameof(PipeValidator)}] GetNamedPipeClientProcessId failed, SafePipeHandle invalid.");
                }
            }
            catch (Exception e)
            {
                Log.Error($"[{nameof(PipeValidator)}] GetNamedPipeClientProcessId exception, e = {e.Message}");
            }
            return processId;
        }

        private static bool CheckIsValidDDM(Process p)
        {
            bool valid = true;

            string ver = BinaryCheckHelper.GetRegDisplayVersion();
            if (!string.IsNullOrEmpty(ver))
            {
                if (ver.Split(new char[] { '.' }).Length != 4) // old format, skip
                {
                    Log.Warning("Skip validate DDM certificate in this version " + ver);
                    return true;
                }
            }

            string filepath = ShareMouseUtility.UwpUtility.GetProcessFilename(p);
            Log.Debug($"[{nameof(PipeValidator)}] Check filePath={filepath}");
            valid = !string.IsNullOrEmpty(filepath);
            if (valid)
            {
                valid = TrustedCaValidator.CheckIsValidDDM(filepath);
                if (!valid)
                {
                    Log.Debug($"[{nameof(PipeValidator)}] CheckIsValidDDM false");
                }
            }
            return valid;
        }


        /// <summary>
        /// Same version gate and path lookup as CheckIsValidDDM, but the executable must lie inside
        /// the install path's subdirPath instead of passing a certificate check.
        /// </summary>
        private static bool CheckIsValidDDMService(Process p, String subdirPath)
        {
            bool valid = true;

            string ver = BinaryCheckHelper.GetRegDisplayVersion();
            if (!string.IsNullOrEmpty(ver))
            {
                if (ver.Split(new char[] { '.' }).Length != 4) // old format, skip
                {
                    Log.Warning("Skip validate DDM service certificate in this version " + ver);
                    return true;
                }
            }

            string filepath = ShareMouseUtility.UwpUtility.GetProcessFilename(p);
            Log.Debug($"[{nameof(PipeValidator)}] Check service filePath={filepath}");
            valid = !string.IsNullOrEmpty(filepath);
            if (valid)
            {
                valid = IsInsideInstallDir(filepath, subdirPath);
                if (!valid)
                {
                    Log.Debug($"[{nameof(PipeValidator)}] CheckIsValidDDMService false");
                }
            }
            return valid;
        }

        /// <summary>
        /// Combines the install folder with the sub-folder, normalises both paths and compares
        /// prefixes ignoring case. Example: install path "C:\App " trims to "C:\App" and, with
        /// subdirPath "Sub", becomes the base "C:\App\Sub\". Then "C:\app\sub\x.exe" matches, while
        /// "C:\App\SubOther\x.exe" does not because of the trailing separator.
        /// </summary>
        private static bool IsInsideInstallDir(string filepath, string subdirPath)
        {
            try
            {
                string installPath = BinaryCheckHelper.GetRegInstallPath();
                // Without a registry install path no executable can qualify.
                if (string.IsNullOrEmpty(installPath))
                    return false;
                if (!string.IsNullOrEmpty(subdirPath))
                    installPath = Path.Combine(installPath.Trim(), subdirPath);
                // TrimEnd followed by one separator makes the base end in exactly one separator,
                // whether or not the registry value had one.
                string baseDir = Path.GetFullPath(installPath.Trim()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(filepath);
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                Log.Debug($"[{nameof(PipeValidator)}] Check service path failed, {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Server-side counterpart: looks the process up by name in the active console session
        /// instead of through a pipe. It requires exactly one match before running the same
        /// kind-specific check; no match or several matches give false.
        /// </summary>
        public static bool ValidateServerCertificate(string processName, ValidatedProcesses validatedProcess)
        {
            Process[] processes = null;
            try
            {
                processes = ProcessUtility.FindProcessesByName(processName, PipeValidator.WTSGetActiveConsoleSessionId());
                if (processes == null || processes.Length == 0)
                    throw new Exception("process not found");
                if (processes.Length != 1)
                    throw new Exception("process not unique");
            }
            catch (Exception ex)
            {
                Log.Error("Get process by name " + processName + " failed, " + ex.Message);
                return false;
            }
            if (validatedProcess == ValidatedProcesses.DDM)
            {
                return CheckIsValidDDM(processes[0]);
            }
            else if (validatedProcess == ValidatedProcesses.MouseAndKeyeventOnSystem)
                return CheckIsValidDDMService(processes[0], PipeValidator.DesktopDir);
            else if (validatedProcess == ValidatedProcesses.ReceiveKMEventWinLogon)
                return CheckIsValidDDMService(processes[0], PipeValidator.WinLogonDir);

            return false;
        }

        /// <summary>
        /// Validate current session and pipe impersonation user name
        /// </summary>
        public static bool ValidateUserName(NamedPipeServerStream stream)
        {
            // The connected client's user name, as seen through impersonation on the pipe.
            var user = stream.GetImpersonationUserName(); // pipe user
            var console = GetActiveConsoleUserName(); // session user
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(console))
            {
                Log.Error($"[{nameof(PipeValidator)}] Unknown user " + user);
                return false;
            }

            Log.Debug($"[{nameof(PipeValidator)}] " + user + " connected in, active console is " + console);
            // Compared ignoring case; both names must be non-empty to get this far.
            return user.Equals(console, StringComparison.OrdinalIgnoreCase);

        }

        /// <summary>
        /// Returns the active console session's user name, or an empty string if the query fails,
        /// yields no name, or throws.
        /// </summary>
        private static string GetActiveConsoleUserName()
        {
            string result = string.Empty;
            try
            {
                int activeConsoleSessionId = WTSGetActiveConsoleSessionId();
                bool success = WTSQuerySessionInformation(IntPtr.Zero, activeConsoleSessionId, WTSInfoClass.WTSUserName, out IntPtr ppBuffer, out int length);
                // The returned length counts the terminating zero, so a length of 1 means an empty
                // name.
                if (success && length > 1) // zero terminator
                {
                    result = Marshal.PtrToStringAnsi(ppBuffer).Trim();
                }
                // Freed whenever the query succeeded, even when the name was empty.
                if (success)
                {
                    WTSFreeMemory(ppBuffer);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Validating if SHA256Hash(installPath|exeName|pid) == msg
        /// </summary>
        /// <param name="stream">Pipe stream</param>
        /// <param name="subDir">Executable located(relative path)</param>
        /// <param name="msg">SHA256Hash parameter</param>
        /// <returns>true if hash is passed.</returns>
        public static bool ValidateInstallPath(NamedPipeServerStream stream, string subDir, string msg)
        {
            try
            {
                // Lower-cased before use; a null registry value throws here and the catch returns
                // false, like every other failure in this method.
                string installPath = ShareMouseUtility.Security.BinaryCheckHelper.GetRegInstallPath().ToLower();
                if (String.IsNullOrEmpty(installPath))
                    throw new ArgumentNullException("empty install path");

                if (!string.IsNullOrEmpty(subDir))
                    installPath = Path.Combine(installPath, subDir).ToLower();

                // Retrieve client process id from pipe stream
                int pid = GetNamedPipeClientProcessId(stream);
                // Zero is the wrapper's failure value.
                if (pid == 0)
                    throw new ArgumentException("invalid process");

                // Use SHA256Hash to protect install path
                string hash = SHA256Hash(installPath.Trim() + Process.GetProcessById(pid).ProcessName + pid.ToString());
                Log.Debug($"[PipeValidator] Install path {installPath}, Process {Process.GetProcessById(pid).ProcessName}({pid})");
                // Example for a non-internal client: install path "c:\app", process name "Client"
                // and pid 1234 hash the string "c:\appClient1234", with no separators and the
                // process name in its own case. msg must equal that 64-character lower-case hex
                // exactly, in an ordinal, case-sensitive comparison.
                if (!hash.Equals(msg))
                    throw new InvalidOperationException("unexpected message " + msg);

                Log.Debug("[PipeValidator] ValidateInstallPath successfully");
            }
            catch (Exception ex)
            {
                Log.Debug("[PipeValidator] ValidateInstallPath failed, " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-256 and writes two lower-case hex digits per byte, 64
        /// characters in all.
        /// </summary>
        public static string SHA256Hash(string value)
        {
            StringBuilder Sb = new StringBuilder();
            using (SHA256 hash = SHA256.Create())
            {
                Encoding enc = Encoding.UTF8;
                byte[] result = hash.ComputeHash(enc.GetBytes(value));

                foreach (Byte b in result)
                    Sb.Append(b.ToString("x2"));
            }

            return Sb.ToString();
        }
    }

}
