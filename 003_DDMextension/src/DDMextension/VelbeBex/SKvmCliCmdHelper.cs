/*
 * Implements the network KVM command-line options. Each handler returns true or false instead of
 * throwing. The three port setters share one flow: check that the text is an integer, store it,
 * restart the session, then reject the result if any two of the incoming, outgoing and
 * content-transfer ports are equal or the stored value differs from the request; only then is the
 * port copied into the app settings. The two reset handlers clear a key expiry date and delete two
 * RSA keys from their CSP containers. The user reset uses the user-level key set; the admin reset
 * uses the machine-level set and also stops the Windows service.
 */
using DorreTia;
using DorreTia.Utility;
using System;
using System.Security.Cryptography;
using System.ServiceProcess;

namespace DDMextension.VelbeBex
{
    using global::VelbeBex;
    using global::VelbeBex.Utils;

    /// <summary>
    /// Handlers for network KVM command-line options; each stops the running session before
    /// changing settings, and a change of a setting the running session reads starts it again.
    /// </summary>
    internal class SKvmCliCmdHelper
    {
        /// <summary>
        /// Windows service name checked and signalled by StopSKVMLogonIfNecessary.
        /// </summary>
        private const string SHARE_MOUSE_SERVICE = "TorritixDisplayManagerNetworkKVMService";

        /// <summary>
        /// Passed as the third argument of each SshKeyParameters, whose ToCspParameters result
        /// Delete uses to open the key.
        /// </summary>
        private static string HostGuid = "{F4A7452D-5694-4036-857B-390501B2BC1B}";
        private static string IdentityGuid = "{811721C9-414B-4A3D-8982-416D81BA5200}";
        /// <summary>
        /// Delete acts only on entries whose type contains "rsa" in any case, so this value
        /// qualifies. The bit length is passed to RSACryptoServiceProvider.
        /// </summary>
        private static string RSA_KEY_TYPE = "ssh-rsa";
        private static int RSA_KEY_LENGTH = 4096;

        /// <summary>
        /// Every get builds a new two-entry array, one for the host GUID and one for the identity
        /// GUID; ResetUserNetworkAccess deletes these.
        /// </summary>
        private static SshKeyParameters[] UsersKeyParameters
        {
            get
            {
                return new SshKeyParameters[]
                {
                    new SshKeyParameters(RSA_KEY_TYPE, RSA_KEY_LENGTH, HostGuid),
                    new SshKeyParameters(RSA_KEY_TYPE, RSA_KEY_LENGTH, IdentityGuid),
                };
            }
        }

        /// <summary>
        /// Same two keys with a fourth argument of true; ResetAdminNetworkAccess deletes this set.
        /// </summary>
        private static SshKeyParameters[] MachineLevelKeyParameters
        {
            get
            {
                return new SshKeyParameters[]
                {
                    new SshKeyParameters(RSA_KEY_TYPE, RSA_KEY_LENGTH, HostGuid, true),
                    new SshKeyParameters(RSA_KEY_TYPE, RSA_KEY_LENGTH, IdentityGuid, true)
                };
            }
        }


