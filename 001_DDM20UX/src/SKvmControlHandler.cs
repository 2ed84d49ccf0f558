/*
 * Creates one shared handler that initializes the network KVM engine with settings and a system
 * manager, picks the UI control handler, and answers two status queries: whether the engine
 * session is online and whether Windows reports a pending restart. GetInstance builds the instance
 * under a lock on first use, and the constructor initializes the engine before it resolves the UI
 * handler.
 */
using DorreTia;
using DorreTia.Data.TelemEventData;
using DDMextension.VelbeBex;
using Microsoft.Win32;
using VelbeBex;
using VelbeBex.Common;
using System;
using System.Windows;


namespace DDM2._0_UX
{
    public class SKvmControlHandler
    {
        private static SKvmControlHandler INSTANCE = null;
        private static readonly object _padlock = new object();
        /// <summary>
        /// Static, so each constructor call overwrites it for all instances.
        /// </summary>
        private static IUIControlHandler UIInstance = null;
        

        /// <summary>
        /// Only the first call's arguments are used; later calls return the existing instance and
        /// ignore uicontrol and settings.
        /// </summary>
        public static SKvmControlHandler GetInstance(IUIControlHandler uicontrol = null, ISKvmSettings settings = null)
        {
            lock (_padlock)
            {
                if (INSTANCE == null)
                {
                    Logger.LogLine(LogLevel.Info, "New SKvmControlHandler");
                    INSTANCE = new SKvmControlHandler(uicontrol, settings);
                }
                return INSTANCE;
            }
        }

        public SKvmControlHandler(IUIControlHandler uicontroller, ISKvmSettings settings = null)
        {
            // Null settings fall back to DDMSKvmSettings. The engine is initialized first because
            // SKvmUIControlHandler subscribes to SKvmControl.GetInstance() events when it is
            // built.
            SKvmControl.Initialize(settings ?? new DDMSKvmSettings(), DDMSKvmSystemManager.GetInstance());
            if (uicontroller == null)
                UIInstance = SKvmUIControlHandler.GetInstance();
            else
                UIInstance = uicontroller;
        }

        public bool IsSessionOnline()
        {
            SKvmControl skvm = SKvmControl.GetInstance();
            // A running engine that is not online yields false.
            return skvm.IsRunning() && skvm.IsOnline();
        }

        public bool IsRebootRequired()
        {
            Logger.LogLine(LogLevel.Info, "IsRebootRequired check start");
            try
            {
                var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update");
                // Logs true when that key is missing; this value does not affect the result.
                Logger.LogLine(LogLevel.Info, $"Auto Update check result:{key == null}");
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired");
                // Windows Update keeps the RebootRequired key while a restart is pending; any
                // exception yields false.
                return key != null;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, "IsRebootRequired failed, cause by:" + ex.Message);
            }
            return false;
        }
    }
}
