/*
 * Wraps the SKvmLogonControl singleton. The constructor initializes it with DDMSKvmSettings and
 * the given system manager, then caches the instance in a static field shared by all handlers.
 * Start begins listening only when the control is not running and network KVM is on; Stop
 * disconnects and stops only when it is running. Start and Stop log failures instead of throwing.
 */
using System;
using DorreTia;
using DorreTia.Utility;
using VelbeBex;

namespace ReceiveKMEventWinLogon
{
    internal class SKvmLogonControlHandler
    {
        /// <summary>
        /// Because the field is static, constructing another handler initializes the control again
        /// and replaces the instance every handler uses.
        /// </summary>
        private static SKvmLogonControl _skvmControl = null; 
        public SKvmLogonControlHandler(SKvmSystemManager systemManager)
        {
            SKvmLogonControl.Initialize(new DDMextension.VelbeBex.DDMSKvmSettings(), systemManager);
            _skvmControl = SKvmLogonControl.GetInstance();
        }

        public void Stop()
        {
            try
            {
                // A null or non-running control is skipped, so repeated Stop calls do nothing.
                if (_skvmControl != null && _skvmControl.IsRunning())
                {
                    _skvmControl.DisconnectSelf();
                    _skvmControl.Stop();
                    Logger.LogLine(LogLevel.Info, "Skvm(logon) stop listen");
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, "Skvm(logon) stop error ,cause by: " + ex.ToString());
            }
        }

        public void Start()
        {
            try
            {
                if (!_skvmControl.IsRunning()
                    && _skvmControl.isNetworkKVMOn())
                {
                    _skvmControl.Start();
                    Logger.LogLine(LogLevel.Info, "Skvm(logon) start listen");
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, "Skvm(logon) start error ,cause by: " + ex.ToString());
            }
        }

        public void RenewSecurityKeys()
        {
            // Failures are logged and rethrown, so the key manager does not treat them as a
            // completed renewal.
            try
            {
                _skvmControl.RenewSecurityKeys();
                Logger.LogLine(LogLevel.Info, "Skvm(logon) renew security keys");
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, "Skvm(logon) renew security keys error ," + ex.Message);
                throw;
            }
        }
    }
}