        /// <summary>
        /// Stops the session, clears the expiry date by writing an empty string, then deletes the
        /// user-level keys. Any exception from the settings call or from Delete makes the method
        /// return false.
        /// </summary>
        public static bool ResetUserNetworkAccess()
        {
            try
            {
                StopSKVMIfNecessary();
                DDMNetworkKVMSettings.setAuthenticationKeyExpiryDate("");
                Delete(UsersKeyParameters);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] Reset user network access failed, $" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The session is stopped only when switching off. Switching on just stores the flag and
        /// does not start anything.
        /// </summary>
        public static bool SetNetworkKVMOn(bool NetworkKVMOn)
        {
            try
            {
                if (!NetworkKVMOn)
                    StopSKVMIfNecessary();
                DDMNetworkKVMSettings.setNetowrkKVMOn(NetworkKVMOn);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] SetNetworkKVMOn failed, $" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Switches the network KVM feature off (stopping it) or on again (the command line's
        /// NetworkKVMFeature).
        /// </summary>
        public static bool SetNetworkKVMFeature(bool on)
        {
            try
            {
                if (!on)
                    StopSKVMIfNecessary();
                // The stored flag is the inverse of the argument: on = true stores disable =
                // false.
                DDMNetworkKVMSettings.setNetworkKVMDisable(!on);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] SetNetworkKVMFeature failed, $" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The value is stored as given, with no parsing. The session is then started again so that
        /// it reads the new setting.
        /// </summary>
        public static bool SetNetworkKVMAutoConnect(string NetworkKVMAutoConnectEnable)
        {
            try
            {
                StopSKVMIfNecessary();
                DDMNetworkKVMSettings.setNetworkKVMAutoConnect(NetworkKVMAutoConnectEnable);
                DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] SetNetworkKVMAutoConnect failed, $" + e.Message);
                return false;
            }
        }

        public static bool SetNetworkKVMContentTransfer(string NetworkKVMContentTransferEnable)
        {
            try
            {
                StopSKVMIfNecessary();
                DDMNetworkKVMSettings.setNetworkKVMContentTransfer(NetworkKVMContentTransferEnable);
                DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] SetNetworkKVMContentTransfer failed, $" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets the incoming port. A null, empty or whitespace argument is rejected first. "abc"
        /// fails TryParse and reaches the final "fail" log. "5000", when the outgoing port is
        /// already 5000, is stored and the session restarted, but the conflict check then returns
        /// false.
        /// </summary>
        public static bool setAppNetworkKVMPort(string port)
        {

            if (port is null || string.IsNullOrWhiteSpace(port))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMIncomingPort port failed.");
                return false;
            }
            else
            {
                // Only whether the text parses as an Int32 is tested; the parsed number is thrown
                // away and the original string is what gets stored.
                if (int.TryParse(port, out _))
                {
                    try
                    {
                        // The port is stored, then the session restarts on it; failures are
                        // ignored so the port checks below still run.
                        DDMNetworkKVMSettings.setNetworkKVMPort(port);
                        StopSKVMIfNecessary();
                        DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                    }
                    catch { }
                    // The three ports are logged at ERROR level on every path through this block.
                    Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMIncomingPort " +
                        $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                        $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                        $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");

                    // A true result requires all three ports to differ; any equal pair returns
                    // false. The check runs after the store-and-restart above, so it reads
                    // whatever values the settings now hold.
                    if (((DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.NetworkKVMOutgoingPort) ||
                        (DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.ContentTransferPort)) ||
                        (DDMNetworkKVMSettings.NetworkKVMOutgoingPort == DDMNetworkKVMSettings.ContentTransferPort))
                    {
                        Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMIncomingPort " +
                            $" conflict: " +
                            $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                            $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                            $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                        return false;
                    }
                    else
                    {
                        // This catches the case where the store above threw and was swallowed,
                        // leaving the old value in place; the request then does not match and
                        // false is returned.
                        if (!port.Equals(DDMNetworkKVMSettings.NetworkKVMPort))
                        {
                            Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMIncomingPort " +
                           $" not match: " +
                           $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                           $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                           $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                            return false;
                        }

                        // Only when this app-settings write succeeds does the method return true.
                        // If it fails, control falls through to the "fail" log.
                        if (DDMNetworkAppSettings.setAppNetworkKVMPort(port))
                            return true;
                    }
                }
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMIncomingPort fail");
                return false;
            }
        }

        /// <summary>
        /// Same flow as setAppNetworkKVMPort, applied to the outgoing port.
        /// </summary>
        public static bool setAppNetworkKVMOutgoingPort(string port)
        {
            if (port is null || string.IsNullOrWhiteSpace(port))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMOutgoingPort port failed.");
                return false;
            }
            else
            {
                if (int.TryParse(port, out _))
                {
                    try
                    {
                        DDMNetworkKVMSettings.setNetworkKVMOutgoingPort(port);
                        StopSKVMIfNecessary();
                        DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                    }
                    catch { }
                    Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMOutgoingPort " +
                        $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                        $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                        $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");

                    if (((DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.NetworkKVMOutgoingPort) ||
                        (DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.ContentTransferPort)) ||
                        (DDMNetworkKVMSettings.NetworkKVMOutgoingPort == DDMNetworkKVMSettings.ContentTransferPort))
                    {
                        Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMOutgoingPort " +
                            $" conflict: " +
                            $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                            $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                            $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                        return false;
                    }
                    else
                    {
                        // The stored outgoing port must equal the requested text; otherwise the
                        // store did not take effect.
                        if (!port.Equals(DDMNetworkKVMSettings.NetworkKVMOutgoingPort))
                        {
                            Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMOutgoingPort " +
                           $" not match: " +
                           $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                           $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                           $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                            return false;
                        }

                        if (DDMNetworkAppSettings.setAppNetworkKVMOutgoingPort(port))
                            return true;
                    }
                }
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMOutgoingPort fail " );
                return false;
            }
        }

        /// <summary>
        /// Same flow as setAppNetworkKVMPort, applied to the content-transfer port.
        /// </summary>
        public static bool setAppContentTransferPort(string port)
        {
            if (port is null || string.IsNullOrWhiteSpace(port))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMContentTransferPort port failed.");
                return false;
            }
            else
            {
                if (int.TryParse(port, out _))
                {
                    try
                    {
                        DDMNetworkKVMSettings.setContentTransferPort(port);
                        StopSKVMIfNecessary();
                        DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                    }
                    catch { }
                    Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMContentTransferPort " +
                        $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                        $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                        $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");

                    if (((DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.NetworkKVMOutgoingPort) ||
                        (DDMNetworkKVMSettings.NetworkKVMPort == DDMNetworkKVMSettings.ContentTransferPort)) ||
                        (DDMNetworkKVMSettings.NetworkKVMOutgoingPort == DDMNetworkKVMSettings.ContentTransferPort))
                    {
                        Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMContentTransferPort " +
                            $" conflict: " +
                            $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                            $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                            $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                        return false;
                    }
                    else
                    {
                        // The stored content-transfer port must equal the requested text before
                        // the app settings are touched.
                        if (!port.Equals(DDMNetworkKVMSettings.ContentTransferPort))
                        {
                            Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMContentTransferPort " +
                           $" not match: " +
                           $" NetworkKVMPort : {DDMNetworkKVMSettings.NetworkKVMPort}" +
                           $" NetworkKVMOutgoingPort : {DDMNetworkKVMSettings.NetworkKVMOutgoingPort}" +
                           $" ContentTransferPort: {DDMNetworkKVMSettings.ContentTransferPort}");
                            return false;
                        }

                        if (DDMNetworkAppSettings.setAppContentTransferPort(port))
                            return true;
                    }
                }
                Logger.LogLine(LogLevel.ERROR, $"[SKvmCliCmdHelper] Network KVM CLI command /NetworkKVMContentTransferPort fail ");
                return false;
            }
        }

        /// <summary>
        /// Stops the session and also the Windows service, resets the expiry date to
        /// default(DateTime), and deletes the machine-level keys. Any exception returns false.
        /// </summary>
        public static bool ResetAdminNetworkAccess()
        {
            try
            {
                StopSKVMIfNecessary();
                StopSKVMLogonIfNecessary();
                DDMNetworkAppSettings.setAuthenticationKeyExpiryDate(new DateTime());
                Delete(MachineLevelKeyParameters);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] Reset admin network access failed, $" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends custom command 132 to the service, and only while the service reports Running.
        /// Failures are logged at DEBUG and swallowed, so a reset carries on.
        /// </summary>
        private static void StopSKVMLogonIfNecessary()
        {
            try
            {
                ServiceControlUtils logon = new ServiceControlUtils(SHARE_MOUSE_SERVICE);
                if (logon.Status == ServiceControllerStatus.Running)
                    logon.Execute(132);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[SKVM] Reset network access stop SKVMLogon failed, $" + e.Message);
            }
        }

        /// <summary>
        /// Stops the session only if it is running. Failures are logged at DEBUG and swallowed, so
        /// callers go on to change settings even when the stop failed.
        /// </summary>
        private static void StopSKVMIfNecessary()
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                if (skvmControl.IsRunning())
                    skvmControl.Stop();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[SKVM] Stop SKVM failed, $" + e.Message);
            }
        }

        /// <summary>
        /// For each RSA entry, opens the key container described by the parameters. PersistKeyInCsp
        /// = false followed by Clear removes that key from the container. Entries without "rsa" in
        /// their type are skipped.
        /// </summary>
        private static void Delete(SshKeyParameters[] keyParams)
        {
            for (int i = 0; i < keyParams.Length; i++)
            {
                if (keyParams[i].Type.Contains("rsa", StringComparison.OrdinalIgnoreCase))
                {
                    //
                    // The RSA private + public key will be retrieved from the CSP
                    //
                    using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(
                        keyParams[i].Bits, keyParams[i].ToCspParameters()) { PersistKeyInCsp = false })
                    {
                        rsa.Clear();
                    }
                }
            }
        }
    }
}
